/*
 * A touch button built on InputBase. Touch down takes input focus and shows the pressed sprite,
 * and moving swaps between pressed and released sprites as the finger leaves or re-enters the
 * collider. Touch up fires OnButtonPress only when released over the collider. OnButtonPress plays
 * the click sound and chooses a handler by the Button type, which reaches audio settings, scene
 * transitions, ads, billing and menu singletons. Radio buttons hold an on/off state in is_enabled,
 * set from audio or race-mode settings, and choose between four sprites.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ButtonController : InputBase
{
	public enum Button{Sounds,
						Music,
						Play,
						Play2,
						Settings,
						Pause,
						Resume,
						Menu,
						Restart,
						Purchase,
						ShowMenu,
						Exit,
						CancelExit,
						SpeedUp,
						SpeedDown,
						Achievements,
						Rate,
						OtherGames,
						Continue,
						DoNothing,
						NoAds,
						RefreshSmallBanner,
						WormTouch,
						NextCharacter,
						PrevCharacter,
						CharacterSelectMenuBaby,
						PlayModeMenu,
						RaceModeSelect,
						Jump,
						ShowTutorial,
           			CharacterSelectMenuPro};

	public Button type;

	/// <summary>
	/// For radio buttons this is the on/off state, which picks sprites 0 and 1 when on and 2 and 3
	/// when off.
	/// </summary>
	public bool is_enabled = true;

	/// <summary>
	/// Sprite order: 0 released and 1 pressed. Radio buttons add 2 released-off and 3 pressed-off.
	/// With an empty array the renderer is never touched.
	/// </summary>
	public Sprite[] sprites;

	public bool radio = false;

	public AudioClip click_sound;

	private SpriteRenderer button_renderer;

	void Awake()
	{
		// The renderer is cached here so it exists before Start calls Init, which swaps sprites.
		button_renderer = this.gameObject.GetComponent<SpriteRenderer>();

	}


	void Start()
	{
		Init();
	}

	// Use this for initialization
	public void Init () 
	{
		// Only these three types sync with outside state. Other radio buttons keep the value of
		// is_enabled set in the Inspector.
		if(radio)
		{
			if(type == Button.Music)
			{
				SwitchRadio(AudioController.IsMusicEnabled());
			}
			else if(type == Button.Sounds)
			{
				SwitchRadio(AudioController.IsSoundsEnabled());
			}
			else if(type == Button.RaceModeSelect)
			{
				SwitchRadio(Playground2Controller.Instance.GetMode());
			}
		}
		ButtonUp();
	}

	public void SetButtonState(bool enable)
	{
		is_enabled = enable;
		ButtonUp();
	}
		
	private void SwitchRadio(bool enable)
	{
		is_enabled = enable;
	}
	
	public void SoundsButton()
	{
		AudioController.EnableSounds(!AudioController.IsSoundsEnabled());
		// The flag is read back after the toggle, so the sprite follows AudioController's actual
		// state.
		SetButtonState(AudioController.IsSoundsEnabled());
	}
	

	public void MusicButton()
	{
		AudioController.EnableMusic(!AudioController.IsMusicEnabled());
		SetButtonState(AudioController.IsMusicEnabled());
	}

		
	public void PlayButton()
	{
		if (PlaygroundController.Instance.IsPaused())
		{
			PlaygroundController.Instance.EnablePause(false, false);
		}
		ManagerGoogle.Instance.ShowFullscreenBanner();
		GameManager.Instance.LayoutTransition(GameManager.Scenes.Arcade);
	}
	


	public void Play2Button()
	{
		ManagerGoogle.Instance.ShowFullscreenBanner();
		GameManager.Instance.LayoutTransition(GameManager.Scenes.Racing);
	}

	/// <summary>
	/// Sets race mode to true, then takes the same ad and Racing transition steps as Play2Button.
	/// </summary>
	public void Play3Buton()
	{
		Playground2Controller.Instance.SwitchMode(true);
		ManagerGoogle.Instance.ShowFullscreenBanner();
		GameManager.Instance.LayoutTransition(GameManager.Scenes.Racing);
	}

	
	public void SpeedUp()
	{
		PlaygroundController.Instance.IncreaseSpeed();
	}
	public void SpeedDown()
	{
	}

	
	public void ShowMenu()
	{
		MenuController.Instance.ShowMenu();
	}
	
	public void Exit()
	{
		Application.Quit();
	}

	public void CancelExit()
	{
	}

	public void AchievementsTap()
	{
		AchievementsController.Instance.ExitScreen();
	}

	public void SettingsButton()
	{
	}
	
	public void MenuButton()
	{
		if (GameManager.Instance.gPaused)
		{
			GameManager.Instance.Pause(false);
		}
		GameManager.Instance.LayoutTransition(GameManager.Scenes.Menu);
	}
	
	
	/// <summary>
	/// Each playground is checked on its own. The button state is the inverse of the pause flag, so
	/// a radio button shows its off sprites while paused.
	/// </summary>
	public void PauseButton()
	{
		if(PlaygroundController.Instance.self.activeInHierarchy)
		{
			PlaygroundController.Instance.OnPausePressed();
			SetButtonState(!PlaygroundController.Instance.IsPaused());
		}
		if(Playground2Controller.Instance.self.activeInHierarchy)
		{
			Playground2Controller.Instance.OnPausePressed();
			SetButtonState(!Playground2Controller.Instance.IsPaused());
		}
	}
	
	public void ResumeButton()
	{
	}
	
	
	public void RestartButton()
	{
	}
	
		
	public void PurchaseButton()
	{
		BillingManager.Instance.Purchase("admob");
	}

	public void OtherGames()
	{
		Application.OpenURL("market://search?q=pub:SampleStudio");
	}

	public void Rate()
	{
		Application.OpenURL("market://details?id=com.samplestudio.super_bicycle");
	}

	public void NoAds()
	{
		
	}

	public void AchievementsButton()
	{
		PlaygroundController.Instance.ShowCarrierScreen();
	}

	public void Continue()
	{
		AchievementsController.Instance.ExitScreen();
	}

	public void DoNothing()
	{

	}

	public void RefreshSmallBanner()
	{
		AdmobAd.Instance().RefreshBannerAd();
	}

	public void ChangeCharacter(bool next)
	{
		MenuController.Instance.ChangeCharacter(next);
	}

	public void WormTouch()
	{
		if(Playground2Controller.Instance.self.activeInHierarchy)
		{
			Playground2Controller.Instance.HideWorm();
		}
	}

	/// <summary>
	/// mode goes to SwitchMode even when show is false, so PlayModeMenu, which uses the default,
	/// resets race mode to false.
	/// </summary>
	public void ShowCharactersSelect(bool show, bool mode = false)
	{
		Playground2Controller.Instance.SwitchMode(mode);
		if(show == true)
		{
			MenuController.Instance.ShowCharactersSelectMenu();
		}
		else
		{
			MenuController.Instance.ShowPlayModeMenu(0.5f);
		}
	}

	public void Jump()
	{
		if(Playground2Controller.Instance.self.activeInHierarchy)
		{
			Playground2Controller.Instance.OnTap(Vector2.zero, true);
		}
	}

	public void RaceModeSelect()
	{
		// GetMode is read back after the toggle, so the saved RacingMode value and the sprite both
		// follow the new mode.
		Playground2Controller.Instance.SwitchMode(!Playground2Controller.Instance.GetMode());
		PlayerPrefs.SetInt("RacingMode",Playground2Controller.Instance.GetMode() ? 1 : 0);
		SetButtonState(Playground2Controller.Instance.GetMode());
	}

	public void ShowTutorial()
	{
		TutorialController.Instance.ShowTutorial(0);
	}

	public void OnButtonPress()
	{
		if (click_sound != null)
		{
			AudioController.PlaySound(click_sound, new Vector3());
		}
		else
		{
			print("WARNING: Click sound is not attached to button '"+ gameObject.name +"'");
		}

		// NoAds reuses the purchase handler, and CancelExit opens the exit dialogue rather than
		// calling the empty CancelExit method.
		switch(type)
		{
			case Button.Sounds:
				SoundsButton();
			break;
			
			case Button.Music:
				MusicButton();
			break;

			case Button.Play:
				PlayButton();
			break;

			case Button.Play2:
				Play2Button();
			// Writes pending PlayerPrefs changes, such as RacingMode, to disk.
			PlayerPrefs.Save();
				break;

		case Button.Settings:
			SettingsButton();
			break;

		case Button.Menu:
			MenuButton();
			break;

		case Button.Pause:
			PauseButton();
			break;

		case Button.Resume:
			ResumeButton();
			break;

		case Button.Restart:
			RestartButton();
			break;

		case Button.Purchase:
			PurchaseButton();
			break;

		case Button.ShowMenu:
			ShowMenu();
			break;

		case Button.CancelExit:
			MenuController.Instance.ShowExitDialogue();
			break;

		case Button.Exit:
			Exit();
			break;

		case Button.SpeedUp:
			SpeedUp();
			break;

		case Button.SpeedDown:
			SpeedDown();
			break;

		case Button.OtherGames:
			OtherGames();
			break;

		case Button.Rate:
			Rate();
			break;

		case Button.Achievements:
			AchievementsButton();
			break;

		case Button.Continue:
			Continue();
			break;

		case Button.DoNothing:
			DoNothing();
			break;
			
		case Button.NoAds:
			PurchaseButton();
			break;

		case Button.RefreshSmallBanner:
			RefreshSmallBanner();
			break;

		case Button.WormTouch:
			WormTouch();
			break;

		// NextCharacter passes true and PrevCharacter passes false. The flag goes unchanged to
		// MenuController.
		case Button.NextCharacter:
			ChangeCharacter(true);
			break;

		case Button.PrevCharacter:
			ChangeCharacter(false);
			break;

		// Baby opens character select with race mode false, and the Pro case below passes true.
		case Button.CharacterSelectMenuBaby:
			ShowCharactersSelect(true);
			break;

		case Button.PlayModeMenu:
			ShowCharactersSelect(false);
			break;

		case Button.RaceModeSelect:
			RaceModeSelect();
			break;

		case Button.Jump:
			Jump();
			break;

		case Button.ShowTutorial:
			ShowTutorial();
			break;

		case Button.CharacterSelectMenuPro:
			ShowCharactersSelect(true, true);
			break;


			
		default:	
			break;
		}
	}


	
	public void ButtonDown()
	{
		// When the array is not empty, index 1 must exist, and for radio buttons index 3 must also
		// exist.
		if(sprites.Length > 0)
		{
			if(radio)
			{
				button_renderer.sprite = is_enabled ? sprites[1] : sprites[3];
			}
			else
			{
				button_renderer.sprite = sprites[1];
			}
		}		

	}
	
	public void ButtonUp()
	{
		if(sprites.Length > 0)
		{
			if(radio)
			{
				button_renderer.sprite = is_enabled ? sprites[0] : sprites[2];
			}
			else
			{
				button_renderer.sprite = sprites[0];
			}
		}
	}
	
	public override bool OnTouchDown(Vector2 point)
	{
		focus = true;
		// Focus is registered with InputManager as well as locally, and the method returns true in
		// every case.
		InputManager.Instance.SetFocus(GetComponent<InputBase>());
		ButtonDown();
		return true;
	}
	
	public override bool OnTouchUp(Vector2 point)
	{
		if (focus)
		{
			focus = false;
			InputManager.Instance.RemoveFocus(GetComponent<InputBase>());
			ButtonUp();
			// The press fires only if the release point is still inside the collider, so dragging
			// off cancels it.
			if (gameObject.GetComponent<Collider2D>().OverlapPoint(point))
			{
				OnButtonPress();
			}
		}
		return true;
	}
	
	public override bool OnTouchMove(Vector2 point)
	{
		if (focus)
		{
			// Dragging off shows the released sprite and dragging back shows the pressed one,
			// which matches whether a release at that point would fire.
			if(gameObject.GetComponent<Collider2D>().OverlapPoint(point))
			{
				ButtonDown();
			}
			else
			{
				ButtonUp();
			}
			
		}
		return true;
	}
	
	public override bool OnTouchExit(Vector2 point)
	{
		// Focus is dropped only locally here: unlike OnTouchUp, RemoveFocus is not called.
		focus = false;
		ButtonUp();
		return true;
	}
	
}
