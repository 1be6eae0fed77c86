/*
 * Checks the menu side of the program: the saved sound and music toggles, AudioController's play,
 * pause and volume rules, buttons that press only on release, moving between layouts, character
 * and race-mode choice, the tutorial, and the ad and billing buttons. Most checks read sprite
 * names, active flags and AudioSource fields through Play. Engine.Quit followed by
 * Play.Start(fresh: false) keeps PlayerPrefs.txt, so a saved setting can be read back at the next
 * start.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// The sprite name shows a button's state, such as _down while pressed or _off when its option
	/// is off.
	/// </summary>
	static string Sprite(string button)
	{
		return Play.Get<SpriteRenderer>(button).sprite.name;
	}

	[Fact]
	public void SoundsAndMusicToggleAndAreReadBackAtTheNextStart()
	{
		Play.Start();
		AudioSource music = Play.Get<AudioSource>("GameManager");
		AudioSource stream = Play.Get<AudioSource>("BarrierSounds");
		// A stream is started first so that muting sounds has a playing source whose volume must
		// drop to 0.
		AudioController.PlayStream(stream);
		Play.Run("tap Sounds", "tap Music");
		Assert.False(AudioController.IsSoundsEnabled());
		Assert.Equal("Sounds_up_off", Sprite("Sounds"));
		Assert.Equal(0, stream.volume);
		Assert.Equal(0, music.volume);
		// Muted music keeps playing at volume 0, so turning it back on only raises the volume to
		// 1.
		Assert.True(music.isPlaying);

		Play.Run("tap Music");
		Assert.Equal("Music_up", Sprite("Music"));
		Assert.Equal(1, music.volume);

		Engine.Quit();
		// Only the saved flag can bring the sounds back off.
		AudioController.EnableSounds(true);
		// fresh: false keeps PlayerPrefs.txt, so the sounds-off flag saved by the tap must
		// override the EnableSounds(true) set just before.
		Play.Start(fresh: false);
		Play.Run("frames 1");
		Assert.False(AudioController.IsSoundsEnabled());
		Assert.True(AudioController.IsMusicEnabled());
		Assert.Equal("Sounds_up_off", Sprite("Sounds"));
	}

	[Fact]
	public void AudioControllerPlaysPausesResumesOnlyWhatIsOnAndStops()
	{
		Play.Start();
		AudioSource stream = Play.Get<AudioSource>("BarrierSounds");
		AudioSource music = Play.Get<AudioSource>("PlayerSounds");
		AudioClip clip = new AudioClip { name = "bell" };
		// With a clip and true, PlayStream sets the clip and loops. PlayMusic loops as well.
		AudioController.PlayStream(stream, clip, true);
		AudioController.PlayMusic(music);
		Assert.Same(clip, stream.clip);
		Assert.True(stream.loop && music.loop && stream.isPlaying && music.isPlaying);

		AudioController.SetSoundsVolume(0.5f);
		Assert.Equal(0.5f, stream.volume);
		// Pause(true) stops both sources. Pause(false) resumes only the enabled kind, so with
		// sounds disabled the stream stays stopped while the music restarts.
		AudioController.Pause(true);
		Assert.False(stream.isPlaying || music.isPlaying);
		AudioController.EnableSounds(false);
		AudioController.Pause(false);
		Assert.False(stream.isPlaying);
		Assert.True(music.isPlaying);
		// With sounds disabled, PlaySound prints nothing at all.
		Assert.Equal("", Play.Output(() => AudioController.PlaySound(clip)));

		AudioController.EnableSounds(true);
		// Enabling sounds again leaves the stream at the 0.5 set earlier.
		Assert.Equal(0.5f, stream.volume);
		Assert.Contains("sound bell at volume 0.5", Play.Output(() => AudioController.PlaySound(clip)));
		AudioController.StopStream(stream);
		// After StopStream the source no longer follows SetSoundsVolume and stays at 0.5 when the
		// volume goes to 1.
		AudioController.SetSoundsVolume(1);
		Assert.Equal(0.5f, stream.volume);
		// Release stops the music source too.
		AudioController.Release();
		Assert.False(music.isPlaying);
	}

	[Fact]
	public void ButtonPressesOnlyWhenLiftedOverIt()
	{
		Play.Start();
		GameObject play = Host.Find("Play");
		Vector3 point = Host.Point(play);
		// Touching down on the button shows its pressed sprite. The same touch moved 3 units down
		// shows it released, and moved back shows it pressed again.
		Host.Touch(point, point, TouchPhase.Began);
		Assert.Equal("Play_down", Sprite("Play"));
		Host.Touch(point + new Vector3(0, -3), point, TouchPhase.Moved);
		Assert.Equal("Play_up", Sprite("Play"));
		Host.Touch(point, point, TouchPhase.Moved);
		Assert.Equal("Play_down", Sprite("Play"));

		// A slide followed by a cancel leaves the button released and the menu in place.
		Play.Run("slide Play", "cancel Play");
		Assert.Equal("Play_up", Sprite("Play"));
		Assert.True(Play.Active("MenuLayout"));

		// An Ended touch after the cancel still leaves the menu open. Only the tap command opens
		// the arcade layout.
		Host.Touch(point, point, TouchPhase.Ended);
		Assert.True(Play.Active("MenuLayout"));
		Play.Run("tap Play");
		Assert.True(Play.Active("ArcadeLayout"));
		Assert.False(Play.Active("MenuLayout"));
	}

	[Fact]
	public void MenuNavigatesBetweenLayoutsAndExits()
	{
		Play.Start();
		// Going to the menu from the pause must clear gPaused and set Time.timeScale back to 1.
		Play.Run("tap Play", "tap Pause", "tap Menu");
		Assert.False(GameManager.Instance.gPaused);
		Assert.Equal(1, Time.timeScale);
		Assert.True(Play.Active("MainPanel"));
		Assert.False(Play.Active("ArcadeLayout"));

		// The 30 frames let the play-mode panel finish appearing before its buttons are tapped,
		// since CharacterAndRaceModeSelect shows it is still hidden after 20.
		Play.Run("tap PlayModeMenu", "frames 30", "tap CharacterSelectMenuBaby", "tap NextCharacter", "tap Play2");
		Assert.True(Play.Active("RaceLayout"));
		// One NextCharacter from the first character gives index 1, which must be written to
		// PlayerPrefs.txt.
		Assert.Contains("Character=1", File.ReadAllText("PlayerPrefs.txt"));

		Play.Run("tap RaceMenu");
		Assert.True(Play.Active("MainPanel"));
		Assert.False(Play.Active("RaceLayout"));
		// The rate and other-games buttons print the store addresses they open. The checks look
		// for the app's page and the publisher search.
		string links = Play.Output(() => Play.Run("tap Rate", "tap OtherGames"));
		Assert.Contains("market://details?id=com.samplestudio.super_bicycle", links);
		Assert.Contains("market://search?q=pub:SampleStudio", links);

		// The device's back key opens the dialogue.
		MenuController.Instance.ShowExitDialogue();
		// The dialogue is opened twice because CancelExit closes it. The second time, Exit must
		// set Engine.quit.
		Play.Run("tap CancelExit");
		Assert.False(Play.Active("ExitDialogue"));
		MenuController.Instance.ShowExitDialogue();
		Play.Run("tap Exit");
		Assert.True(Engine.quit);
	}

	[Fact]
	public void CharacterAndRaceModeSelect()
	{
		Play.Start();
		// The panel is still hidden after 20 frames and shown after 30, so its opening takes
		// between 21 and 30 frames.
		Play.Run("tap PlayModeMenu", "frames 20");
		Assert.False(Play.Active("PlayModePanel"));
		Play.Run("frames 10");
		Assert.True(Play.Active("PlayModePanel"));
		Assert.False(Play.Active("MainPanel"));

		Play.Run("tap CharacterSelectMenuPro");
		// GetMode is true after the pro choice and false after the baby choice.
		Assert.True(Playground2Controller.Instance.GetMode());
		Assert.True(Play.Active("Character0"));
		// PrevCharacter from Character0 wraps to Character2, and two NextCharacter taps go 2 to 0
		// to 1, so the selection cycles through three characters.
		Play.Run("tap PrevCharacter");
		Assert.True(Play.Active("Character2"));
		Play.Run("tap NextCharacter", "tap NextCharacter");
		Assert.True(Play.Active("Character1"));
		Assert.Equal(1, PlayerPrefs.GetInt("Character"));

		Play.Run("tap CharactersBack", "tap PlayModeMenu", "frames 30", "tap CharacterSelectMenuBaby");
		Assert.False(Playground2Controller.Instance.GetMode());
		Play.Run("tap CharactersBack", "tap PlayModeMenu", "frames 30");
		// After the baby choice the race-mode button shows its _off sprite. Tapping it turns the
		// mode on and the sprite to _up.
		Assert.Equal("RaceModeSelect_up_off", Sprite("RaceModeSelect"));
		Play.Run("tap RaceModeSelect");
		Assert.True(Playground2Controller.Instance.GetMode());
		Assert.Equal("RaceModeSelect_up", Sprite("RaceModeSelect"));

		// The mode must survive a restart that keeps the prefs file.
		Engine.Quit();
		Play.Start(fresh: false);
		Assert.True(Playground2Controller.Instance.GetMode());
	}

	[Fact]
	public void TutorialShowsItsFirstPage()
	{
		Play.Start();
		Play.Run("tap ShowTutorial");
		Assert.True(Play.Active("TutorialPage0"));
		Assert.False(Play.Active("TutorialPage1"));
	}

	[Fact]
	public void AdAndBillingButtonsReachTheirServices()
	{
		Play.Start();
		// Play is tapped last so that the fullscreen banner also shows up in the captured output.
		string output = Play.Output(() => Play.Run("tap RefreshSmallBanner", "tap Purchase", "tap NoAds", "tap Play"));
		Assert.Contains("ads: small banner refreshed", output);
		// Purchase and NoAds each print the unpaid billing line once. Splitting on it gives three
		// pieces, and three minus one is 2.
		Assert.Equal(2, output.Split("billing: admob not purchased (unpaid)").Length - 1);
		Assert.Contains("ads: fullscreen banner shown", output);
	}
}
