using UnityEngine;

/// <summary>
/// The race layout. The rider chosen in the menu races the AI riders from the start line to the
/// finish line while the camera follows the player.
/// </summary>
public class Playground2Controller : BaseController
{
	public static Playground2Controller Instance;

	public LayerMask GroundLayer;
	public Transform StartF, FinishF, ActionCam;
	public PlayerParams[] riders;
	public GameObject worm;

	/// <summary>
	/// The force that drives the riders.
	/// </summary>
	public float velocity = 20f;

	/// <summary>
	/// The torque that a screen tap adds in the pro mode, where it falls each frame.
	/// </summary>
	public float tap_torque = 0.05f;

	/// <summary>
	/// False for the baby mode, true for the pro mode.
	/// </summary>
	private bool mode;
	private bool race_started = false;
	private PlayerParams player;
	private Vector3 camera_start;

	void Awake()
	{
		Instance = this;
		mode = PlayerPrefs.GetInt("RacingMode") == 1;
	}

	public bool GetMode()
	{
		return mode;
	}

	public void SwitchMode(bool pro)
	{
		mode = pro;
	}

	public bool IsRaceStarted()
	{
		return race_started;
	}

	public float GetPlayersPosX()
	{
		return player.playerTransform.position.x;
	}

	public override void Init()
	{
		// First, so the bike lights follow the time of day.
		WeatherController.Instance.Init();
		int character = PlayerPrefs.GetInt("Character");
		foreach (PlayerParams rider in riders)
		{
			if (rider.ID == character)
			{
				player = rider;
			}
			rider.Init(rider.ID != character, false);
			rider.SetBikeLights(WeatherController.Instance.WeatherData.GetTrafficLights());
		}
		camera_start = ActionCam.position;
		worm.SetActive(true);
		race_started = true;
	}

	public override void Process()
	{
		foreach (PlayerParams rider in riders)
		{
			rider.Move(race_started ? velocity : 0f);
			rider.Process();
		}
		Vector3 position = ActionCam.position;
		position.x = GetPlayersPosX();
		ActionCam.position = position;
		if (race_started && GetPlayersPosX() > FinishF.position.x)
		{
			race_started = false;
		}
		WeatherController.Instance.Process();
	}

	public override void Release()
	{
		foreach (PlayerParams rider in riders)
		{
			rider.Release();
		}
		race_started = false;
		ActionCam.position = camera_start;
		WeatherController.Instance.Release();
	}

	/// <summary>
	/// The Jump button jumps. A screen tap keeps the speed up in the pro mode and jumps in the baby
	/// mode.
	/// </summary>
	public void OnTap(Vector2 point, bool jump)
	{
		if (jump || !mode)
		{
			player.Jump(point.x);
		}
		else
		{
			player.ModifyMotorTorque(tap_torque, true);
		}
	}

	public void OnPausePressed()
	{
		GameManager.Instance.Pause(!IsPaused());
	}

	public bool IsPaused()
	{
		return GameManager.Instance.gPaused;
	}

	public void HideWorm()
	{
		worm.SetActive(false);
	}
}
