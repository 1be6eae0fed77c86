// The example host's scene: builds in code what the Unity scene file would hold. Sprites and clips
// are blank placeholders that carry a name only.
using System.Collections.Generic;
using UnityEngine;
using Type = ButtonController.Button;

public static class Scene
{
	/// <summary>
	/// The next free place in the button grid; Build resets it, so a second build starts again at
	/// the top left.
	/// </summary>
	static int slot;

	public static void Build()
	{
		slot = 0;
		GameObject camera = Make("Main Camera");
		// Camera.main finds the camera by this tag, and Touch, InputManager and GetScreen all go
		// through Camera.main.
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();

		// Input first, so a touch is read before the frame's layout Process moves the camera.
		GameObject manager = Make("GameManager");
		manager.AddComponent<InputManager>();
		GameManager game = manager.AddComponent<GameManager>();
		// The music source sits on the manager's own object; GameManager.Start plays it through
		// AudioController.
		game.music = manager.AddComponent<AudioSource>();
		game.music.clip = new AudioClip { name = "music" };

		// Weather is built before the layouts and hangs its sky under the camera transform.
		BuildWeather(camera.transform);
		// The order must match GameManager.Scenes, which is Menu, Arcade, Racing, because
		// LayoutTransition indexes this array with the enum's value.
		game.layouts = new BaseController[] { BuildMenu(), BuildArcade(), BuildRace(camera.transform) };
	}

	static BaseController BuildMenu()
	{
		MenuController menu = Make("MenuController").AddComponent<MenuController>();
		// Every menu part below hangs under this root, which starts inactive until GameManager
		// switches to the menu.
		Transform root = Layout(menu, "MenuLayout");

		// Made with Make rather than Panel, so the main panel starts active;
		// MenuController.ShowPanel then decides which panel shows.
		menu.main_menu = Make("MainPanel", root);
		Button("Sounds", Type.Sounds, menu.main_menu).radio = true;
		Button("Music", Type.Music, menu.main_menu).radio = true;
		// Each of these gets a button named after its enum value, each in its own grid place.
		foreach (Type type in new[] { Type.Play, Type.PlayModeMenu, Type.ShowTutorial, Type.Rate, Type.OtherGames, Type.Purchase,
			Type.NoAds, Type.RefreshSmallBanner, Type.Settings, Type.Resume, Type.Restart, Type.SpeedDown, Type.DoNothing })
		{
			Button(type.ToString(), type, menu.main_menu);
		}

		menu.play_mode_menu = Panel("PlayModePanel", root);
		Button("CharacterSelectMenuBaby", Type.CharacterSelectMenuBaby, menu.play_mode_menu);
		Button("CharacterSelectMenuPro", Type.CharacterSelectMenuPro, menu.play_mode_menu);
		Button("RaceModeSelect", Type.RaceModeSelect, menu.play_mode_menu).radio = true;
		Button("ShowMenu", Type.ShowMenu, menu.play_mode_menu);

		menu.characters_menu = Panel("CharactersPanel", root);
		Button("NextCharacter", Type.NextCharacter, menu.characters_menu);
		Button("PrevCharacter", Type.PrevCharacter, menu.characters_menu);
		Button("Play2", Type.Play2, menu.characters_menu);
		// It shares the ShowMenu type with the play-mode menu's button, so the two buttons act
		// alike and differ only by name.
		Button("CharactersBack", Type.ShowMenu, menu.characters_menu);
		// There are three character panels, one for each rider built in BuildRace, since index i
		// shows the rider with ID i; ChangeCharacter wraps over these three, so stepping back from
		// 0 reaches 2.
		menu.characters = new GameObject[3];
		for (int i = 0; i < menu.characters.Length; i++)
		{
			menu.characters[i] = Panel("Character" + i, menu.characters_menu.transform);
		}

		menu.exit_dialogue = Panel("ExitDialogue", root);
		Button("Exit", Type.Exit, menu.exit_dialogue);
		Button("CancelExit", Type.CancelExit, menu.exit_dialogue);

		TutorialController tutorial = Make("Tutorial", root).AddComponent<TutorialController>();
		// Both pages start inactive as children of the tutorial object, which stays active under
		// the menu root.
		tutorial.pages = new[] { Panel("TutorialPage0", tutorial.transform), Panel("TutorialPage1", tutorial.transform) };
		return menu;
	}

