// The game's scenes: one level layout shared by every level (the level script differs), _APP with the NGUI
// screens in the first scene, and the prefabs that Resources.Load asks for.
using System;
using UnityEngine;

/// <summary>
/// Builds every scene of the game in code and registers the prefabs that scripts load by path.
/// Register passes Prefabs to Runtime.Build and records one builder per Levels entry. Each builder
/// calls Level, which adds _APP with its NGUI menus only when no root _APP exists yet. Level then
/// lays out the same _LEVEL hierarchy of camera, boxes, waypoints, player rigs, sky, pickups and
/// world props, with that entry's script on _LEVEL. Obj, Add, Box, Trigger and Rendered are shared
/// by all these steps, and Add reuses a component the object already has.
/// </summary>
public static class LevelScenes
{
	/// <summary>
	/// Each pair is the scene name the host loads by, then the name of the level script type added
	/// to _LEVEL.
	/// </summary>
	static readonly string[][] Levels =
	{
		new[] { "Start Menu", "StartMenu" }, new[] { "Level 1", "Level_1" }, new[] { "Level 2", "Level_2" },
		new[] { "Level 2_NIGHT", "Level_2N" }, new[] { "Level 3", "Level_3" }, new[] { "Level 4", "Level_4" },
		new[] { "Prototype Finish", "PrototypeFinish" }
	};

	public static void Register()
	{
		Runtime.Build(Prefabs);
		foreach (string[] level in Levels)
		{
			// The script type is looked up by its bare name in the assembly that holds LEVEL.
			Type script = typeof(LEVEL).Assembly.GetType(level[1]);
			string name = level[0];
			// script and name are locals of each pass, so every closure keeps its own pair; only
			// Level 4 passes true, which adds the test1 object.
			Runtime.Scenes[name] = () => Level(script, name == "Level 4");
		}
	}

	// ---- building helpers

	public static GameObject Obj(string name, GameObject parent, Vector3 localPosition)
	{
		GameObject go = new GameObject(name);
		// With no parent the object stays at the root, so localPosition is its world position;
		// with one, it is relative to the parent, e.g. aim_target at (0,0,50) under the camera at
		// (0,20,-50) ends at (0,20,0).
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.localPosition = localPosition;
		return go;
	}
	static GameObject Obj(string name, GameObject parent) { return Obj(name, parent, Vector3.zero); }

	/// <summary>
	/// Returns the existing component when there is one, so a second call for the same type does
	/// not add a duplicate.
	/// </summary>
	public static T Add<T>(GameObject go) where T : Component { return go.GetComponent<T>() ?? go.AddComponent<T>(); }

	// A renderer with its own blank materials.
	static GameObject Rendered(GameObject go, int materials)
	{
		MeshRenderer r = Add<MeshRenderer>(go);
		// A fresh array of the given length replaces any earlier materials, and each slot gets its
		// own named material, e.g. Cloud_Plane_1 with 2 gets Cloud_Plane_1_mat0 and
		// Cloud_Plane_1_mat1; the object is returned so calls can be nested.
		r.sharedMaterials = new Material[materials];
		for (int i = 0; i < materials; i++) r.sharedMaterials[i] = new Material { name = go.name + "_mat" + i };
		return go;
	}

	public static GameObject Box(string name, GameObject parent, Vector3 position, Vector3 size, Vector3 euler, string layer)
	{
		GameObject box = Obj(name, parent);
		// Position and rotation are set in world space after parenting, so the box lands at the
		// given world point whatever its parent's position.
		box.transform.position = position;
		box.transform.rotation = Quaternion.Euler(euler);
		box.layer = LayerMask.NameToLayer(layer);
		// The size is the collider's full extent, centred on the box's position.
		Add<BoxCollider>(box).size = size;
		return box;
	}

	static SphereCollider Trigger(GameObject go, float radius)
	{
		SphereCollider sphere = Add<SphereCollider>(go);
		sphere.radius = radius;
		// A trigger sphere reports overlaps without blocking movement; the radii used here range
		// from 1 for pickups to 30 for the finish vortex.
		sphere.isTrigger = true;
		return sphere;
	}

	static AudioClip Clip(string name, float length) { return new AudioClip { name = name, length = length }; }

	// ---- prefabs

