/*
 * Builds each scene of the game in code and registers every builder with the engine by name: the
 * splash, then the menu scene, then one scene per level of the current release. Each builder
 * creates its objects and wires the scripts' references to each other directly. The tex, texs and
 * clip helpers make named placeholder assets, a new object on each call, and particles turns an
 * object into a prefab for scripts to clone. All level scenes share one builder and so one layout.
 */
using System;
using UnityEngine;

/// <summary>
/// The game's scenes, built in code as the scene files would hold them: objects in creation order,
/// scene data set on their scripts, and blank placeholders for textures, clips and materials.
/// </summary>
public class Scenes
{
	public static string MENU_SCENE = "MenuBgScene3D";

	public static void register()
	{
		Engine.RegisterScene("Splash", buildSplash);
		Engine.RegisterScene(MENU_SCENE, buildMenu);
		// getLevels follows GameData.release at this call, so a demo release registers two level
		// scenes and a consumer release six; changing release later does not change what was
		// registered.
		foreach (LevelData level in GameData.getLevels())
		{
			// Every level registers the same builder, so the scenes differ only by the name taken
			// from LevelData.scene.
			Engine.RegisterScene(level.scene, buildLevel);
		}
	}

	public static void buildSplash()
	{
		GameObject splash = new GameObject("Splash");
		Animation animation = splash.AddComponent<Animation>();
		animation.length = 2;
		LoadScreenScript loadScreen = splash.AddComponent<LoadScreenScript>();
		loadScreen.texLoading = tex("loading");
	}

	public static void buildMenu()
	{
		GameObject camera = new GameObject("Main Camera");
		camera.AddComponent<Camera>();
		camera.AddComponent<AudioListener>();
		// MasterVolume's Start applies the stored master volume to the global listener volume only
		// when an AudioListener exists, which this same camera provides.
		camera.AddComponent<MasterVolume>();

		GameObject music = new GameObject("Music");
		music.AddComponent<AudioSource>().clip = clip("music", 120);
		music.audio.loop = true;
		// BGMusicPlayer's Awake sets this object's AudioSource volume from the stored music
		// volume, default 0.3, so the source is added before it.
		music.AddComponent<BGMusicPlayer>();

		GameObject uiSounds = new GameObject("UISounds");
		uiSounds.AddComponent<AudioSource>();
		UIAudioPlayer audioPlayer = uiSounds.AddComponent<UIAudioPlayer>();
		audioPlayer.pressSound = clip("press", 0.2f);
		audioPlayer.hoverSound = clip("hover", 0.2f);
		audioPlayer.selectSound = clip("select", 0.2f);

		GameObject gameState = new GameObject("gameState");
		gameState.AddComponent<GameStateScript>();
		// The menu scene has no truck, so GameStateScript.Start leaves this gameState out of game
		// and never starts the countdown; the flag below marks this UI as the menu's.
		InGameUIScript ui = addInGameUI(gameState);
		ui.thisIsMenuInstance = true;

		// All five menu objects exist before any handler is added, so each handler can be given
		// its neighbours whatever the order below.
		GameObject mainMenu = new GameObject("MainMenu");
		GameObject levelMenu = new GameObject("LevelSelectMenu");
		GameObject carMenu = new GameObject("CarSelectMenu");
		GameObject setupMenu = new GameObject("SettingsMenu");
		GameObject helpMenu = new GameObject("InstructionsMenu");

		MainMenuHandler main = mainMenu.AddComponent<MainMenuHandler>();
		main.nextMenu = levelMenu;
		main.setupMenu = setupMenu;
		main.helpMenu = helpMenu;
		main.logoImage = tex("logo", 512, 256);
		main.logoBg = tex("logoBg", 1024, 256);
		main.privotroLogo = tex("privotroLogo", 128, 48);
		main.norronorLogo = tex("norronorLogo", 128, 48);
		main.cardDetectShader = new Shader();
		mainMenu.AddComponent<CPS>();
		mainMenu.AddComponent<VersionUpdater>();

		CampaignMenuHandler campaign = levelMenu.AddComponent<CampaignMenuHandler>();
		campaign.nextMenu = carMenu;
		campaign.mainMenu = mainMenu;
		campaign.gameState = gameState;
		campaign.blackBox = tex("blackBox");
		// One icon per level of the current release, named by texs with the index: six levels give
		// levelIcon0 to levelIcon5, a demo gives levelIcon0 and levelIcon1.
		campaign.levelIcons = texs("levelIcon", GameData.getLevels().Length);
		campaign.levelIconsDemo = texs("levelIconDemo", GameData.getLevels().Length);
		campaign.medals = texs("medal", 4);
		campaign.buttonBg = tex("levelButtonBg");
		campaign.buttonMinigameBg = tex("minigameButtonBg");
		campaign.top5Dialog.ui = ui;
		setHeader(campaign);

		CarMenuHandler car = carMenu.AddComponent<CarMenuHandler>();
		car.mainMenu = mainMenu;
		car.gameState = gameState;
		setHeader(car);

		SetupMenuHandler setup = setupMenu.AddComponent<SetupMenuHandler>();
		setup.mainMenu = mainMenu;
		setup.gameState = gameState;
		setHeader(setup);

		HelpMenuHandler help = helpMenu.AddComponent<HelpMenuHandler>();
		help.mainMenu = mainMenu;
		help.helpTextures = texs("help", 4);
		setHeader(help);

		GameObject menuManager = new GameObject("MenuManager");
		MenuManager manager = menuManager.AddComponent<MenuManager>();
		// MenuManager.Awake opens firstMenu, then switches to firstMenuLevelSelect when startFrom
		// is START_FROM_LEVEL_SELECT.
		manager.firstMenu = mainMenu;
		manager.firstMenuLevelSelect = levelMenu;
		manager.audioPlayer = audioPlayer;
		manager.skin = new GUISkin();
	}

