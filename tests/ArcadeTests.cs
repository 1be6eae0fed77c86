/*
 * Drives the arcade ride through Play's host commands and checks its obstacles, the speed-up,
 * pause, the career screen, the idle sounds and the mouth's animations against the controllers'
 * public fields. Each test starts with Play.Start, which resets the engine and drops the saved
 * prefs. Time is then moved on with frame commands or with Play.Until, which runs one frame at a
 * time and fails the test if its condition still doesn't hold after its limit, 3000 frames by
 * default.
 */
using UnityEngine;
using Xunit;

public class ArcadeTests
{
	/// <summary>
	/// Runs one frame after the Play tap before reading PlaygroundController.Instance, so the
	/// caller gets the ride that the tap opened.
	/// </summary>
	static PlaygroundController StartRide()
	{
		Play.Start();
		Play.Run("tap Play", "frames 1");
		return PlaygroundController.Instance;
	}

	static BarrierController Barrier(string name)
	{
		return Play.Get<BarrierController>(name);
	}

	[Fact]
	public void GeorgePedalsAndTheObstaclesHitHimThenComeBackArmed()
	{
		PlaygroundController ride = StartRide();
		BarrierController water = Barrier("Water");
		// Play.Output keeps everything printed until the water obstacle reports itself
		// deactivated, so the hit sound can be checked after the wait.
		string output = Play.Output(() => Play.Until(() => water.deactivated));
		Assert.Equal(2, Play.Get<Animator>("Pedals").speed);
		Assert.Contains("sound Water_hit", output);
		Assert.True(water.anim.parameters["HitDetected"]);
		Assert.Equal(1, ride.hits);

		// The parrot and the stone are waited on in turn. The star is only checked once the stone
		// has been hit.
		BarrierController parrot = Barrier("Parrot"), star = Barrier("Star"), stone = Barrier("Stone");
		Play.Until(() => parrot.deactivated);
		Assert.Equal("hit", parrot.s_anim.state.current);
		Play.Until(() => stone.deactivated);
		// Three more frames let the stone's rotation and the star's shrinking show up before their
		// transforms are read.
		Play.Run("frames 3");
		Assert.NotEqual(0, stone.transform.rotation.z);
		Assert.True(star.transform.localScale.x < 1);
		Assert.Equal(1, ride.stars);
		// By the time the stone has been hit, hits stands at 7 and stars at 1.
		Assert.Equal(7, ride.hits);

		// The parrot flies off at the end of its hit animation and comes back on the right.
		Play.Run("send Parrot SwitchToIdle", "frames 1");
		Assert.False(parrot.deactivated);
		Assert.True(parrot.transform.position.x > GetScreen.right);
		Assert.Equal("idle", parrot.s_anim.state.current);
		Assert.NotNull(Play.Get<SpriteRenderer>("Parrot").sprite);
	}

	[Fact]
	public void SpeedUpSpeedsTheRideAndTheAnimations()
	{
		StartRide();
		BarrierController water = Barrier("Water");
		Play.Run("tap SpeedUp", "frames 1");
		// The position is read across exactly one frame after the tap's own frame, so the
		// difference is one frame's step. At 3.75 units a second over 60 frames that is 0.0625,
		// compared to 4 decimal places.
		float x = water.transform.position.x;
		Play.Run("frames 1");
		Assert.Equal(3.75f / 60f, x - water.transform.position.x, 4);
		Assert.Equal(2.5f, Play.Get<Animator>("Pedals").speed);
		Assert.Equal(1.25f, water.anim.speed);
		// Fire keeps animator speed 1 while water goes to 1.25, so the speed-up changes some
		// obstacles' animators and not others.
		Assert.Equal(1f, Barrier("Fire").anim.speed);
		Assert.Equal(1.5f, Barrier("Parrot").s_anim.timeScale, 4);
	}

	[Fact]
	public void PauseFreezesTheRideAndResumes()
	{
		PlaygroundController ride = StartRide();
		BarrierController water = Barrier("Water");
		// PlayIdleSound is sent before the pause so that BarrierSounds has something playing,
		// which the pause must stop and the resume must start again.
		Play.Run("send Water PlayIdleSound", "tap Pause");
		Assert.True(GameManager.Instance.gPaused);
		Assert.Equal(0, Time.timeScale);
		Assert.False(ride.BarrierSounds.isPlaying);
		Assert.Equal(0, water.anim.speed);
		Assert.Equal(0, Barrier("Parrot").s_anim.timeScale);
		Assert.True(Play.Active("PauseMenu"));
		Assert.Equal("Pause_up_off", Play.Get<SpriteRenderer>("Pause").sprite.name);
		// Ten paused frames must leave the water exactly where it was, with Time.timeScale at 0.
		float x = water.transform.position.x;
		Play.Run("frames 10");
		Assert.Equal(x, water.transform.position.x);

		// A second Pause tap resumes the ride, and its one frame lets the water move left of x.
		Play.Run("tap Pause", "frames 1");
		Assert.False(GameManager.Instance.gPaused);
		Assert.True(ride.BarrierSounds.isPlaying);
		Assert.Equal(1, water.anim.speed);
		Assert.False(Play.Active("PauseMenu"));
		Assert.True(water.transform.position.x < x);

		// PausePlay on the pause menu also resumes, and the arcade layout stays active.
		Play.Run("tap Pause", "tap PausePlay");
		Assert.False(GameManager.Instance.gPaused);
		Assert.True(Play.Active("ArcadeLayout"));
	}

