/*
 * Saves and restores game state as XML through MemoryCard: one save file per profile, a shared
 * list of save slots and a settings file. Each of the three has a load method that deserializes
 * into a public field and a coroutine that serializes that field, with a flag that stops a second
 * write of the same kind from starting while one runs. claimForBuidings loads the slot list, links
 * sibling components, then pushes the profile save back into the clock, money, event, build and
 * research managers and rebuilds saved buildings from the templates in listBuilds. saveAllData
 * reads the same managers the other way, writes the profile file and then starts the slot-list
 * write.
 */
using UnityEngine;
using System.Collections;

using System.IO;
using System;
using System.Xml;
using System.Xml.Serialization;

public class SaveManager : MonoBehaviour
{
    /// <summary>
    /// Deserialized profile save. loadData fills it, and saveAllData replaces it with a new
    /// instance before each save.
    /// </summary>
    public SaveStatement saveData;

    public ConfigStatement configData;

    /// <summary>
    /// Slot list shared by all profiles. saveAllData updates one entry of it, and callSaveList
    /// writes it only when it is non-null.
    /// </summary>
    public SaveListStatement saveListData;

    /// <summary>
    /// True from the start of saveAllData until its file write returns or fails. While it is set,
    /// callSaveData does nothing.
    /// </summary>
    public bool saving;

    private BuildManager _buildManager;

    private EventManager _eventManager;

    private ResearchManager _researchManager;

    private PathfindingControl _pathControl;

    private UserInterface _userInterface;
        
    private string pathSaveData;
    /// <summary>
    /// These three hold bare file names built by MenuConfig (name plus saveDataNameExt). They are
    /// passed to MemoryCard as they are.
    /// </summary>
    private string filepath;
	private string configpath;
    private string savepath;	

    private bool savingSaveList;
    private bool savingConfig;
    /// <summary>
    /// Read once when the component is created. Config reads MainGame.profileSave again before
    /// building filepath, so a profile chosen later still takes effect.
    /// </summary>
    public string profile = MainGame.profileSave;
    private string configFile = "conf_commanager";
    private string saveList = "savelist_commanager";
    /// <summary>
    /// Appended to every file name, including the name passed to removeSaveFile.
    /// </summary>
    private string saveDataNameExt = ".mn";    
    /// <summary>
    /// Building templates, matched by properties.id when a save is restored. A saved building whose
    /// id has no template here is skipped.
    /// </summary>
    public System.Collections.Generic.List<Build> listBuilds = new System.Collections.Generic.List<Build>();

    /// <summary>
    /// Links the managers on this GameObject and the tagged Pathfinding object, then rebuilds the
    /// file names for the current profile. It must run before loadData and saveAllData, which use
    /// these references and filepath. FindWithTag needs an active object tagged "Pathfinding", or
    /// GetComponent is called on null.
    /// </summary>
    private void Config()
    {		
        _buildManager = gameObject.GetComponent<BuildManager>();
        _eventManager = gameObject.GetComponent<EventManager>();
        _researchManager = gameObject.GetComponent<ResearchManager>();
        _userInterface = gameObject.GetComponent<UserInterface>();
        _pathControl = GameObject.FindWithTag("Pathfinding").GetComponent<PathfindingControl>();


        _pathControl.setConfig();
		profile = MainGame.profileSave;
		MenuConfig();
    }

    /// <summary>
    /// Creates the SavesDir folder under Application.dataPath if it is missing. A failure there is
    /// only logged, and the file names below are still set.
    /// </summary>
    private void MenuConfig()
    {
        pathSaveData = Application.dataPath+"/SavesDir/";
        try 
        {
            if (!System.IO.Directory.Exists(pathSaveData)) 
                System.IO.Directory.CreateDirectory(pathSaveData); 

        }catch (Exception e) 
        { 
            Debug.LogError(e.Message);
        }
        // With profile "p1", filepath becomes "p1.mn". configpath and savepath are fixed names
        // with the same extension.
        filepath = profile+saveDataNameExt;
        configpath = configFile+saveDataNameExt;
        savepath = saveList+saveDataNameExt;
    }