	// Every menu's header pictures; the menus share no type that holds them.
	public static void setHeader(dynamic menu)
	{
		// menu is dynamic, so both members are bound at run time; a handler without headerImage or
		// headerBg fails here with a binder exception, not at compile time.
		menu.headerImage = tex("headerImage", 512, 128);
		menu.headerBg = tex("headerBg", 1024, 128);
	}

	/// <summary>
	/// Used by the menu and by every level so both kinds of scene get the same UI assets; the
	/// caller must already have added GameStateScript to gameState, since the lookup near the end
	/// reads it back.
	/// </summary>
	public static InGameUIScript addInGameUI(GameObject gameState)
	{
		InGameUIScript ui = gameState.AddComponent<InGameUIScript>();
		int levels = GameData.getLevels().Length;
		ui.skin = new GUISkin();
		ui.texLevelIcons = texs("levelIcon", levels);
		ui.texLevelIconsDemo = texs("levelIconDemo", levels);
		ui.texHeaderResults = tex("headerResults", 512, 128);
		ui.texHeaderPause = tex("headerPause", 512, 128);
		ui.texHeaderBg = tex("headerBg", 1024, 128);
		ui.texMedals = texs("medal", 3);
		ui.texShade = tex("shade");
		ui.texRecord = tex("record");
		ui.texSuccess = tex("success");
		ui.texFail = tex("fail");
		// texs appends the index, so this gives go123_0 to go123_3, and the truck textures below
		// become truck0 to truck4.
		ui.texGo123 = texs("go123_", 4);
		ui.texStuck = tex("stuck");
		ui.texTop5 = tex("top5");
		ui.blackBG = tex("blackBG");
		ui.allGold = tex("allGold");
		ui.texLoading = tex("loading");
		ui.texTrucks = texs("truck", 5);
		ui.gameState = (GameStateScript)gameState.GetComponent(typeof(GameStateScript));
		ui.inGameLogo = tex("inGameLogo");
		ui.gaugeBg = tex("gaugeBg");
		ui.nitroGauge = tex("nitroGauge");
		ui.nitroGaugeOn = tex("nitroGaugeOn");
		ui.nitroGaugeNeedle = tex("nitroGaugeNeedle");
		ui.rpmGauge = tex("rpmGauge");
		ui.rpmGaugeNeedle = tex("rpmGaugeNeedle");
		ui.texMedalsInGame = texs("medalInGame", 3);
		ui.texTimeBg = tex("timeBg");
		// Both dialogs ask for dialogBg, but tex builds a new Texture per call, so they hold
		// separate objects that share a name.
		ui.awardFormulaDialog.bg = tex("dialogBg");
		ui.awardFormulaDialog.contentImage = tex("awardFormula");
		ui.buyFullGameDialog.bg = tex("dialogBg");
		ui.buyFullGameDialog.contentImage = tex("buyFullGame");
		return ui;
	}