	[Fact]
	public void CareerScreenShowsTheRidesCountsAndCloses()
	{
		PlaygroundController ride = StartRide();
		// Waits for the first hit so the career screen has a nonzero count to show.
		Play.Until(() => ride.hits == 1);
		Play.Run("tap Achievements");
		Assert.True(Play.Active("Career"));
		Assert.Equal(1, AchievementsController.Instance.hits);
		Assert.Equal(0, AchievementsController.Instance.stars);
		Play.Run("tap Continue");
		Assert.False(Play.Active("Career"));
		// After reopening, sending AchievementsTap straight to the Continue object must close the
		// screen as well.
		Play.Run("tap Achievements", "send Continue AchievementsTap");
		Assert.False(Play.Active("Career"));
	}

	[Fact]
	public void IdleSoundsPlayOnlyOnScreenAndFireLoops()
	{
		PlaygroundController ride = StartRide();
		// Water's idle clip goes to the shared BarrierSounds source without looping.
		Play.Run("send Water PlayIdleSound");
		Assert.Equal("Water_idle", ride.BarrierSounds.clip.name);
		Assert.False(ride.BarrierSounds.loop);

		BarrierController fire = Barrier("Fire");
		// Fire is moved to (0, -2) before its idle message and then plays a looping clip. Moved to
		// (-20, -2), the same message stops BarrierSounds instead.
		fire.transform.position = new Vector3(0, -2);
		Play.Run("send Fire PlayIdleSound");
		Assert.Equal("Fire_idle", ride.BarrierSounds.clip.name);
		Assert.True(ride.BarrierSounds.loop && ride.BarrierSounds.isPlaying);
		fire.transform.position = new Vector3(-20, -2);
		Play.Run("send Fire PlayIdleSound");
		Assert.False(ride.BarrierSounds.isPlaying);

		// The duck gives no quack at its start position but does once moved to (0, -2), so its
		// start position counts as off screen.
		Assert.DoesNotContain("quack", Play.Output(() => Play.Run("send Duck PlayIdleSound")));
		Barrier("Duck").transform.position = new Vector3(0, -2);
		Assert.Contains("sound quack", Play.Output(() => Play.Run("send Duck PlayIdleSound")));
	}

	[Fact]
	public void DeactivatedObstacleIgnoresGeorge()
	{
		PlaygroundController ride = StartRide();
		BarrierController water = Barrier("Water");
		// Deactivate(true) is called right after the start. The ride then runs until the water is
		// left of x = -6, and neither a hit nor the hit sound may appear.
		water.Deactivate(true);
		string output = Play.Output(() => Play.Until(() => water.transform.position.x < -6));
		Assert.Equal(0, ride.hits);
		Assert.DoesNotContain("Water_hit", output);
	}

	[Fact]
	public void MouthLaughsAtMostOnceInFiveSecondsAndOnlyTheMouthJumps()
	{
		PlaygroundController ride = StartRide();
		// With ride_speed at 0, 300 frames pass before the first laugh attempt.
		Play.Run("set PlaygroundController PlaygroundController.ride_speed 0", "frames 300");
		MouthAnimationScript mouth = Play.Get<MouthAnimationScript>("Mouth");
		Animator anim = Play.Get<Animator>("Mouth");
		// A single call may not set the parameter, so PlayLoughAnimation is called up to 500 times
		// until lough appears.
		for (int i = 0; i < 500 && !anim.parameters.ContainsKey("lough"); i++) mouth.PlayLoughAnimation();
		Assert.True(anim.parameters.ContainsKey("lough"));
		anim.parameters.Clear();
		// Straight after a laugh, 500 more calls without any frame in between must set nothing.
		for (int i = 0; i < 500; i++) mouth.PlayLoughAnimation();
		Assert.Empty(anim.parameters);

		Play.Run("send Mouth PlayLoughSound");
		Assert.Equal("laugh", ride.PlayerSounds.clip.name);
		ride.PlayerSounds.Stop();
		// After the clip is stopped, a second PlayLoughSound right away must leave PlayerSounds
		// silent.
		Play.Run("send Mouth PlayLoughSound");
		Assert.False(ride.PlayerSounds.isPlaying);

		mouth.PlayJumpAnimation();
		Play.Run("send Mouth PlayJumpSound");
		Assert.True(anim.parameters["jump"]);
		Assert.Equal("mouth_jump", ride.PlayerSounds.clip.name);
		anim.parameters.Clear();
		// Renamed to Head, the same object no longer sets jump, so the jump depends on the
		// object's name.
		mouth.gameObject.name = "Head";
		mouth.PlayJumpAnimation();
		Assert.Empty(anim.parameters);
	}
}
