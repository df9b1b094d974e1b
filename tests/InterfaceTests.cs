/*
 * Drives the game scene by simulated pointer moves, clicks, touches and timed waits, then checks
 * game state, the GUI items drawn and the engine's output log. Each test begins with Play.game,
 * which gives it a fresh save folder, reseeds the random generator and loads scene 2. The Play
 * helpers are the only route from input to game: clickText presses a drawn button by its text,
 * while place and clickWorld turn world positions into screen pixels. Money, the clock and the
 * managers are static or scene-wide state, so tests run one at a time.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class InterfaceTests
{
	[Fact]
	public void PlacingAStoreByClicks ()
	{
		Play.game ();
		Play.clickText ("Bakery");
		// Moving the pointer over a cell and waiting a tenth of a second gives the preview a frame
		// to follow it before anything is checked.
		Vector2 p = Play.pixel (Play.cell (5, 3).transform.position);
		Program.move (p.x, p.y);
		Program.wait (0.1f);
		// The preview follows the pointer: the door marker on the cell, the sidewalk marker beside it.
		Assert.Contains (Object.FindObjectsOfType<Renderer> (), r => r.sharedMaterial != null && r.sharedMaterial.name == "gridDoor" && r.transform.position.x == 10);
		Play.clickText ("Cancel");
		// Cancel leaves placement mode, so the manager goes back to idle without building
		// anything.
		Assert.True (Play.get<GameManager> ().isIdle);

		// Rows 5 and 1 are not beside a sidewalk, so the click builds nothing and place returns
		// null; placement mode stays on, so Cancel is needed each time.
		Assert.Null (Play.place ("Bakery", 3, 5));
		Play.clickText ("Cancel");
		Assert.Null (Play.place ("Bakery", 3, 1));
		Play.clickText ("Cancel");

		Build bakery = Play.place ("Bakery", 3, 3);
		Assert.NotNull (bakery);
		// Money starts at 6500 (see the research test), so the bakery costs 1000.
		Assert.Equal (5500, MainGame.globalMoney);
		Assert.Equal (PathfindingGrid.gridType.buidingArea, Play.cell (3, 3).type);
		Assert.Same (bakery, Play.cell (3, 4).buildReference);
		Assert.Equal (Build.BuildStatusType.construction, bakery.buildStatus);
		Assert.Contains ("sound: startConstruction", Play.output.ToString ());
		Assert.NotNull (Play.drawn ("Bakery - Under construction"));

		// A second store on the cell already taken is refused.
		Assert.Null (Play.place ("Bakery", 3, 3));
		Play.clickText ("Cancel");
		// Fifteen seconds is enough for construction to finish and the store to open.
		Program.wait (15);
		Assert.True (bakery.isOpen && bakery.buildStatus == Build.BuildStatusType.ready);
	}

	[Fact]
	public void PlacingOnMobileWithBuildHere ()
	{
		Play.game (mobile: true);
		Play.clickText ("Bakery");
		Vector2 p = Play.pixel (Play.cell (3, 3).transform.position);
		// On mobile a touch only sets the spot; the Build button then confirms the store.
		Program.touch (p.x, p.y, TouchPhase.Began);
		Program.wait (0.1f);
		Play.clickText ("Build");
		Assert.Same (Play.get<BuildManager> ().builds [0], Play.cell (3, 4).buildReference);
	}

	[Fact]
	public void ClickingTheWorldSelectsAndCatches ()
	{
		Play.game ();
		BuildManager manager = Play.get<BuildManager> ();
		Build bakery = Play.place ("Bakery", 3, 3);
		Play.clickText ("Close");
		// Close cleared the selection that placing the bakery left behind.
		Assert.Null (manager.buildSelected);
		Play.clickWorld (bakery.transform.position);
		Assert.Same (bakery, manager.buildSelected);
		Play.clickText ("Close");

		Npcs thief = Object.Instantiate (Play.get<EventManager> ().ladrao, Play.cell (16, 4).transform.position, Quaternion.identity);
		Play.clickWorld (thief.transform.position);
		// Unity's overloaded equality reports a destroyed object as null, which a plain
		// Assert.Null on the C# reference would not see.
		Assert.True (thief == null);
		// Catching the thief adds 650 to the 5500 left after the bakery.
		Assert.Equal (5500 + 650, MainGame.globalMoney);
		Assert.NotNull (Play.drawn ("You caught a thief"));

		// While the alert shows no click reaches the world.
		Play.clickWorld (bakery.transform.position);
		Assert.Null (manager.buildSelected);
		Play.clickText ("No");

		// Clicking the agent removes it and raises an offer, which Yes accepts.
		Npcs agent = Object.Instantiate (manager.agentContractor, Play.cell (12, 7).transform.position, Quaternion.identity);
		Play.clickWorld (agent.transform.position);
		Assert.True (agent == null);
		Assert.NotNull (Play.drawn ("agent of the competition"));
		Play.clickText ("Yes");

		// The shopper comes from the manager's available clients and is placed on the sidewalk row
		// before it is clicked.
		Person shopper = manager.getNextClientAvailable ();
		shopper.Initialize (Play.cell (15, 4).transform.position);
		Play.clickWorld (shopper.transform.position);
		Assert.Same (shopper, manager.peopleSelected);

		// A build clicked where its panel's close button will be: the panel opens and stays open.
		Build tree = Play.place ("Tree", 18, 8);
		Vector2 p = Play.pixel (tree.transform.position);
		// This check keeps the test honest: the tree's pixel must really lie inside the panel's
		// close button.
		Assert.True (Play.drawn ("Close").rect.Contains (p));
		Play.clickText ("Close");
		Program.click (p.x, p.y);
		Assert.Same (tree, manager.buildSelected);
		Play.clickText ("Close");
		Assert.Null (manager.buildSelected);

		// A thief with every way near its start takes one of them.
		manager.peopleWays = new[] { new Vector2 (10, 4), new Vector2 (12, 4) };
		thief = Object.Instantiate (Play.get<EventManager> ().ladrao, Play.cell (11, 4).transform.position, Quaternion.identity);
		// Run aside, so that a search for a way that never ends fails the test and does not hang it.
		System.Threading.Thread run = new System.Threading.Thread (() => Program.wait (3)) { IsBackground = true };
		run.Start ();
		// Join returns false if the thread is still running after 60 seconds; IsBackground keeps
		// such a thread from holding the test process open.
		Assert.True (run.Join (60000));
		Assert.True (thief == null);
	}

	[Fact]
	public void BuildPanelCollectsHiresRestocksAndFires ()
	{
		Play.game ();
		BuildManager manager = Play.get<BuildManager> ();
		Build bakery = Play.place ("Bakery", 3, 3);
		Program.wait (15);
		Play.closeAlerts ();
		// Closed, so no shopper changes the vault or the stock.
		bakery.isOpen = false;
		bakery.vault = 200;
		bakery.stock = 3;
		Play.clickText ("Collect");
		Play.clickText ("Hire");
		Play.clickText ("Restock");
		Assert.NotNull (Play.drawn ("Collecting..."));
		Assert.NotNull (Play.drawn ("Hiring..."));
		Assert.NotNull (Play.drawn ("Restocking..."));
		// Slightly over ten seconds lets all three timed actions finish together.
		Program.wait (10.1f);
		Assert.Equal (5500 + 200, MainGame.globalMoney);
		// One hire brings employeesHided to 2, and restocking raises stock from 3 to 20.
		Assert.Equal (new[] { 2, 20 }, new[] { bakery.employeesHided, bakery.stock });
		Assert.Contains ("sound: moneyCollect", Play.output.ToString ());

		Play.clickText ("Fire employee");
		Assert.Equal (1, bakery.employeesHided);
		// Firing is also counted against the week in the manager.
		Assert.Equal (1, manager.firedEmployeesInWeek);
	}

	[Fact]
	public void WeeklyWagesAndTheSellAndDestroyOffer ()
	{
		Play.game ();
		BuildManager manager = Play.get<BuildManager> ();
		ConstructManager construct = Play.get<ConstructManager> ();
		// x runs 3, 5, …, 15, giving seven stores on row 3: the first prefab at x 3, 5 and 7, the
		// second at 9 to 15.
		for (int x = 3; x < 17; x += 2) {
			Play.ready (construct.stores [x < 9 ? 0 : 1], x, 3);
		}
		MainGame.globalMoney = -8000;
		TimerManager.setTime (23, 9, 7, 1, 2016);
		// Waiting just over one game hour from the clock set here lets the scheduled weekly
		// payment run.
		Program.wait (TimerManager.secondEquivalenceHour + 0.1f);
		// Wages of seven builds and the day's 1% interest on the debt.
		Assert.Equal (-8000 - 7 * 40 - 80, MainGame.globalMoney);
		Assert.NotNull (Play.drawn ("Weekly wages paid: $280"));
		Assert.NotNull (Play.drawn ("Weekly interest on your debt: $80"));
		Assert.Equal (0, manager.weekJuros);

		// The sell offer shows ten seconds after the wages.
		Program.wait (10);
		Assert.NotNull (Play.drawn ("Sell your Bakery for $3000?"));
		Play.clickText ("Yes");
		Assert.Equal (-8360 + 3000, MainGame.globalMoney);
		// Removing the sold build takes a frame, so the count drops from seven to six only after
		// this wait.
		Program.wait (0.1f);
		Assert.Equal (6, manager.builds.Count);
		Assert.Equal (PathfindingGrid.gridType.normal, Play.cell (3, 3).type);
		Assert.Null (Play.cell (3, 4).buildReference);
	}

	[Fact]
	public void MonthlyBalanceAndTheDemoOffer ()
	{
		Play.game (demo: true);
		// Three completed stores lead to a 300 tax.
		Play.get<BuildManager> ().buildStoreCompleted = 3;
		TimerManager.setTime (23, 31, 3, 1, 2016);
		Program.wait (TimerManager.secondEquivalenceHour + 0.1f);
		Assert.Equal (6500 - 300, MainGame.globalMoney);
		Assert.NotNull (Play.drawn ("store tax paid $300"));
		Play.clickText ("Yes");
		// The demo offer follows after about fifteen seconds.
		Program.wait (15.5f);
		Assert.NotNull (Play.drawn ("demo"));
		Play.clickText ("Yes");
		Assert.Contains ("url: https://play.google.com/store/apps/details?id=APP_ID_PLACEHOLDER", Play.output.ToString ());
	}

	[Fact]
	public void LoanTakenOnTheLastDayOfJanuaryIsRepaid ()
	{
		Play.game ();
		ResearchManager research = Play.get<ResearchManager> ();
		TimerManager.setTime (10, 31, 1, 1, 2016);
		Play.clickText ("bank $1000");
		Assert.NotNull (Play.drawn ("bank: $1000, due on 29 February"));
		Play.clickText ("Yes");
		// lendingCollected stays true while a loan is open and turns false once it is repaid.
		Assert.True (research.lendingCollected);

		TimerManager.setTime (23, 28, 1, 2, 2016);
		Program.wait (TimerManager.secondEquivalenceHour + 0.1f);
		Assert.False (research.lendingCollected);
		// Repaying takes 1050 for the 1000 lent, from the 7500 held after the loan.
		Assert.Equal (7500 - 1050, MainGame.globalMoney);
	}

	[Fact]
	public void ResearchStartsByClickAfterItsPrerequisite ()
	{
		Play.game ();
		ResearchManager research = Play.get<ResearchManager> ();
		Play.clickText ("Better stock");
		// Without its prerequisite the research does not start: its state stays 0 and money stays
		// at 6500.
		Assert.Equal (0, research.findResearch (1));
		Assert.Equal (6500, MainGame.globalMoney);

		Play.clickText ("Security cameras");
		Assert.Equal (6000, MainGame.globalMoney);
		Assert.NotNull (Play.drawn ("Security cameras: Researching..."));
		Program.wait (60.1f);
		// After sixty seconds the cameras research moves from state 0 to 1, which unlocks the
		// click on Better stock.
		Assert.Equal (1, research.findResearch (0));
		Play.clickText ("Better stock");
		Assert.Equal (2, research.findResearch (1));
	}

	[Fact]
	public void LoanThroughTheBankRepaidOnItsDueDay ()
	{
		Play.game ();
		ResearchManager research = Play.get<ResearchManager> ();
		Play.clickText ("bank $5000");
		Assert.NotNull (Play.drawn ("bank: $5000, due on 31 January"));
		Play.clickText ("No");
		Assert.False (research.lendingCollected);

		Play.clickText ("bank $1000");
		Play.clickText ("Yes");
		Assert.Equal (7500, MainGame.globalMoney);
		// Lending 1000 lowers creditsBank to 4000, so the bank's funds cap the loans it gives.
		Assert.Equal (4000, Play.get<BuildManager> ().creditsBank);
		Assert.NotNull (Play.drawn ("Loan in progress"));
		// While the loan is open, this call leaves the money unchanged.
		research.getSomeValue (0);
		Assert.Equal (7500, MainGame.globalMoney);

		TimerManager.setTime (23, 30, 7, 1, 2016);
		Program.wait (TimerManager.secondEquivalenceHour + 0.1f);
		Assert.Equal (7500 - 1050, MainGame.globalMoney);
		Assert.False (research.lendingCollected);

		// With only 500 left the bank cannot lend 1000, so accepting opens no loan.
		Play.get<BuildManager> ().creditsBank = 500;
		Play.clickText ("bank $1000");
		Play.clickText ("Yes");
		Assert.False (research.lendingCollected);
	}
}