	// One layout for every level: the truck starts at the origin facing -x, the first checkpoint at the start, the others ahead along -x.
	public static void buildLevel()
	{
		GameObject gameState = new GameObject("gameState");
		GameStateScript state = gameState.AddComponent<GameStateScript>();
		state.lapAmount = 1;
		state.playerRotation = -90;
		// Traced through GameStateScript.addResult: a finished time of 5 is over 4 but within 6,
		// so medal 1, silver, and playerPlace 2; a finished 9 is over all three limits, so no
		// medal and place 0.
		state.medalTimes = new float[] { 4, 6, 8 };
		InGameUIScript ui = addInGameUI(gameState);
		PraiseScript praise = gameState.AddComponent<PraiseScript>();
		praise.texPraises = texs("praise", 3);
		// GameStateScript.checkPointEntered plays this.audio, and this is the only AudioSource on
		// gameState; playOnAwake false keeps it silent when the scene starts.
		AudioSource checkpointSound = gameState.AddComponent<AudioSource>();
		checkpointSound.clip = clip("checkpoint", 0.5f);
		checkpointSound.playOnAwake = false;

		GameObject announcer = new GameObject("Announcer");
		announcer.AddComponent<AudioSource>();
		AnnouncerAudioHandler announcerAudio = announcer.AddComponent<AnnouncerAudioHandler>();
		announcerAudio.missionRecordSound = clip("missionRecord", 2);
		announcerAudio.missionSuccessSound = clip("missionSuccess", 2);
		announcerAudio.missionFailSound = clip("missionFail", 2);
		announcerAudio.goSound = clip("go", 1);
		announcerAudio.timeRunningOutSound = clip("timeRunningOut", 1);
		announcerAudio.praiseSound = clip("praise", 1);
		// addResult plays the record, success or fail sound through this handler, so it must be
		// set before a race can end.
		state.announcer = announcerAudio;

		GameObject truck = new GameObject("CarChassis");
		truck.tag = "Player";
		Rigidbody body = truck.AddComponent<Rigidbody>();
		body.mass = 1500;
		truck.AddComponent<BoxCollider>().radius = 2;
		truck.AddComponent<AudioSource>();
		CarScript2D car = truck.AddComponent<CarScript2D>();
		FlameTrail flame = truck.AddComponent<FlameTrail>();
		flame.material = new Material();
		CarMotorAudioHandler motorAudio = truck.AddComponent<CarMotorAudioHandler>();
		motorAudio.car = car;
		motorAudio.relSoundLow = clip("relLow", 1);
		motorAudio.relSoundMed = clip("relMed", 1);
		motorAudio.relSoundHigh = clip("relHigh", 1);
		motorAudio.accSound = clip("acc", 1);
		motorAudio.idleSound = clip("idle", 1);
		motorAudio.fullSpeedSound = clip("fullSpeed", 1);
		motorAudio.breakSound = clip("break", 1);
		motorAudio.skidSound = clip("skid", 1);
		ObjectHitAudioHandler hitAudio = truck.AddComponent<ObjectHitAudioHandler>();
		hitAudio.sounds = new AudioClip[] { clip("hit1", 0.3f), clip("hit2", 0.3f) };
		car.audioScript = hitAudio;
		car.nitroCollectSound = clip("nitroCollect", 0.5f);
		car.nitroUseSound = clip("nitroUse", 0.5f);
		car.returnExploSound = clip("returnExplo", 1);
		car.exploSound = clip("explo", 1);
		car.tireMat = new PhysicMaterial();
		car.carLights = truck.AddComponent<Light>();

		Rigidbody[] wheels = new Rigidbody[4];
		string[] wheelNames = { "FR", "FL", "BR", "BL" };
		// wheelX holds the z offsets, front wheels at +2 and back at -2; even indices sit at x 1
		// and odd at x -1, so BR, index 2, is placed at (1, -1, -2) under the chassis.
		float[] wheelX = { 2, 2, -2, -2 };
		for (int i = 0; i < 4; i++)
		{
			GameObject wheel = new GameObject(wheelNames[i]);
			wheel.transform.parent = truck.transform;
			wheel.transform.localPosition = new Vector3(i % 2 == 0 ? 1 : -1, -1, wheelX[i]);
			wheels[i] = wheel.AddComponent<Rigidbody>();
			wheels[i].mass = 50;
			wheel.AddComponent<SphereCollider>().radius = 1;
			wheel.AddComponent<CarScriptTires>();
		}
		// These lines rely on the index order of wheelNames, FR, FL, BR, BL; reordering that array
		// without them would give the car the wrong wheels.
		car.wheelFR = wheels[0].transform;
		car.wheelFL = wheels[1].transform;
		car.wheelBR = wheels[2].transform;
		car.wheelBL = wheels[3].transform;
		car.rigidFR = wheels[0];
		car.rigidFL = wheels[1];
		car.rigidBR = wheels[2];
		car.rigidBL = wheels[3];
		car.collFR = wheels[0].collider;
		car.collFL = wheels[1].collider;
		car.collBR = wheels[2].collider;
		car.collBL = wheels[3].collider;

		// Dirt and dust prototypes carry their own particle scripts; water and sparks get only the
		// emitter.
		car.dirtParticlesPrototype = particles("Dirt", typeof(DirtParticleScript));
		car.dustParticlesPrototype = particles("Dust", typeof(DustParticleScript));
		car.waterParticlesPrototype = particles("Water", null);
		car.sparkParticlesPrototype = particles("Sparks", null);
		GameObject trail = new GameObject("SpeedTrail");
		trail.transform.parent = truck.transform;
		car.speedTrail = trail.AddComponent<TrailRenderer>();
		GameObject explosion = new GameObject("Explosion");
		explosion.AddComponent<ExplosionScript>();
		// Like the particle prototypes, the explosion becomes a prefab, so car.explosion refers to
		// a template rather than an object placed in the scene.
		Engine.MakePrefab(explosion);
		car.explosion = explosion.transform;

		GameObject camera = new GameObject("Main Camera");
		camera.transform.position = new Vector3(0, 3, -15);
		Camera cam = camera.AddComponent<Camera>();
		CameraMain chase = camera.AddComponent<CameraMain>();
		chase.body = body;
		camera.AddComponent<GrayscaleEffect>().enabled = false;
		camera.AddComponent<AudioListener>();
		camera.AddComponent<MasterVolume>();
		// praise was added before the camera existed, so its camera can be set only now.
		praise.cam = cam;

		GameObject checkPoints = new GameObject("CheckPoints");
		CheckPoints track = checkPoints.AddComponent<CheckPoints>();
		// Four checkpoints, CheckPoint1 to CheckPoint4, placed at the index times -15 along x: 0,
		// -15, -30 and -45.
		track.worldObjects = new GameObject[4];
		for (int i = 0; i < track.worldObjects.Length; i++)
		{
			GameObject point = new GameObject("CheckPoint" + (i + 1));
			point.transform.position = new Vector3(-15 * i, 0, 0);
			point.AddComponent<MeshRenderer>();
			track.worldObjects[i] = point;
		}
		track.worldPlayer = truck.transform;
		track.worldCamera = camera.transform;
		track.gameState = gameState;
		track.materialActive = new Material();
		track.materialInactive = new Material();

		GameObject skidmarks = new GameObject("Skidmarks");
		skidmarks.AddComponent<MeshFilter>();
		skidmarks.AddComponent<MeshRenderer>();
		skidmarks.AddComponent<Skidmarks>();

		GameObject nitro = new GameObject("Nitro");
		nitro.AddComponent<SphereCollider>().isTrigger = true;
		nitro.AddComponent<MeshRenderer>();
		// GameStateScript.resetObjects turns each Item's renderer and every object in disables
		// back on, so the pickup needs a MeshRenderer, and an empty disables array gives that loop
		// nothing to do.
		nitro.AddComponent<Item>().disables = new GameObject[0];
	}

	// A particle prefab that the truck clones; the prefab itself is not in the scene.
	public static ParticleEmitter particles(string name, Type script)
	{
		GameObject go = new GameObject(name);
		// A null script gives a prototype with only the emitter.
		if (script != null)
			go.AddComponent(script);
		ParticleEmitter emitter = go.AddComponent<EllipsoidParticleEmitter>();
		Engine.MakePrefab(go);
		// The emitter component is returned, so the truck holds the prefab's emitter rather than
		// its GameObject.
		return emitter;
	}

	public static Texture tex(string name)
	{
		// Placeholders without a size are 64 by 64.
		return tex(name, 64, 64);
	}

	public static Texture tex(string name, int width, int height)
	{
		Texture texture = new Texture();
		texture.name = name;
		texture.width = width;
		texture.height = height;
		return texture;
	}

	public static Texture[] texs(string name, int count)
	{
		// A count of 0 gives an empty array.
		Texture[] list = new Texture[count];
		for (int i = 0; i < count; i++)
		{
			list[i] = tex(name + i);
		}
		return list;
	}

	public static AudioClip clip(string name, float length)
	{
		AudioClip audioClip = new AudioClip();
		audioClip.name = name;
		audioClip.length = length;
		return audioClip;
	}
}
