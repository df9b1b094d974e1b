/*
 * Checks the core game logic without the menu: how the clock rolls over and which events it
 * raises, the monthly money record, Crypt, weighted random choice, scaling textures to the screen,
 * the rail barrier timer, the Tester labels and pathfinding around obstacles. The clock, the money
 * and the event listeners are static and shared between tests, so each test that touches them
 * first calls Play.reset, or Play.game when it needs a running game with its grid. Time moves when
 * TimerManager fields are set or Program.wait runs, and Engine.Frame draws one frame, so each
 * assertion sees only the steps taken before it.
 */
using System.Collections.Generic;
using GallaDex.TrackAndTrainFramework;
using UnityEngine;
using Xunit;

public class CoreTests
{
	[Fact]
	public void ClockRollsOverWithItsEvents ()
	{
		Play.reset ();
		List<string> events = new List<string> ();
		foreach (string name in new[] { "timerEventHourChange", "timerEventDayChange", "timerEventWeekChange", "timerEventMonthChange" }) {
			CylerexActivity.addListener (name, e => events.Add (e.name));
		}

		// Arguments are hour, day, weekday, month and year, the order the assertions below read
		// back. From 22:00 one hour only changes the hour.
		TimerManager.setTime (22, 29, 6, 4, 2016);
		TimerManager.hour++;
		Assert.Equal (new[] { "timerEventHourChange" }, events);

		events.Clear ();
		// The second hour crosses midnight: day 29 becomes 30 and weekday 6 becomes 7, and the day
		// event fires before the hour event.
		TimerManager.hour++;
		Assert.Equal (new[] { "timerEventDayChange", "timerEventHourChange" }, events);
		Assert.Equal (new[] { 0, 30, 7, 4, 2016 }, new[] { TimerManager.hour, TimerManager.day, TimerManager.weekday, TimerManager.month, TimerManager.year });

		events.Clear ();
		// 23:00 on 31 December with weekday 7 rolls over to 0:00 on 1 January 2017 with weekday 1,
		// raising day, week and month in that order and the hour event last.
		TimerManager.setTime (23, 31, 7, 12, 2016);
		TimerManager.hour++;
		Assert.Equal (new[] { "timerEventDayChange", "timerEventWeekChange", "timerEventMonthChange", "timerEventHourChange" }, events);
		Assert.Equal (new[] { 0, 1, 1, 1, 2017 }, new[] { TimerManager.hour, TimerManager.day, TimerManager.weekday, TimerManager.month, TimerManager.year });

		// 2016 is a leap year, so February gives 29; endMonth reads the month and year from the
		// clock set here.
		TimerManager.setTime (23, 28, 3, 2, 2016);
		Assert.Equal (29, TimerManager.endMonth ());
	}

	[Fact]
	public void MonthRecordKeepsTheMoneyOfTheMonthThatEnded ()
	{
		Play.reset ();
		InfoManager info = new GameObject ("info").AddComponent<InfoManager> ();
		MainGame.globalMoney = 4321;
		// The hour past 23:00 on 31 January ends month 1, whose money is stored at index 0.
		// December's money goes to index 11.
		TimerManager.setTime (23, 31, 3, 1, 2016);
		TimerManager.hour++;
		Assert.Equal (4321, info.globalMonthByMonthMoney [0]);

		MainGame.globalMoney = 999;
		TimerManager.setTime (23, 31, 3, 12, 2016);
		TimerManager.hour++;
		Assert.Equal (999, info.globalMonthByMonthMoney [11]);
	}

	[Fact]
	public void CryptRoundTrip ()
	{
		// Non-ASCII letters are included because the assertions require one output character for
		// each input character.
		string text = "<commanager><zM>6500</zM> ação</commanager>";
		string hidden = Crypt.Encrypt (text);
		Assert.NotEqual (text, hidden);
		Assert.Equal (text.Length, hidden.Length);
		Assert.Equal (text, Crypt.Decrypt (hidden));
	}

	[Fact]
	public void ProportionValueChoosesOnlyWeightedItems ()
	{
		ProportionValue value = new ProportionValue ();
		// The weight comes first and the item second. Items with weight 0 are never picked, so
		// both methods must return 2 on every draw.
		value.Add (0, 1);
		value.Add (100, 2);
		value.Add (0, 3);
		for (int i = 0; i < 50; i++) {
			Assert.Equal (2, value.ChooseByWeight ());
			Assert.Equal (2, value.ChooseByProporsion ());
		}

		value.Clear ();
		value.Add (50, 4);
		value.Add (50, 5);
		HashSet<int> seen = new HashSet<int> ();
		// With two 50/50 items, the chance that 200 draws all give the same item is 2 in 2^200, so
		// missing either one means the choice is broken.
		for (int i = 0; i < 200; i++) {
			seen.Add (value.ChooseByWeight ());
		}
		Assert.Equal (new HashSet<int> { 4, 5 }, seen);
	}

