using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A placed store, service or environment piece: its construction, the shoppers it serves, its
/// vault, stock and employees, and the incidents that hit it.
/// </summary>
public class Build : MonoBehaviour
{
	public enum BuildTypeStyle
	{
		store,
		service,
		environment
	}

	// The values are the ones the save file keeps.
	public enum BuildStatusType
	{
		none = 0,
		construction = 1,
		ready = 2,
		reform = 3,
		investigation = 4
	}

	// Indexes BuildManager.typesWeights, so the values stay within 0..6.
	public enum BuildCategory
	{
		none = 0,
		food = 1,
		drink = 2,
		clothing = 3,
		entertainment = 4,
		health = 5,
		culture = 6
	}

	[System.Serializable]
	public class BuildProperties
	{
		public int id;
		public int cost;
		public int capacity;
		public BuildCategory category;
		// Cells taken, x by y.
		public Vector2 size = Vector2.one;
		public int doorInGridPosition;
		public bool needSideWalk = true;
		public int employeeCost;
		public bool isDailyStore;
		public bool isPeopleBuild;
		public Renderer lineToMark;
	}

	public BuildProperties properties;
	public BuildTypeStyle buildType;
	public BuildStatusType buildStatus;
	public bool isOpen;
	public int vault;
	public int stock = 20;
	public int stocklevel;
	public int pricelevel;
	public int localSecurity;
	public int employeelevel;
	public int conservation = 100;
	public int employeesHided = 1;
	public PathfindingGrid sideWalk;
	public List<PathfindingGrid> gridOcupation = new List<PathfindingGrid> ();
	public List<Person> clients_inside = new List<Person> ();
	public Transform doorBehind;
	public int SalesMonth;
	public int TotalSales;
	public bool isHiring;
	public bool isRestocking;
	public bool isCollecting;

	// Times in seconds of game time.
	private float timeToConstruct = 15f;
	private float timeToServe = 2f;
	private float timeToRestock = 10f;
	private float timeToHire = 10f;
	private float timeToReform = 20f;
	private float timeToInvestigate = 20f;
	private int price = 10;
	private int maxStock = 20;
	private int fireDamage = 30;

	private bool serving;
	private float collectEnd;
	private AudioManager _audioManager;
	private BuildManager _buildManager;
	private ConstructManager _constructManager;

	void Awake ()
	{
		GameObject controller = GameObject.FindWithTag ("GameController");
		_audioManager = controller.GetComponent<AudioManager> ();
		_buildManager = controller.GetComponent<BuildManager> ();
		_constructManager = controller.GetComponent<ConstructManager> ();
	}

	/// <summary>
	/// Builds for timeToConstruct, then opens. A new build plays the construction sound.
	/// </summary>
	public void startConstruction (bool isNew)
	{
		buildStatus = BuildStatusType.construction;
		isOpen = false;
		if (isNew) {
			_audioManager.playFx (AudioManager.FxType.startConstruction);
		}
		StartCoroutine ("constructing");
	}

	IEnumerator constructing ()
	{
		yield return new WaitForSeconds (timeToConstruct);
		_audioManager.playFx (AudioManager.FxType.complete2);
		startActivities ();
	}

	public void startActivities ()
	{
		buildStatus = BuildStatusType.ready;
		isOpen = true;
		if (!serving) {
			serving = true;
			StartCoroutine ("serveClients");
		}
	}

	// The first shopper inside buys one item while there is stock, then leaves. Each sale wears
	// the store by one point of conservation.
	IEnumerator serveClients ()
	{
		while (true) {
			yield return new WaitForSeconds (timeToServe);
			if (isOpen && clients_inside.Count > 0) {
				Person client = clients_inside [0];
				if (stock > 0) {
					vault += price;
					SalesMonth += price;
					TotalSales += price;
					stock--;
					conservation = Mathf.Max (0, conservation - 1);
				}
				clients_inside.RemoveAt (0);
				client.exitToStore ();
			}
		}
	}

	public void callCollectStart (int seconds)
	{
		if (isCollecting) {
			return;
		}
		isCollecting = true;
		collectEnd = Time.time + seconds;
		StartCoroutine ("collecting", seconds);
	}

	IEnumerator collecting (int seconds)
	{
		yield return new WaitForSeconds (seconds);
		MainGame.globalMoney += vault;
		vault = 0;
		isCollecting = false;
		_audioManager.playFx (AudioManager.FxType.moneyCollect);
	}

	public void callRestockStart ()
	{
		if (isRestocking) {
			return;
		}
		isRestocking = true;
		StartCoroutine ("restocking");
	}

	IEnumerator restocking ()
	{
		yield return new WaitForSeconds (timeToRestock);
		stock = maxStock;
		isRestocking = false;
	}

	public void callHideEmployeeStart ()
	{
		if (isHiring) {
			return;
		}
		isHiring = true;
		StartCoroutine ("hiring");
	}

	IEnumerator hiring ()
	{
		yield return new WaitForSeconds (timeToHire);
		employeesHided++;
		isHiring = false;
	}

	public void callToReformInStart ()
	{
		buildStatus = BuildStatusType.reform;
		isOpen = false;
		_audioManager.playFx (AudioManager.FxType.startReform);
		StartCoroutine ("reforming");
	}

	IEnumerator reforming ()
	{
		yield return new WaitForSeconds (timeToReform);
		conservation = 100;
		startActivities ();
	}

	public void startInvestigation ()
	{
		buildStatus = BuildStatusType.investigation;
		isOpen = false;
		StartCoroutine ("investigating");
	}

	IEnumerator investigating ()
	{
		yield return new WaitForSeconds (timeToInvestigate);
		startActivities ();
	}

	// A thief takes the vault, and the store is investigated.
	public void startTrief ()
	{
		vault = 0;
		startInvestigation ();
	}

	public void startFire ()
	{
		conservation = Mathf.Max (0, conservation - fireDamage);
	}

	/// <summary>
	/// Frees its cells and sidewalk, sends its shoppers out and removes it from the game.
	/// </summary>
	public void destroyBuildSelling ()
	{
		foreach (PathfindingGrid grid in gridOcupation) {
			_constructManager.removeGridPositions (grid);
		}
		if (sideWalk != null && sideWalk.buildReference == this) {
			sideWalk.buildReference = null;
		}
		foreach (Person client in clients_inside) {
			client.exitToStore ();
		}
		clients_inside.Clear ();
		_buildManager.removeBuild (this);
		_audioManager.playFx (AudioManager.FxType.removeBuild);
		Destroy (gameObject);
	}

	public void set (int _stock, int _vault, int _stocklevel, int _pricelevel, int employees, int _conservation, int securitylevel, int _employeelevel, int thisMonthSales, int totalSales)
	{
		stock = _stock;
		vault = _vault;
		stocklevel = _stocklevel;
		pricelevel = _pricelevel;
		employeesHided = employees;
		conservation = _conservation;
		localSecurity = securitylevel;
		employeelevel = _employeelevel;
		SalesMonth = thisMonthSales;
		TotalSales = totalSales;
	}

	/// <summary>
	/// {stock, vault, stocklevel, pricelevel, employees, conservation, collectTemp, securitylevel,
	/// employeelevel}; collectTemp is the seconds left of a running collect.
	/// </summary>
	public int[] getAll ()
	{
		int collectTemp = isCollecting ? Mathf.Max (0, Mathf.CeilToInt (collectEnd - Time.time)) : 0;
		return new int[] { stock, vault, stocklevel, pricelevel, employeesHided, conservation, collectTemp, localSecurity, employeelevel };
	}
}
