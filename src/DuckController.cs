/*
 * Plays the duck's one-shot sound only while its x position lies between the left screen edge
 * minus 0.5 and the right edge plus 0.5, as captured in Start.
 */
using UnityEngine;

public class DuckController : MonoBehaviour {

	Vector2 screenBounds;
	public AudioClip Duck_Sound;

	public void PlayIdleSound()
	{
		if(transform.position.x < screenBounds.y && transform.position.x > screenBounds.x)
		{
			AudioController.PlaySound(Duck_Sound, new Vector3());		
		}
	}

	// Use this for initialization
	void Start () {

		screenBounds.x = GetScreen.left-0.5f;
		screenBounds.y = GetScreen.right+0.5f;
	}
}
