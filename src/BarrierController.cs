/*
 * Runs one obstacle: the speed of its Animator or skeleton animation, its idle and hit sounds, and
 * its reaction when the player's collider enters its trigger. Start has to run first, since it
 * captures the base animation speed and the horizontal range that gates idle sounds. On the first
 * player hit the barrier marks itself deactivated and reports its tag to PlaygroundController. It
 * then either sets hit animations or runs a tween, and later hits are ignored until
 * Deactivate(false) is called. Many branches depend on the GameObject's tag.
 */
using UnityEngine;
using DG.Tweening;

public class BarrierController : MonoBehaviour
{
	public int frequency;
	public bool tree_hole = false;
	public bool deactivated = false;
	/// <summary>
	/// This stops a second punch-rotation tween from starting while one runs. The tween's
	/// OnComplete resets it.
	/// </summary>
	private bool isTweened = false;
	/// <summary>
	/// The base speed, set in Start: the Animator's speed, or 1.2 when a skeleton animation is
	/// assigned, which overrides the Animator value.
	/// </summary>
	private float animSpeed;
	/// <summary>
	/// The x component holds the left x limit and the y component the right x limit of the range
	/// where idle sounds play. It is not a position.
	/// </summary>
	private Vector2 screenBounds;
	public Sprite[] sprites;
	private SpriteRenderer rend;

	public Animator anim;
	public SkeletonAnimation s_anim;
	public string s_idle; //idle animation
	public string s_hit; // animation on hit


	public AudioClip IdleSound;
	public AudioClip OnHitSound;

	public void PauseAnimation(bool pause)
	{
		if(anim != null)
		{
			if(pause)
			{
				anim.speed = 0;
			}
			else
			{
				anim.speed = animSpeed;
			}
		}
		
		if(s_anim != null)
		{
			if(pause)
			{
				s_anim.timeScale = 0;
			}
			else
			{
				s_anim.timeScale = animSpeed;
			}
		}	
	}

	public void UpdateSpeed(float speed)
	{
		if(anim != null)
		{
			if(!tag.Equals("Fire"))
			{
				// Speed scales the base in proportion: base 1 with speed 0.5 gives 1.5. Fire keeps
				// its base speed on the Animator, but the skeleton branch below scales whatever
				// the tag.
				anim.speed = animSpeed + animSpeed * speed;
			}
			else
			{
				anim.speed = animSpeed;
			}
		}
		
		if(s_anim != null)
		{
			print("update speed " + speed);
			s_anim.timeScale = animSpeed + animSpeed * speed; 
		}
	}

	public void PlayIdleSound()
	{
		if(IdleSound != null)
		{
			if(transform.position.x < screenBounds.y && transform.position.x > screenBounds.x)
			{
				// Other tags restart the shared barrier source with a one-shot clip on every call.
				// Fire and TreeHole loop it and restart only when the clip differs or the source
				// has stopped, so repeated calls don't retrigger the loop.
				if(!tag.Equals("Fire") && !tag.Equals("TreeHole"))
				{
					AudioController.PlayStream(PlaygroundController.Instance.BarrierSounds,IdleSound);
				}
				else if(PlaygroundController.Instance.BarrierSounds.clip != IdleSound || !PlaygroundController.Instance.BarrierSounds.isPlaying)
				{
					AudioController.PlayStream(PlaygroundController.Instance.BarrierSounds,IdleSound,true);
				}
			}
			else
			{
				// The condition is an OR, so any playing source is stopped whatever clip it holds.
				if(PlaygroundController.Instance.BarrierSounds.clip == IdleSound || PlaygroundController.Instance.BarrierSounds.isPlaying)
				{
					AudioController.StopStream(PlaygroundController.Instance.BarrierSounds);
				}

			}
		}

	}

	public void Start()
	{
		// Star barriers don't fetch the Animator, so anim keeps any value set in the Inspector.
		if(!tag.Equals("Star"))
			{
				anim = this.gameObject.GetComponent<Animator>();
			}
		if(tag.Equals("TreeHole"))
		{
			tree_hole = true;
		}
		if(anim != null)
		{
			animSpeed = anim.speed;
			anim.enabled = true;
		}
		if(s_anim != null)
		{
			animSpeed = 1.2f;
		}
		rend = GetComponent<SpriteRenderer>();
		screenBounds.x = GetScreen.left - 0.5f;
		screenBounds.y = GetScreen.right + 10;


	}

	public void SwitchToIdle()
	{
		print("switch to idle");
		if(tag.Equals("Parrot"))
		{
			Vector3 temp = transform.position;
			temp.x = -20;
			transform.position = temp;
		}
	}

	public void EnableAnimator()
	{
		if(s_anim != null && s_idle != string.Empty)
		{
			s_anim.state.TimeScale = animSpeed;
			s_anim.state.SetAnimation(0,s_idle,true);
		}
	}

	public void HitDetected(bool param)
	{
		if(anim != null)
		{
			anim.SetBool("HitDetected",param);
		}
		if(s_anim != null && s_hit != string.Empty)
		{
			s_anim.state.SetAnimation(0,s_hit,false);
		}
	}

	public void UpdateSprite()
	{
		if(sprites.Length > 0)
		{
			// Random.Range with int arguments excludes the maximum, so the index runs from 0 to
			// Length minus 1. Picking a sprite also restarts the looping idle skeleton track.
			rend.sprite = sprites[Random.Range(0,sprites.Length)];
		}
		EnableAnimator();
	}

	public void Deactivate(bool param)
	{
		deactivated = param;
	}


	void OnTriggerEnter2D(Collider2D Hit)
	{
		if(Hit.tag.Equals("Player"))
		{
			if(!deactivated)
			{
				if(OnHitSound != null)
				{
					AudioController.PlaySound(OnHitSound, new Vector3());
				}
				// Deactivating before reporting the hit makes the whole reaction run once per
				// activation.
				Deactivate(true);
				PlaygroundController.Instance.BarrierDetected(tag);
				if(tag == "TreeHole")
				{
					AudioController.StopStream(PlaygroundController.Instance.BarrierSounds);
				}
				// These tags set the Animator's HitDetected bool and the skeleton hit track. Every
				// other tag gets a transform tween instead.
				if(tag.Equals("Water") || tag.Equals("Pumpkin") ||tag.Equals("Parrot") || tag.Equals("Duck"))
				{
					HitDetected(true);
				}

				else
				{
					// A Star barrier, or a hit that arrives while the punch tween still runs, goes
					// to the else branch. That branch disables the Animator and shrinks the
					// barrier to zero scale over 0.5 s.
					if(!isTweened && !tag.Equals("Star"))
					{
						isTweened = true;
						// Punch amplitude in degrees about z: 3.5 by default and 1 for TreeHole.
						float rot = 3.5f;
						if(tag.Equals("TreeHole"))
						{
							rot = 1f;
						}
						transform.DOPunchRotation(new Vector3(0,0,rot),0.4f,10,1).OnComplete(() => {
							isTweened = false;
						});
					}
					else
					{
						anim.enabled = false;
						transform.DOScale(Vector3.zero,0.5f);
					}
				}
			}
		}
	}
}