	static BaseController BuildArcade()
	{
		// One holder carries both the arcade controller and, further down, the career screen.
		GameObject holder = Make("PlaygroundController");
		PlaygroundController arcade = holder.AddComponent<PlaygroundController>();
		// The sound sources are child objects of the holder, outside the layout root.
		arcade.BarrierSounds = Part<AudioSource>("BarrierSounds", holder.transform);
		arcade.PlayerSounds = Part<AudioSource>("PlayerSounds", holder.transform);
		Transform root = Layout(arcade, "ArcadeLayout");

		// George stands 5 units left of and 2 below the holder's origin, and the barriers share
		// his y of -2.
		GameObject george = Make("George", root, -5, -2);
		george.tag = "Player";
		// Zero gravity keeps him from falling, as the arcade builds no ground.
		george.AddComponent<Rigidbody2D>().gravityScale = 0;
		Box(george, 1.5f, 1.5f, false);
		arcade.George = george.AddComponent<GeorgeController>();
		// Two hinge joints serve as his motors.
		arcade.George.Motors = new[] { george.AddComponent<HingeJoint2D>(), george.AddComponent<HingeJoint2D>() };
		arcade.George.CenterOfMass = Make("CenterOfMass", george.transform, 0, -0.3f).transform;
		arcade.George.PedalsA = Part<Animator>("Pedals", george.transform);
		arcade.George.Mouth = Mouth(george.transform);

		// Barrier order counts: PlaygroundController.Init places barrier i at George's x plus 6
		// times (i + 1), so from -5 they sit at 1, 7 and so on up to 43, and the Duck must stay at
		// index 3.
		string[] tags = { "Water", "Pumpkin", "Parrot", "Duck", "Fire", "TreeHole", "Star", "Stone" };
		arcade.barriers = new BarrierController[tags.Length];
		for (int i = 0; i < tags.Length; i++)
		{
			// The x of 0 is only a start, since Init moves each barrier.
			GameObject obj = Make(tags[i], root, 0, -2);
			obj.tag = tags[i];
			// Barriers get trigger boxes, unlike George's solid one.
			Box(obj, 1, 1, true);
			obj.AddComponent<SpriteRenderer>();
			BarrierController barrier = arcade.barriers[i] = obj.AddComponent<BarrierController>();
			// Two sprites each, named from the tag, such as Water0 and Water1.
			barrier.sprites = new[] { new Sprite { name = tags[i] + "0" }, new Sprite { name = tags[i] + "1" } };
			barrier.IdleSound = new AudioClip { name = tags[i] + "_idle" };
			barrier.OnHitSound = new AudioClip { name = tags[i] + "_hit" };
			if (tags[i] == "Parrot")
			{
				// Driven by a Spine skeleton, which starts on its idle animation.
				barrier.s_anim = obj.AddComponent<SkeletonAnimation>();
				barrier.s_idle = "idle";
				barrier.s_hit = "hit";
				barrier.s_anim.state.SetAnimation(0, "idle", true);
			}
			else
			{
				// Every other barrier uses an Animator instead.
				barrier.anim = obj.AddComponent<Animator>();
			}
		}
		// Index 3 is the Duck in tags, the only barrier given a DuckController.
		arcade.barriers[3].gameObject.AddComponent<DuckController>().Duck_Sound = new AudioClip { name = "quack" };

		// These buttons hang on the layout root, so they show and hide with the arcade.
		Button("Pause", Type.Pause, root.gameObject).radio = true;
		Button("SpeedUp", Type.SpeedUp, root.gameObject);
		Button("Achievements", Type.Achievements, root.gameObject);
		Button("Menu", Type.Menu, root.gameObject);
		// The pause menu starts hidden; EnablePause shows it only when pausing with the menu flag.
		arcade.pause_menu = Panel("PauseMenu", root);
		Button("PausePlay", Type.Play, arcade.pause_menu);

		AchievementsController career = holder.AddComponent<AchievementsController>();
		// The career panel sits inside the arcade root, so it can be visible only while the arcade
		// layout is active.
		career.self = Panel("Career", root);
		Button("Continue", Type.Continue, career.self);
		return arcade;
	}