	static void Prefabs()
	{
		GameObject audioSource = new GameObject("AudioSourcePrefab");
		Add<AudioSource>(audioSource);
		// Each key is the path a script passes to Resources.Load; the clips below are given their
		// lengths in seconds.
		Resources.Register("Audio/AudioSourcePrefab", audioSource);
		Resources.Register("Audio/Ambience/ambience_dev_1", Clip("ambience_dev_1", 30f));
		Resources.Register("Audio/Waypoint/waypoint_achieved_1", Clip("waypoint_achieved_1", 2f));
		Resources.Register("Audio/Pickups/ink_pickup_1", Clip("ink_pickup_1", 0.5f));
		foreach (string particles in new[] { "Particles/Player/LandingImpactDust", "Particles/Player/SlidingDustTrail", "Particles/Geometry/GeomImpactPuff1" })
		{
			// The object is named after the last path segment, e.g.
			// Particles/Player/LandingImpactDust gives LandingImpactDust.
			GameObject p = new GameObject(particles.Substring(particles.LastIndexOf('/') + 1));
			Add<ParticleSystem>(p);
			Resources.Register(particles, p);
		}
		Resources.Register("Player/Movement_Trail_1", Trail());
		Resources.Register("Player/Player_male1", Player());
		GameObject cloudPlane = Rendered(new GameObject("Cloud_Plane_1"), 2);
		Resources.Register("Sky/Cloud_Plane_1", cloudPlane);
		GameObject hint = new GameObject("HintMessageBox");
		UILabel label = Add<UILabel>(Obj("Label", hint));
		label.font = Add<UIFont>(Obj("Font", hint));
		// Label and background both start with alpha 0, so the hint box is fully transparent until
		// its colours change.
		label.color = new Color(1f, 1f, 1f, 0f);
		Add<UISlicedSprite>(Obj("Background", hint)).color = new Color(0f, 0f, 0f, 0f);
		Resources.Register("Hints/HintMessageBox", hint);
		// InkPickup loads ink_pickup_1 from Resources, so these two lines must come after that
		// clip is registered above.
		Resources.Register("Level/InkPickup_Black", InkPickup("InkPickup_Black"));
		Resources.Register("Level/InkPickup_Blue", InkPickup("InkPickup_Blue"));
	}

	static GameObject Trail()
	{
		GameObject trail = new GameObject("Movement_Trail_1");
		// The trail fades over 0.5 seconds instead of the component's default of 5.
		Add<TrailRenderer>(trail).time = 0.5f;
		return trail;
	}

	// The player: controller, scripts and animation clips, with the children PLAYER looks up.
	static GameObject Player()
	{
		GameObject player = new GameObject("Player_male1");
		// The Player tag is what Program.Status finds the player by.
		player.tag = "Player";
		player.layer = LayerMask.NameToLayer("Ignore Raycast");
		CharacterController controller = Add<CharacterController>(player);
		controller.height = 2f;
		controller.radius = 0.5f;
		// With height 2 and centre y 1 the capsule spans y 0 to 2, so its bottom sits at the
		// object's origin.
		controller.center = new Vector3(0f, 1f, 0f);
		Add<Animation>(player);
		Add<TPController>(player);
		Add<PLAYER>(player);
		Add<TPPlayerAnimation>(player);
		Add<player_dev>(player);
		GameObject projections = Obj("jump_projections", player);
		// The inner call runs first, so jump_projections_LONG ends up under jump_projections_LAT,
		// which is under jump_projections.
		Obj("jump_projections_LONG", Obj("jump_projections_LAT", projections));
		// A child trail 1.3 up and 0.22 forward of the player's origin, with the same 0.5-second
		// time as the Movement_Trail_1 prefab.
		Obj("Movement_Trail_1", player, new Vector3(0f, 1.3f, 0.22f)).AddComponent<TrailRenderer>().time = 0.5f;
		Add<SkinnedMeshRenderer>(Obj("rootJoint", player));
		return player;
	}

	static GameObject InkPickup(string name)
	{
		GameObject container = new GameObject(name);
		// The trigger and Pickup sit on the ink_pickup child, so the container named after the
		// prefab key has no components.
		GameObject pickup = Obj("ink_pickup", container);
		Trigger(pickup, 1f);
		Add<Pickup>(pickup).mPickAudio_PFB = (AudioClip)Resources.Load("Audio/Pickups/ink_pickup_1", typeof(AudioClip));
		Add<ParticleSystem>(Obj("pickup_particles_shine", pickup));
		return container;
	}

