/*
 * Builds each scene in code and registers the builders with Engine under scene numbers 0, 1 and 2,
 * so loading a level runs one of them. Objects come from Engine.Prefab or new GameObjects and get
 * their components. They are wired to each other through public fields, or through set by
 * reflection for non-public ones. The game scene is built in dependency order: grid cells, the
 * pathfinding index, camera and light, then the controller's managers, whose arrays are filled
 * from the factory methods below. The mobile and demo flags must be set before scene 2 is built,
 * as Program.Main does.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the game's scenes as the Unity scenes would hold them: 0 starts the app, 1 is the main
/// menu and 2 the game. Art and sound are blank named placeholders.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Read only when scene 2 is built, to choose the GameManager input and build styles;
	/// Program.Main sets them from the --mobile and --demo arguments.
	/// </summary>
	public static bool mobile;
	public static bool demo;

	/// <summary>
	/// Layer numbers; wherever a mask is needed the code shifts 1 by them, so gridLayer gives mask
	/// 256 and buildLayer gives 512.
	/// </summary>
	public const int gridLayer = 8;
	public const int buildLayer = 9;
	// The grid is 22 x 12 cells, 2 world units apart: a street on rows 5 and 6 from x 1 to 20,
	// sidewalks on rows 4 and 7 joined by crossings at x 0 and 21, free land on the other rows.
	public const int gridWidth = 22;
	/// <summary>
	/// With 2 units per cell, cell centres run from x 0 to 42 and z 0 to 22 in world space.
	/// </summary>
	public const int gridHeight = 12;

	public static void register ()
	{
		// Scene 0 holds only a StartApp object.
		Engine.RegisterScene (0, delegate {
			new GameObject ("StartApp").AddComponent<StartApp> ();
		});
		Engine.RegisterScene (1, mainMenu);
		Engine.RegisterScene (2, game);
	}

	// Sets a field, private [SerializeField] ones too, as the scene file would.
	public static void set (object target, string name, object value)
	{
		// GetField matches the name exactly, case included. When the runtime type has no such
		// field it returns null and SetValue throws a NullReferenceException, so every name passed
		// here must follow the target class's field names. The value must also be assignable to
		// the field's type.
		target.GetType ().GetField (name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).SetValue (target, value);
	}

	private static void mainMenu ()
	{
		GameObject menu = new GameObject ("MainMenu");
		// SaveManager goes on before MainMenu because MainMenu.Awake takes it with GetComponent.
		menu.AddComponent<SaveManager> ();
		MainMenu mainMenu = menu.AddComponent<MainMenu> ();

		GameObject panel = new GameObject ("ResolutionPanel");
		set (mainMenu, "m_resolutionPanel", panel);
		UI_Menu_ResolutionAndQuality settings = panel.AddComponent<UI_Menu_ResolutionAndQuality> ();
		// Labels sit at x with their controls 210 pixels to the right; the three rows are at y
		// 100, 340 and 580, and the Cancel and Confirm buttons at 640.
		float x = 312;
		set (settings, "m_txtResolution", control<Text> (panel, "Resolution", new Rect (x, 100, 200, 30)));
		set (settings, "resolutions", control<Dropdown> (panel, "Resolutions", new Rect (x + 210, 100, 200, 30)));
		set (settings, "m_txtQuality", control<Text> (panel, "Quality", new Rect (x, 340, 200, 30)));
		set (settings, "qualities", control<Dropdown> (panel, "Qualities", new Rect (x + 210, 340, 200, 30)));
		set (settings, "m_txtWindowed", control<Text> (panel, "Windowed", new Rect (x, 580, 200, 30)));
		set (settings, "windowed", control<Toggle> (panel, "Windowed", new Rect (x + 210, 580, 200, 30)));
		// Cancel and Confirm each carry their Text and Button on one object, and the Button's rect
		// is assigned directly rather than through control.
		GameObject cancel = new GameObject ("Cancel");
		cancel.transform.parent = panel.transform;
		set (settings, "m_txtCancel", cancel.AddComponent<Text> ());
		set (settings, "btnCancel", cancel.AddComponent<Button> ());
		cancel.GetComponent<Button> ().rect = new Rect (x, 640, 200, 40);
		GameObject confirm = new GameObject ("Confirm");
		confirm.transform.parent = panel.transform;
		set (settings, "m_txtConfirm", confirm.AddComponent<Text> ());
		set (settings, "btnConfirm", confirm.AddComponent<Button> ());
		confirm.GetComponent<Button> ().rect = new Rect (x + 210, 640, 200, 40);
	}

	/// <summary>
	/// Every T passed here must have an instance field named rect, which set fills by reflection;
	/// the new object is parented to the panel.
	/// </summary>
	private static T control<T> (GameObject panel, string name, Rect rect) where T : MonoBehaviour
	{
		GameObject go = new GameObject (name);
		go.transform.parent = panel.transform;
		T c = go.AddComponent<T> ();
		set (c, "rect", rect);
		return c;
	}

	private static AudioClip clip (string name)
	{
		// A blank clip that carries only its name.
		return new AudioClip (name);
	}

	private static void game ()
	{
		// the grid
		GameObject pathfinding = new GameObject ("Pathfinding");
		pathfinding.tag = "Pathfinding";
		// Kept so later steps can reach cells by grid index, as the competitor's position does.
		PathfindingGrid[,] cells = new PathfindingGrid[gridWidth, gridHeight];
		for (int x = 0; x < gridWidth; x++) {
			for (int y = 0; y < gridHeight; y++) {
				GameObject cell = new GameObject ("Grid " + x + " " + y);
				cell.layer = gridLayer;
				cell.transform.parent = pathfinding.transform;
				// Cell x,y is centred at world (2x, 0, 2y); the thin collider on gridLayer is what
				// rays using the grid mask hit.
				cell.transform.position = new Vector3 (x * 2, 0, y * 2);
				BoxCollider box = cell.AddComponent<BoxCollider> ();
				box.size = new Vector3 (2, 0.2f, 2);
				PathfindingGrid grid = cell.AddComponent<PathfindingGrid> ();
				grid.x = x;
				grid.y = y;
				// Checked in this order: rows 4 and 7, and rows 5 and 6 at x 0 or 21, are
				// sidewalk, so (0,5) is a crossing. The rest of rows 5 and 6 is street, such as
				// (10,5). Every other cell keeps the type PathfindingGrid starts with.
				if (y == 4 || y == 7 || ((x == 0 || x == gridWidth - 1) && (y == 5 || y == 6))) {
					grid.type = PathfindingGrid.gridType.sidewalk;
				} else if (y == 5 || y == 6) {
					grid.type = PathfindingGrid.gridType.street;
				}
				cells [x, y] = grid;
			}
		}
		// Added after every cell exists, since its Awake indexes the PathfindingGrid objects it
		// can find; 22 by 12 makes 264 of them.
		pathfinding.AddComponent<PathfindingControl> ();

		// camera, bounds and sun
		GameObject cameraObject = new GameObject ("Main Camera");
		cameraObject.tag = "MainCamera";
		cameraObject.transform.position = new Vector3 (21, 30, 10);
		// A 90 degree turn about x points the camera straight down onto the x-z plane.
		cameraObject.transform.rotation = Quaternion.Euler (90, 0, 0);
		Camera camera = cameraObject.AddComponent<Camera> ();
		// 24 pixels a world unit on a 768 pixel high screen.
		camera.orthographicSize = 16;
		CameraControl cameraControl = cameraObject.AddComponent<CameraControl> ();
		cameraControl.bountyStart = new GameObject ("BountyStart").transform;
		cameraControl.bountyEnd = new GameObject ("BountyEnd").transform;
		// bountyStart stays at the world origin, the centre of cell 0,0. bountyEnd goes to (42, 0,
		// 22), the centre of cell 21,11, so the two span every cell centre.
		cameraControl.bountyEnd.position = new Vector3 (gridWidth * 2 - 2, 0, gridHeight * 2 - 2);
		cameraControl.layerToWalk = 1 << gridLayer;
		cameraObject.AddComponent<CameraZoomPinch> ().canPinch = true;

		Light sun = new GameObject ("Sun").AddComponent<Light> ();
		sun.intensity = 1.2f;

		// the game controller and its managers
		GameObject controller = new GameObject ("GameController");
		controller.tag = "GameController";
		GameManager gameManager = controller.AddComponent<GameManager> ();
		gameManager.inputType = mobile ? GameManager.InputStyleType.mobile : GameManager.InputStyleType.desktop;
		gameManager.buildType = demo ? GameManager.BuildStyleType.demo : GameManager.BuildStyleType.full;
		AudioSource music = controller.AddComponent<AudioSource> ();
		music.volume = 0.8f;
		// This first AudioSource is the music; the AudioManager gets a second, separate one below.
		set (gameManager, "m_mainSoundTrack", music);
		controller.AddComponent<UserInterface> ();
		SaveManager saveManager = controller.AddComponent<SaveManager> ();
		BuildManager buildManager = controller.AddComponent<BuildManager> ();

		AudioManager audio = controller.AddComponent<AudioManager> ();
		audio.sourceOfAudio = controller.AddComponent<AudioSource> ();
		// GetFields with no flags lists only public fields, so each public AudioClip field gets a
		// blank clip named after the field, and any non-public clip field stays unset.
		foreach (FieldInfo field in typeof(AudioManager).GetFields ()) {
			if (field.FieldType == typeof(AudioClip)) {
				field.SetValue (audio, clip (field.Name));
			}
		}

		EventManager eventManager = controller.AddComponent<EventManager> ();
		ResearchManager researchManager = controller.AddComponent<ResearchManager> ();
		ConstructManager constructManager = controller.AddComponent<ConstructManager> ();
		controller.AddComponent<InfoManager> ();
		CarManager carManager = controller.AddComponent<CarManager> ();
		PersonsManager personsManager = controller.AddComponent<PersonsManager> ();

		// builds
		constructManager.stores = new Build[] {
			build ("Bakery", 0, Build.BuildTypeStyle.store, Build.BuildCategory.food, 1000, 6, 1, true),
			build ("CoffeeShop", 1, Build.BuildTypeStyle.store, Build.BuildCategory.food, 1200, 6, 1, false),
			build ("Bar", 2, Build.BuildTypeStyle.store, Build.BuildCategory.drink, 1500, 8, 2, false),
			build ("ClothingStore", 3, Build.BuildTypeStyle.store, Build.BuildCategory.clothing, 2000, 6, 2, false),
			build ("Cinema", 4, Build.BuildTypeStyle.store, Build.BuildCategory.entertainment, 3000, 12, 2, true),
			build ("Drugstore", 5, Build.BuildTypeStyle.store, Build.BuildCategory.health, 1600, 6, 1, true),
			build ("Library", 6, Build.BuildTypeStyle.store, Build.BuildCategory.culture, 1800, 6, 1, true)
		};
		// The arguments to build are name, id, type, category, cost, capacity, width in cells and
		// the daily flag. Ids are 0 to 6 for stores, 7 for the tree, 19 and 21 for services and 22
		// for the competitor.
		constructManager.environment = new Build[] {
			build ("Tree", 7, Build.BuildTypeStyle.environment, Build.BuildCategory.none, 100, 0, 1, true)
		};
		constructManager.services = new Build[] {
			build ("PoliceStation", 19, Build.BuildTypeStyle.service, Build.BuildCategory.none, 2500, 4, 2, true),
			build ("Hospital", 21, Build.BuildTypeStyle.service, Build.BuildCategory.health, 4000, 8, 2, true)
		};
		// build marks every piece as needing a sidewalk and as a people build; the tree turns both
		// off.
		constructManager.environment [0].properties.needSideWalk = false;
		constructManager.environment [0].properties.isPeopleBuild = false;
		constructManager.IAHouse = build ("CompetitorStore", 22, Build.BuildTypeStyle.store, Build.BuildCategory.food, 1500, 6, 1, true);
		// listBuilds ends with all 11 pieces in this order: 7 stores, the tree, 2 services and the
		// competitor.
		saveManager.listBuilds.AddRange (constructManager.stores);
		saveManager.listBuilds.AddRange (constructManager.environment);
		saveManager.listBuilds.AddRange (constructManager.services);
		saveManager.listBuilds.Add (constructManager.IAHouse);

		GameObject marker = Engine.Prefab ("GridMarker");
		marker.AddComponent<MeshRenderer> ();
		constructManager.gridItem = marker.transform;
		constructManager.gridAllow = new Material ("gridAllow");
		constructManager.gridDeny = new Material ("gridDeny");
		constructManager.gridDoor = new Material ("gridDoor");
		constructManager.gridLayer = 1 << gridLayer;

		IAGridPosition ia = new IAGridPosition ();
		// Cell 18,8 is free land and 18,7 is the sidewalk next to it; the door is on 18,8.
		ia.grids = new PathfindingGrid[] { cells [18, 8], cells [18, 7] };
		ia.door = cells [18, 8];
		ia.orientationY = -1;
		constructManager.IAGridPositions = new IAGridPosition[] { ia };

		// shoppers, incidents and the bus
		buildManager.sunLight = sun;
		// Mask 512; the bus's vehicleMask uses the same layer, which holds both builds and bodies.
		buildManager.buildLayer = 1 << buildLayer;
		buildManager.skyDay = new Material ("skyDay");
		buildManager.skyNight = new Material ("skyNight");
		// The two ends of each sidewalk row: (0,4) and (21,4), then (0,7) and (21,7).
		buildManager.peopleWays = new Vector2[] {
			new Vector2 (0, 4), new Vector2 (gridWidth - 1, 4), new Vector2 (0, 7), new Vector2 (gridWidth - 1, 7)
		};
		buildManager.busWay = new VehicleWays ();
		BuildManager.Ways busRoute = new BuildManager.Ways ();
		// The street covers x 1 to 20, so the bus route runs along row 5 from its first street
		// cell to its last.
		busRoute.start = new Vector2 (1, 5);
		busRoute.end = new Vector2 (gridWidth - 2, 5);
		buildManager.busWay.ways = new BuildManager.Ways[] { busRoute };
		buildManager.clients = new Person[] { person ("ClientA"), person ("ClientB"), person ("ClientC") };
		buildManager.agentContractor = npc ("Agent", "agentContractor");
		buildManager.agentContractor.isAgent = true;
		buildManager.creditsBank = 5000;
		// holiday takes id, warning month and day, then month, day and hour, then the category.
		// The first entry warns on month 12 day 20 for an entertainment holiday on month 12 day 25
		// at hour 10.
		buildManager.holiday = new BuildManager.HolidayStyle[] {
			holiday (0, 12, 20, 12, 25, 10, Build.BuildCategory.entertainment),
			holiday (1, 2, 5, 2, 10, 14, Build.BuildCategory.drink),
			holiday (2, 5, 3, 5, 10, 11, Build.BuildCategory.clothing)
		};

		// npc puts its second argument on the body as the tag, so the thief carries trief and the
		// rioter Untagged.
		eventManager.ladrao = npc ("Thief", "trief");
		eventManager.riotmans = npc ("Rioter", "Untagged");
		eventManager.riotmans.isRiotman = true;

		carManager.bus = bus ();

		// The first walker way runs along row 4 from x 0 to 21 and the second along row 7 from x
		// 21 to 0, each end to end of a sidewalk.
		personsManager.ways = new PersonsManager.GridWays[] { walkerWay (0, 4, gridWidth - 1, 4), walkerWay (gridWidth - 1, 7, 0, 7) };
		personsManager.persons = new Transform[] { person ("Walker").transform };

		// researches, missions and the bank
		researchManager.precreated = new List<ResearchManager.Research> {
			research (0, -1, 500, 60), research (1, 0, 800, 90), research (2, -1, 1000, 120), research (3, 2, 1500, 150)
		};
		// mission takes id, type, need, show number, reward and achievement. For type 0 the need
		// numbers match build ids: 2 Bar, 1 CoffeeShop, 6 Library, 5 Drugstore. For type 1 the
		// need is a money amount and showNumber is the previous target, so the 25000 mission
		// carries 10000.
		researchManager.listOfMissions = new List<ResearchManager.Missions> {
			mission (0, 0, 2, 0, 500, Achievements.Achievement.ACH_BUILD_BAR),
			mission (1, 0, 1, 0, 500, Achievements.Achievement.ACH_BUILD_CAFE),
			mission (2, 0, 6, 2, 500, Achievements.Achievement.ACH_BUILD_LIBRARY),
			mission (3, 0, 5, 3, 500, Achievements.Achievement.ACH_BUILD_DRUGSTORE),
			mission (4, 1, 10000, 0, 1000, Achievements.Achievement.ACH_MONEY_10000),
			mission (5, 1, 25000, 10000, 2000, Achievements.Achievement.ACH_MONEY_25000),
			mission (6, 1, 40000, 25000, 3000, Achievements.Achievement.ACH_MONEY_40000),
			mission (7, 1, 100000, 40000, 5000, Achievements.Achievement.ACH_MONEY_100000)
		};
		researchManager.lendingOptions = new int[] { 1000, 3000, 5000 };
	}

	private static Build build (string name, int id, Build.BuildTypeStyle type, Build.BuildCategory category, int cost, int capacity, int width, bool daily)
	{
		GameObject go = Engine.Prefab (name);
		go.tag = "build";
		go.layer = buildLayer;
		// The cells lie along the build's own z from its door cell; it stands taller than a shopper
		// at its door.
		BoxCollider box = go.AddComponent<BoxCollider> ();
		// For width 2 the centre is at z 1 and the depth is 4, covering z -1 to 3: the door cell
		// and the one behind it. For width 1 it covers z -1 to 1.
		box.center = new Vector3 (0, 1.5f, width - 1);
		box.size = new Vector3 (2, 3, width * 2);
		GameObject line = Engine.Prefab (name + "Line", go.transform);
		Renderer lineRenderer = line.AddComponent<MeshRenderer> ();
		// The marking line starts hidden and is reached later through properties.lineToMark.
		lineRenderer.enabled = false;
		Transform door = Engine.Prefab (name + "Door", go.transform).transform;
		// Local z -1 is the front edge of the door cell, which spans z -1 to 1.
		door.localPosition = new Vector3 (0, 0, -1);

		Build build = go.AddComponent<Build> ();
		build.buildType = type;
		build.doorBehind = door;
		build.properties = new Build.BuildProperties ();
		build.properties.id = id;
		build.properties.cost = cost;
		build.properties.capacity = capacity;
		build.properties.category = category;
		build.properties.size = new Vector2 (width, 1);
		// Environment pieces have an employee cost of 0; stores and services have 40.
		build.properties.employeeCost = type == Build.BuildTypeStyle.environment ? 0 : 40;
		build.properties.isDailyStore = daily;
		build.properties.isPeopleBuild = true;
		build.properties.lineToMark = lineRenderer;
		return build;
	}

	/// <summary>
	/// Gives a person or npc a 1 by 2 by 1 collider reaching from the ground up to 2 units, on
	/// buildLayer like the builds, plus an Animation.
	/// </summary>
	private static void body (GameObject go, string tag)
	{
		go.tag = tag;
		go.layer = buildLayer;
		BoxCollider box = go.AddComponent<BoxCollider> ();
		box.center = new Vector3 (0, 1, 0);
		box.size = new Vector3 (1, 2, 1);
		go.AddComponent<Animation> ();
	}

	private static Person person (string name)
	{
		GameObject go = Engine.Prefab (name);
		body (go, "client");
		// The cloth child's renderer is the only entry of itemCloth, and cloths offers two
		// materials for it.
		Renderer cloth = Engine.Prefab (name + "Cloth", go.transform).AddComponent<MeshRenderer> ();
		Person person = go.AddComponent<Person> ();
		person.typeWalk = PathfindingGrid.gridType.sidewalk;
		person.personVelocity = 2f;
		person.cloths = new Material[] { new Material ("clothRed"), new Material ("clothBlue") };
		person.itemCloth = new Renderer[] { cloth };
		return person;
	}

	private static Npcs npc (string name, string tag)
	{
		GameObject go = Engine.Prefab (name);
		body (go, tag);
		Npcs npc = go.AddComponent<Npcs> ();
		npc.typeWalk = PathfindingGrid.gridType.sidewalk;
		npc.personVelocity = 2f;
		// underwalk gets an empty array through set, which also reaches non-public fields.
		set (npc, "underwalk", new Animation[0]);
		return npc;
	}

	private static Vehicle bus ()
	{
		GameObject go = Engine.Prefab ("Bus");
		Vehicle bus = go.AddComponent<Vehicle> ();
		// The bus walks street cells at speed 4, twice the people's 2. It stops at (10,5) on the
		// street and drops people at (10,4), the sidewalk cell beside it.
		bus.typeWalk = PathfindingGrid.gridType.street;
		bus.isBus = true;
		bus.personVelocity = 4f;
		bus.vehicleMask = 1 << buildLayer;
		bus.cloths = new Material[] { new Material ("busPaint") };
		GameObject paint = Engine.Prefab ("BusPaint", go.transform);
		paint.AddComponent<MeshRenderer> ();
		// Unlike Person, the bus's itemCloth is the paint object's transform and not a renderer
		// array.
		bus.itemCloth = paint.transform;
		bus.dropIn = new Vector2 (10, 5);
		bus.dropPeople = new Vector2 (10, 4);
		return bus;
	}

	private static BuildManager.HolidayStyle holiday (int id, int warningMonth, int warningDay, int month, int day, int hour, Build.BuildCategory interesting)
	{
		BuildManager.HolidayStyle h = new BuildManager.HolidayStyle ();
		h.id = id;
		h.warningMonth = warningMonth;
		h.warningDay = warningDay;
		h.month = month;
		h.day = day;
		h.hour = hour;
		h.interesting = interesting;
		return h;
	}

	private static PersonsManager.GridWays walkerWay (int startX, int startY, int endX, int endY)
	{
		PersonsManager.GridWays way = new PersonsManager.GridWays ();
		way.startPosX = startX;
		way.startPosY = startY;
		way.endPosX = endX;
		way.endPosY = endY;
		return way;
	}

	private static ResearchManager.Research research (int id, int needId, int cost, int time)
	{
		ResearchManager.Research r = new ResearchManager.Research ();
		r.id = id;
		// need_id names another research: research 1 gets 0 and research 3 gets 2, while 0 and 2
		// get -1.
		r.need_id = needId;
		r.cost = cost;
		r.timeToComplete = time;
		return r;
	}

	private static ResearchManager.Missions mission (int id, int type, int need, int showNumber, int reward, Achievements.Achievement achievement)
	{
		// The constructor takes type, need and reward, and id, showType, showNumber and
		// achievement are set afterwards. The cast requires type to be a valid MissionType value.
		ResearchManager.Missions m = new ResearchManager.Missions (type, need, reward);
		m.id = id;
		m.showType = (ResearchManager.Missions.MissionType)type;
		m.showNumber = showNumber;
		m.SteamAchievement = achievement;
		return m;
	}
}
