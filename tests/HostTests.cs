/*
 * Runs the whole game as a player would: Program.start loads the first scene, Play.clickText
 * presses the control that shows the given text, and Program.wait advances seconds of game time.
 * Results are read from the managers, from what is drawn and from the log in Play.output. One game
 * hour lasts TimerManager.secondEquivalenceHour seconds, so the tests set the clock just before
 * the hour of interest and wait that long plus a little to cross it. The save at
 * SavesDir/player1.mn and the chosen options outlive Play.restart, which together with
 * Program.start relaunches the game. Each test begins with Play.reset or Play.game because the
 * clock, money and managers are shared static state.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class HostTests
{
	[Fact]
	public void StartGoesFromSceneZeroThroughTheMenuIntoTheGame ()
	{
		Play.reset ();
		// With the pt_br locale the menu is drawn in Portuguese, so the new-game button reads
		// "Novo jogo".
		MainGame.defaultLocale = "pt_br";
		Program.start ();
		// The short wait lets scene zero hand over to the menu before anything is clicked.
		Program.wait (0.2f);
		Play.clickText ("Novo jogo");
		Assert.NotNull (GameObject.FindWithTag ("GameController"));
		Assert.Null (Object.FindObjectOfType<MainMenu> ());
		Assert.NotNull (Play.drawn ("$6500"));

		int hour = TimerManager.hour;
		// One game hour takes secondEquivalenceHour seconds, and the extra 0.1 s makes the clock
		// cross exactly one hour.
		Program.wait (TimerManager.secondEquivalenceHour + 0.1f);
		Assert.Equal (hour + 1, TimerManager.hour);

		// An unknown locale falls back to en_us when the languages are loaded again.
		MainGame.defaultLocale = "xx_yy";
		MainGame.loadLanguages ();
		Assert.Equal ("en_us", MainGame.defaultLocale);
		Assert.Equal ("Yes", MainGame.locale.gameplay.menus.general.yes);
	}

	[Fact]
	public void AutosaveAtElevenAndTwentyButNotWhileASaveRuns ()
	{
		Play.game ();
		// From 10:00 one hour brings the clock to 11:00, the first autosave hour.
		TimerManager.setTime (10, 1, 2, 1, 2016);
		Program.wait (TimerManager.secondEquivalenceHour + 0.1f);
		Assert.True (File.Exists ("SavesDir/player1.mn"));
		Assert.NotNull (Play.drawn ("Game saved."));

		// A save that could not be written does not hold up the next one.
		File.Delete ("SavesDir/player1.mn");
		// A directory at the save path makes the write fail. The failure must be logged and must
		// not leave the manager stuck as saving, or the second saveCall would write nothing.
		Directory.CreateDirectory ("SavesDir/player1.mn");
		Play.get<GameManager> ().saveCall ();
		Program.wait (0.2f);
		Assert.Contains ("Save error", Play.output.ToString ());
		Directory.Delete ("SavesDir/player1.mn");
		Play.get<GameManager> ().saveCall ();
		Program.wait (0.2f);
		Assert.True (File.Exists ("SavesDir/player1.mn"));

		File.Delete ("SavesDir/player1.mn");
		// Marking a save as running makes the 20:00 autosave skip, while the clock still advances
		// to 20.
		Play.get<SaveManager> ().saving = true;
		TimerManager.setTime (19, 1, 2, 1, 2016);
		Program.wait (TimerManager.secondEquivalenceHour + 0.1f);
		Assert.Equal (20, TimerManager.hour);
		Assert.False (File.Exists ("SavesDir/player1.mn"));
	}

	[Fact]
	public void SaveAndLoadGiveBackTheGame ()
	{
		Play.reset ();
		Program.start ();
		Program.wait (0.2f);
		Play.clickText ("New game");
		Build bakery = Play.place ("Bakery", 3, 3);
		ResearchManager research = Play.get<ResearchManager> ();
		research.startResearch (research.precreated [2]);
		Program.wait (16);
		Play.closeAlerts ();
		Build bar = Play.place ("Bar", 6, 8);
		Play.place ("Tree", 9, 9);
		// Closed, so no shopper changes the vault or the stock.
		bakery.isOpen = false;
		// getAll later gives 7, 120, 1, 2, 3, 80, then the 30 from callCollectStart, then 1, 2.
		// The last two arguments come back as SalesMonth 300 and TotalSales 900.
		bakery.set (7, 120, 1, 2, 3, 80, 1, 2, 300, 900);
		bakery.callCollectStart (30);
		bakery.callRestockStart ();
		bakery.callHideEmployeeStart ();

		research.researches.Add (research.precreated [0]);
		research.getSomeValue (1);
		BuildManager manager = Play.get<BuildManager> ();
		manager.firedEmployeesInWeek = 2;
		manager.weekJuros = 33;
		// A build on no cell is saved with no grids.
		manager.addBuildStarted (Object.Instantiate (Play.get<ConstructManager> ().environment [0], Play.cell (12, 9).transform.position, Quaternion.identity));
		EventManager events = Play.get<EventManager> ();
		events.nextDayToEvent = 14;
		events.waitForSetDay = false;
		TimerManager.setTime (15, 12, 4, 3, 2016);
		int money = MainGame.globalMoney;
		Vector3 barPosition = bar.transform.position;
		float barRotation = bar.transform.rotation.eulerAngles.y;

		Play.get<GameManager> ().saveCall ();
		Program.wait (0.2f);
		// The save file holds no plain commanager tag, so what is on disk is the encrypted text.
		Assert.DoesNotContain ("commanager", File.ReadAllText ("SavesDir/player1.mn"));
		// The seconds left on the first research are read from the data just saved, to compare
		// with a second save after loading.
		float researchLeft = System.Convert.ToSingle (Play.get<SaveManager> ().saveData.researches [0].timeToEnd);

		Play.restart ();
		Program.start ();
		Program.wait (0.2f);
		// The continue button shows the saved date as day/month/year and the saved money.
		Assert.NotNull (Play.drawn ("Continue (12/3/2016 $" + money + ")"));
		Play.clickText ("Continue");
		Assert.DoesNotContain ("Exception", Play.output.ToString ());

		Assert.Equal (money, MainGame.globalMoney);
		Assert.Equal (new[] { 15, 12, 4, 3, 2016 }, new[] { TimerManager.hour, TimerManager.day, TimerManager.weekday, TimerManager.month, TimerManager.year });
		manager = Play.get<BuildManager> ();
		Assert.Equal (new[] { 2, 33, 4600 }, new[] { manager.firedEmployeesInWeek, manager.weekJuros, manager.creditsBank });
		Assert.Equal (14, Play.get<EventManager> ().nextDayToEvent);
		Assert.False (Play.get<EventManager> ().waitForSetDay);
		research = Play.get<ResearchManager> ();
		Assert.Equal (2, research.findResearch (2));
		Assert.Equal (1, research.findResearch (0));
		Assert.True (research.lendingCollected);
		Assert.Equal (3000, research.lendingValue);
		Assert.Contains (0, research.listCompletedMissons);
		Assert.Contains (1, research.listShowMissons);

		Assert.Equal (new[] { "Bakery", "Bar", "Tree", "Tree" }, manager.builds.Select (b => b.name).OrderBy (n => n));
		bakery = manager.builds.Find (b => b.properties.id == 0);
		bar = manager.builds.Find (b => b.properties.id == 2);
		Assert.Equal (Build.BuildStatusType.ready, bakery.buildStatus);
		Assert.Equal (Build.BuildStatusType.construction, bar.buildStatus);
		Assert.Equal (barPosition, bar.transform.position);
		Assert.Equal (barRotation, bar.transform.rotation.eulerAngles.y, 2);
		Assert.Equal (new[] { 7, 120, 1, 2, 3, 80, 30, 1, 2 }, bakery.getAll ());
		Assert.Equal (new[] { 300, 900 }, new[] { bakery.SalesMonth, bakery.TotalSales });
		Assert.True (bakery.isCollecting && bakery.isRestocking && bakery.isHiring);
		// The bakery placed at (3,3) also takes cell (3,4): that cell points at the bakery, and
		// (3,3) is marked as building area.
		Assert.Same (bakery, Play.cell (3, 4).buildReference);
		Assert.Equal (PathfindingGrid.gridType.buidingArea, Play.cell (3, 3).type);
		Assert.Equal (2, bar.gridOcupation.Count);

		// A research restored and saved again at once keeps its seconds left.
		Play.get<GameManager> ().saveCall ();
		Program.wait (0.2f);
		// A save made at once after loading may lose up to about a second, but must not reset the
		// timer or add to it.
		Assert.InRange (System.Convert.ToSingle (Play.get<SaveManager> ().saveData.researches [0].timeToEnd), researchLeft - 1, researchLeft + 0.5f);

		// After loading the bakery is closed again. The 30-second collection started before the
		// save then ends within 31 s and adds the 120 passed second to set.
		bakery.isOpen = false;
		Program.wait (31);
		Assert.Equal (money + 120, MainGame.globalMoney);
		Assert.Equal (4, bakery.employeesHided);
	}

	[Fact]
	public void BrokenOrDoctypeSaveIsRefused ()
	{
		// One file declares a DOCTYPE with an entity and the other is cut off mid-tag. Both must
		// be refused, so the money stays at the starting 6500 and the error is logged.
		foreach (string text in new[] { "<!DOCTYPE commanager [<!ENTITY a \"1\">]><commanager><zM>99999</zM></commanager>", "<commanager><zM>99999</zM" }) {
			Play.reset ();
			Directory.CreateDirectory ("SavesDir");
			MemoryCard.saveFile ("player1.mn", text);
			Play.load (2);
			Assert.Equal (6500, MainGame.globalMoney);
			Assert.Contains ("Error to load", Play.output.ToString ());
		}
	}

	[Fact]
	public void ConfigIsSavedReadBackAndApplied ()
	{
		Play.reset ();
		Program.start ();
		Program.wait (0.2f);
		Play.clickText ("Options");
		// After these clicks and a relaunch, music reads 40 and sound effects 60, and the language
		// click switches to pt_br, as the drawn "Idioma" shows.
		Play.clickText ("Music +");
		Play.clickText ("Sound effects -");
		Play.clickText ("Language");
		Assert.NotNull (Play.drawn ("Idioma"));
		// The back label is read from the locale because the language has just changed.
		Play.clickText (MainGame.locale.mainmenu.general.back);
		Program.wait (0.2f);

		Play.restart ();
		Program.start ();
		Program.wait (0.2f);
		Assert.Equal (new object[] { "pt_br", 40, 60 }, new object[] { MainGame.defaultLocale, MainGame.defaultMusicVolume, MainGame.defaultSfxVolume });
		Play.clickText ("Novo jogo");
		Assert.Equal (0.32f, Play.get<GameManager> ().GetComponent<AudioSource> ().volume, 3);
		Play.get<AudioManager> ().playFx (AudioManager.FxType.moneyCollect);
		// The effects setting of 60 appears as volume 0.60 in the logged sound line.
		Assert.Contains ("sound: moneyCollect 0.60", Play.output.ToString ());
	}

	[Fact]
	public void ShoppersWalkToTheStoreBuyAndLeave ()
	{
		Play.game ();
		// A library alone: culture, the last category, is drawn too.
		Build library = Play.ready (Play.get<ConstructManager> ().stores [6], 3, 3);
		int most = 0;
		// Counted every frame, as a shopper may stay inside for less than a second.
		for (int i = 0; i < 240 * 30; i++) {
			Engine.Frame (Program.frameTime);
			most = Mathf.Max (most, library.clients_inside.Count);
		}
		Assert.True (library.TotalSales > 0);
		// Each sale takes one item from the starting stock of 20 and earns 10, so 6 items sold
		// give 60.
		Assert.Equal ((20 - library.stock) * 10, library.TotalSales);
		Assert.InRange (most, 1, library.properties.capacity);
		// Shoppers back in the pool are disabled and parked.
		Assert.Contains (Object.FindObjectsOfType<Person> (), p => !p.enabled && p.transform.position == BuildManager.stackPosition);
		// The walkers of the PersonsManager come on top of the pool of 180, dressed.
		Assert.True (Object.FindObjectsOfType<Person> ().Length > 180);
		Assert.Contains (Object.FindObjectsOfType<Person> (), p => p.name == "Walker" && p.enabled && p.itemCloth [0].enabled);

		// A shopper the closed library turns away, with no way out, stops where it stands.
		PathfindingControl paths = GameObject.FindWithTag ("Pathfinding").GetComponent<PathfindingControl> ();
		// Blocking the cells on both sides of (3,4) leaves a shopper started there with no way
		// out.
		paths.setObstacle (2, 4, PathfindingGrid.gridType.buidingArea);
		paths.setObstacle (4, 4, PathfindingGrid.gridType.buidingArea);
		Person shopper = Play.get<BuildManager> ().getNextClientAvailable ();
		shopper.Initialize (Play.cell (3, 4).transform.position);
		shopper.setInterest (Build.BuildCategory.culture, Play.get<BuildManager> ());
		library.isOpen = false;
		Program.wait (1);
		Assert.DoesNotContain ("Exception", Play.output.ToString ());
	}

	[Fact]
	public void BusDropsShoppersAtTenWithTenStores ()
	{
		Play.game ();
		BuildManager manager = Play.get<BuildManager> ();
		// Ten finished stores and a clock moved to 10:00 make the bus come, which the bus sound
		// shows.
		manager.buildStoreCompleted = 10;
		TimerManager.setTime (9, 1, 2, 1, 2016);
		Program.wait (TimerManager.secondEquivalenceHour + 0.1f);
		Assert.Contains ("sound: bus", Play.output.ToString ());
		Vehicle bus = Object.FindObjectOfType<Vehicle> ();
		Assert.NotNull (bus);
		// Shoppers taken from the pool right at the drop point came off the bus.
		Vector3 drop = Play.cell (10, 4).transform.position;
		Dictionary<Person, bool> was = new Dictionary<Person, bool> ();
		int dropped = 0;
		for (int i = 0; i < 600; i++) {
			Engine.Frame (Program.frameTime);
			foreach (Person p in Object.FindObjectsOfType<Person> ()) {
				bool before;
				// A person counts once, on the frame it goes from disabled to enabled within 0.5
				// of the drop cell. A person already enabled there is not counted again.
				if (p.enabled && !(was.TryGetValue (p, out before) && before) && Vector3.Distance (p.transform.position, drop) < 0.5f) {
					dropped++;
				}
				was [p] = p.enabled;
			}
		}
		Assert.InRange (dropped, 6, 9);
		Program.wait (20);
		// Twenty seconds later the bus is gone.
		Assert.True (bus == null);
	}

	[Fact]
	public void HourlyRiotLightHolidayAndPromotions ()
	{
		Play.game ();
		BuildManager manager = Play.get<BuildManager> ();
		ConstructManager construct = Play.get<ConstructManager> ();

		// Four employees fired in the week cause a riot at 10:00. The extra 6.5 s give the six
		// protesters time to appear.
		manager.firedEmployeesInWeek = 4;
		TimerManager.setTime (9, 6, 3, 1, 2016);
		Program.wait (TimerManager.secondEquivalenceHour + 6.5f);
		Assert.True (manager.inRiot && manager.riotInWeek);
		Assert.Equal (6, Object.FindObjectsOfType<Npcs> ().Length);
		Assert.NotNull (Play.drawn ("protest"));
		// Forty seconds later the protesters are removed and the riot flag is cleared.
		Program.wait (40);
		Assert.Empty (Object.FindObjectsOfType<Npcs> ());
		Assert.False (manager.inRiot);
		Assert.NotNull (Play.drawn ("The protest is over"));

		// Crossing into 19:00 with 6 s more gives the night sky with a sun intensity of 0.25, and
		// crossing into 6:00 brings back the day sky.
		TimerManager.setTime (18, 6, 3, 1, 2016);
		Program.wait (TimerManager.secondEquivalenceHour + 6);
		Assert.Equal ("skyNight", RenderSettings.skybox.name);
		Assert.Equal (0.25f, manager.sunLight.intensity, 2);
		TimerManager.setTime (5, 7, 4, 1, 2016);
		Program.wait (TimerManager.secondEquivalenceHour + 0.1f);
		Assert.Equal ("skyDay", RenderSettings.skybox.name);

		// Stores[0] here sets off the food promotion at 12:00.
		Play.ready (construct.stores [0], 3, 3);
		TimerManager.setTime (11, 7, 4, 1, 2016);
		Program.wait (TimerManager.secondEquivalenceHour + 0.1f);
		Assert.NotNull (Play.drawn ("Food stores are on promotion"));

		// x takes 5, 7 and 9, giving three stores[3] on row 3 and three stores[4] on row 8 for the
		// clothing and entertainment promotions.
		for (int x = 5; x < 11; x += 2) {
			Play.ready (construct.stores [3], x, 3);
			Play.ready (construct.stores [4], x, 8);
		}
		TimerManager.setTime (19, 10, 7, 1, 2016);
		Program.wait (TimerManager.secondEquivalenceHour + 0.1f);
		Assert.NotNull (Play.drawn ("Clothing sale"));
		TimerManager.setTime (13, 12, 5, 1, 2016);
		Program.wait (TimerManager.secondEquivalenceHour + 0.1f);
		Assert.NotNull (Play.drawn ("Entertainment promotion"));

		// On a holiday the burst replaces the promotions.
		TimerManager.setTime (9, 25, 1, 12, 2016);
		Program.wait (TimerManager.secondEquivalenceHour + 0.1f);
		Assert.NotNull (Play.drawn ("Holiday today: Christmas"));
		Assert.Contains ("sound: warning3", Play.output.ToString ());
		Assert.DoesNotContain ("Exception", Play.output.ToString ());
	}

	[Fact]
	public void DailyInterestAgentsAndHolidayWarning ()
	{
		Play.game ();
		BuildManager manager = Play.get<BuildManager> ();
		EventManager events = Play.get<EventManager> ();
		ConstructManager construct = Play.get<ConstructManager> ();
		// x takes 3, 5, 7, 9 and 11, so five stores[1] are built.
		for (int x = 3; x < 13; x += 2) {
			Play.ready (construct.stores [1], x, 3);
		}

		// Over the midnight of 19 to 20 December, weekJuros becomes 25 and the money goes from
		// -2500 to 7500. Christmas is then five days away, so its warning is drawn.
		MainGame.globalMoney = -2500;
		manager.haveAgentsInThisWeek = true;
		TimerManager.setTime (23, 19, 4, 12, 2016);
		Program.wait (TimerManager.secondEquivalenceHour + 0.1f);
		Assert.Equal (25, manager.weekJuros);
		Assert.Equal (7500, MainGame.globalMoney);
		Assert.NotNull (Play.drawn ("Christmas is coming"));
		Assert.NotNull (Object.FindObjectsOfType<Npcs> ().FirstOrDefault (n => n.isAgent));
		Assert.True (events.nextDayToEvent > 19 && !events.waitForSetDay);

		// Accepting the agent and waiting 40 s counts one agent visit for the week.
		Play.clickText ("Yes");
		Program.wait (40);
		Assert.Equal (1, manager.agentsInWeek);

		// Five agent visits let the competition build its house on weekday 2.
		manager.agentsInWeek = 5;
		// From 23:00 with weekday 1 the clock enters weekday 2. The competitor build with id 22 is
		// placed at cell (18,7), and the week's agent count goes back to 0.
		TimerManager.setTime (23, 21, 1, 12, 2016);
		Program.wait (TimerManager.secondEquivalenceHour + 0.1f);
		Assert.Contains (manager.builds, b => b.properties.id == 22);
		Assert.Same (manager.builds.Find (b => b.properties.id == 22), Play.cell (18, 7).buildReference);
		Assert.Equal (0, manager.agentsInWeek);
		Assert.DoesNotContain ("Exception", Play.output.ToString ());
	}

	[Fact]
	public void ClockGoesOnPastTheIncidentHourWithNoReadyStore ()
	{
		Play.game ();
		Build tree = Play.get<ConstructManager> ().environment [0];
		// Only trees stand, so the incident armed for 10:00 finds no ready store. The clock must
		// still reach 11:00 after two hours.
		Play.ready (tree, 3, 3);
		Play.ready (tree, 5, 3);
		EventManager events = Play.get<EventManager> ();
		events.thisDayHaveEvent = true;
		events.hourToEvent = 10;
		TimerManager.setTime (9, 4, 2, 1, 2016);
		Program.wait (2 * TimerManager.secondEquivalenceHour + 0.1f);
		Assert.Equal (11, TimerManager.hour);
	}

	[Fact]
	public void WearFireReformAndInvestigation ()
	{
		Play.game ();
		Build bakery = Play.ready (Play.get<ConstructManager> ().stores [0], 3, 3);

		// Each sale wears the store by one point.
		bakery.conservation = 37;
		// Waits one second at a time until conservation falls to 35, for at most 300 s.
		for (int i = 0; i < 300 && bakery.conservation > 35; i++) {
			Program.wait (1);
		}
		// Each sale wears one point and uses one item of the 20 in stock, so conservation equals
		// 37 minus the items sold.
		Assert.Equal (37 - (20 - bakery.stock), bakery.conservation);
		// No stock, so no sale changes the conservation or the vault from here on.
		bakery.stock = 0;
		int worn = bakery.conservation;

		// The incident by day sets the worn store on fire.
		incidentAt (10, 4, 2);
		// The fire takes 30 points and never goes below 0.
		Assert.Equal (Mathf.Max (0, worn - 30), bakery.conservation);

		// Clicking the store in the world opens its panel. Reform shows its status, and after 20 s
		// conservation is back to 100.
		Play.clickWorld (bakery.transform.position);
		Play.clickText ("Reform");
		Assert.NotNull (Play.drawn ("Bakery - Under reform"));
		Assert.NotNull (Play.drawn ("Reforming..."));
		Program.wait (20.1f);
		Assert.Equal (100, bakery.conservation);
		Assert.NotNull (Play.drawn ("Bakery - Open"));

		// A thief at night takes the vault and the store is investigated.
		bakery.vault = 100;
		// At 3:00 a thief takes part of the vault, and the store stays under investigation for 20
		// s.
		incidentAt (3, 5, 3);
		Assert.True (bakery.vault < 100);
		Assert.NotNull (Object.FindObjectsOfType<Npcs> ().FirstOrDefault (n => n.tag == "trief"));
		Assert.NotNull (Play.drawn ("Bakery - Under investigation"));
		Program.wait (20);
		Assert.NotNull (Play.drawn ("Bakery - Open"));

		// The incident falls at 22:00 too.
		bakery.vault = 100;
		// At 22:00 the incident empties the vault.
		incidentAt (22, 6, 4);
		Assert.Equal (0, bakery.vault);
		Assert.DoesNotContain ("Exception", Play.output.ToString ());
	}

	// Arms the day's incident for that hour of a January 2016 day and runs the clock into it.
	private static void incidentAt (int hour, int day, int weekday)
	{
		EventManager events = Play.get<EventManager> ();
		events.thisDayHaveEvent = true;
		events.hourToEvent = hour;
		TimerManager.setTime (hour - 1, day, weekday, 1, 2016);
		Program.wait (TimerManager.secondEquivalenceHour + 0.1f);
	}

	[Fact]
	public void MissionsPayOnceAndUnlockTheAchievement ()
	{
		Play.game ();
		Program.wait (0.1f);
		Assert.NotNull (Play.drawn ("Build a bar"));
		Build bar = Play.place ("Bar", 3, 3);
		Assert.NotNull (bar);
		// The first bar costs 1500 and its mission pays 500: 6500 - 1500 + 500 = 5500.
		Assert.Equal (6500 - 1500 + 500, MainGame.globalMoney);
		bool achieved;
		Assert.True (Steamworks.SteamUserStats.GetAchievement ("ACH_BUILD_BAR", out achieved) && achieved);
		Assert.Contains ("sound: completeMission", Play.output.ToString ());

		Play.place ("Bar", 6, 3);
		// The second bar pays no mission, so 5500 - 1500 = 4000.
		Assert.Equal (5500 - 1500, MainGame.globalMoney);
		Play.place ("Drugstore", 9, 3);
		Assert.True (Steamworks.SteamUserStats.GetAchievement ("ACH_BUILD_DRUGSTORE", out achieved) && achieved);

		MainGame.globalMoney = 10500;
		// Reaching 10500 completes the money mission, which adds 1000 at once, unlocks its
		// achievement and shows mission 5.
		Assert.Equal (11500, MainGame.globalMoney);
		Assert.True (Steamworks.SteamUserStats.GetAchievement ("ACH_MONEY_10000", out achieved) && achieved);
		Assert.Contains (5, Play.get<ResearchManager> ().listShowMissons);
	}

	[Fact]
	public void CameraPansInsideItsBoundsAndZooms ()
	{
		Play.game ();
		Transform camera = Camera.main.transform;
		float x = camera.position.x;
		// Vertical input pans the camera toward +x until it stops at 42.
		Input.SetAxis ("Vertical", 1);
		Program.wait (1);
		Assert.True (camera.position.x > x);
		Program.wait (20);
		Assert.Equal (42f, camera.position.x);
		Input.SetAxis ("Vertical", 0);

		// With the mouse at the right edge of the 1024-pixel screen, the camera moves toward -z.
		Program.move (1023.5f, 300);
		float z = camera.position.z;
		Program.wait (1);
		Assert.True (camera.position.z < z);
		Program.move (512, 384);

		Input.SetAxis ("Mouse ScrollWheel", 1);
		Program.wait (1);
		// One second of scrolling reaches the zoom limits: 8 when scrolling in, 20 when scrolling
		// out.
		Assert.Equal (8f, Camera.main.orthographicSize);
		Input.SetAxis ("Mouse ScrollWheel", -1);
		Program.wait (1);
		Assert.Equal (20f, Camera.main.orthographicSize);
		Input.SetAxis ("Mouse ScrollWheel", 0);
	}

	[Fact]
	public void CameraFollowsADragOnMobile ()
	{
		Play.game (mobile: true);
		Transform camera = Camera.main.transform;
		float x = camera.position.x;
		// A 48-pixel drag to the right moves the camera 2 units toward -x.
		Program.touch (512, 384, TouchPhase.Began);
		Program.touch (560, 384, TouchPhase.Moved);
		Assert.Equal (x - 2, camera.position.x, 2);

		// A drag begun off the ground follows from the first ground point it reaches.
		Program.touch (512, 20, TouchPhase.Began);
		Program.touch (512, 384, TouchPhase.Moved);
		Program.touch (560, 384, TouchPhase.Moved);
		Assert.Equal (x - 4, camera.position.x, 2);
	}

	[Fact]
	public void ResolutionPanelAppliesCancelsAndConfirms ()
	{
		Play.reset ();
		Program.start ();
		Program.wait (0.2f);
		Play.clickText ("Options");
		Play.clickText ("Resolution");
		Assert.NotNull (Play.drawn ("RESOLUTION"));
		Assert.NotNull (Play.drawn ("1024x768"));

		Play.clickText ("1280x720");
		Assert.Equal (new[] { 1280, 720 }, new[] { Screen.width, Screen.height });
		// At 1280x720 the base width becomes 1440, and Fantastic sets quality level 5.
		Assert.Equal (1440f, TextureUtils.fixTextureSizeBaseWidth);
		Play.clickText ("Fantastic");
		Assert.Equal (5, QualitySettings.GetQualityLevel ());
		// Cancel brings back 1024x768 and returns to the options screen.
		Play.clickText ("CANCEL");
		Assert.Equal (new[] { 1024, 768 }, new[] { Screen.width, Screen.height });
		Assert.Null (Play.drawn ("RESOLUTION"));
		Assert.NotNull (Play.drawn ("Music +"));

		Play.clickText ("Resolution");
		Play.clickText ("Windowed");
		Assert.False (Screen.fullScreen);
		// Confirm closes the panel and keeps the windowed mode.
		Play.clickText ("CONFIRM");
		Assert.Null (Play.drawn ("RESOLUTION"));
		Assert.False (Screen.fullScreen);
	}
}