	// ---- _APP, as the game's first scene holds it

	static void App()
	{
		// Built as a root object, which is what the "/_APP" lookup in Level checks for.
		GameObject app = Obj("_APP", null);
		Add<APP>(app);
		Add<INP>(app);
		Add<RES>(app);
		Add<NGUI>(app);
		GameObject sound = Obj("SOUND", app);
		Add<SND>(sound);
		Obj("FreeAudioSourcePool", sound);

		// Every menu control gets a path such as /_APP/NGUI - MAIN/Main Panel/Start
		// Menu/Button:Play, which Scenes.Find can match in full or by its ending.
		GameObject main = Obj("NGUI - MAIN", app);
		Add<UIRoot>(main);
		GameObject panel = Obj("Main Panel", main);
		Obj("Tutorial Hints", panel);
		Buttons<StartMenuEvents>(Obj("Start Menu", panel), "Play", "Settings", "Exit");
		GameObject menu = Obj("Main Menu", panel);
		Obj("Main Menu Screen BG", menu);
		Obj("Main Options BG", menu);
		Buttons<MainMenuEvents>(Obj("Main Options", menu), "Resume", "General", "Graphics", "Difficulty", "Audio", "QUIT");
		GameObject general = Obj("General Options", menu);
		// The General screen's checkboxes and slider; each slider below sends its own handler
		// name.
		Checks(general, "GameplayHints", "ReticleDisplay", "CRFDirectionAssist");
		Slider(general, "MovementTrail", "ON_MOVEMENT_TRAIL_SLIDER_CHANGE");
		Buttons<MainMenuEvents>(Obj("Buttons", general), "DefaultGeneral");
		Buttons<MainMenuEvents>(Obj("Buttons", Obj("Graphics Options", menu)), "DefaultGraphics");
		Buttons<MainMenuEvents>(Obj("Buttons", Obj("Difficulty Options", menu)), "DefaultDifficulty");
		GameObject audio = Obj("Audio Options", menu);
		Slider(audio, "VolumeMaster", "ON_MASTER_VOLUME_SLIDER_CHANGE");
		Slider(audio, "VolumeSFX", "ON_SFX_VOLUME_SLIDER_CHANGE");
		Slider(audio, "VolumeAmbience", "ON_AMBIENCE_VOLUME_SLIDER_CHANGE");
		Slider(audio, "VolumeMusic", "ON_MUSIC_VOLUME_SLIDER_CHANGE");
		Buttons<MainMenuEvents>(Obj("Buttons", audio), "DefaultAudio");
		Buttons<MainMenuEvents>(Obj("Quit Confirm", menu), "QuitConfirmed", "CancelQuit");
		Buttons<FinishScreenEvents>(Obj("Finish Screen", panel), "Continue");
		Buttons<PrototypeFinishEvents>(Obj("Prototype Finish", panel), "Play", "Exit");
	}

	// NGUI buttons: "Button:<target>" with its screen's events script, a colour tween target and a label.
	static void Buttons<T>(GameObject screen, params string[] targets) where T : MonoBehaviour
	{
		foreach (string target in targets)
		{
			// Buttons of different screens can share a target word (Play on Start Menu and on
			// Prototype Finish) because each is parented to its own screen object.
			GameObject button = Obj("Button:" + target, screen);
			GameObject background = Obj("Background", button);
			Add<UISlicedSprite>(background);
			Add<UILabel>(Obj("Label", button)).text = target;
			Add<UIButtonColor>(button).tweenTarget = background;
			Add<T>(button);
			Add<RevertAppearance>(button);
		}
	}

	static void Checks(GameObject panel, params string[] fields)
	{
		foreach (string field in fields)
		{
			GameObject check = Obj("Check:" + field, panel);
			// The stub UICheckbox sends OnActivate to its own object, so the MainMenuEvents added
			// next on the same object is the one that receives it.
			Add<UICheckbox>(check);
			Add<MainMenuEvents>(check);
		}
	}

	static void Slider(GameObject panel, string field, string functionName)
	{
		// Only the handler name is set; functionName is what UISlider passes to SendMessage when
		// its value changes.
		Add<UISlider>(Obj("Slider:" + field, panel)).functionName = functionName;
	}

