using UnityEngine;

/// <summary>
/// Base for objects that take touches from InputManager. Each handler returns whether it took the
/// touch.
/// </summary>
public class InputBase : MonoBehaviour
{
	public bool focus = false;

	public virtual bool OnTouchDown(Vector2 point)
	{
		return false;
	}

	public virtual bool OnTouchMove(Vector2 point)
	{
		return false;
	}

	public virtual bool OnTouchUp(Vector2 point)
	{
		return false;
	}

	public virtual bool OnTouchExit(Vector2 point)
	{
		return false;
	}
}
