using UnityEngine;

/// <summary>
/// The arcade layout. George pedals in place while the obstacles scroll toward him and come back
/// on the right once they leave the screen.
/// </summary>
public class PlaygroundController : BaseController
{
	public static PlaygroundController Instance;

	public AudioSource BarrierSounds;
	public AudioSource PlayerSounds;

	public GeorgeController George;
	public BarrierController[] barriers;
	public GameObject pause_menu;

	/// <summary>
	/// The obstacles' scroll in units per second and George's motor speed, at the base speed.
	/// </summary>
	public float ride_speed = 3f, pedal_speed = 80f;

	/// <summary>
	/// The fraction that each SpeedUp adds to the base speed.
	/// </summary>
	public float speed_step = 0.25f;

	/// <summary>
	/// Distance from George to the first obstacle and between the obstacles.
	/// </summary>
	public float barrier_distance = 6f;

	public int stars, hits;

	private float speed = 0;

	void Awake()
	{
		Instance = this;
	}

	public override void Init()
	{
		stars = 0;
		hits = 0;
		George.Init();
		for (int i = 0; i < barriers.Length; i++)
		{
			Vector3 position = barriers[i].transform.position;
			position.x = George.transform.position.x + barrier_distance * (i + 1);
			barriers[i].transform.position = position;
			barriers[i].Deactivate(false);
		}
		WeatherController.Instance.Init();
	}

	public override void Process()
	{
		George.Move(pedal_speed * (1 + speed));
		foreach (BarrierController barrier in barriers)
		{
			Vector3 position = barrier.transform.position;
			position.x -= ride_speed * (1 + speed) * Time.deltaTime;
			// Past the left edge it comes back on the right, behind the others, armed again.
			if (position.x < GetScreen.left - 1f)
			{
				position.x += barrier_distance * barriers.Length;
				barrier.Deactivate(false);
				barrier.HitDetected(false);
				barrier.UpdateSprite();
			}
			barrier.transform.position = position;
		}
		WeatherController.Instance.Process();
	}

	public override void Release()
	{
		AudioController.StopStream(BarrierSounds);
		AudioController.StopStream(PlayerSounds);
		WeatherController.Instance.Release();
	}

	public void IncreaseSpeed()
	{
		speed += speed_step;
		foreach (BarrierController barrier in barriers)
		{
			barrier.UpdateSpeed(speed);
		}
	}

	/// <summary>
	/// An obstacle hit by the player. Stars are collected, anything else counts as a hit.
	/// </summary>
	public void BarrierDetected(string tag)
	{
		if (tag.Equals("Star"))
		{
			stars++;
		}
		else
		{
			hits++;
		}
		George.Mouth.PlayLoughAnimation();
	}

	public void EnablePause(bool pause, bool menu)
	{
		GameManager.Instance.Pause(pause);
		foreach (BarrierController barrier in barriers)
		{
			barrier.PauseAnimation(pause);
		}
		pause_menu.SetActive(pause && menu);
	}

	public void OnPausePressed()
	{
		EnablePause(!IsPaused(), true);
	}

	public bool IsPaused()
	{
		return GameManager.Instance.gPaused;
	}

	public void ShowCarrierScreen()
	{
		AchievementsController.Instance.ShowScreen(stars, hits);
	}
}
