using UnityEngine;

/// <summary>
/// World bounds of the main camera's view at its start position. Measured again only when another
/// main camera appears.
/// </summary>
public static class GetScreen
{
	static Camera camera;
	static float start_x;

	static void Measure()
	{
		if (camera != Camera.main)
		{
			camera = Camera.main;
			start_x = camera.transform.position.x;
		}
	}

	public static float width
	{
		get { Measure(); return 2f * camera.orthographicSize * camera.aspect; }
	}

	public static float left
	{
		get { Measure(); return start_x - width / 2f; }
	}

	public static float right
	{
		get { Measure(); return start_x + width / 2f; }
	}
}