	static BaseController BuildRace(Transform camera)
	{
		Playground2Controller race = Make("Playground2Controller").AddComponent<Playground2Controller>();
		Transform root = Layout(race, "RaceLayout");
		race.ActionCam = camera;
		// 1 << 8 is 256, the mask for layer 8, which is the layer the ground is put on below; the
		// riders get the same mask.
		race.GroundLayer = 1 << 8;
		GameObject ground = Make("Ground", root, 30, -3);
		ground.layer = 8;
		// At 120 wide and centred on x 30, the ground spans -30 to 90, so it lies under both the
		// start at -10 and the finish at 60.
		Box(ground, 120, 1, false);
		race.StartF = Make("Start", root, -10, -2).transform;
		race.FinishF = Make("Finish", root, 60, -2).transform;
		// Three thin trigger detectors stand at x 8, 20 and 40, each tagged Detector.
		foreach (int x in new[] { 8, 20, 40 })
		{
			GameObject detector = Make("Detector" + x, root, x, -2);
			detector.tag = "Detector";
			Box(detector, 0.5f, 2, true);
		}
		GameObject barrier = Make("Barrier", root, 30, -2);
		barrier.tag = "Barrier";
		// Layer 9 matches the riders' Barriers mask, 1 << 9 or 512.
		barrier.layer = 9;
		Box(barrier, 0.5f, 1, true);

		// IDs 0 to 2 line up with the menu's three character panels.
		race.riders = new[] { Rider(0, root), Rider(1, root), Rider(2, root) };

		// The worm is a button too, placed by hand at (5, -1) from the root, with its box turned
		// into a trigger after Button made it solid.
		ButtonController worm = Button("Worm", Type.WormTouch, root.gameObject);
		worm.transform.localPosition = new Vector3(5, -1);
		worm.GetComponent<Collider2D>().isTrigger = true;
		race.worm = worm.gameObject;
		Button("RacePause", Type.Pause, root.gameObject).radio = true;
		Button("RaceMenu", Type.Menu, root.gameObject);
		Button("Jump", Type.Jump, root.gameObject);
		return race;
	}

	static PlayerParams Rider(int id, Transform parent)
	{
		// Every rider starts at the root's origin, so all three share one starting point.
		GameObject obj = Make("Rider" + id, parent);
		obj.AddComponent<Rigidbody2D>();
		Box(obj, 1.5f, 1, false);
		PlayerParams rider = obj.AddComponent<PlayerParams>();
		rider.ID = id;
		rider.jumpForce = 300;
		rider.doubleJumpForce = 250;
		rider.Ground = 1 << 8;
		rider.Barriers = 1 << 9;
		// The centre of mass point sits 0.2 below the body, and the wheels half a unit to each
		// side and 0.3 down.
		rider.CenterOfMass = Make("CenterOfMass", obj.transform, 0, -0.2f).transform;
		rider.WheelsT = new[] { Make("BackWheel", obj.transform, -0.5f, -0.3f).transform, Make("FrontWheel", obj.transform, 0.5f, -0.3f).transform };
		// A rider has one hinge joint as its motor, where George has two.
		rider.Motors = new[] { obj.AddComponent<HingeJoint2D>() };
		rider.PedalsA = Part<Animator>("Pedals", obj.transform);
		rider.EyesA = Part<Animator>("Eyes", obj.transform);
		rider.MouthController = Mouth(obj.transform);
		rider.bike_lights = Part<SpriteRenderer>("Lights", obj.transform);
		rider.SpriteOrderer = obj.AddComponent<SpriteOrdering>();
		// The body renderer and the lights are the two sprites SpriteOrdering works on.
		rider.SpriteOrderer.sprites = new[] { obj.AddComponent<SpriteRenderer>(), rider.bike_lights };
		// Both get 10 plus the ID, so rider 2 draws over rider 1, which draws over rider 0;
		// SpriteOrdering.ChangeOrder can add its player_order of 100 on top of these.
		rider.SpriteOrderer.sprites[0].sortingOrder = rider.bike_lights.sortingOrder = 10 + id;
		rider.jumpSound = new AudioClip { name = "rider_jump" };
		rider.selfSound = new AudioClip { name = "rider_flip" };
		rider.playerJump = new AudioClip { name = "player_jump" };
		return rider;
	}