    /// <summary>
    /// Copies language and volumes from the config into MainGame defaults and returns true. It
    /// returns false and leaves the defaults as they are when configData is still null. loadConfig
    /// does not clear configData on an empty file, so a config loaded earlier also counts.
    /// </summary>
    public bool claimForConfig()
    {
        MenuConfig();
        loadConfig();
        if (configData != null)
        {
            MainGame.defaultLocale = configData.language;

            MainGame.defaultMusicVolume = configData.music_volume;
            MainGame.defaultSfxVolume = configData.sfx_volume;


            return true;
        }
        return false;
    }
    /// <summary>
    /// Returns whether a slot list is present after reloading it. loadSaveList sets saveListData to
    /// null on an empty file, but leaves it as it was if the load throws.
    /// </summary>
    public bool claimForSaveList()
    {
        MenuConfig();
        loadSaveList();
        if (saveListData != null)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Order matters: the slot list is loaded first, then Config sets references and the profile
    /// file name, and only then is the profile file read. If saveData is null after loading,
    /// nothing is restored.
    /// </summary>
    public void claimForBuidings()
    {
        claimForSaveList();

        Config();
		
		// loadData keeps the previous saveData when the file is empty or fails to parse, so
		// restore may use data already in memory.
		loadData();
        if (saveData != null)
        {
            try
            {
                MainGame.globalMoney = saveData.zM;
                TimerManager.setTime(saveData.hour,saveData.day, saveData.weekday, saveData.month, saveData.year);

                _eventManager.hourToEvent = saveData.eventManager.hourToEvent;
                _eventManager.nextDayToEvent = saveData.eventManager.nextDayToEvent;

                // Integer flags are stored as 1 for true. Any other value, such as 0 or 2,
                // restores as false.
                _eventManager.waitForSetDay = (saveData.eventManager.waitForSetDay == 1) ? true : false;
                _eventManager.thisDayHaveEvent = (saveData.eventManager.thisDayHaveEvent == 1) ? true : false;

                _buildManager.riotInWeek = (saveData.riotInWeek == 1) ? true : false;
                _buildManager.haveAgentsInThisWeek = (saveData.haveAgentsInThisWeek == 1) ? true : false;
                _buildManager.agentsInWeek = saveData.agentsInWeek;
                _buildManager.firedEmployeesInWeek = saveData.firedEmployeesWeek;
                _buildManager.weekJuros = saveData.weekInterest;
                _buildManager.creditsBank = saveData.creditBank;
                _buildManager.buildCompleted = saveData.buildCompleted;
                _buildManager.buildStoreCompleted = saveData.buildStoreCompleted;
                _buildManager.buildDestroyed = saveData.buildDestroyed;

                _researchManager.lendingValue = saveData.lendingValue;
                _researchManager.lendingCollected = (saveData.lendingCollected == 1) ? true : false;
                _researchManager.lendingDayPay = saveData.lendingDayPay;
                _researchManager.lendingMonthPay = saveData.lendingMonthPay;

                // Each saved research is matched by id against the precreated list. Ids with no
                // match are dropped.
                if (saveData.researches != null && saveData.researches.Length > 0)
                {
                    for (int i=0; i<saveData.researches.Length; i++)
                    {
                        ResearchManager.Research n = _researchManager.precreated.Find(rn => rn.id == saveData.researches[i].id);
                        if (n != null)
                        {
                            // Status 0 marks research still in progress, which is restarted. Any
                            // other status is treated as finished and added to the completed list.
                            if (saveData.researches[i].status == 0)
                            {
                                n.timeToComplete = Mathf.RoundToInt(Convert.ToSingle(saveData.researches[i].timeToEnd));
                                // timeToComplete is now the seconds left, so the research counts
                                // from the restore. For the save example (total 100, 30 elapsed),
                                // this load sets timeToComplete to 70 and timeStarted to now.
                                n.timeStarted = Time.time;
                                _researchManager.startResearchInitial(n);
                            }else{
                                // Finished research goes straight into researches and is not
                                // started again.
                                _researchManager.researches.Add(n);
                            }
                        }
                    }
                }

				if (saveData.missionsShowed != null && saveData.missionsShowed.Length > 0)
				{
					for (int i=0; i<saveData.missionsShowed.Length; i++)
					{
						_researchManager.listShowMissons.Add(saveData.missionsShowed[i]);
					}
				}

				if (saveData.missionsCompleted != null && saveData.missionsCompleted.Length > 0)
				{
					for (int i=0; i<saveData.missionsCompleted.Length; i++)
					{
						_researchManager.listCompletedMissons.Add(saveData.missionsCompleted[i]);
					}
				}
				
                if (saveData.builds != null && saveData.builds.Length > 0)
                {
                    // Raises the completed-build counter to at least the number of saved
                    // buildings. A saved counter of 3 with 5 buildings becomes 5. A higher counter
                    // is kept.
                    if (_buildManager.buildCompleted < saveData.builds.Length)
                    {
                        _buildManager.buildCompleted = saveData.builds.Length;
                    }
                    int buildStores=0;
                    for (int i=0; i<saveData.builds.Length; i++)
                    {   

                        // Compares the template id, converted to a string, with the saved string
                        // id, which saveAllData wrote with the same ToString.
                        Build n = listBuilds.Find(g => g.properties.id.ToString() == saveData.builds[i].id);
                        if (n != null)
                        {                            
                            // Coordinates were stored as float.ToString text. Convert.ToSingle
                            // parses them back using the current culture's number format, the same
                            // format used when they were written.
                            Vector3 pos = new Vector3(Convert.ToSingle(saveData.builds[i].position.x), Convert.ToSingle(saveData.builds[i].position.y), Convert.ToSingle(saveData.builds[i].position.z));
                            Build buildClone = GameObject.Instantiate(n, pos, Quaternion.Euler(new Vector3(0f, Convert.ToSingle(saveData.builds[i].position.yRotation), 0f)));
                            // The enum is set directly from the saved int before the switch below
                            // starts the matching behaviour.
                            buildClone.buildStatus = (Build.BuildStatusType)saveData.builds[i].status;
                            _buildManager.addBuildStarted(buildClone);
                            // The sidewalk node and the building are linked both ways, but only
                            // when the grid returns a node for the saved coordinates.
                            PathfindingGrid sideWalk = _pathControl.getNodeGrid(saveData.builds[i].sideWalk.x, saveData.builds[i].sideWalk.y);
                            if (sideWalk!=null)
                            {
                                buildClone.sideWalk = sideWalk;
                                sideWalk.buildReference=buildClone;
                            }
                            // Each occupied cell goes into the building's gridOcupation and is
                            // marked as building area, which blocks pathfinding through it. With
                            // no saved grids, the loop runs zero times.
                            for (int g=0; saveData.builds[i].grids != null && g < saveData.builds[i].grids.Length; g++)
                            {
                                PathfindingGrid grid = _pathControl.getNodeGrid(saveData.builds[i].grids[g].x, saveData.builds[i].grids[g].y);
                                buildClone.gridOcupation.Add(grid);
                                _pathControl.setObstacle(grid.x, grid.y, PathfindingGrid.gridType.buidingArea);                                
                            }

                            buildClone.set(saveData.builds[i].stock, saveData.builds[i].vault, saveData.builds[i].stocklevel, 
                                          saveData.builds[i].pricelevel,saveData.builds[i].employees,saveData.builds[i].conservation,
                                          saveData.builds[i].securitylevel, saveData.builds[i].employeelevel,
                                          saveData.builds[i].thisMonthSales, saveData.builds[i].totalSales);
                            // Statuses 1 to 4 start the matching behaviour. Any other saved value
                            // leaves the building only instantiated and set.
                            switch (saveData.builds[i].status)
                            {
                                case 1:
                                    // start
                                    buildClone.startConstruction(false);
                                break;
                                case 2:
                                    // complete
                                    buildClone.startActivities();                                    
                                break;
                                case 3:
                                    // security
                                    buildClone.startActivities();
                                    buildClone.callToReformInStart();
                                break;
                                case 4:
                                    // investigation
                                    buildClone.startActivities();
                                    buildClone.startInvestigation();
                                break;
                            }
                            // Only stores and services are counted for buildStoreCompleted or get
                            // their restock, collect and hide actions resumed.
                            if (buildClone.buildType == Build.BuildTypeStyle.store || buildClone.buildType == Build.BuildTypeStyle.service)
                            {
                                buildStores++;
                                // Buildings still under construction (status 1) do not resume
                                // these actions.
                                if (saveData.builds[i].status != 1)
                                {
                                    if (saveData.builds[i].restocking==1)
                                        buildClone.callRestockStart();                                    
                                    if (saveData.builds[i].collecting==1)
                                        buildClone.callCollectStart(saveData.builds[i].collectTemp);
                                    if (saveData.builds[i].hiding==1)
                                        buildClone.callHideEmployeeStart();
                                }
                            }
                        }
                    }
                    // Same rule as buildCompleted: the store counter is raised to the number of
                    // store and service buildings restored, and never lowered.
                    if (_buildManager.buildStoreCompleted < buildStores)
                    {
                        _buildManager.buildStoreCompleted = buildStores;                        
                    }
                }
                
            }
            catch (UnityException e)
            {
                // Only UnityException is caught here. A failure part way leaves the restore done
                // up to that point.
                Debug.Log(e.Message);
            }
        }
    }
    
    /// <summary>
    /// Reads and deserializes the settings file into configData. DTD processing is prohibited and
    /// no resolver is set, so a document with a DTD throws and is only logged.
    /// </summary>
    public void loadConfig()
    {
        try
        {
            string xmlString = MemoryCard.loadFile(configpath);
            // On an empty or null read, configData is left as it was.
            if (!string.IsNullOrEmpty(xmlString))
            {            
                XmlSerializer serializer = new XmlSerializer(typeof(ConfigStatement));    
				configData = serializer.Deserialize(XmlReader.Create(new StringReader(xmlString), new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null })) as ConfigStatement;				
            }    
        }catch
        {
            Debug.Log("Error to load config file");
        }           
    }
    

