using UnityEngine;

/// <summary>
/// Reads the touches each frame and hands them on. A touch that begins goes to the active InputBase
/// under it, the rest go to the focused one. A tap that nothing takes goes to the race.
/// </summary>
public class InputManager : MonoBehaviour
{
	public static InputManager Instance;

	private InputBase focused;

	void Awake()
	{
		Instance = this;
	}

	public void SetFocus(InputBase input)
	{
		focused = input;
	}

	public void RemoveFocus(InputBase input)
	{
		if (focused == input)
		{
			focused = null;
		}
	}

	void Update()
	{
		foreach (Touch touch in Input.touches)
		{
			Vector2 point = Camera.main.ScreenToWorldPoint(touch.position);
			switch (touch.phase)
			{
				case TouchPhase.Began:
					if (!TouchDown(point) && Playground2Controller.Instance.self.activeInHierarchy)
					{
						Playground2Controller.Instance.OnTap(point, false);
					}
					break;

				case TouchPhase.Moved:
					if (focused != null) focused.OnTouchMove(point);
					break;

				case TouchPhase.Ended:
					if (focused != null) focused.OnTouchUp(point);
					break;

				case TouchPhase.Canceled:
					// The lost touch leaves the focus free for the next one.
					if (focused != null) focused.OnTouchExit(point);
					focused = null;
					break;
			}
		}
	}

	bool TouchDown(Vector2 point)
	{
		foreach (InputBase input in FindObjectsOfType<InputBase>())
		{
			if (input.GetComponent<Collider2D>().OverlapPoint(point))
			{
				return input.OnTouchDown(point);
			}
		}
		return false;
	}
}