	// ---- the level

	static void Level(Type levelScript, bool logsEveryFrame)
	{
		// The leading slash limits the search to a root object named _APP, so App runs only when
		// no such root exists.
		if (GameObject.Find("/_APP") == null) App();
		GameObject level = Obj("_LEVEL", null);
		// The level script, chosen by type at runtime, is the only component that differs between
		// levels.
		level.AddComponent(levelScript);

		GameObject camera = Obj("Main Camera", level, new Vector3(0f, 20f, -50f));
		camera.tag = "MainCamera";
		Add<Camera>(camera);
		TPMouseLookCamera look = Add<TPMouseLookCamera>(camera);
		// The aim target lies 50 units ahead of the camera, at world (0,20,0) while the camera is
		// at its start.
		look.aimTarget = Obj("aim_target", camera, new Vector3(0f, 0f, 50f)).transform;
		look.reticle = new Texture { name = "reticle", width = 32, height = 32 };

		GameObject geometry = Obj("GEOMETRY", level);
		// A box top sits at centre y plus half its height: StartPlatform and Platform_2 top out at
		// 0, LowPlatform at -60.
		Box("StartPlatform", geometry, new Vector3(0f, -1f, 0f), new Vector3(40f, 2f, 40f), Vector3.zero, "Terrain");
		Box("Platform_2", geometry, new Vector3(0f, -1f, 60f), new Vector3(30f, 2f, 30f), Vector3.zero, "Terrain");
		Box("Wall", geometry, new Vector3(25f, 10f, 0f), new Vector3(2f, 20f, 40f), Vector3.zero, "Terrain");
		// The slope is tilted 50 degrees about the z axis.
		Box("Slope", geometry, new Vector3(-35f, 5f, 0f), new Vector3(30f, 2f, 30f), new Vector3(0f, 0f, -50f), "Terrain");
		Box("LowPlatform", geometry, new Vector3(0f, -61f, 130f), new Vector3(60f, 2f, 60f), Vector3.zero, "Terrain");
		// The pusher uses layer Translating_Collider instead of Terrain and has a
		// ColliderProperties with default settings.
		Box("Pusher", geometry, new Vector3(-10f, 1.5f, 15f), new Vector3(3f, 3f, 3f), Vector3.zero, "Translating_Collider").AddComponent<ColliderProperties>();

		GameObject waypoints = Obj("WAYPOINTS", level);
		// The two waypoints stand on the tops of StartPlatform and Platform_2 (y 0, at z 0 and z
		// 60).
		Waypoint(waypoints, "Waypoint_0", new Vector3(0f, 0f, 0f));
		Waypoint(waypoints, "Waypoint_1", new Vector3(0f, 0f, 60f));

		GameObject players = Obj("PLAYER", level);
		Add<Projector>(Obj("blob_shadow", Obj("Player", players)));
		GameObject rig = Obj("Stickhero_maleM", players, new Vector3(10f, 0f, -10f));
		// The controller is added before CharacterMotor, which fetches it in Awake.
		CharacterController rigController = Add<CharacterController>(rig);
		rigController.center = new Vector3(0f, 1f, 0f);
		Add<Animation>(rig);
		Add<CharacterMotor>(rig);
		Add<FPSInputController>(rig);
		Add<TPPlayerAnimationM>(rig);
		Add<ThirdPersonPlayerAnimationMTR>(rig);

		Sky(level);
		Pickups(level);
		World(level);
		if (logsEveryFrame) Add<test1>(Obj("test1", level, new Vector3(0f, 50f, 0f)));
	}

	static void Waypoint(GameObject parent, string name, Vector3 position)
	{
		GameObject waypoint = Obj(name, parent, position);
		// A 3-unit trigger around the waypoint; respawn_viewpoint is offset (-30,20,-30) from it.
		Trigger(waypoint, 3f);
		Rendered(Obj("waypoint_beam", Obj("waypoint_beam_ctnr", waypoint)), 1);
		GameObject dais = Rendered(Obj("waypoint_dais", waypoint), 2);
		Add<Animation>(dais);
		Obj("respawn_viewpoint", waypoint, new Vector3(-30f, 20f, -30f));
		Add<Waypoint>(waypoint);
	}