    public void loadSaveList()
    {
        try
        {
            string xmlString = MemoryCard.loadFile(savepath);
            if (!string.IsNullOrEmpty(xmlString))
            {            
                XmlSerializer serializer = new XmlSerializer(typeof(SaveListStatement));    
				saveListData = serializer.Deserialize(XmlReader.Create(new StringReader(xmlString), new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null })) as SaveListStatement;				
            }else{
                // Unlike loadConfig and loadData, an empty read clears the slot list, so
                // claimForSaveList returns false.
                saveListData = null;
            }
        }catch
        {
            Debug.Log("Error to load config file");
        }           
    }
    
    /// <summary>
    /// Deserializes the current profile's file into saveData. filepath must already be set by
    /// MenuConfig or Config.
    /// </summary>
    public void loadData()
    {
        try
        {
            string xmlString = MemoryCard.loadFile(filepath);		
            if (!string.IsNullOrEmpty(xmlString))
            {            
                XmlSerializer serializer = new XmlSerializer(typeof(SaveStatement));    
				saveData = serializer.Deserialize(XmlReader.Create(new StringReader(xmlString), new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null })) as SaveStatement;				
            }    
        }catch
        {
            Debug.Log("Error to load");
        }           
    }
    
    
	public void callSaveList()
	{
        // Each flag blocks a second write while one is running. It is cleared once the file write
        // returns or fails.
        if(savingSaveList)
            return;

        if (saveListData == null) return;

		// The coroutine is started by its name string, so renaming saveDataListing needs this
		// string updated too.
		StartCoroutine("saveDataListing");
	}

	/// <summary>
	/// Pass the name without extension. "p1" deletes "p1.mn".
	/// </summary>
	public void removeSaveFile(string file)
	{
		MemoryCard.removeFile(file+saveDataNameExt);
	}

	/// <summary>
	/// Serializes saveListData as it stands and writes it to savepath.
	/// </summary>
	private IEnumerator saveDataListing()
	{
        savingSaveList = true;
		// Waits until the end of the current frame before serializing, so changes made during this
		// frame are included.
		yield return new WaitForEndOfFrame();
		
        XmlSerializer serializer = new XmlSerializer(typeof(SaveListStatement));   
        StringWriter str = new StringWriter();
        // Serialization runs outside the try block, so an exception here ends the coroutine with
        // savingSaveList still true.
        serializer.Serialize(str, saveListData); 
        try
        {

			MemoryCard.saveFile(savepath, str.ToString());
			savingSaveList = false;
        }catch (UnityException e)
        {
            savingSaveList = false;
            Debug.Log("Save error: "+e.Message);
        }        
		yield return null;
	}

    /// <summary>
    /// Same guard as callSaveList, but there is no null check because saveDataConfig builds its own
    /// data.
    /// </summary>
    public void callSaveConfig()
    {
        if(savingConfig)
            return; 

        StartCoroutine("saveDataConfig");
    }

    /// <summary>
    /// Rebuilds configData from the MainGame defaults every time rather than saving what was
    /// loaded, so the file matches the values in use.
    /// </summary>
    private IEnumerator saveDataConfig()
    {
        savingConfig = true;
        yield return new WaitForEndOfFrame();

        // special for configs
        configData = new ConfigStatement();
        configData.language = MainGame.defaultLocale;
        configData.music_volume = MainGame.defaultMusicVolume;
        configData.sfx_volume = MainGame.defaultSfxVolume;

        XmlSerializer serializer = new XmlSerializer(typeof(ConfigStatement));   
        StringWriter str = new StringWriter();
        serializer.Serialize(str, configData); 
        try
        {

			MemoryCard.saveFile(configpath, str.ToString());
			savingConfig = false;
        }catch (UnityException e)
        {
            savingConfig = false;
            Debug.Log("Save error: "+e.Message);
        }        
        yield return null;
    }

	/// <summary>
	/// Entry point for a full game save. Calls while a save is running are dropped.
	/// </summary>
	public void callSaveData()
	{
        if(saving)
            return; 

		StartCoroutine("saveAllData");
	}
    
    private IEnumerator saveAllData()
    {
        // saveData is replaced before the frame wait, so it is already empty while the coroutine
        // waits.
        saveData = new SaveStatement();
        saving = true;
        yield return new WaitForEndOfFrame();

        try
        {
            saveData.zM = MainGame.globalMoney;
            saveData.hour = TimerManager.hour;
            saveData.day = TimerManager.day;
            saveData.weekday = TimerManager.weekday;
            saveData.month = TimerManager.month;
            saveData.year = TimerManager.year;
            
            // Updates the current slot's summary so the slot-list write started after the save
            // shows the new date and money. MainGame.slotSaving must be a valid index into saves.
            if (saveListData!=null && saveListData.saves!=null && saveListData.saves.Length>0)
            {
                int n = MainGame.slotSaving;
                saveListData.saves[n].day = TimerManager.day;
                saveListData.saves[n].month = TimerManager.month;
                saveListData.saves[n].year = TimerManager.year;
                saveListData.saves[n].money = MainGame.globalMoney;
            }

            // eventManager is a struct field, and builds below is a struct array. Assigning
            // through the field or element changes the stored value in place. Copying an element
            // into a local first would lose the changes.
            saveData.eventManager.hourToEvent = _eventManager.hourToEvent;
            saveData.eventManager.nextDayToEvent = _eventManager.nextDayToEvent;
            saveData.eventManager.waitForSetDay = (_eventManager.waitForSetDay == true) ? 1 : 0;
            saveData.eventManager.thisDayHaveEvent =  (_eventManager.thisDayHaveEvent == true) ? 1 : 0;

            saveData.riotInWeek = (_buildManager.riotInWeek == true) ? 1 : 0;
            saveData.haveAgentsInThisWeek = (_buildManager.haveAgentsInThisWeek == true) ? 1 : 0;
            saveData.agentsInWeek = _buildManager.agentsInWeek;
            saveData.firedEmployeesWeek = _buildManager.firedEmployeesInWeek;
            saveData.weekInterest = _buildManager.weekJuros;
            saveData.creditBank = _buildManager.creditsBank;

            // Research in progress goes first in the array, then finished research. The array
            // stays null when both lists are empty.
            if (_researchManager.progress.Count > 0 || _researchManager.researches.Count > 0)
            {
                saveData.researches = new SaveStatement.Researches[_researchManager.progress.Count + _researchManager.researches.Count];
                
                int n = 0;
                for (int i=0; i < _researchManager.progress.Count; i++)
                {
                    // timeW is the time still left. With timeToComplete 100, started at 10 and
                    // Time.time 40, timeW is 100 - 30 = 70.
                    float timeW = _researchManager.progress[i].timeToComplete - (Time.time - _researchManager.progress[i].timeStarted);

                    saveData.researches[n].id = _researchManager.progress[i].id;
                    // For that example, timeToStart is round(100 - 70) = 30 elapsed seconds.
                    // timeToEnd is stored as the text "70" and read back on load with
                    // Convert.ToSingle.
                    saveData.researches[n].timeToStart = Mathf.RoundToInt(_researchManager.progress[i].timeToComplete - timeW);
                    saveData.researches[n].timeToEnd = timeW.ToString();
                    saveData.researches[n].status = 0;
                    n++;
                }

                // Finished research is saved with status 1, so on load it is added to researches
                // and not restarted.
                for (int i=0; i<_researchManager.researches.Count; i++)
                {
                    saveData.researches[n].id = _researchManager.researches[i].id;
                    saveData.researches[n].timeToEnd = _researchManager.researches[i].ToString();
                    saveData.researches[n].status = 1;
                    n++;
                }
            }

			saveData.missionsShowed = _researchManager.listShowMissons.ToArray();
			saveData.missionsCompleted = _researchManager.listCompletedMissons.ToArray();
				
            saveData.buildCompleted = _buildManager.buildCompleted;
            saveData.buildStoreCompleted = _buildManager.buildStoreCompleted;
            saveData.buildDestroyed = _buildManager.buildDestroyed;
            
            saveData.lendingValue = _researchManager.lendingValue;
            saveData.lendingCollected = (_researchManager.lendingCollected == true) ? 1 : 0;
            saveData.lendingDayPay = _researchManager.lendingDayPay;
            saveData.lendingMonthPay = _researchManager.lendingMonthPay;
            if (_buildManager.builds.Count > 0)
            {
                // One entry per building the build manager holds, in list order. builds stays null
                // when there are none.
                saveData.builds = new SaveStatement.BuildStruct[_buildManager.builds.Count];
                for (int i=0; i<_buildManager.builds.Count; i++)
                {
                    // The id is stored as a string so that load can match it against
                    // properties.id.ToString().
                    saveData.builds[i].id = _buildManager.builds[i].properties.id.ToString();
                    saveData.builds[i].status = (int)_buildManager.builds[i].buildStatus;
                    Vector3 p = _buildManager.builds[i].transform.position;
                    
                    // Position and y rotation are written as strings. Load rebuilds the rotation
                    // from y only, so x and z rotation are not restored.
                    saveData.builds[i].position.x = p.x.ToString();
                    saveData.builds[i].position.y = p.y.ToString();
                    saveData.builds[i].position.z = p.z.ToString();
                    saveData.builds[i].position.yRotation = _buildManager.builds[i].transform.rotation.eulerAngles.y.ToString();

                    // Maps getAll by index: 0 stock, 1 vault, 2 stocklevel, 3 pricelevel, 4
                    // employees, 5 conservation, 6 collectTemp, 7 securitylevel, 8 employeelevel.
                    // The array must have at least 9 entries.
                    int[] info = _buildManager.builds[i].getAll();
                    saveData.builds[i].stock = info[0];
                    saveData.builds[i].vault = info[1];
                    saveData.builds[i].stocklevel = info[2];
                    saveData.builds[i].pricelevel = info[3];
                    saveData.builds[i].employees = info[4];
                    saveData.builds[i].conservation = info[5];
                    saveData.builds[i].collectTemp = info[6];
                    saveData.builds[i].securitylevel = info[7];
                    saveData.builds[i].employeelevel = info[8];

                    saveData.builds[i].thisMonthSales = _buildManager.builds[i].SalesMonth;
                    saveData.builds[i].totalSales = _buildManager.builds[i].TotalSales;

                    // A new struct starts with these flags at 0, so only true flags are written.
                    // isHiring is stored as hiding, which load uses to call callHideEmployeeStart.
                    if (_buildManager.builds[i].isHiring) saveData.builds[i].hiding = 1;
                    if (_buildManager.builds[i].isRestocking) saveData.builds[i].restocking = 1;
                    if (_buildManager.builds[i].isCollecting) saveData.builds[i].collecting = 1;
                    
                    
                    
                    // Occupied cells are saved as x,y pairs. The grids array is left null when
                    // there are none, and load then skips the loop.
                    if (_buildManager.builds[i].gridOcupation.Count > 0)
                    {
                        saveData.builds[i].grids = new SaveStatement.BuildStruct.GridItem[_buildManager.builds[i].gridOcupation.Count];
                        for (int g=0; g<saveData.builds[i].grids.Length; g++)
                        {
                            saveData.builds[i].grids[g].x = _buildManager.builds[i].gridOcupation[g].x;
                            saveData.builds[i].grids[g].y = _buildManager.builds[i].gridOcupation[g].y;
                        }
                    }
                    // Without a sidewalk, the field keeps its default value.
                    if(_buildManager.builds[i].sideWalk != null)
                    {  
                        saveData.builds[i].sideWalk.x = _buildManager.builds[i].sideWalk.x;
                        saveData.builds[i].sideWalk.y = _buildManager.builds[i].sideWalk.y;
                    }
                }
            }
        }
        catch (UnityException e)
        {
            Debug.Log(e.Message);
        }
        // Serialization happens even if the capture above threw, so a partial snapshot can be
        // written.
        XmlSerializer serializer = new XmlSerializer(typeof(SaveStatement));   
        StringWriter str = new StringWriter();
        serializer.Serialize(str, saveData); 
        try
        {
			// After a successful write, the flag is cleared and the slot list is then saved. That
			// write runs in its own coroutine with its own guard.
			MemoryCard.saveFile(filepath, str.ToString());
			saving = false;
			callSaveList();
			
			_userInterface.addChatWarning(MainGame.locale.gameplay.menus.general.game_save, 0);
        }catch (UnityException e)
        {
            saving = false;
            Debug.Log("Save error: "+e.Message);
        }
        yield return null; 
    }
}