	static MouthAnimationScript Mouth(Transform parent)
	{
		// The name must stay Mouth, because MouthAnimationScript.PlayJumpAnimation reacts only on
		// an object of that name; the offset puts it 0.3 right and 0.5 up.
		GameObject mouth = Make("Mouth", parent, 0.3f, 0.5f);
		// The Animator is added on the same object, where the script's Start looks it up.
		mouth.AddComponent<Animator>();
		MouthAnimationScript script = mouth.AddComponent<MouthAnimationScript>();
		script.PeppaLough = new AudioClip { name = "laugh" };
		script.PeppaJump = new AudioClip { name = "mouth_jump" };
		return script;
	}

	static void BuildWeather(Transform camera)
	{
		Make("Location").AddComponent<LocationManager>();
		// The sky follows the camera; the clouds stay in the world and drift.
		GameObject sky = Make("Sky", camera);
		WeatherController weather = Make("Weather").AddComponent<WeatherController>();
		weather.Clouds = new List<string> { "02d", "02n", "03d", "03n", "04d", "04n" };
		weather.Rain = new List<string> { "10d", "10n", "09d", "09n" };
		weather.Snow = new List<string> { "13d", "13n" };
		weather.Thunder = new List<string> { "11d", "11n" };
		weather.Fog = new List<string> { "50d", "50n" };
		weather.Sky = sky.AddComponent<SpriteRenderer>();
		weather.Sun_obj = Make("Sun", sky.transform).transform;
		weather.Moon_obj = Make("Moon", sky.transform).transform;
		weather.Stars_particle = Part<ParticleSystem>("Stars", sky.transform);
		// The two lights have no parent and sit at the scene root.
		weather.GeneralLight = Part<Light>("GeneralLight", null);
		weather.ForegroundLight = Part<Light>("ForegroundLight", null);
		weather.WeatherParticlesList = new List<WeatherController.WeatherParticlesDictionary>();
		// One particle system per effect, keyed by the effect's name in WeatherParticlesList.
		foreach (string effect in new[] { "LightRain", "HeavyRain", "Snow", "Fog" })
		{
			weather.WeatherParticlesList.Add(new WeatherController.WeatherParticlesDictionary { key = effect, value = Part<ParticleSystem>(effect, sky.transform) });
		}
		weather.max_height = 4;
		weather.x_padding = 1;
		weather.Timelapse_speed = 0.1f;
		weather.WeatherChangePeriod = 3;
		weather.Transition_time = 0.5f;

		// The thunder hangs 3 units up under the sky, with two bolt particle systems as its
		// children.
		GameObject thunder = Make("Thunder", sky.transform, 0, 3);
		thunder.AddComponent<Animator>();
		weather.ThunderCtr = thunder.AddComponent<ThunderController>();
		weather.ThunderCtr.Thunderbolts = new[] { Part<ParticleSystem>("Bolt0", thunder.transform), Part<ParticleSystem>("Bolt1", thunder.transform) };

		GameObject prefabs = Make("Prefabs");
		// The inactive Prefabs object keeps the cloud templates under it inactive in the
		// hierarchy.
		prefabs.SetActive(false);
		weather.CloudsCtr = Make("Clouds").AddComponent<CloudsControler>();
		weather.CloudsCtr.CloudPrefabs = new GameObject[2];
		for (int i = 0; i < weather.CloudsCtr.CloudPrefabs.Length; i++)
		{
			// Two templates, each with a zero-gravity body and a sprite.
			GameObject cloud = weather.CloudsCtr.CloudPrefabs[i] = Make("Cloud" + i, prefabs.transform);
			cloud.AddComponent<Rigidbody2D>().gravityScale = 0;
			cloud.AddComponent<SpriteRenderer>();
		}
		weather.CloudsCtr.CloudsCount = 5;
		weather.CloudsCtr.ActionCamera = camera;
		weather.CloudsCtr.GeneralLight = weather.GeneralLight;
		// ParentObj is the Clouds object itself, which sits at the root rather than under the
		// camera.
		weather.CloudsCtr.ParentObj = weather.CloudsCtr.transform;
	}

