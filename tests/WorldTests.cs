/*
 * Tests the parts of a level other than the race: pickups, camera views and water effects, sounds,
 * particle and mesh effects, an AI opponent, the arcade truck with its crash mission, the web run
 * check, small tools and skid marks. Each test calls Play.start, usually Play.startRace, then
 * builds objects with the private helpers (at, zone, prefab, hit, addWheels, arcadeTruck) and runs
 * frames before it asserts. Triggers fire because zone's sphere colliders overlap the truck, which
 * stands at the origin during the countdown. Contacts arrive as OnCollisionEnter, Stay or Exit
 * messages carrying a Collision built by hit. The lookups named, count, sources and playing search
 * every object, including those the loaded level already holds.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

// Jobs 13-20 of ../shared/JOBS.md: what a level holds besides the race, and the tools. Objects a level
// would hold are added to the loaded level as its scene would hold them; collisions come as the host sends them.
public class WorldTests
{
	/// <summary>
	/// Every zone here sits at the origin or at the truck, so the truck is already inside each one
	/// when the next frames run.
	/// </summary>
	[Fact]
	public void pickups()
	{
		Play.start();
		CarScript2D car = Play.startRace();
		// The first Item that is found is taken as the level's nitro pickup, which the truck
		// starts on.
		Item nitro = Play.find<Item>();
		GameObject crate = new GameObject("Crate");
		Rigidbody crateBody = crate.AddComponent<Rigidbody>();
		// Adding SleepingObject puts the body to sleep at once, with no frame run, so the wake
		// zone's effect shows later as a change.
		crate.AddComponent<SleepingObject>();
		Assert.True(crateBody.IsSleeping());
		// The wake zone holds the crate's body in its list and wakes it when the truck enters.
		zone("WakeZone", Vector3.zero, 1).AddComponent<Awake>().bodies = new[] { crateBody };
		GameObject boom = zone("Boom", Vector3.zero, 1);
		boom.AddComponent<AudioSource>().clip = Scenes.clip("boom", 1);
		ExplosionTrigger trigger = boom.AddComponent<ExplosionTrigger>();
		// The explosion is an original kept out of the scene, so the single "Blast(Clone)" counted
		// below is the copy the trigger makes.
		trigger.explosion = prefab("Blast");
		// InactiveObject switches its object off as soon as it is added.
		Assert.False(new GameObject("Hidden").AddComponent<InactiveObject>().gameObject.active);
		Transform spinner = new GameObject("Spinner").transform;
		spinner.gameObject.AddComponent<ItemRotatorZ>();
		// Two frames let every zone notice the truck before the asserts.
		Play.frames(2);
		// The truck starts on the Nitro, in the wake zone and on the explosion trigger.
		Assert.False(nitro.isEnabled);
		Assert.False(nitro.renderer.enabled);
		// Taking the pickup sets the truck's nitro counter to 100 and plays the collect sound.
		Assert.Equal(100, car.nitroCounter);
		Assert.True(playing(car.nitroCollectSound));
		Assert.False(crateBody.IsSleeping());
		Assert.True(boom.audio.isPlaying);
		Assert.Equal(1, count("Blast(Clone)"));
		Play.frames(43);
		Assert.True(spinner.forward.z < -0.99f); // 200 degrees a second about up: half a turn in 0.9 s
		// The pickup comes back, shown and enabled, 110 frames after it was taken.
		Play.frames(67);
		Assert.True(nitro.isEnabled);
		Assert.True(nitro.renderer.enabled);

		// A second Item on a trigger at the truck acts as a mine. Its empty disables list leaves
		// no other object to switch off.
		GameObject mine = zone("Mine", car.transform.position, 1);
		mine.AddComponent<MeshRenderer>();
		Item mineItem = mine.AddComponent<Item>();
		mineItem.disables = new GameObject[0];
		Play.frames(2);
		Assert.False(mineItem.isEnabled);
		// The blast throws the truck upward faster than 10, and its "Explosion(Clone)" is gone
		// again within 60 frames.
		Assert.True(car.rigidbody.velocity.y > 10);
		Assert.Equal(1, count("Explosion(Clone)"));
		Play.frames(60);
		Assert.Equal(0, count("Explosion(Clone)"));
	}

	[Fact]
	public void camera()
	{
		Play.start();
		CarScript2D car = Play.startRace();
		CameraMain chase = Play.find<CameraMain>();
		Transform cam = chase.transform;
		Play.frames(20);
		// The chase view sits 0.2 above the car plus a fifth of its distance. With a distance of
		// 10, for example, the camera would stand 2.2 above the car.
		Assert.Equal(car.transform.position.y + 0.2f + chase.distance * 0.2f, cam.position.y, 3);
		// C cycles the views: the near one, the high one, then back to the chase.
		Play.key(KeyCode.C);
		Assert.Equal(car.transform.position.y + 1, cam.position.y, 3);
		Play.key(KeyCode.C);
		Assert.Equal(car.transform.position.y + 15, cam.position.y, 3);
		Play.key(KeyCode.C);
		Assert.Equal(car.transform.position.y + 0.2f + chase.distance * 0.2f, cam.position.y, 3);

		// Entering this zone adds 20 to the camera's rotation angle and changes its distance. The
		// assert below allows a range because the distance is read after 150 frames.
		CameraRotator rotator = zone("CamRotate", Vector3.zero, 1).AddComponent<CameraRotator>();
		rotator.cam = cam;
		rotator.rotationAdd = 20;
		rotator.distanceAdd = 12;
		// Entering this zone moves the camera 4 nearer along z, which the existing z check at the
		// end accounts for.
		CameraZMover mover = zone("CamZ", Vector3.zero, 1).AddComponent<CameraZMover>();
		mover.cam = chase;
		mover.zAdd = -4;
		// Special05 keeps the sky at a fixed offset of (0, 8, -14) from the camera.
		Special05 sky = new GameObject("Sky").AddComponent<Special05>();
		sky.cam = chase;
		// The underwater script turns the blur and the color correction on while the camera is
		// below its water level, and off when the level is lowered below the camera.
		UnderWaterScript under = new GameObject("UnderWater").AddComponent<UnderWaterScript>();
		under.blur = cam.gameObject.AddComponent<BlurEffect>();
		under.color = cam.gameObject.AddComponent<ColorCorrectionEffect>();
		under.cam = chase;
		// The spray emits while below a water level of -1 and is held just above that level, at
		// -0.999.
		GameObject spray = new GameObject("Spray");
		ParticleEmitter sprayEmitter = spray.AddComponent<EllipsoidParticleEmitter>();
		WaterParticles water = spray.AddComponent<WaterParticles>();
		water.cam = chase;
		water.waterLevel = -1;
		// One radius-3 trigger at y -0.5 is wide enough to catch the chassis and all four wheels.
		// Each one leaves a splat at the surface height.
		zone("WaterSurface", new Vector3(0, -0.5f, 0), 3).AddComponent<ProWaterSplat>().splat = prefab("Splat");
		Play.frames(150);
		Assert.Equal(20, chase.rotationAngleAdd);
		Assert.InRange(chase.distance, 29.5f, 30);
		Assert.InRange(cam.position.z, 22.5f, 23.5f); // 3 + 0.8 of the distance, 4 nearer
		Assert.Equal(cam.position + new Vector3(0, 8, -14), sky.transform.position);
		Assert.True(under.blur.enabled && under.color.enabled); // under the default water level
		Assert.True(sprayEmitter.emit);
		Assert.Equal(-0.999f, spray.transform.position.y, 4);
		// The chassis and its four wheels each splash once, at the surface.
		Assert.Equal(5, count("Splat(Clone)"));
		Assert.All(named("Splat(Clone)"), o => Assert.Equal(-0.5f, o.transform.position.y));
		// Lowering both levels below the camera and the car turns every water effect off within a
		// single frame.
		under.waterLevel = -100;
		water.waterLevel = -5;
		Play.frames(1);
		Assert.False(under.blur.enabled || under.color.enabled);
		Assert.False(sprayEmitter.emit);
	}

	[Fact]
	public void sounds()
	{
		Play.start();
		// playCount is static, so it carries over from earlier tests and is reset here before any
		// counting.
		ObjectHitAudioHandler.playCount = 0;
		AudioSource music = Play.find<BGMusicPlayer>().audio;
		Assert.True(music.isPlaying);
		Assert.Equal(0.3f, music.volume);
		Play.openMenu("SettingsMenu");
		UIAudioPlayer ui = Play.find<UIAudioPlayer>();
		// The first slider sets the master volume (AudioListener) and the second sets the music
		// volume. Moving them plays the menu's select sound.
		int[] sliders = Play.controls().Where(c => c.kind == "HorizontalSlider").Select(c => c.number).ToArray();
		GUIRecorder.Slide(sliders[0], 0.5f);
		GUIRecorder.Slide(sliders[1], 0.8f);
		Play.frames(2);
		Assert.Equal(0.5f, AudioListener.volume);
		Assert.Equal(0.8f, music.volume);
		Assert.Equal(ui.selectSound, ui.audio.lastOneShot);
		// Leaving the menu plays the press sound.
		Play.click("Back to Main Menu");
		Assert.Equal(ui.pressSound, ui.audio.lastOneShot);

		// The master volume is set back to 1 first, so the check after the race starts shows the
		// saved 0.5 being applied again.
		AudioListener.volume = 1;
		CarScript2D car = Play.startRace();
		Assert.Equal(0.5f, AudioListener.volume); // the level's listener takes the saved master volume
		CarMotorAudioHandler motor = car.GetComponent<CarMotorAudioHandler>();
		AudioSource extra = named("ExtraMotorSoundPlayer")[0].audio;
		Assert.Equal(motor.idleSound, car.audio.clip);
		Assert.True(car.audio.isPlaying);
		AnnouncerAudioHandler announcer = Play.find<AnnouncerAudioHandler>();
		Play.until(() => !GameStateScript.main.isInStartCountdown());
		Assert.Equal(announcer.goSound, announcer.audio.lastOneShot);

		// The rolling sound follows the car's speed up to MAX_SPEED. At rest its volume is 0, not
		// MIN_VOLUME, and past MAX_SPEED it is at full volume.
		GameObject rolling = new GameObject("Rolling");
		rolling.AddComponent<AudioSource>().clip = Scenes.clip("rolling", 2);
		MovementAudioHandler movement = rolling.AddComponent<MovementAudioHandler>();
		movement.car = car;
		movement.MAX_SPEED = 10;
		movement.MIN_VOLUME = 0.2f;
		movement.MAX_VOLUME = 1;
		Play.frames(1);
		Assert.Equal(0, rolling.audio.volume);
		// Throttle switches the motor's clip from idle to acceleration within five frames.
		Engine.SetAxis("Vertical", 1);
		Play.frames(5);
		Assert.Equal(motor.accSound, car.audio.clip);
		Engine.SetAxis("Vertical", 0);
		// Releasing the throttle stops the main source for one frame, and the extra source takes
		// the low release clip.
		Play.frames(1);
		Assert.False(car.audio.isPlaying);
		Assert.Equal(motor.relSoundLow, extra.clip); // let go within half a second
		Engine.SetAxis("Nitro1", 1);
		Play.frames(10);
		Assert.True(playing(car.nitroUseSound));
		Play.frames(30);
		Engine.SetAxis("Nitro1", 0);
		// After forty frames of nitro the motor's pitch reads 1.4.
		Assert.Equal(1.4f, car.audio.pitch);
		Assert.Equal(1, rolling.audio.volume); // past MAX_SPEED

		// A hit of 8.5 is halfway between the quiet and the loud one: the first clip at 0.7, times the master volume.
		Engine.SendMessageToObject(car.gameObject, "OnCollisionEnter", hit(car.collider, null, Vector3.up, 8.5f));
		// Only one source is playing the first hit clip. A second, weaker hit of 3 starts no new
		// source.
		AudioSource[] hits = sources(car.audioScript.sounds[0]);
		Assert.Single(hits);
		Assert.Equal(0.35f, hits[0].volume, 4);
		Engine.SendMessageToObject(car.gameObject, "OnCollisionEnter", hit(car.collider, null, Vector3.up, 3));
		Play.frames(1);
		Assert.Single(sources(car.audioScript.sounds[0]));
		Play.frames(20);
		// The count returns to 0 within 20 frames, once the hit sound has ended.
		Assert.Equal(0, ObjectHitAudioHandler.playCount);
		// An object destroyed before its clip ends gives its slot back.
		ObjectHitAudioHandler crate = new GameObject("Crate").AddComponent<ObjectHitAudioHandler>();
		crate.sounds = car.audioScript.sounds;
		Play.frames(1);
		Engine.SendMessageToObject(crate.gameObject, "OnCollisionEnter", hit(crate.gameObject.AddComponent<BoxCollider>(), null, Vector3.up, 8.5f));
		Assert.Equal(1, ObjectHitAudioHandler.playCount);
		// The crate is destroyed while its clip still plays. The count must still drop back to 0,
		// or later hits would find fewer free slots.
		UnityEngine.Object.Destroy(crate.gameObject);
		Play.frames(20);
		Assert.Equal(0, ObjectHitAudioHandler.playCount);

		// A looping ambience that the cue trigger stops when the car's collider enters it, while
		// the cue's own clip starts.
		GameObject ambience = new GameObject("Ambience");
		ambience.AddComponent<AudioSource>().clip = Scenes.clip("wind", 5);
		ambience.audio.loop = true;
		ambience.audio.Play();
		GameObject cue = zone("Cue", car.transform.position, 1);
		cue.AddComponent<AudioSource>().clip = Scenes.clip("cue", 5);
		AudioTriggerScript cueTrigger = cue.AddComponent<AudioTriggerScript>();
		cueTrigger.colTo = car.collider;
		cueTrigger.stopSource = ambience.audio;
		Play.frames(2);
		Assert.True(cue.audio.isPlaying);
		Assert.False(ambience.audio.isPlaying);
	}

	[Fact]
	public void effects()
	{
		Play.start();
		CarScript2D car = Play.startRace();
		GameObject exhaustObject = new GameObject("Exhaust");
		ParticleEmitter exhaust = exhaustObject.AddComponent<EllipsoidParticleEmitter>();
		exhaustObject.AddComponent<ExhaustParticleScript>().car = car;
		Play.frames(2);
		// Standing, the engine idles at minRPM: half the dirt, a little dust and exhaust.
		Assert.Equal(50, car.dirtBR.maxEmission);
		Assert.Equal(700f / 6000 * 100, car.dustBR.maxEmission, 3);
		Assert.Equal(700f / 6000 * 100, exhaust.maxEmission, 3);
		Play.until(() => !GameStateScript.main.isInStartCountdown());
		Engine.SetAxis("Nitro1", 1);
		Play.frames(20);
		// Nitro doubles them.
		Assert.True(car.engineRPM > 700);
		Assert.Equal(car.engineRPM / 6000 * 1000, car.dirtBR.maxEmission, 2);
		Assert.Equal((car.engineRPM / 6000 * 100 + car.carspeed / 8) * 2, car.dustBR.maxEmission, 2);
		Assert.Equal(car.engineRPM / 6000 * 200, exhaust.maxEmission, 2);
		// The last object named Trail is taken as the nitro flame. Its mesh has points while nitro
		// burns, and it hides within 75 frames after release.
		Renderer flame = named("Trail").Last().renderer;
		Assert.True(flame.enabled);
		Assert.True(flame.GetComponent<MeshFilter>().mesh.vertices.Length > 0);
		Engine.SetAxis("Nitro1", 0);
		Play.frames(75);
		Assert.False(flame.enabled); // its points run out

		// Four rope nodes, 2 apart, give a mesh of 16 vertices, a ring of four around each node.
		// The centre of the first ring is checked against the first node.
		GameObject rope = new GameObject("Rope");
		rope.transform.position = new Vector3(0, 5, 0); // placed off the origin, its points taken as they are
		RopeRenderer ropeRenderer = rope.AddComponent<RopeRenderer>();
		ropeRenderer.nodes = Enumerable.Range(0, 4).Select(i => at("Node" + i, new Vector3(i * 2, 5, 0))).ToArray();
		ropeRenderer.material = new Material();
		// The billboard turns to face the same way as the main camera.
		Transform billboard = new GameObject("Billboard").AddComponent<ObjectRotatorBillboard>().transform;
		// The sign is centred between Left (0,0,0) and Right (4,0,0), which puts it at (2,0,0).
		// The target at (2,0,10) is straight ahead of it, so its forward is +z.
		ObjectRotatorLookAt sign = new GameObject("Sign").AddComponent<ObjectRotatorLookAt>();
		sign.centerTo = new[] { at("Left", Vector3.zero), at("Right", new Vector3(4, 0, 0)) };
		sign.lookAt = at("Target", new Vector3(2, 0, 10));
		// Only x wobbles: 1 + sin(time) × 0.5. The y scale stays at 1.
		ObjectScalerWobble wobble = new GameObject("Wobble").AddComponent<ObjectScalerWobble>();
		wobble.amount = new Vector3(0.5f, 0, 0);
		// The bridge's rotation z component follows sin(2 × time since level load) × 0.3.
		FlipBridgeScript bridge = new GameObject("Bridge").AddComponent<FlipBridgeScript>();
		bridge.flipSpeed = 2;
		bridge.flipAmount = 0.3f;
		// Forced keeps its own x and y (5, 5) and takes the car's z.
		PosZForcer forcer = at("Forced", new Vector3(5, 5, 7)).gameObject.AddComponent<PosZForcer>();
		forcer.pos = car.transform;
		GameObject ground = new GameObject("Ground");
		// At the Good quality set by Play.start, the LOD modifier sets a pixel error of 100 and a
		// maximum LOD of 1.
		Terrain terrain = ground.AddComponent<Terrain>();
		ground.AddComponent<TerrainLODModifier>();
		GameObject screen = new GameObject("Screen");
		screen.active = false; // the scene sets its values before it wakes
		// The movie starts looping when its object wakes, because both flags were set while it was
		// inactive.
		MovieTexture movie = new MovieTexture();
		screen.AddComponent<MeshRenderer>().material = new Material { mainTexture = movie };
		MovietextureScript player = screen.AddComponent<MovietextureScript>();
		player.loop = true;
		player.playOnAwake = true;
		screen.active = true;
		Play.frames(2);
		Vector3[] ring = rope.GetComponent<MeshFilter>().mesh.vertices;
		Assert.Equal(16, ring.Length);
		Assert.True(Vector3.Distance(ropeRenderer.nodes[0].position, (ring[0] + ring[1] + ring[2] + ring[3]) * 0.25f) < 0.001f);
		Assert.True(Vector3.Distance(Camera.main.transform.forward, billboard.forward) < 0.001f);
		Assert.Equal(new Vector3(2, 0, 0), sign.transform.position);
		Assert.True(Vector3.Distance(Vector3.forward, sign.transform.forward) < 0.001f);
		Assert.Equal(1 + Mathf.Sin(Time.time) * 0.5f, wobble.transform.localScale.x, 4);
		Assert.Equal(1, wobble.transform.localScale.y);
		Assert.Equal(Mathf.Sin(2 * Time.timeSinceLevelLoad) * 0.3f, bridge.transform.localRotation.z, 4);
		Assert.Equal(new Vector3(5, 5, car.transform.position.z), forcer.transform.position);
		Assert.Equal(100, terrain.heightmapPixelError); // quality Good
		Assert.Equal(1, terrain.heightmapMaximumLOD);
		Assert.True(movie.isPlaying && movie.loop);
	}

	[Fact]
	public void aiOpponent()
	{
		Play.start();
		Play.startRace();
		// The Level 1 checkpoints lie along -x at 0, -15, -30 and -45, so the AI car is placed in
		// its own plane at z 8 and turned toward -x.
		Transform body = at("AICar", new Vector3(0, 0, 8));
		body.rotation = Quaternion.Euler(0, -90, 0);
		body.gameObject.AddComponent<Rigidbody>().mass = 1500;
		body.gameObject.AddComponent<BoxCollider>().radius = 2;
		CarScriptAI ai = body.gameObject.AddComponent<CarScriptAI>();
		// addWheels returns the wheels in the order FR, FL, BR, BL. The indexes below follow that
		// order.
		Rigidbody[] wheels = addWheels(body).Select(w =>
		{
			w.gameObject.AddComponent<SphereCollider>();
			w.gameObject.AddComponent<CarScriptAITires>();
			return w.gameObject.AddComponent<Rigidbody>();
		}).ToArray();
		ai.wheelFR = wheels[0].transform;
		ai.wheelFL = wheels[1].transform;
		ai.wheelBR = wheels[2].transform;
		ai.wheelBL = wheels[3].transform;
		ai.rigidFR = wheels[0];
		ai.rigidFL = wheels[1];
		ai.rigidBR = wheels[2];
		ai.rigidBL = wheels[3];
		ai.checkPoints = Play.find<CheckPoints>().worldObjects;
		ai.gameState = GameStateScript.main.gameObject;
		// raceState 1 holds the car at the start, 0 lets it race, and 2 is read as finished.
		ai.raceState = 1; // held at the start
		Play.frames(2);
		foreach (Rigidbody wheel in wheels)
			Engine.SendMessageToObject(wheel.gameObject, "OnCollisionStay", hit(wheel.collider, null, Vector3.up, 0));
		// The drop onto the ground gives it some speed; on the plain stand-in it is given here.
		body.rigidbody.velocity = new Vector3(-0.5f, 0, 0);
		Play.frames(20);
		// While held, the motor stays 0, so the small push moves it less than 1 in 20 frames.
		Assert.Equal(0, ai.motor);
		Assert.True(body.position.x > -1);
		// Special02 lets it go on the first entry.
		zone("Release", Vector3.zero, 1).AddComponent<Special02>().AIScript = ai;
		Play.frames(2);
		Assert.Equal(0, ai.raceState);
		Assert.Equal(1, ai.motor);
		Play.until(() => ai.raceState == 2);
		Assert.True(body.position.x < -45 + 24); // within reach of the last checkpoint
		Assert.Equal(8, body.position.z, 3); // kept in its plane
		Play.frames(2);
		// Once finished, the motor is cut back to 0.
		Assert.Equal(0, ai.motor);
		// With no checkpoints it chases the camera's body and keeps racing.
		ai.checkPoints = new GameObject[0];
		ai.raceState = 0;
		Play.frames(5);
		Assert.Equal(0, ai.raceState);
		Assert.Equal(1, ai.motor);
	}

	[Fact]
	public void arcadeTruckAndCrashMission()
	{
		Play.start();
		CarScript2D player = Play.startRace();
		// The arcade truck is placed at z 20, away from the 2D truck's plane, so the two do not
		// touch.
		CarScript truck = arcadeTruck(new Vector3(0, 0, 20));
		truck.transform.rotation = Quaternion.Euler(0, 10, 0); // placed turned: the wheels keep their own offset
		Play.frames(2);
		// While the game runs, the truck draws its needle texture among the GUI controls. The last
		// assert shows it gone when the mission ends.
		Assert.True(Play.controls().Exists(c => c.image == truck.Needle1));
		Assert.True(Vector3.Distance(Vector3.right, truck.wheelFR.localRotation * Vector3.right) < 0.001f);
		// The rear wheels' tire scripts report the ground to the truck.
		foreach (Transform wheel in new[] { truck.wheelBR, truck.wheelBL })
			Engine.SendMessageToObject(wheel.gameObject, "OnCollisionStay", hit(wheel.collider, null, Vector3.up, 0));
		// The ground contacts reported above let the throttle drive, moving the truck toward -x
		// faster than 1 within 15 frames.
		Engine.SetAxis("Vertical", 1);
		Play.frames(15);
		Engine.SetAxis("Vertical", 0);
		Assert.True(truck.rigidbody.velocity.x < -1); // turned to -x by the level, then driven

		// Taking a zone named Nitro destroys it (the destroyed object tests false) and gives the
		// truck one nitro.
		GameObject nitro = zone("Nitro", truck.transform.position, 1);
		Play.frames(2);
		Assert.False(nitro);
		Assert.Equal(1, truck.hasNitro);
		// The Jump axis fires the stored nitro: trail, value and sound.
		Engine.SetAxis("Jump", 1);
		Play.frames(2);
		Engine.SetAxis("Jump", 0);
		Assert.True(truck.nitroParticles.enabled);
		Assert.True(truck.nitroValue > 0);
		Assert.True(playing(truck.nitroUseSound));
		// ContinuousNitro keeps the maximum at 1000 and refills the counter to 100 every step. It
		// is removed so it does not refill for the rest of the test.
		ContinuousNitro endless = new GameObject("EndlessNitro").AddComponent<ContinuousNitro>();
		endless.worldPlayer = truck.transform;
		Play.frames(5);
		Assert.Equal(1000, truck.maxNitroValue);
		Assert.Equal(100, truck.nitroCounter); // set again after each step's use
		UnityEngine.Object.Destroy(endless);

		// A zone named Mine is destroyed when the truck enters it, leaving one ArcadeExplo clone
		// and an upward push.
		GameObject mine = zone("Mine", truck.transform.position, 5);
		Play.frames(2);
		Assert.False(mine);
		Assert.Equal(1, count("ArcadeExplo(Clone)"));
		Assert.True(truck.rigidbody.velocity.y > 1);

		// Off the ground the throttle no longer drives; tilted in the air, slow: it rights itself.
		Engine.SendMessageToObject(truck.wheelBR.gameObject, "OnCollisionExit", hit(truck.wheelBR.collider, null, Vector3.up, 0));
		truck.rigidbody.velocity = Vector3.zero;
		Engine.SetAxis("Vertical", 1);
		Play.frames(5);
		Engine.SetAxis("Vertical", 0);
		Assert.Equal(Vector3.zero, truck.rigidbody.velocity);
		// The truck is rolled 70 degrees while slow and off the ground. Within 20 frames its up
		// axis must have turned back by more than 0.1 in y.
		truck.transform.Rotate(Vector3.forward * 70);
		float tilt = truck.transform.up.y;
		Play.frames(20);
		Assert.True(truck.transform.up.y > tilt + 0.1f);

		// The lift pushes its body upward while the player's rear wheel touches it. After the
		// exit, its vertical speed no longer grows.
		Special04 lift = new GameObject("Lift").AddComponent<Special04>();
		lift.gameObject.AddComponent<Rigidbody>();
		Engine.SendMessageToObject(lift.gameObject, "OnCollisionEnter", hit(lift.gameObject.AddComponent<BoxCollider>(), player.collBR, Vector3.up, 1));
		Play.frames(2);
		float rising = lift.rigidbody.velocity.y;
		Assert.True(rising > 0);
		Engine.SendMessageToObject(lift.gameObject, "OnCollisionExit", hit(lift.collider, player.collBR, Vector3.up, 1));
		Play.frames(2);
		Assert.Equal(rising, lift.rigidbody.velocity.y); // no push after the exit
		// Special01 joins the connector's joint to the player's body and places it at the player +
		// (3, 1, 0). Special03 clears the joint again.
		Rigidbody connector = new GameObject("Connector").AddComponent<Rigidbody>();
		FixedJoint joint = connector.gameObject.AddComponent<FixedJoint>();
		zone("Hook", player.transform.position, 1).AddComponent<Special01>().connector = connector.transform;
		Play.frames(2);
		Assert.Equal(player.rigidbody, joint.connectedBody);
		Assert.Equal(player.transform.position + new Vector3(3, 1, 0), connector.position);
		zone("Unhook", player.transform.position, 1).AddComponent<Special03>().connector = connector.transform;
		Play.frames(2);
		Assert.Null(joint.connectedBody);

		// The crash-time text is an original that the mission clones as "CrashTime(Clone)".
		GameObject timePrefab = new GameObject("CrashTime");
		timePrefab.AddComponent<GUIText>();
		Engine.MakePrefab(timePrefab);
		MissionCarCrash mission = new GameObject("Mission").AddComponent<MissionCarCrash>();
		mission.worldPlayer = truck.transform;
		mission.worldCamera = Play.find<CameraMain>().transform;
		mission.GUITime = timePrefab.GetComponent<GUIText>();
		// The clock counts down from 30, so two frames later it reads "0:29:" with the hundredths
		// following, in the same minutes:seconds:hundredths form as TimeTools.
		mission.startTime = 30;
		mission.maxCrashAmount = 2;
		mission.gameState = GameStateScript.main.gameObject;
		// Each parked car has an explosion, sparks, a sound and an exploded material, and reports
		// crashes to the game state.
		CarExploScript[] parked = new CarExploScript[2];
		for (int i = 0; i < parked.Length; i++)
		{
			GameObject car = new GameObject("Parked" + i);
			car.AddComponent<Rigidbody>();
			car.AddComponent<BoxCollider>();
			car.AddComponent<MeshRenderer>();
			parked[i] = car.AddComponent<CarExploScript>();
			parked[i].explosion = prefab("CarExplo");
			parked[i].exploSparks = prefab("CarSparks");
			parked[i].exploSound = Scenes.clip("carExplo", 1);
			parked[i].explodedMaterial = new Material();
			parked[i].gameState = GameStateScript.main.gameObject;
		}
		Play.frames(2);
		GUIText crashText = named("CrashTime(Clone)")[0].GetComponent<GUIText>();
		Assert.StartsWith("Crashed: 0/2\nTime left: 0:29:", crashText.text);
		crash(parked[0], 12);
		crash(parked[1], 5); // too slow to blow up
		Assert.Equal(1, GameStateScript.main.playerCrashedCars);
		Assert.Equal(parked[0].explodedMaterial, parked[0].renderer.material);
		Assert.Equal(1, count("CarExplo(Clone)"));
		Assert.True(playing(parked[0].exploSound));
		// The grayscale end view stays off until maxCrashAmount cars have blown up.
		Assert.False(mission.worldCamera.GetComponent<GrayscaleEffect>().enabled);
		crash(parked[1], 12);
		crash(parked[1], 12); // once only
		Assert.Equal(2, GameStateScript.main.playerCrashedCars);
		// Once both cars are crashed, the text shows only the count, without the time line.
		Assert.Equal("Crashed: 2/2", crashText.text);
		Assert.True(mission.worldCamera.GetComponent<GrayscaleEffect>().enabled);
		Assert.False(Play.controls().Exists(c => c.image == truck.Needle1)); // the game is over
	}

	[Fact]
	public void pressPageCheck()
	{
		Play.start();
		// freePort releases its probe before returning, so the server can bind the port. The
		// server answers as version "1.0".
		int port = Play.freePort();
		using (Process server = Play.webServer(port, "1.0"))
		{
			try
			{
				WebRunCheck check = new GameObject("RunCheck").AddComponent<WebRunCheck>();
				check.check("http://127.0.0.1:" + port + "/press");
				Assert.True(check.isChecking());
				Play.until(() => !check.isChecking());
				// The server answered, so no net error is reported, yet its answer does not allow
				// the run.
				Assert.False(check.isOKToRun());
				Assert.False(check.wasNetError());
				check.check("http://127.0.0.1:" + port + "/press"); // done once: not asked again
				Assert.False(check.isChecking());
			}
			finally
			{
				// Killing the server in finally ends its process even when an assert above throws.
				server.Kill();
			}
		}
		// No server answers: a net error, and no run either.
		WebRunCheck offline = new GameObject("OfflineCheck").AddComponent<WebRunCheck>();
		// A fresh free port has nothing listening, so the check fails with a net error and does
		// not allow the run.
		offline.check("http://127.0.0.1:" + Play.freePort() + "/press");
		Play.until(() => !offline.isChecking());
		Assert.True(offline.wasNetError());
		Assert.False(offline.isOKToRun());
	}

	[Fact]
	public void tools()
	{
		Play.start();
		// stringContainsAny returns true when any one of the fragments occurs in the text.
		Assert.True(StringTools.stringContainsAny("geforce 7300 le", new[] { "fx 5", "7300" }));
		Assert.False(StringTools.stringContainsAny("radeon x1600", new[] { "fx 5", "7300" }));
		MouseTools.hideCursor();
		Assert.False(Screen.showCursor);
		MouseTools.showCursor();
		Assert.True(Screen.showCursor);
		Application.isEditor = true; // the editor keeps its cursor
		MouseTools.hideCursor();
		Application.isEditor = false;
		Assert.True(Screen.showCursor);
		// A registry value that is not found returns the given default.
		Assert.Equal("unknown", WinRegistryManager.getUserRegistryValue("Software/Maker/Game/Name", "unknown"));
	}

	// Skid marks: a sliding rear wheel on the Terrain links each mark to its last one; the ring reuses its oldest slots.
	[Fact]
	public void skidmarksLinkAndReuseTheRing()
	{
		Play.start();
		CarScript2D car = Play.startRace();
		// Only the object named Terrain counts as ground for skid marks. The Rock collider is used
		// to show that no mark is left off it.
		Collider terrain = new GameObject("Terrain").AddComponent<SphereCollider>();
		Collider rock = new GameObject("Rock").AddComponent<SphereCollider>();
		GameObject marksObject = new GameObject("SmallSkidmarks");
		// Skidmarks is added while its object is off, so maxMarks = 4 is already set when it wakes
		// and builds its ring.
		marksObject.active = false;
		marksObject.AddComponent<MeshFilter>();
		Skidmarks marks = marksObject.AddComponent<Skidmarks>();
		marks.maxMarks = 4;
		marksObject.active = true;
		car.skidmarks = marks;
		Mesh mesh = marksObject.GetComponent<MeshFilter>().mesh;
		// Each slide reports one contact of the rear-right wheel with the given ground at (x, -1,
		// 0), then runs one frame.
		Action<float, Collider> slide = (x, ground) =>
		{
			Collision collision = hit(car.collBR, ground, Vector3.up, 1);
			collision.contacts[0].point = new Vector3(x, -1, 0);
			Engine.SendMessageToObject(car.rigidBR.gameObject, "OnCollisionStay", collision);
			Play.frames(1);
		};
		slide(0, terrain);
		Assert.Empty(mesh.vertices); // a strip's first mark has no quad yet
		slide(1, terrain);
		Assert.Equal(4, mesh.vertices.Length);
		// The mark sits 0.1 above the contact along the normal: -1 + 0.1 = -0.9. The linked quad's
		// far end is 1.5 wide.
		Assert.Equal(new Vector3(0, -0.9f, 0), mesh.vertices[0]); // the strip starts in a point
		Assert.Equal(mesh.vertices[0], mesh.vertices[1]);
		Assert.Equal(1.5f, Vector3.Distance(mesh.vertices[2], mesh.vertices[3]), 4);
		slide(2, rock); // no mark off the Terrain
		Assert.Equal(4, mesh.vertices.Length);
		// Rolling straight ends the strip.
		car.rigidBR.velocity = car.rigidBR.transform.forward * 5;
		slide(2, terrain);
		car.rigidBR.velocity = Vector3.zero;
		Assert.Equal(-1, car.lastSkidMarkBR);
		// The mark at x 3 starts a new strip, so no quad is added yet.
		slide(3, terrain);
		Assert.Equal(4, mesh.vertices.Length);
		// Marks 4 and 5 fill slots 3 and 0: the second mark's link to slot 0 is gone, the new strip's two quads stay.
		slide(4, terrain);
		slide(5, terrain);
		Assert.Equal(8, mesh.vertices.Length);
		// The first of the two quads in the new strip starts at the mark at x 3, at height -0.9.
		Assert.Equal(new Vector3(3, -0.9f, 0), mesh.vertices[4]);
		// Under water the wheel sprays instead of throwing dirt and dust.
		int dust = car.dustBR.emitted;
		car.waterLevel = 10;
		car.rigidBR.velocity = Vector3.up * 5;
		slide(6, terrain);
		Assert.True(car.waterBR.emit);
		Assert.Equal(dust, car.dustBR.emitted);
	}

	private static void crash(CarExploScript car, float speed)
	{
		// The crash speed is the size of the relative velocity. Two frames let the car react.
		Engine.SendMessageToObject(car.gameObject, "OnCollisionEnter", hit(car.collider, null, Vector3.up, speed));
		Play.frames(2);
	}

	// An arcade truck as a mission level holds it: CarScript on a chassis with four wheels, its meters and texts.
	private static CarScript arcadeTruck(Vector3 position)
	{
		// A heavy chassis with four child wheels, each with a tire script that reports ground
		// contact to the truck.
		Transform chassis = at("CarChassis", position);
		chassis.gameObject.AddComponent<Rigidbody>().mass = 1500;
		chassis.gameObject.AddComponent<BoxCollider>().radius = 2;
		CarScript truck = chassis.gameObject.AddComponent<CarScript>();
		Transform[] wheels = addWheels(chassis);
		foreach (Transform wheel in wheels)
		{
			wheel.gameObject.AddComponent<SphereCollider>();
			wheel.gameObject.AddComponent<CarScriptTires>();
		}
		truck.wheelFR = wheels[0];
		truck.wheelFL = wheels[1];
		truck.wheelBR = wheels[2];
		truck.wheelBL = wheels[3];
		GameObject meters = new GameObject("Meters");
		truck.guiGfxMeters = meters.AddComponent<GUITexture>();
		// The meters object is kept out of the scene as an original.
		Engine.MakePrefab(meters);
		truck.dustParticles = Scenes.particles("ArcadeDust", null);
		truck.nitroParticles = chassis.gameObject.AddComponent<TrailRenderer>();
		truck.GUITextEngine = chassis.gameObject.AddComponent<GUIText>();
		truck.explosion = prefab("ArcadeExplo");
		truck.Needle1 = Scenes.tex("needle1");
		truck.Needle2 = Scenes.tex("needle2");
		truck.nitroCollectSound = Scenes.clip("arcadeNitroCollect", 0.5f);
		truck.nitroUseSound = Scenes.clip("arcadeNitroUse", 0.5f);
		return truck;
	}

	private static Transform[] addWheels(Transform chassis)
	{
		string[] names = { "FR", "FL", "BR", "BL" };
		return Enumerable.Range(0, 4).Select(i =>
		{
			Transform wheel = new GameObject(names[i]).transform;
			wheel.parent = chassis;
			// Even indexes go right (x 1) and odd ones left (x -1). The first two are the front
			// wheels (z 2), all 1 below the chassis. For example, i = 2 (BR) gives (1, -1, -2).
			wheel.localPosition = new Vector3(i % 2 == 0 ? 1 : -1, -1, i < 2 ? 2 : -2);
			return wheel;
		}).ToArray();
	}

	// A trigger zone of some radius, as a level holds one.
	private static GameObject zone(string name, Vector3 position, float radius)
	{
		// The sphere trigger of the given radius is what makes the zone fire when a collider
		// enters.
		GameObject go = at(name, position).gameObject;
		SphereCollider collider = go.AddComponent<SphereCollider>();
		collider.isTrigger = true;
		collider.radius = radius;
		return go;
	}

	private static Transform at(string name, Vector3 position)
	{
		Transform t = new GameObject(name).transform;
		t.position = position;
		return t;
	}

	// An original for Instantiate, out of the scene as a prefab is.
	private static Transform prefab(string name)
	{
		GameObject go = new GameObject(name);
		Engine.MakePrefab(go);
		return go.transform;
	}

	// A collision as the host reports it: one contact of this collider with the other.
	private static Collision hit(Collider self, Collider other, Vector3 normal, float speed)
	{
		// The speed goes into x of the relative velocity, so its size equals speed. The contact is
		// placed at self's position. Other may be null.
		Collision collision = new Collision();
		collision.collider = other;
		collision.relativeVelocity = new Vector3(speed, 0, 0);
		collision.contacts = new[] { new ContactPoint { point = self.transform.position, normal = normal, thisCollider = self, otherCollider = other } };
		return collision;
	}

	private static GameObject[] named(string name)
	{
		// Every GameObject is searched, including those the level loaded, so results depend on
		// names alone.
		return UnityEngine.Object.FindObjectsOfType(typeof(GameObject)).Cast<GameObject>().Where(o => o.name == name).ToArray();
	}

	private static int count(string name)
	{
		return named(name).Length;
	}

	private static AudioSource[] sources(AudioClip clip)
	{
		// Matches every AudioSource whose clip is the given one, whether it is playing or not.
		return UnityEngine.Object.FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>().Where(s => s.clip == clip).ToArray();
	}

	private static bool playing(AudioClip clip)
	{
		// True when at least one source with this clip is playing.
		return sources(clip).Any(s => s.isPlaying);
	}
}