/// <summary>
/// XML root "savelist". It holds one SaveItem summary per slot.
/// </summary>
[XmlRootAttribute("savelist")] 
public class SaveListStatement
{
    /// <summary>
    /// Summary shown for a slot. saveAllData updates day, month, year and money. The other fields
    /// are not set in this class.
    /// </summary>
    public struct SaveItem
    {
        public int day;
        public int month;
        public int year;
        public int money;
        public int level_id;
		public string level_name;
		public string profile;
    }
    
    public SaveItem[] saves;
}

[XmlRootAttribute("config")] 
public class ConfigStatement
{
    public string language;
    public int music_volume;
    public int sfx_volume;
}

/// <summary>
/// XML root "commanager" for a profile save. Booleans are stored as ints, 1 for true and 0 for
/// false.
/// </summary>
[XmlRootAttribute("commanager")] 
public class SaveStatement
{
    

    /// <summary>
    /// Written from and restored to MainGame.globalMoney.
    /// </summary>
    public int zM;
    public int hour;
    public int day;
    public int weekday;
    public int month;
    public int year;
    public int riotInWeek;
    public int agentsInWeek;
    public int haveAgentsInThisWeek;
    public int firedEmployeesWeek;
    public int weekInterest;
    public int creditBank;

    /// <summary>
    /// Each element of the builds array is named "build" in the XML.
    /// </summary>
    [XmlArrayItem("build")]
    public BuildStruct[] builds;
    