	public static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0)
	{
		GameObject obj = new GameObject(name);
		// The parent is set before the local position, so x and y are taken from the parent:
		// Make("Mouth", rider, 0.3f, 0.5f) lands 0.3 right of and 0.5 above the rider, and a null
		// parent puts the object at the scene root.
		obj.transform.parent = parent;
		obj.transform.localPosition = new Vector3(x, y);
		return obj;
	}

	static GameObject Panel(string name, Transform parent)
	{
		GameObject panel = Make(name, parent);
		// Panels start inactive and wait for their controller to show them.
		panel.SetActive(false);
		return panel;
	}

	/// <summary>
	/// The layout's root, switched on and off by GameManager under the always-active controller.
	/// </summary>
	static Transform Layout(BaseController layout, string name)
	{
		layout.self = Panel(name, layout.transform);
		return layout.self.transform;
	}

	static T Part<T>(string name, Transform parent) where T : Component, new()
	{
		// Makes a child object of that name carrying one new component of type T.
		return Make(name, parent).AddComponent<T>();
	}

	static void Box(GameObject obj, float width, float height, bool trigger)
	{
		// The size is in world units, and trigger sets whether the box is a trigger.
		Collider2D box = obj.AddComponent<Collider2D>();
		box.size = new Vector2(width, height);
		box.isTrigger = trigger;
	}

	/// <summary>
	/// Each button gets a place of its own in a grid over the top of the screen.
	/// </summary>
	static ButtonController Button(string name, Type type, GameObject parent)
	{
		GameObject obj = Make(name, parent.transform);
		// This sets the world position, not the local one, so the place ignores the parent: nine
		// columns 2 units apart from x -8 to 8, and rows 1 unit apart going down from y 4.5; slot
		// 10 lands at (-6, 3.5), and the count runs across every layout.
		obj.transform.position = new Vector3(-8 + slot % 9 * 2, 4.5f - slot / 9);
		slot++;
		obj.AddComponent<SpriteRenderer>();
		// A 1 by 1 solid box centred on the button, which is where the host's tap command presses.
		Box(obj, 1, 1, false);
		ButtonController button = obj.AddComponent<ButtonController>();
		button.type = type;
		button.click_sound = new AudioClip { name = "click" };
		// Four sprites in a fixed index order: up, down, and the two off states.
		button.sprites = new Sprite[4];
		for (int i = 0; i < button.sprites.Length; i++)
		{
			// A button named Play gets Play_up, Play_down, Play_up_off and Play_down_off.
			button.sprites[i] = new Sprite { name = name + new[] { "_up", "_down", "_up_off", "_down_off" }[i] };
		}
		return button;
	}
}
