using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Runs the host's scenes for the tests: each starts clean, in a save folder of its own.
/// </summary>
public static class Play
{
	public static StringWriter output;

	public static void reset (bool mobile = false, bool demo = false)
	{
		string dir = Path.Combine (Path.GetTempPath (), "shopping-" + Guid.NewGuid ().ToString ("N"));
		Directory.CreateDirectory (dir);
		Directory.SetCurrentDirectory (dir);
		restart (mobile, demo);
	}

	// A new run of the program over the same save folder.
	public static void restart (bool mobile = false, bool demo = false)
	{
		Engine.Reset ();
		Steamworks.SteamUserStats.Reset ();
		typeof (Achievements).GetField ("s_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue (null, null);
		CylerexActivity.removeAllListeners ();
		MainGame.setDefault ();
		MainGame.defaultLocale = "en_us";
		MainGame._language = null;
		MainGame.defaultMusicVolume = 30;
		MainGame.defaultSfxVolume = 70;
		TextureUtils.fixTextureSizeBaseWidth = 1024;
		TextureUtils.fixTextureSizeBaseHeight = 768;
		UnityEngine.Random.InitState (7);
		output = new StringWriter ();
		Engine.Output = output;
		Scenes.mobile = mobile;
		Scenes.demo = demo;
		Scenes.register ();
	}

	// The game scene, loaded straight away.
	public static void game (bool mobile = false, bool demo = false)
	{
		reset (mobile, demo);
		load (2);
	}

	public static void load (int scene)
	{
		Input.mousePosition = new Vector3 (Screen.width / 2, Screen.height / 2, 0);
		Application.LoadLevel (scene);
		Engine.Frame (Program.frameTime);
		Engine.Frame (Program.frameTime);
	}

	public static T get<T> () where T : Component
	{
		return GameObject.FindWithTag ("GameController").GetComponent<T> ();
	}

	public static PathfindingGrid cell (int x, int y)
	{
		return GameObject.FindWithTag ("Pathfinding").GetComponent<PathfindingControl> ().getNodeGrid (x, y);
	}

	// The screen pixel, from the top left, under a world position.
	public static Vector2 pixel (Vector3 world)
	{
		Camera camera = Camera.main;
		float perUnit = Screen.height / 2f / camera.orthographicSize;
		Vector3 p = camera.transform.position;
		return new Vector2 (Screen.width / 2f + (world.x - p.x) * perUnit, Screen.height / 2f - (world.z - p.z) * perUnit);
	}

	public static void clickWorld (Vector3 world)
	{
		Vector2 p = pixel (world);
		Program.click (p.x, p.y);
	}

	public static GUIItem drawn (string text)
	{
		return Engine.Drawn.Find (i => i.text != null && i.text.Contains (text));
	}

	public static void clickText (string text)
	{
		GUIItem item = Engine.Drawn.Find (i => i.kind == "button" && i.text.Contains (text));
		Assert.True (item != null, "no button " + text + " on\n" + Program.screen ());
		Program.click (item.rect.x + item.rect.width / 2, item.rect.y + item.rect.height / 2);
	}

	// Answers no to every alert that shows.
	public static void closeAlerts ()
	{
		GUIItem no;
		while ((no = Engine.Drawn.Find (i => i.kind == "button" && i.text == MainGame.locale.gameplay.menus.general.no)) != null) {
			Program.click (no.rect.x + no.rect.width / 2, no.rect.y + no.rect.height / 2);
		}
	}

	// A copy of a build prefab open on the cell at x, y (row 3 or 8, beside a sidewalk), counted by
	// the BuildManager.
	public static Build ready (Build prefab, int x, int y)
	{
		Build build = UnityEngine.Object.Instantiate (prefab, cell (x, y).transform.position, Quaternion.identity);
		GameObject.FindWithTag ("Pathfinding").GetComponent<PathfindingControl> ().setObstacle (x, y, PathfindingGrid.gridType.buidingArea);
		build.gridOcupation.Add (cell (x, y));
		build.sideWalk = cell (x, y < 5 ? 4 : 7);
		build.sideWalk.buildReference = build;
		build.startActivities ();
		get<BuildManager> ().addBuildStarted (build);
		return build;
	}

	// Places a store from the menu bar on the cell at x, y by clicks, as a player does.
	public static Build place (string name, int x, int y)
	{
		int count = get<BuildManager> ().builds.Count;
		Vector2 p = pixel (cell (x, y).transform.position);
		clickText (name);
		Program.move (p.x, p.y);
		Program.wait (0.1f);
		Program.click (p.x, p.y);
		BuildManager manager = get<BuildManager> ();
		return manager.builds.Count > count ? manager.builds [manager.builds.Count - 1] : null;
	}
}
