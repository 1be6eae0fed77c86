/*
 * ShowTutorial shows only the page at the given index; an index outside the array hides every
 * page.
 */
using UnityEngine;

public class TutorialController : MonoBehaviour
{
	public static TutorialController Instance;

	public GameObject[] pages;

	void Awake()
	{
		Instance = this;
	}

	public void ShowTutorial(int page)
	{
		for (int i = 0; i < pages.Length; i++)
		{
			pages[i].SetActive(i == page);
		}
	}
}
