/*
 * Runs the race mode from the menu and checks the riders' physics and the player's controls:
 * racing to the finish, jumps and double jumps, pause, the AI jump, barrier stops, pro-mode torque
 * and the worm. StartRace picks a mode button, moves to the second character, starts the race and
 * waits 30 frames. The player is read from Rider1 and an opponent from Rider0, and speeds come
 * from each rider's rigidbody velocity.
 */
using UnityEngine;
using Xunit;

public class RaceTests
{
	/// <summary>The race from the menu, with the second character chosen.</summary>
	static PlayerParams StartRace(string mode = "CharacterSelectMenuBaby")
	{
		Play.Start();
		Play.Run("tap PlayModeMenu", "frames 30", "tap " + mode, "tap NextCharacter", "tap Play2", "frames 30");
		return Play.Get<PlayerParams>("Rider1");
	}

	static Vector2 Velocity(PlayerParams rider)
	{
		return rider.rigidbody_component.velocity;
	}

	[Fact]
	public void ChosenCharacterRacesTheAiRidersToTheFinish()
	{
		PlayerParams player = StartRace();
		PlayerParams opponent = Play.Get<PlayerParams>("Rider0");
		Playground2Controller race = Playground2Controller.Instance;
		Assert.True(race.IsRaceStarted());
		// In the race the player's first sprite is drawn at order 111 and the opponent's at 10, so
		// the player is on top. After leaving the race, the player goes back to 11.
		Assert.Equal(111, player.SpriteOrderer.sprites[0].sortingOrder);
		Assert.Equal(10, opponent.SpriteOrderer.sprites[0].sortingOrder);
		Assert.Equal(12, player.Motors[0].motor.maxMotorTorque);
		Play.Run("frames 60");
		// After 60 frames the player's horizontal speed is 3.5, to three decimals.
		Assert.Equal(3.5f, Velocity(player).x, 3);
		// The bike light's alpha follows the weather data's traffic-light value.
		Assert.Equal(WeatherController.Instance.WeatherData.GetTrafficLights(), player.bike_lights.color.a, 3);

		// The race counts as over when IsRaceStarted turns false, and by then the player is past
		// FinishF.
		Play.Until(() => !race.IsRaceStarted());
		Assert.True(player.transform.position.x > race.FinishF.position.x);
		// Within 120 more frames every rider must be at horizontal speed 0, with the camera at the
		// player's x.
		Play.Run("frames 120");
		foreach (PlayerParams rider in race.riders)
		{
			Assert.Equal(0, Velocity(rider).x);
		}
		Assert.Equal(player.transform.position.x, race.ActionCam.position.x);

		// Rider2's SpriteOrderer is cleared first, so the return to the menu must still reset the
		// player's order with one orderer missing.
		Play.Get<PlayerParams>("Rider2").SpriteOrderer = null;
		Play.Run("tap RaceMenu");
		Assert.Equal(11, player.SpriteOrderer.sprites[0].sortingOrder);
	}

	[Fact]
	public void JumpButtonAndScreenTapsJumpAndDoubleJump()
	{
		PlayerParams player = StartRace();
		Animator mouth = player.MouthController.GetComponent<Animator>();
		// The first tap plays the jump sound. A tap 10 frames later, still in the air, plays the
		// flip sound and sets the mouth's jump trigger.
		Assert.Contains("sound player_jump", Play.Output(() => Play.Run("tap Jump")));
		Assert.True(Velocity(player).y > 0);
		Assert.Contains("sound rider_flip", Play.Output(() => Play.Run("frames 10", "tap Jump")));
		Assert.True(mouth.parameters["jump"]);
		float rising = Velocity(player).y;
		// A third tap in the air must not push the rider up, so the upward speed keeps falling.
		Play.Run("tap Jump");
		Assert.True(Velocity(player).y < rising);

		// After 120 frames, a screen touch at the rider's x and at y -4 makes the rider jump as
		// the button does.
		Play.Run("frames 120", "touch " + player.transform.position.x + " -4");
		Assert.True(Velocity(player).y > 0);
	}

	[Fact]
	public void PauseStopsTheRaceAndItsJumps()
	{
		PlayerParams player = StartRace();
		Play.Run("tap RacePause");
		Assert.True(Playground2Controller.Instance.IsPaused());
		Assert.Equal(0, Time.timeScale);
		Assert.Equal("RacePause_up_off", Play.Get<SpriteRenderer>("RacePause").sprite.name);
		float x = player.transform.position.x;
		// While paused, a jump tap and 10 frames leave both the position and the vertical speed
		// unchanged.
		Play.Run("tap Jump", "frames 10");
		Assert.Equal(x, player.transform.position.x);
		Assert.Equal(0, Velocity(player).y);

		Play.Run("tap RacePause", "frames 2");
		Assert.False(Playground2Controller.Instance.IsPaused());
		Assert.True(player.transform.position.x > x);
	}

	[Fact]
	public void AiRiderJumpsAfterPassingADetector()
	{
		StartRace();
		PlayerParams opponent = Play.Get<PlayerParams>("Rider0");
		// Once past x = 8, the opponent must jump, with vertical speed above 1, within 70 frames.
		Play.Until(() => opponent.transform.position.x > 8);
		bool jumped = false;
		for (int i = 0; i < 70 && !jumped; i++)
		{
			Play.Run("frames 1");
			jumped = Velocity(opponent).y > 1;
		}
		Assert.True(jumped);
	}

	[Fact]
	public void BarrierStopsTheRiderForItsHitDuration()
	{
		PlayerParams player = StartRace();
		// Past x = 29 the player is expected to be held: x stays exactly the same for 12 frames,
		// then moves on within 40 more.
		Play.Until(() => player.transform.position.x > 29);
		float x = player.transform.position.x;
		Play.Run("frames 12");
		Assert.Equal(x, player.transform.position.x);
		Play.Run("frames 40");
		Assert.True(player.transform.position.x > x);
	}

	[Fact]
	public void ProModeTorqueFallsAndScreenTapsRaiseIt()
	{
		// In pro mode, 400 frames without input drop the speed to between 0.01 and a quarter of
		// 3.5, that is 0.875.
		PlayerParams player = StartRace("CharacterSelectMenuPro");
		Play.Run("frames 400");
		Assert.InRange(Velocity(player).x, 0.01f, 3.5f * 0.25f);
		for (int i = 0; i < 10; i++)
		{
			// Ten touches under the rider must raise the speed above 1.5 within 5 frames, while
			// the vertical speed stays at or below 0, so here the touches do not jump.
			Play.Run("touch " + player.transform.position.x + " -4");
		}
		Play.Run("frames 5");
		Assert.True(Velocity(player).x > 1.5f);
		Assert.True(Velocity(player).y <= 0);
	}

	[Fact]
	public void TouchingTheWormHidesIt()
	{
		StartRace();
		Play.Run("tap Worm");
		Assert.False(Play.Active("Worm"));
	}
}
