/*
 * Sets the mouth's lough and jump animation triggers and plays the matching clips on the
 * playground's player source. Each Play*Animation method raises a flag, and the matching
 * Play*Sound method plays its clip only while that flag is set, then clears it. Each sound
 * therefore plays at most once per triggered animation.
 */
using UnityEngine;

public class MouthAnimationScript : MonoBehaviour {

	bool jump = false;
	bool lough = false;
	int maxLoughInterval = 8, minLoughInterval = 0;
	int chance;
	float min_time_lough = 5;
	float last_time_lough = 0;

	string stateName;

	public AudioClip PeppaLough, PeppaJump;

	private Animator anim;

	void Start () 
	{
		anim = GetComponent<Animator>();
		if(anim == null)
		{
			print("No animator attached to " + gameObject.name);
		}
	}

	public void PlayLoughSound()
	{
		if(lough)
		{
			if(PeppaLough == null)
			{
				print ("No sound attached for  peppa lough");
			}
			else
			{
				AudioController.PlayStream(PlaygroundController.Instance.PlayerSounds, PeppaLough );
			}
			lough = false;
		}
	}

	public void PlayJumpSound()
	{
		if(jump)
		{
			if(PeppaJump == null)
			{
				print ("No sound attached for  peppa jump");
			}
			else
			{
				AudioController.PlayStream(PlaygroundController.Instance.PlayerSounds, PeppaJump );
			}
			jump = false;
		}
	}


	public void PlayLoughAnimation()
	{
		if(!PlaygroundController.Instance.IsPaused())
		{
			// After more than 5 s since the last lough, Random.Range(0,30) returns 0 to 29. The
			// strict bounds pass only 1 to 7, a chance of about 7 in 30.
			if(Time.time - last_time_lough > min_time_lough )
			{
				chance = Random.Range(0,30);
				if(minLoughInterval < chance && chance < maxLoughInterval)
				{
					anim.SetTrigger("lough");
					lough = true;
					last_time_lough = Time.time;
				}
			}
		}
	}

	public void PlayJumpAnimation()
	{
		if(gameObject.name == "Mouth")
		{
			anim.SetTrigger("jump");
			jump = true;
		}
	}
}