	[Fact]
	public void TextureUtilsScaleToTheScreen ()
	{
		Play.reset ();
		// At 1920x1080 the base size is 1600x900. That gives a factor of 1920/1600 = 1.2: 400
		// becomes 480, and a 400x200 texture becomes 480x240.
		Screen.SetResolution (1920, 1080, true);
		TextureUtils.verifyResolution ();
		Assert.Equal (1600f, TextureUtils.fixTextureSizeBaseWidth);
		Assert.Equal (900f, TextureUtils.fixTextureSizeBaseHeight);
		Assert.Equal (480f, TextureUtils.eW (400));
		Image2D image = TextureUtils.fixTexture2D (new Texture2D (400, 200));
		Assert.Equal (new[] { 480, 240 }, new[] { image.width, image.height });
		Assert.Equal (120, TextureUtils.gcd (1920, 1080));

		// The 4:3 screen gets a base width of 1280, unlike the 1600 of the 16:9 screen above (gcd
		// 120 gives 16:9).
		Screen.SetResolution (1024, 768, true);
		TextureUtils.verifyResolution ();
		Assert.Equal (1280f, TextureUtils.fixTextureSizeBaseWidth);
	}

	[Fact]
	public void RailBarrierRisesAfterThreeOrFiveSeconds ()
	{
		Play.reset ();
		GameObject go = new GameObject ("barrier");
		BBRailBarriersController barrier = go.AddComponent<BBRailBarriersController> ();
		barrier.barrierAnim_1 = go.AddComponent<Animator> ();
		barrier.barrierAnim_2 = go.AddComponent<Animator> ();

		// With true the barrier is still down at 4.8 s and up by 5.2 s. With false it is down at
		// 2.8 s and up by 3.2 s.
		barrier.animateBarrier (true);
		Assert.Equal (BBRailBarriersController.BarrierState.isDown, barrier.barrierState);
		Program.wait (4.8f);
		Assert.Equal (BBRailBarriersController.BarrierState.isDown, barrier.barrierState);
		Program.wait (0.4f);
		Assert.Equal (BBRailBarriersController.BarrierState.isUp, barrier.barrierState);

		barrier.animateBarrier (false);
		Program.wait (2.8f);
		Assert.Equal (BBRailBarriersController.BarrierState.isDown, barrier.barrierState);
		Program.wait (0.4f);
		Assert.Equal (BBRailBarriersController.BarrierState.isUp, barrier.barrierState);
	}

	[Fact]
	public void TesterDrawsItsLabels ()
	{
		Play.reset ();
		new GameObject ("tester").AddComponent<Tester> ();
		Assert.NotNull (MainGame._language);
		// A single frame runs the Tester's OnGUI, and it must draw that label six times.
		Engine.Frame (Program.frameTime);
		Assert.Equal (6, Engine.Drawn.FindAll (i => i.kind == "label" && i.text == "hello world").Count);
	}

	[Fact]
	public void PathGoesAroundATakenCellAndNoneWhenBlocked ()
	{
		Play.game ();
		PathfindingControl control = GameObject.FindWithTag ("Pathfinding").GetComponent<PathfindingControl> ();
		Vector3 from = Play.cell (2, 4).transform.position;
		Vector3 to = Play.cell (6, 4).transform.position;
		// The straight walk along row 4 gives five points, as many as the cells from x 2 to x 6.
		Assert.Equal (5, control.findPath (from, to, PathfindingGrid.gridType.sidewalk, false).Count);

		// Row 4 is blocked at x 4: the way goes over the crossing at x 0 and back along row 7.
		control.setObstacle (4, 4, PathfindingGrid.gridType.buidingArea);
		List<Vector3> around = control.findPath (from, to, PathfindingGrid.gridType.sidewalk, false);
		Assert.DoesNotContain (Play.cell (4, 4).transform.position, around);
		Assert.Contains (Play.cell (0, 6).transform.position, around);
		Assert.Equal (to, around [around.Count - 1]);

		// Blocking the crossing cell at x 0 on row 5 cuts the only detour, so findPath gives null
		// instead of a partial way. A point off the grid has no node.
		control.setObstacle (0, 5, PathfindingGrid.gridType.buidingArea);
		Assert.Null (control.findPath (from, to, PathfindingGrid.gridType.sidewalk, false));
		Assert.Null (control.getNodeT (new Vector3 (-10, 0, 0)));
	}
}
