using UnityEngine;

/// <summary>
/// The career screen, showing what the ride counted.
/// </summary>
public class AchievementsController : MonoBehaviour
{
	public static AchievementsController Instance;

	public GameObject self;

	public int stars, hits;

	void Awake()
	{
		Instance = this;
	}

	public void ShowScreen(int stars, int hits)
	{
		this.stars = stars;
		this.hits = hits;
		self.SetActive(true);
	}

	public void ExitScreen()
	{
		self.SetActive(false);
	}
}
