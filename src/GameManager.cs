using UnityEngine;

/// <summary>
/// The program's start. Holds the three layouts, switches between them and runs the active one's
/// Process each frame unless paused.
/// </summary>
public class GameManager : MonoBehaviour
{
	public static GameManager Instance;

	public enum Scenes{Menu, Arcade, Racing};

	/// <summary>
	/// One layout for each value of Scenes, in the same order.
	/// </summary>
	public BaseController[] layouts;

	public AudioSource music;

	public bool gPaused = false;

	private BaseController active;

	void Awake()
	{
		Instance = this;
		// Before any other audio call, since AudioController's lists are null until then.
		AudioController.Init();
	}

	void Start()
	{
		AudioController.PlayMusic(music);
		LayoutTransition(Scenes.Menu);
	}

	void Update()
	{
		if (!gPaused && active != null)
		{
			active.Process();
		}
	}

	public void LayoutTransition(Scenes scene)
	{
		if (active != null)
		{
			active.Release();
			active.self.SetActive(false);
		}
		active = layouts[(int)scene];
		active.self.SetActive(true);
		active.Init();
	}

	public void Pause(bool pause)
	{
		gPaused = pause;
		AudioController.Pause(pause);
		Time.timeScale = pause ? 0 : 1;
	}

	void OnApplicationQuit()
	{
		AudioController.Release();
	}
}