    public int buildCompleted;
    public int buildStoreCompleted;
    public int buildDestroyed;

    public EventStruct eventManager;

    public Researches[] researches;
	public int[] missionsShowed;
	public int[] missionsCompleted;

    public int lendingCollected;
    public int lendingValue;
    public int lendingMonthPay;
    public int lendingDayPay;

    /// <summary>
    /// Event timing from EventManager. Both flags follow the 1 = true rule.
    /// </summary>
    public struct EventStruct
    {
        public int thisDayHaveEvent;
        public int waitForSetDay;
        public int nextDayToEvent;
        public int hourToEvent;
    }

    /// <summary>
    /// status 0 means in progress, with timeToEnd as the seconds left in text and timeToStart as
    /// the seconds elapsed. Status 1 means finished.
    /// </summary>
    public struct Researches
    {
        public int id;
        public string timeToEnd;
        public int timeToStart;
        public int status;
    }

    /// <summary>
    /// One placed building. status is the int value of Build.BuildStatusType, and load acts on 1 to
    /// 4.
    /// </summary>
    public struct BuildStruct
    {
        public string id;
        public int stock;
        public int stocklevel;
        public int pricelevel;
        public int securitylevel;
        public int employeelevel;
        public int employees;
        public int conservation;
        public int status;
        public int vault;
        public string timeToConstruct;
        public int hiding;
        public int restocking;
        public int collecting;
        public int collectTemp;

        public Positions position;

        [XmlArrayItem("grid")]
        public GridItem[] grids;

        public GridItem sideWalk;

        public int thisMonthSales;
        public int totalSales;

        /// <summary>
        /// Grid node coordinates, passed to PathfindingControl.getNodeGrid on load.
        /// </summary>
        public struct GridItem
        {
            public int x;
            public int y;
        }
        
        /// <summary>
        /// Stored as strings written by float.ToString and read back with Convert.ToSingle.
        /// </summary>
        public struct Positions
        {
            public string x;
            public string y;
            public string z;
            public string yRotation;
        }
    }
    
}