	static void Sky(GameObject level)
	{
		GameObject sky = Obj("SKY", level);
		Add<Sky>(sky);
		// Sky parts sit far from the level: the sun 800 up, cloud layers 600 and 700 up, lateral
		// clouds 200 and 300 down, all relative to SKY at the origin.
		GameObject sun = Obj("SUN", sky, new Vector3(0f, 800f, 0f));
		Add<Sun>(sun);
		Rendered(Obj("sun_layer_2", sun), 1);
		Rendered(Obj("sun_cross_1", sun), 1);
		Obj("verticallyAdjusted_1", sky);
		GameObject lateral = Obj("DYNAMIC_LATERAL_CLOUDS", sky);
		Rendered(Obj("dynLowLatClouds_1", lateral, new Vector3(0f, -200f, 0f)), 2);
		Rendered(Obj("dynLowLatClouds_2", lateral, new Vector3(0f, -300f, 0f)), 1);
		Add<CloudLayer>(Rendered(Obj("CloudLayer", sky, new Vector3(0f, 600f, 0f)), 1));
		Add<animate_uv1>(Rendered(Obj("AnimatedClouds", sky, new Vector3(0f, 700f, 0f)), 1));
		Add<CloudPlanes>(Obj("CLOUDPLANES", sky));
	}

	static void Pickups(GameObject level)
	{
		GameObject pickups = Obj("PICKUPS", level);
		GameObject areas = Obj("PickupSpawnAreaContainer", pickups);
		GameObject area = Obj("SpawnArea_1", areas, new Vector3(8f, 5f, 68f));
		// The mesh holds only bounds: a 10 by 10 flat area here, 6 by 6 for the second area.
		Add<MeshFilter>(area).sharedMesh = new Mesh { bounds = new Bounds(Vector3.zero, new Vector3(10f, 1f, 10f)) };
		PickupSpawnArea spawn = Add<PickupSpawnArea>(area);
		spawn.mPickupPrefab = (GameObject)Resources.Load("Level/InkPickup_Black", typeof(GameObject));
		GameObject blueArea = Obj("SpawnArea_2", areas, new Vector3(-10f, 5f, -10f));
		Add<MeshFilter>(blueArea).sharedMesh = new Mesh { bounds = new Bounds(Vector3.zero, new Vector3(6f, 1f, 6f)) };
		PickupSpawnArea blueSpawn = Add<PickupSpawnArea>(blueArea);
		blueSpawn.mPickupPrefab = (GameObject)Resources.Load("Level/InkPickup_Blue", typeof(GameObject));
		// Only the blue area sets mSpawnAmount; the black area keeps the component's default.
		blueSpawn.mSpawnAmount = 2;
		Obj("SpawnedPickupsContainer", pickups);

		// A blue pickup placed directly in the scene, built like the InkPickup prefab but with its
		// container at (8,1,8).
		GameObject blue = Obj("InkPickup_Blue", pickups, new Vector3(8f, 1f, 8f));
		GameObject pickup = Obj("ink_pickup", blue);
		Trigger(pickup, 1f);
		Add<Pickup>(pickup).mPickAudio_PFB = (AudioClip)Resources.Load("Audio/Pickups/ink_pickup_1", typeof(AudioClip));
		Add<ParticleSystem>(Obj("pickup_particles_shine", pickup));

		GameObject follow = Obj("InkPickup_Follow", pickups, new Vector3(-8f, 1f, 8f));
		Trigger(follow, 5f);
		Add<PickupFollow>(follow);

		GameObject active = Obj("InkPickup_Gold", pickups, new Vector3(12f, 1f, -12f));
		Trigger(active, 8f);
		// The trigger radius and mTriggerRadius are both 8, so the collider and the script's
		// distance agree.
		Add<Pickup_Trigger>(active).mTriggerRadius = 8f;
		Add<ParticleSystem>(Obj("pickup_particles_shine", active));
	}

