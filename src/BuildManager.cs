/*
 * Runs the city's buildings, visiting clients and clock-driven economy. Awake caches sibling
 * managers, subscribes to the hour, day, week and month clock events, and fills a fixed pool of
 * client instances. Start begins a self-restarting coroutine loop: clientsGerator waits a random
 * time, generateClients decides whether to spawn, and spawner sends a small group before
 * restarting the wait. The buildings list, total capacity, category weights, spawn frequency and
 * on-screen client count are shared state. addBuildStarted and removeBuild keep them in step,
 * while the clock listeners charge wages and interest, run promotions and holidays, and schedule
 * agent visits.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class BuildManager : MonoBehaviour {
    //Objetos do cortes
    public static Vector3 stackPosition = new Vector3(-9999f ,-9999f, -9999f);
    
    //Objetos da cena
    public List<Build> builds = new List<Build>();
    public Light sunLight;
    public LayerMask buildLayer;
    public Build buildSelected;
    public Person peopleSelected;

    //Percursos para pessoas
    public Vector2[] peopleWays;
    public VehicleWays[] carWays;
    public VehicleWays busWay;
    [System.Serializable]
    public class Ways {
        public Vector2 start;
        public Vector2 end;
    }

    //Modelos 3D no cortes
    public Person[] clients;
    /// <summary>
    /// This prefab is instantiated by IAAgentInScene on agent days.
    /// </summary>
    public Npcs agentContractor;

    //Objetos do estado
    private PathfindingControl _pathControl;
    private GameManager _manager;
    private UserInterface _userInterface;
    private AudioManager _audioManager;
    private EventManager _eventManager;
    private ResearchManager _researchManager;
    private ConstructManager _constructManager;

    //Vantagens do estado
    public int buildCompleted;
    public int buildStoreCompleted;
    public int buildDestroyed;

    //Corrupção, agente
    public bool inRiot;
    public bool riotInWeek;
    /// <summary>
    /// haveAgentsInThisWeek is decided each weekday 2 by the day listener. agentsInWeek is counted
    /// up by IAAgentDone and read and zeroed on that same weekday.
    /// </summary>
    public bool haveAgentsInThisWeek;
    public int agentsInWeek;
    public int firedEmployeesInWeek;

    //Contabilidade
    public int weekJuros;
    public int creditsBank;

    //Outras datas
    [System.Serializable]
    public class HolidayStyle {
        public int warningMonth;
        public int warningDay;
        public int month;
        public int day;
        public int id;
        public int hour;
        public Build.BuildCategory interesting;
    }
    public HolidayStyle[] holiday;

    //Diversos
    public Material skyDay;
    public Material skyNight;

    //Pooling do cortes
    private Person[] clientesPoolingCache;

    //variaveis privadas
    private RaycastHit hitBuild;
    /// <summary>
    /// touched is true only while the current touch began and has not moved or been cancelled, so a
    /// drag never selects anything on release.
    /// </summary>
    private bool touched;
    /// <summary>
    /// Incremented by spawnClient on each successful spawn and decremented by removeClient. It is
    /// compared with the capacity limits before spawning.
    /// </summary>
    private int clientsInScreen;
    private int totalClientePerBuildCapacity;
    /// <summary>
    /// Indexed by (int)BuildCategory. Six categories start at weight 1 and index 0 at 0. Each store
    /// or service adds 1 to its category, so its clients become likelier.
    /// </summary>
    private int[] typesWeights = new int[]{ 0, 1, 1, 1, 1, 1, 1};
    /// <summary>
    /// This value is both the pool size and the hard ceiling on clients allowed on screen.
    /// </summary>
    private int maxClientsGeneration = 180;
    private float sunIntencity = 1.2f;
    /// <summary>
    /// This is the base number of clients allowed with no buildings. Each building's capacity is
    /// added on top of it.
    /// </summary>
    private int limitClients = 23;
    /// <summary>
    /// This is the upper multiplier of the random wait in clientsGerator. Each started building
    /// lowers it by 0.2, but only while it is above 0.8, so more buildings bring clients more
    /// often.
    /// </summary>
    private float frequencePerHour = 2.0f;
    /// <summary>
    /// StartSellAndDestroy sets this, and it is read when the player confirms the sell alert.
    /// </summary>
    private Build buildToDestroyAndSell;
    /// <summary>
    /// Holds the number of matching stores found for the current promotion. spawnerEvent also uses
    /// it to widen its shopper range.
    /// </summary>
    private int eventTimes;

    // nesse metodo recebemos o objeto construido
    public void addBuild(Build build) {

        //objetos construidos também quem primeiro estagio
        addBuildStarted(build);

        // The previous selection's outline is turned off before the new building takes over the
        // selection.
        if (buildSelected!=null) buildSelected.properties.lineToMark.enabled = false;
        
        _manager.playerStatus = GameManager.PlayerStatusType.build_select;
        buildSelected = build;
        buildSelected.properties.lineToMark.enabled = true;

        // Only stores and services count toward buildStoreCompleted, which feeds the monthly
        // balance check.
        if (build.buildType == Build.BuildTypeStyle.store || build.buildType == Build.BuildTypeStyle.service) {
            buildStoreCompleted++;
        }

        buildCompleted++;

        //Marcando o objeto que foi construido no quesito pesquisas
        _researchManager.checkForBuildConstruct(build.properties.id);
        // The bank credit grows by the full construction cost of each completed building.
        creditsBank += build.properties.cost;
    }

    /// <summary>
    /// Registers a building in the list and the spawn tables without counting it as completed.
    /// addBuild calls this first, and removeBuild undoes the list, capacity and weight changes.
    /// </summary>
    public void addBuildStarted(Build build) {
        builds.Add(build);

        totalClientePerBuildCapacity += build.properties.capacity;

        // Each new building shortens the longest wait between client groups, down to a floor near
        // 0.8 of an hour.
        if (frequencePerHour>0.8f) frequencePerHour -= 0.2f;

        if (build.buildType == Build.BuildTypeStyle.store || build.buildType == Build.BuildTypeStyle.service) {
            // Raising the category weight makes getInteresting pick this category more often.
            typesWeights[(int)build.properties.category]++;
        }
    }

    private void Awake() {
        // Requires an object tagged "Pathfinding" in the scene. The other managers must sit on
        // this same GameObject.
        _pathControl = GameObject.FindWithTag("Pathfinding").GetComponent<PathfindingControl>();
        _manager = GetComponent<GameManager>();
        _userInterface = GetComponent<UserInterface>();
        _audioManager = GetComponent<AudioManager>();
        _eventManager = GetComponent<EventManager>();
        _researchManager = GetComponent<ResearchManager>();
        _constructManager = GetComponent<ConstructManager>();

        //Eventos do relógio do jogo
        CylerexActivity.addListener("timerEventHourChange", hourEventListener);
        CylerexActivity.addListener("timerEventDayChange", dayEventListener);
        CylerexActivity.addListener("timerEventWeekChange", weekEventListener);
        CylerexActivity.addListener("timerEventMonthChange", monthEventListener);

        // The pool is filled here, in Awake, so it exists before Start launches the generator that
        // draws from it.
        clientsPooling();
    }
    
    private void Start() {
        // The coroutine is started by name, so the later StartCoroutine("clientsGerator") calls
        // restart the same loop.
        StartCoroutine("clientsGerator");
        // Applies the sky and light target for the starting hour before the first hour event
        // arrives.
        sunSet();
    }
    
    private void clientsPooling() {
        clientesPoolingCache = new Person[maxClientsGeneration];

        // s cycles through the prefabs. With 3 prefabs the 180 slots get 0,1,2,0,1,2…, which is 60
        // of each.
        int s = 0;
        for (int i=0; i<clientesPoolingCache.Length; i++) {
            clientesPoolingCache[i] = Instantiate (clients[s], stackPosition, Quaternion.identity);

            // Each instance is disabled right away so that getNextClientAvailable reports it as
            // free.
            clientesPoolingCache[i].enabled = false;
            s++;
            if (s >= clients.Length) s=0;
        }
    }

    /// <summary>
    /// Does a linear scan and returns the first disabled client. It returns null once all pool
    /// slots are in use, and spawnClient then skips the spawn.
    /// </summary>
    public Person getNextClientAvailable() {
        for (int i = 0; i < clientesPoolingCache.Length; i++) {
            if (clientesPoolingCache[i].enabled == false ) return  clientesPoolingCache[i];
        }
        return null;
    }

    
    
    private void Update () {

        // World clicks are ignored while the player is placing a building.
        if (_manager.playerStatus != GameManager.PlayerStatusType.building) {

            switch (_manager.inputType) {
                case GameManager.InputStyleType.desktop:
                    Vector3 mousePos = Input.mousePosition;

                    //Click OK
                    if (Input.GetMouseButtonDown(0) && _userInterface.mouseOrTouchPermission()) {
                        Ray rayObj = Camera.main.ScreenPointToRay(mousePos);
                        // The ray reaches at most 200 units and only hits buildLayer. The hit's
                        // tag decides the action. Selecting a building falls through to the sun
                        // update, while the other tags return and skip it for that frame.
                        if (Physics.Raycast(rayObj, out hitBuild, 200.0f, buildLayer.value)) {
                            if (hitBuild.collider.gameObject.tag == "build") {
                                selectTheBuild(hitBuild.collider.gameObject.GetComponent<Build>());
                            } else if (hitBuild.collider.gameObject.tag == "trief") {
                                getTrief(hitBuild.collider.gameObject.GetComponent<Npcs>());
                                return;
                            } else if (hitBuild.collider.gameObject.tag == "agentContractor") {
                                getAgent(hitBuild.collider.gameObject.GetComponent<Npcs>());
                                return;
                            } else if (hitBuild.collider.gameObject.tag == "client") {
                                peopleSelected = hitBuild.collider.gameObject.GetComponent<Person>();
                                return;
                            }
                        }
                    }
                break;
                case GameManager.InputStyleType.mobile:                    
                    if (Input.touchCount >= 1) {                        
                        Touch _touch = Input.GetTouch(0);

                        // A tap counts only if the touch began and stayed still; moving,
                        // cancelling or the UI refusing input clears it.
                        if (_touch.phase == TouchPhase.Began )  touched = true;
                        if (_touch.phase == TouchPhase.Moved || _touch.phase == TouchPhase.Canceled)  touched = false;
                        if (!_userInterface.mouseOrTouchPermission()) touched = false;

                        // The ray is cast on release, not on press, and touched is cleared so one
                        // tap acts once.
                        if (touched && _touch.phase == TouchPhase.Ended) {
                            touched = false;
                            Ray rayObj = Camera.main.ScreenPointToRay(new Vector3(_touch.position.x, _touch.position.y, 0));
                            if (Physics.Raycast(rayObj, out hitBuild, 200.0f, buildLayer.value)) {
                                if (hitBuild.collider.gameObject.tag == "build") {
                                    selectTheBuild(hitBuild.collider.gameObject.GetComponent<Build>());
                                } else if (hitBuild.collider.gameObject.tag == "trief") {
                                    getTrief(hitBuild.collider.gameObject.GetComponent<Npcs>());
                                    return;
                                } else if (hitBuild.collider.gameObject.tag == "agentContractor") {
                                    getAgent(hitBuild.collider.gameObject.GetComponent<Npcs>());
                                    return;
                                } else if (hitBuild.collider.gameObject.tag == "client") {
                                    peopleSelected = hitBuild.collider.gameObject.GetComponent<Person>();
                                    return;
                                }
                            }
                        }
                    }
                break;
            }
        }

        //Esta é a escala que o mundo controla a mudança de luz no sol de acordo com o tempo
        if (sunLight.intensity != sunIntencity) {
            // The light moves 0.2 intensity per second toward the target. Going from day 1.2 to
            // night 0.25 therefore takes 0.95 / 0.2 = 4.75 seconds.
            sunLight.intensity = Mathf.MoveTowards(sunLight.intensity, sunIntencity, Time.deltaTime * 0.2f);
        }
    }

    //O jogador pode selecionar os os prédios no cenário por aqui passando pelo BuildManager
    public void selectTheBuild(Build thisBuild) {
        if (buildSelected != null) buildSelected.properties.lineToMark.enabled = false;

        _manager.playerStatus = GameManager.PlayerStatusType.build_select;
        buildSelected = thisBuild;
        buildSelected.properties.lineToMark.enabled = true;
    }

    public void deselectBuild() {
        if (buildSelected != null) {
            buildSelected.properties.lineToMark.enabled = false;
            buildSelected = null;
        }
        // The status returns to idle even when nothing was selected.
        _manager.playerStatus = GameManager.PlayerStatusType.idle;
    }

    public void removeBuild(Build build) {
        builds.Remove(build);

        totalClientePerBuildCapacity -= build.properties.capacity;

        // The spawn wait grows back by 0.2 only while six or fewer buildings remain.
        if (builds.Count <= 6) frequencePerHour += 0.2f;

        if (build.buildType == Build.BuildTypeStyle.store || build.buildType == Build.BuildTypeStyle.service) {
            typesWeights[(int)build.properties.category]--;
        }
        buildDestroyed++;
    }

    /// <summary>
    /// Catching a thief calls gotcha on the NPC, shows an alert and pays 650. Catching an agent in
    /// getAgent gives no money.
    /// </summary>
    public void getTrief(Npcs npc) {
        npc.gotcha();

        _userInterface.addAlert(MainGame.locale.gameplay.general.alerts[1]);
        _audioManager.playFx(AudioManager.FxType.events1);

        MainGame.globalMoney += 650;
    }
    
    public void getAgent(Npcs npc) {
        npc.gotcha();

        _userInterface.addAlert(MainGame.locale.gameplay.general.alerts[15]);
        _audioManager.playFx(AudioManager.FxType.events1);
    }

    //Esta rotina agenda a próxima geração de clientes
    private IEnumerator clientsGerator() {
        // The wait is a random time between a quarter of a game hour and frequencePerHour game
        // hours, in real seconds. At 2.0 that means between 0.25 and 2 hours.
        yield return new WaitForSeconds(Random.Range(TimerManager.secondEquivalenceHour/4f, TimerManager.secondEquivalenceHour * frequencePerHour));
        // Every branch of generateClients restarts clientsGerator, either directly or at the end
        // of spawner, so the loop runs indefinitely.
        generateClients();
    }

    //Esta função gera as pessoas.
    private void generateClients() {
        

        //Caso o jogo pausou o corrroteneans também sabem que tem que pausar.. por isse mandamos pausar quando quer que isso seja chamado.
        if (Time.timeScale == 0f) {
            StartCoroutine("clientsGerator");
            return;
        }

        ProportionValue probabilidade = new ProportionValue();

        // For example, 23 base plus 40 building capacity gives 63, and the next line caps it at
        // 180.
        int persoCapacity = limitClients + totalClientePerBuildCapacity;

        //Nunca passar do limite de clientes
        persoCapacity = persoCapacity > maxClientsGeneration ? maxClientsGeneration : persoCapacity;

        //Verificar se já não a limite de clientes
        if (clientsInScreen >= persoCapacity) {
            StartCoroutine("clientsGerator");
            return;
        }

        // Night runs from 20:00 to before 05:00. The first argument is the share and the second
        // the result: 1 spawns and 2 skips. By default 30 spawns and 70 skips, or 50/50 once any
        // building is not a daily store.
        if (TimerManager.hour >= 20 || TimerManager.hour < 5) {
            int chanse = 70;
            int daily = builds.FindIndex(i => i.properties.isDailyStore == false);
            if (daily >= 0) chanse = 50;

            probabilidade.Add(100 - chanse, 1);
            probabilidade.Add(chanse, 2);
            
        } else {
            // During the day, 80 of 100 rolls spawn a group.
            probabilidade.Add(20, 2);
            probabilidade.Add(80, 1);
        }

        if (probabilidade.ChooseByProporsion() == 1) {
            StartCoroutine("spawner");
        } else {
            StartCoroutine("clientsGerator");
            return;
        }
    }

    private IEnumerator spawner() {
        // Random.Range with ints excludes the upper bound, so each group has 1 to 4 clients, sent
        // 0.1 seconds apart.
        int shoppers = Random.Range(1, 5);
        for(int i=0; i< shoppers; i++) {
            
            //0 -> Random intereting
            spawnClient(0);

            yield return new WaitForSeconds(0.1f);
        }

        StartCoroutine("clientsGerator");
    }

    public void spawnClient(int interInt) {
        Build.BuildCategory interesting;
            
        // Zero or below means a weighted random interest. A positive value is cast straight to a
        // category, so category 0 cannot be requested explicitly.
        if (interInt <=0) {
            interesting = getInteresting();
        } else {
            interesting = (Build.BuildCategory)interInt;
        }
        
        Vector2 way = peopleWays[Random.Range(0, peopleWays.Length)];

        Vector3 wayStart = _pathControl.getNodeGrid((int)way.x, (int)way.y).thisTransform.position;

        Person person = getNextClientAvailable();

        // When the pool is exhausted, nothing spawns and clientsInScreen stays unchanged.
        if (person != null) {
            person.Initialize(wayStart);
            person.setInterest(interesting, this);

            clientsInScreen++;
        }
    }
    
    public void removeClient() {
        clientsInScreen--;
    }
    
    /// <summary>
    /// Charges weekly running costs. Each building's employeeCost times employeesHided is deducted
    /// separately and also totalled for the chat message. For example, three buildings at 50 with 2
    /// employees each cost 300.
    /// </summary>
    public void weekEventListener(CylerexEvent ev) {
        //Contabiliza em relação quantos funcionários existem no mapa.
        if (builds.Count>0) {
            int tSalary = 0;
            for (int i=0; i<builds.Count; i++) {
                int  salary = builds[i].properties.employeeCost * builds[i].employeesHided;
                MainGame.globalMoney -= salary;

                tSalary += salary;
            }

            if (tSalary > 0) {
                _audioManager.playFx(AudioManager.FxType.wages);
                _userInterface.addChatWarning(MainGame.locale.gameplay.general.chats[7]+tSalary, 3);
            }
        }

        // Accumulated interest is charged here. Its wages sound plays here only when there are no
        // buildings.
        if (weekJuros>0) {
            _userInterface.addChatWarning(MainGame.locale.gameplay.general.chats[17]+weekJuros, 3);
            MainGame.globalMoney -= weekJuros;
            if (builds.Count == 0) _audioManager.playFx(AudioManager.FxType.wages);
        }

        // With debt past 7000 and more than six buildings, an offer to sell one store follows
        // after a delay.
        if (MainGame.globalMoney < -7000 && builds.Count>6) {
            StartCoroutine("StartSellAndDestroy");
        }

        //zerando dados da semana
        riotInWeek = false;
        firedEmployeesInWeek = 0;
        weekJuros = 0;
    }

    /// <summary>
    /// After 10 seconds, finds the first ready people store and offers it for cost + 2000, filling
    /// the {build} and {valor} placeholders. If no such store exists, nothing happens.
    /// </summary>
    private IEnumerator StartSellAndDestroy() {
        yield return new WaitForSeconds(10.0f);

        // The store name is looked up by the property id, so the id must be a valid index into the
        // stores table.
        int idx = builds.FindIndex(i => (i.buildType == Build.BuildTypeStyle.store && i.buildStatus == Build.BuildStatusType.ready && i.properties.isPeopleBuild == true));

        if (idx >= 0) {
            Build f = builds[idx];
            StringBuilder m = new StringBuilder();

            m.Append(MainGame.locale.gameplay.general.alerts[14]);
            m.Replace("{build}", MainGame.locale.gameplay.general.builds.stores[f.properties.id]);
            m.Replace("{valor}", (f.properties.cost+2000).ToString());

            // The confirm callback sells this build, wherever it then stands in builds.
            buildToDestroyAndSell = f;

            UserInterface.Alert alt = new UserInterface.Alert(m.ToString(), 4);
            alt.clickedConfirm += new UserInterface.Alert.confirmClick(sellAndDestroyBuild);
            _userInterface.addAlert(alt);
        }
    }
   
    public void sellAndDestroyBuild() {
        // Pays the same cost + 2000 that the offer text quoted.
        MainGame.globalMoney += buildToDestroyAndSell.properties.cost + 2000;
        buildToDestroyAndSell.destroyBuildSelling();
    }


    public void  monthEventListener(CylerexEvent ev) {
        // Verificar compatibilidade de construções
        List<Build> store = builds.FindAll(i => (i.properties.id == 19 || i.properties.id == 20 || i.properties.id == 21 || i.properties.id == 27));

        int value = buildStoreCompleted - store.Count;
        if (value > 0) {
            MainGame.globalMoney -= 100 * value;
            _userInterface.addChatWarning(MainGame.locale.gameplay.general.chats[23] + (100 * value), 3);
            _userInterface.addAlert(new UserInterface.Alert(MainGame.locale.gameplay.general.alerts[8], 2));
        } else if (value < 0) {
            value = Mathf.Abs(value);
            MainGame.globalMoney += 100 * value;
            _userInterface.addChatWarning(MainGame.locale.gameplay.general.chats[22] + (100 * value), 3);
            _userInterface.addAlert(new UserInterface.Alert(MainGame.locale.gameplay.general.alerts[9], 2));
        }

        // Demo builds show the full-version prompt 15 seconds after each month change.
        if (_manager.buildType == GameManager.BuildStyleType.demo) {
            StartCoroutine("buyFullVersion");
        }
    }

    private IEnumerator buyFullVersion() {
        yield return new WaitForSeconds(15.0f);

        UserInterface.Alert al = new UserInterface.Alert(MainGame.locale.gameplay.general.alerts[13], 2);
        al.clickedConfirm += new UserInterface.Alert.confirmClick(openFullVersion);
        _userInterface.addAlert(al);
    }

    /// <summary>
    /// This is the confirm callback of the prompt from buyFullVersion. It opens a store page with
    /// Application.OpenURL.
    /// </summary>
    public void openFullVersion() {
        Application.OpenURL("https://play.google.com/store/apps/details?id=APP_ID_PLACEHOLDER");
    }

    public void hourEventListener(CylerexEvent ev) {
        // Protesto dos funcionários demitidos pode acontecer às 10:00 e às 18:00
        if (TimerManager.hour == 10 || TimerManager.hour == 18) {
            if (!riotInWeek && firedEmployeesInWeek >= 4 && !inRiot) {
                _eventManager.generateRiot();
            }
        }

        //DEixar isso sempre em testa
        sunSet();

        //Verificar se não é feriado, feriado tem muito mais efeito que o normal as atracoes do jogo
        if (checkForHoliday())return;

        //Nos dias úteis as 12:00 produtos de alimentação entram em promoção
        if (TimerManager.hour == 12 && TimerManager.weekday > 1 && TimerManager.weekday < 7) {


            eventTimes = builds.FindAll(i => i.buildType == Build.BuildTypeStyle.store 
                && i.buildStatus == Build.BuildStatusType.ready 
                && i.isOpen == true
                && i.properties.category == Build.BuildCategory.food
                && i.properties.isDailyStore == true
                && i.properties.isPeopleBuild == true).Count;

                if (eventTimes>0) {
                _userInterface.addChatWarning(MainGame.locale.gameplay.general.chats[1], 2);
                _audioManager.playFx(AudioManager.FxType.warning3);
                StartCoroutine("spawnerEvent", Build.BuildCategory.food);
            }
        }

        //Perto do fim de semana as 21:00 produtos de bebida entram em promoção
        else if (TimerManager.hour == 21 && TimerManager.weekday > 4) {
            eventTimes = builds.FindAll(i => i.buildType == Build.BuildTypeStyle.store
                && i.buildStatus == Build.BuildStatusType.ready
                && i.isOpen == true
                && i.properties.category == Build.BuildCategory.drink
                && i.properties.isDailyStore == false
                && i.properties.isPeopleBuild == true).Count;

            if (eventTimes > 0) {
                StartCoroutine("spawnerEvent", Build.BuildCategory.drink);
                _audioManager.playFx(AudioManager.FxType.warning3);
                _userInterface.addChatWarning(MainGame.locale.gameplay.general.chats[2], 2);
            }

        }

        //Promoção de roupas as 20:00 no sábado e no domingo
        else if (TimerManager.hour == 20 && (TimerManager.weekday == 7 || TimerManager.weekday == 1)) {
            eventTimes = builds.FindAll(i => i.buildType == Build.BuildTypeStyle.store
                && i.buildStatus == Build.BuildStatusType.ready
                && i.isOpen == true
                && i.properties.category == Build.BuildCategory.clothing
                && i.properties.isDailyStore == false
                && i.properties.isPeopleBuild == true).Count;

            if (eventTimes > 2) {
                StartCoroutine("spawnerEvent", Build.BuildCategory.clothing);
                _audioManager.playFx(AudioManager.FxType.warning3);
                _userInterface.addChatWarning(MainGame.locale.gameplay.general.chats[12], 2);
            }
        }

        //Promoção de entretenimento as 14:00 na quinta e no domingo
        else if (TimerManager.hour == 14 && (TimerManager.weekday == 5 || TimerManager.weekday == 1)) {
            eventTimes = builds.FindAll(i => i.buildType == Build.BuildTypeStyle.store
                && i.buildStatus == Build.BuildStatusType.ready
                && i.isOpen == true
                && i.properties.category == Build.BuildCategory.entertainment
                && i.properties.isDailyStore == true
                && i.properties.isPeopleBuild == true).Count;

            if (eventTimes > 2) {
                StartCoroutine("spawnerEvent", Build.BuildCategory.entertainment);
                _audioManager.playFx(AudioManager.FxType.warning3);
                _userInterface.addChatWarning(MainGame.locale.gameplay.general.chats[25], 2);
            }
        }

    }

    /// <summary>
    /// Returns true for the whole matching date. It spawns only at the entry's hour, and several
    /// entries on one date each fire.
    /// </summary>
    public bool checkForHoliday() {
        bool h = false;
        for (int i = 0; i < holiday.Length; i++) {
            if (holiday[i].month == TimerManager.month && holiday[i].day == TimerManager.day) {
                h = true;
                if (TimerManager.hour == holiday[i].hour) {
                    // spawnerEvent reads eventTimes, which here still holds whatever the last
                    // promotion stored.
                    StartCoroutine("spawnerEvent", holiday[i].interesting);
                    _audioManager.playFx(AudioManager.FxType.warning3);
                    _userInterface.addChatWarning(MainGame.locale.gameplay.general.chats[24] + MainGame.locale.gameplay.general.holidays[holiday[i].id], 2);
                }
            }
        }
        return h;
    }

    public void dayEventListener(CylerexEvent ev) {
        // Interest is 1% of the debt, rounded. For example, -2340 adds 23 to this week's charge.
        if (MainGame.globalMoney < 0) {
            weekJuros += Mathf.RoundToInt(Mathf.Abs(MainGame.globalMoney) * 0.01f);
        }

        // On non-reset days, one agent is sent per day while the week is an agent week and there
        // are five or more buildings.
        if (TimerManager.weekday != 2) {
            if (builds.Count >= 5 && haveAgentsInThisWeek) {
                IAAgentInScene();
            }

        } else {
            if (builds.Count >= 5) {
                // On weekday 2, five or more finished agent visits let ConstructManager try to
                // build a house. Then a coin flip decides whether agents come this week.
                if (agentsInWeek >= 5) {
                    if (_constructManager.IAConstructHouse()) {
                        _userInterface.addAlert(MainGame.locale.gameplay.general.alerts[17]);
                    } 
                }
                agentsInWeek = 0;
                haveAgentsInThisWeek = (Random.Range(0, 2) == 0) ? true : false;
            } else {
                agentsInWeek = 0;
                haveAgentsInThisWeek = false;
            }
        }
    }

    private void sunSet() {
        
        // Night covers hours from sunshineHour up to before morningHour - 1. For example, with 19
        // and 6, day is 5:00 to 18:59.
        if (TimerManager.hour >= MainGame.sunshineHour  || TimerManager.hour < MainGame.morningHour - 1) {
            RenderSettings.skybox = skyNight;
            sunIntencity = 0.25f;

            // The boundary events fire only at the exact switch hour, because sunSet runs once per
            // hour.
            if (TimerManager.hour == MainGame.sunshineHour) CylerexActivity.dispatchListener(new CylerexEvent("timeToSunshine"));
        } else if (TimerManager.hour >= MainGame.morningHour - 1 && TimerManager.hour < MainGame.sunshineHour) {
            RenderSettings.skybox = skyDay;
            sunIntencity = 1.2f;

            if (TimerManager.hour == MainGame.morningHour-1) CylerexActivity.dispatchListener(new CylerexEvent("timeToMorning"));
        }
    }

    private IEnumerator spawnerEvent(Build.BuildCategory interesting) {
        // Gives 5 to 8 + eventTimes shoppers, so with 2 stores it is 5 to 10.
        int shoppers = Random.Range(5, 9+eventTimes);
        for (int i = 0; i < shoppers; i++) {
            // When at capacity, a shopper is skipped without waiting, so the remaining iterations
            // finish in the same frame.
            if (clientsInScreen < limitClients + totalClientePerBuildCapacity) {
                spawnClient((int)interesting);

                yield return new WaitForSeconds(0.1f);
            }
        }

        yield return null;
    }

    public Build.BuildCategory getInteresting() {
        // The divisor is the sum of the weights, 6 plus the number of stores and services, and
        // percentages are truncated. With none, each weight-1 category gets 16; one store makes its
        // category 2 of 7 (28) and the rest 14.
        int sum = 6 + builds.FindAll(i => (i.buildType == Build.BuildTypeStyle.store || i.buildType == Build.BuildTypeStyle.service)).Count;

        ProportionValue prop = new ProportionValue();
        
        // A category with weight 0, such as index 0 before any store of it exists, gets 0 percent.
        for (int i=0; i< typesWeights.Length; i++) {
            prop.Add((int)(((float)typesWeights[i] / sum)*100 ), i);
        }

        return (Build.BuildCategory)prop.ChooseByWeight();
    }

    public void IAAgentInScene() {
        try {
            // The agent starts at a random client path start. A UnityException is logged instead
            // of stopping the day listener.
            Vector2 way = peopleWays[Random.Range(0, peopleWays.Length)];
            Vector3 startPosition = _pathControl.getNodeGrid((int)way.x, (int)way.y).thisTransform.position;
            
            Instantiate (agentContractor, startPosition, Quaternion.identity);
        } catch (UnityException e) {
            Debug.Log("Something is wrong with agent "+e.Message);
        }
    }

    public void IAAgentDone() {
        // Counts finished agent visits toward the weekday 2 house check.
        agentsInWeek++;
    }
}