	static void World(GameObject level)
	{
		GameObject world = Obj("WORLD", level);
		GameObject gravity = Obj("GravitySphere_1", world, new Vector3(60f, 20f, 0f));
		// GravitySphere_1 and GravitySphereTrigger_1 are 60 apart on z, each with a 10-unit
		// trigger, so their triggers do not overlap.
		Trigger(gravity, 10f);
		Add<GravitySphere>(gravity);
		Rendered(Obj("gravity_animation_1", Obj("gravity_animation_holder", gravity)), 1);

		GameObject gravityTrigger = Obj("GravitySphereTrigger_1", world, new Vector3(60f, 20f, 60f));
		Trigger(gravityTrigger, 10f);
		Add<GravitySphereTrigger>(gravityTrigger);

		GameObject pad = Obj("Jumppad_1", world, new Vector3(0f, 0f, -40f));
		Add<Jumppad>(pad);
		// The dais top is at y 0 (centre -0.5, height 1), level with Jumppad_1's origin; its
		// ColliderProperties gives a push of magnitude 40 on jump.
		ColliderProperties padForce = Box("jumppad_dais", pad, new Vector3(0f, -0.5f, -40f), new Vector3(4f, 1f, 4f), Vector3.zero, "Terrain").AddComponent<ColliderProperties>();
		padForce.mResponsiveForceMagnitude = 40f;
		padForce.mResponsiveForce_onJump = true;
		Rendered(Obj("jumppad_active_surface2", pad), 1);

		GameObject sphere = Obj("Jumpsphere_1", world, new Vector3(15f, 3f, -15f));
		Add<Jumpsphere>(sphere);
		GameObject surface = Obj("jumpsphere_active_surface", sphere);
		// A solid sphere of radius 3, not a trigger; its push is weaker than the pad's (30 against
		// 40) and is direction-assisted.
		Add<SphereCollider>(surface).radius = 3f;
		ColliderProperties sphereForce = Add<ColliderProperties>(surface);
		sphereForce.mResponsiveForceMagnitude = 30f;
		sphereForce.mResponsiveForce_onJump = true;
		sphereForce.mCRFDirectionAssisted = true;
		// The target is local to the surface: world (15,13,5) for the sphere at (15,3,-15).
		Obj("CRF_direction_target", surface, new Vector3(0f, 10f, 20f));
		Rendered(surface, 1);
		Add<ParticleSystem>(Obj("jumpsphere_magnitude_particles_1", sphere));

		movingPlatform_1 platform = Add<movingPlatform_1>(Box("MovingPlatform_1", world, new Vector3(40f, -1f, 60f), new Vector3(10f, 2f, 10f), Vector3.zero, "Terrain"));
		// Speed 4 over 20 units along x; the SimpleMover below goes 20 along z with a 1-second
		// end-point pause and turns at 30 about the up axis.
		platform.mMovementSpeed = 4f;
		platform.mTravelDistances = new Vector3(20f, 0f, 0f);
		SimpleMover mover = Add<SimpleMover>(Box("SimpleMover_1", world, new Vector3(-40f, -1f, 60f), new Vector3(10f, 2f, 10f), Vector3.zero, "Terrain"));
		mover.mMovementSpeed = 4f;
		mover.mTravelDistances = new Vector3(0f, 0f, 20f);
		mover.mPauseAtTranslateEndPointDuration = 1f;
		mover.mRotate = true;
		mover.mRotationSpeed = 30f;
		mover.mRotationVector = Vector3.up;

		GameObject vortex = Obj("FinishVortex", world, new Vector3(0f, 2f, 130f));
		// A 30-unit trigger at z 130 above LowPlatform, whose top is 62 below the vortex centre.
		Trigger(vortex, 30f);
		Add<FinishVortex>(vortex);
		GameObject vortexContainer = Obj("Vortex_ctnr", vortex);
		Add<ParticleEmitter>(Obj("halo", vortexContainer));
		Rendered(Obj("vortex_active_disc", vortexContainer), 1);

		GameObject hint = Obj("x#1", world, new Vector3(0f, 1f, -15f));
		Trigger(hint, 3f);
		Add<TutorialHints>(hint);

		GameObject text3d = Obj("TEXT3D_MENU", world, new Vector3(0f, 30f, -100f));
		// Each 3D text item gets a one-material renderer for text3d_hover; the simple start menu
		// buttons have only their script.
		foreach (string text in new[] { "txt_PLAY", "txt_QUIT" }) Add<text3d_hover>(Rendered(Obj(text, text3d), 1));
		GameObject simple = Obj("SIMPLE_START_MENU", world, new Vector3(20f, 30f, -100f));
		foreach (string button in new[] { "Play button", "Quit button" }) Add<Simple_Start_Menu_tt>(Obj(button, simple));
	}
}
