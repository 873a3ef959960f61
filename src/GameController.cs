/*
 * Runs one battle: Awake and Start read the saved mode and menu picks, then a self-restarting
 * NormalSpawn coroutine ticks RandomSpawnEnemy, which walks the wave tables group by group into
 * five lanes and ends with a SpawnAll rush. Update turns presses and releases into picking,
 * placing and removing units, firing skills and taking coins, all paid from energy that the Energy
 * coroutine refills. The win and lose flags start SetWin or SetLose, which write rewards to
 * PlayerPrefs, and each scene change here holds activation until Update fills the loading bar.
 * With playerSTT 0 the same paths run a scripted tutorial stepped by tutlv.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using GoogleMobileAds.Api;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Reset to 0 in Start and nowhere else in this class; SetWin passes its value as the progress
    /// amount for the four kill achievements.
    /// </summary>
    public int numberkill;
    /// <summary>
    /// Not reset in this class; SetWin reports it as progress for the three skill achievements.
    /// </summary>
    public int numberuserskill;
    /// <summary>
    /// Unit buttons in menu order: Start fills entry i from armySelect[i], so the list needs at
    /// least as many entries as the menu selection has.
    /// </summary>
    public List<ChooseSlotButton> allbtn;
    /// <summary>
    /// Skill buttons, filled the same way from skillSelect; each one's icon is loaded from
    /// Resources/Skill/&lt;name&gt;.
    /// </summary>
    public List<ChooseSlotButton> allskill;
    /// <summary>
    /// begin lasts until changeState runs 0.2 s after Start, and NormalSpawn spawns only in play.
    /// gameover is set by a normal-play win, a loss, a restart and a return to the menu.
    /// </summary>
    public enum GameState { begin, play, gameover }
    public GameState gs;
    /// <summary>
    /// Static handle to this scene's controller, assigned in Awake so it is already set when the
    /// Start methods in the scene run.
    /// </summary>
    public static GameController gameController;
    public Transform rightPoint;
    public Transform leftPoint;
    public Transform spawnEnemyTransform;
    public GameObject chiefTower;
    /// <summary>
    /// Marker shown while a unit is held; a release acts on a slot only while this or selectDestroy
    /// is active.
    /// </summary>
    public GameObject pickObject;
    /// <summary>
    /// Marker for shovel mode (button serialSlot 10), in which a release on an occupied slot
    /// removes its unit.
    /// </summary>
    public GameObject selectDestroy;
    public GameObject shovel;
    /// <summary>
    /// Shown while a unit or the shovel is held, and hidden again by every cancel, placement or
    /// removal.
    /// </summary>
    public GameObject net;
    [HideInInspector]
    public int serialChooseCheck;
    [HideInInspector]
    public int shovelChooseCheck;
    /// <summary>
    /// Zero-based wave index for the banner; WaveShow prints wavestt + 1, so the first banner reads
    /// 1.
    /// </summary>
    private int wavestt;
    /// <summary>
    /// Guards the end banner: WaveShow sets it when it draws that banner, and mode 2 clears it on
    /// every ordinary spawn tick.
    /// </summary>
    private bool endBannerShown;
    public Text waveText;
    public GameObject wavePanel;
    public GameObject sklWave;
    /// <summary>
    /// Banner component, assigned only in normal play; WaveShow sets its fl to 1 for a numbered
    /// wave and to 2 for the end banner.
    /// </summary>
    private WaveShow ws;
    public GameObject panelPause;
    public Button soundbt;
    public Button musicbt;
    public Sprite yes;
    public Sprite no;
    private int soundcheck;
    private int musiccheck;
    [HideInInspector]
    public bool win;
    public GameObject panelWin;
    public Text textWin;
    public Text textScore;
    public GameObject coincoin1;
    public GameObject coindiamond1;
    public GameObject coincoin2;
    public GameObject coindiamond2;
    public GameObject coin3;
    [HideInInspector]
    public bool lose;
    public GameObject panelLose;
    public Text textLose;
    public GameObject panelLuckyBox;
    public GameObject luckyBox;
    [HideInInspector]
    public int luckyCheck;
    [HideInInspector]
    public int luckyCoin;
    public GameObject buttonX2video;
    private int x2Table; //1: first clear  2: replay
    public GameObject buttonUpgrade;
    public Text coinUpgrade;
    public GameObject panelUpgrade;
    public GameObject cantUpgrade;
    /// <summary>
    /// Mask for press raycasts, whose hits are told apart by the tags Button and Coin; releases use
    /// layerMaskUp and look for the tag Slot.
    /// </summary>
    public LayerMask layerMaskDown;
    public LayerMask layerMaskUp;
    public GameObject test;
    /// <summary>
    /// Real-time window, set to 3 s by the first sound-button tap and counted down in Update with
    /// unscaled time.
    /// </summary>
    private float timeTest;
    /// <summary>
    /// Sound-button taps inside the window; the eighth one reveals buttonUpSpeed, and the count
    /// returns to 0 when the window ends.
    /// </summary>
    private int sttTest;
    /// <summary>
    /// True while the tap window is open.
    /// </summary>
    private bool checkTest;
    public GameObject buttonUpSpeed;
    private Vector2 posVector2;
    private Vector3 posVector3;
    /// <summary>
    /// What the player is holding: a unit prefab taken from a button, the shovel, or null. A
    /// release on a slot acts only when this is not null.
    /// </summary>
    private GameObject chosenObject;
    /// <summary>
    /// Button hit by the last accepted press. Presses compare against it to cancel or switch, and
    /// releases read its ChooseSlotButton to know what to place or remove.
    /// </summary>
    private GameObject checkObject;
    private GameObject placedUnit;
    private GameObject ef;

    /// <summary>
    /// Result of the last raycast; with Vector2.zero as the direction, Physics2D.Raycast reports a
    /// collider that contains the point itself.
    /// </summary>
    private RaycastHit2D hit;
    /// <summary>
    /// Set by SetWin and SetLose; it halts input and the win and lose checks in Update, and it ends
    /// the Energy loop at that loop's next tick.
    /// </summary>
    private bool stop;
    /// <summary>
    /// First NormalSpawn iterator; each later pass is a fresh iterator that NormalSpawn starts
    /// itself.
    /// </summary>
    public IEnumerator currentCoroutine;
    [HideInInspector]
    public List<GameObject> slots;
    [HideInInspector]
    public List<GameObject> enemySlots;
    [HideInInspector]
    public float energyPoint;
    [HideInInspector]
    public float maxEnergyPoint;
    public Text energyPointText;
    public Image energyFill;
    [HideInInspector]
    public int coin;
    /// <summary>
    /// First-clear bonus, 100 or 200 with Gold of Midas; x2Gift pays it a second time.
    /// </summary>
    private int bonusCoin;
    public Text coinText;
    [HideInInspector]
    public int towerLevel;
    [HideInInspector]
    public float heal;
    public Text leveltext;

    /// <summary>
    /// Price of the last unit or skill used, kept only to subtract it from energyPoint.
    /// </summary>
    private int usedEnergyPoint;

    /// <summary>
    /// Index of the current wave in the selected wave list; reset to 0 when the final rush begins.
    /// </summary>
    [HideInInspector]
    public int currentwave;
    /// <summary>
    /// Index of the current group within the wave. A group is one position in the parallel lists
    /// nameUnit (enemy id) and numberUnit (count).
    /// </summary>
    [HideInInspector]
    public int currentunit;
    /// <summary>
    /// Star tier being played, copied from the menu in mission mode and left at 0 in mode 2; it
    /// sets the lucky box odds in SetWin and the material table in Gift.
    /// </summary>
    [HideInInspector]
    public int currentstar;
    /// <summary>
    /// In mission mode this is the sum of totalkill over all waves, and RandomSpawnEnemy waits
    /// after the last wave for it to reach 0 before the final rush. The tutorial sets it to 4, the
    /// number of rabbits SpawnTutorial sends.
    /// </summary>
    [HideInInspector]
    public int totalkill;
    /// <summary>
    /// Enemies added by the final rush: the number of distinct enemy types times 7 in mission mode,
    /// or times 5 in mode 2, which is what SpawnAll sends of each type.
    /// </summary>
    [HideInInspector]
    public int allkillcount;
    /// <summary>
    /// Last enemy taken from a pool by the spawn code.
    /// </summary>
    GameObject e;

    /// <summary>
    /// Pending scene load; every method that starts one sets allowSceneActivation to false, and
    /// Update turns it on once the loading bar is full.
    /// </summary>
    public AsyncOperation async;
    /// <summary>
    /// Loading bar progress from 0 to 100, growing by 20 per scaled second, so the bar takes about
    /// 5 s at time scale 1 however quickly the scene loads.
    /// </summary>
    float timeload;
    public Text textLoad;
    public Image loadingFill;
    public GameObject LoadingPanel;
    [HideInInspector]
    public int enemyScore;
    [HideInInspector]
    public int maxEnemyScore;
    public Text enemyScoreText;
    TurtleController turtleController;
    ChiefController chiefController;
    ChooseSlotButton chooseSlotButton;
    SlotUseCheck slotUseCheck;
    RabbitController rabbitController;
    int rbHealth;
    int rbDamage;
    [HideInInspector]
    public int coinPlay;
    /// <summary>
    /// Enemies left to spawn in the current group; each spawn lowers it by 1, and at 0 the next
    /// tick moves on to the next group or wave.
    /// </summary>
    private int numberUnit;

    [HideInInspector]
    public int playerSTT; //1:normal 0:test
    [HideInInspector]
    public int sortPlay;//mode playnormal

    /// <summary>
    /// Set by ButtonPause and cleared by ButtonResume; Update ignores presses and releases while it
    /// is true.
    /// </summary>
    private bool paused;
    /// <summary>
    /// Battle music; SetMusic mutes it from the MUSIC pref, and both a win and a loss stop it.
    /// </summary>
    public AudioSource auS;

    /// <summary>
    /// Item icons; Start names entry i after itemSelect[i], loads its sprite and shows it, so the
    /// list must be at least as long as that selection.
    /// </summary>
    public List<GameObject> itemUsed;
    [HideInInspector]
    public bool fasterGift;
    [HideInInspector]
    public bool extremePower;
    /// <summary>
    /// Set by the EnergyBuff item; Energy then uses its faster refill table.
    /// </summary>
    [HideInInspector]
    public bool moreCoin;
    /// <summary>
    /// Set by the GoldOfMidas item; SetWin pays the collected gold again and doubles the bonus and
    /// the lucky coins.
    /// </summary>
    [HideInInspector]
    public bool goldOfMidas;
    int giftCoin;
    [HideInInspector]
    public bool letThemDown;
    /// <summary>
    /// Set by the DieForFreedom item; removing a unit with the shovel then refunds 80% of its price
    /// instead of 40%.
    /// </summary>
    [HideInInspector]
    public bool dieForFreedom;
    /// <summary>
    /// Shared rewarded-video instance taken in Start; handlers are added to it here and removed in
    /// HandleVideoClosed and OnDestroy.
    /// </summary>
    GoogleMobileAds.Api.RewardBasedVideoAd rewardBasedVideo;
    bool isReward;
    /// <summary>
    /// True once any rewarded video has loaded in this scene; nothing in this class sets it back to
    /// false.
    /// </summary>
    bool videoLoaded;
    /// <summary>
    /// Distinct enemy ids in the order they first appear across the waves; SpawnAll sends from the
    /// front and removes each id after its batch.
    /// </summary>
    public List<int> allE = new List<int>();

    /// <summary>
    /// Zero-based mission index used only by mode 2, whereas mission mode indexes missions with
    /// MenuController.currentMission - 1.
    /// </summary>
    public int currentMission;

    //tut
    public GameObject startImg, tutsImg, chiefAvt, hand;
    private Transform target;
    /// <summary>
    /// Tutorial step counter. DelayStartTut advances steps 0 and 1, Update taps advance 4, 5, 12,
    /// 13 and 16, SpawnTutorial advances 10 and 14, SetWin advances 17, and ButtonTutorial advances
    /// the steps it lists.
    /// </summary>
    private int tutlv;
    private bool testCheck;
    /// <summary>
    /// Next character that DisplayText will append; it is kept as a field between calls.
    /// </summary>
    private int charIndex;
    public Text textTutorial;
    /// <summary>
    /// Tutorial overlays that each step switches on or off around the object the hand points at.
    /// </summary>
    public GameObject buttonTutOk, fullArmySheldon, fullSlot, fullEnergy, fakeSheldonArcher, fakeSheldonShield, fakeSlotArcher, fakeSlotShield, fakeUpgrade, fakeSkill;
    /// <summary>
    /// Overlays for the two slots the tutorial asks the player to fill, shown with the hand and
    /// hidden after the placement.
    /// </summary>
    public GameObject slot23, slot24;

    /// <summary>
    /// Seconds between spawn ticks, added to NormalSpawn's fixed 0.5 s. It starts at 7, mission
    /// mode cuts 2 per new wave while it is above 3 (7, 5, 3), and the final rush sets 1.
    /// </summary>
    public float time;
    /// <summary>
    /// True during the final rush, when RandomSpawnEnemy only calls SpawnAll.
    /// </summary>
    public bool spawnall;

    /// <summary>
    /// Enemies of allE[0] sent so far in the final rush; reset to 0 when that id is removed.
    /// </summary>
    int count;
    /// <summary>
    /// Tier of the last material prize, 1 bronze, 2 silver or 3 gold, which is passed to LuckySc.
    /// </summary>
    int material;
    //up speed
    int upSpeed;
    public Sprite x2;
    public Sprite x0;
    public Button btUpSpeed;
    /// <summary>
    /// Awake runs before the Start methods of objects that are active at load, so the singleton and
    /// both mode prefs are ready when Start branches on them.
    /// </summary>
    void Awake()
    {
        gs = GameState.begin;
        gameController = this;
        // Empties both lists so each battle starts with no entries in them.
        slots.Clear();
        enemySlots.Clear();
        // PlayerPrefs.GetInt returns 0 for a missing key, so a fresh install starts in tutorial
        // mode until EndTut stores 1.
        playerSTT = PlayerPrefs.GetInt(DataString.TEST);
        sortPlay = PlayerPrefs.GetInt(DataString.MODE);
    }

    /// <summary>
    /// Switches gs to play 0.2 s after Start, which opens spawning in NormalSpawn, and picks a
    /// random loading tip; Random.Range with ints excludes its upper bound, so every tip index can
    /// come up.
    /// </summary>
    IEnumerator changeState()
    {
        yield return new WaitForSeconds(0.2f);
        gs = GameState.play;
        textLoad.text = DataString.infoLoading[Random.Range(0, DataString.infoLoading.Length)];
    }

    /// <summary>
    /// Branches on playerSTT: 0 sets up the tutorial, and 1 loads the menu's picks and starts the
    /// selected mode. Both paths then subscribe to the rewarded video.
    /// </summary>
    void Start()
    {
        numberkill = 0;
        StartCoroutine(changeState());
        chiefController = chiefTower.GetComponent<ChiefController>();
        serialChooseCheck = 0;
        lose = false;
        win = false;
        stop = false;
        paused = false;
        
        // Tutorial start: energy is full at 200, tower level is 0 (no refill, see Energy), four
        // enemies must be beaten, and DelayStartTut opens step 0.
        if (playerSTT == 0)
        {
            auS.Play();
            energyPoint = 200;
            maxEnergyPoint = 200;
            energyPointText.text = Mathf.RoundToInt(energyPoint) + " / " + maxEnergyPoint;
            energyFill.fillAmount = energyPoint / maxEnergyPoint;
            totalkill = 4;
            towerLevel = 0;
            coinUpgrade.text = 0.ToString();
            leveltext.text = towerLevel.ToString();
            StartCoroutine(Energy());
            enemyScore = maxEnemyScore = totalkill;
            enemyScoreText.text = enemyScore + " / " + maxEnemyScore;
            tutlv = 0;
            StartCoroutine(DelayStartTut());
        }

        // Created in both modes but started only from the normal-play branches.
        currentCoroutine = NormalSpawn();

        if (playerSTT == 1)
        {
            ws = sklWave.GetComponent<WaveShow>();
            // Normal play starts with 100 of 300 energy at tower level 1.
            energyPoint = 100;
            maxEnergyPoint = 300;
            energyPointText.text = Mathf.RoundToInt(energyPoint) + " / " + maxEnergyPoint;
            energyFill.fillAmount = energyPoint / maxEnergyPoint;
            StartCoroutine(Energy());
            coin = PlayerPrefs.GetInt(DataString.COIN);
            coinText.text = coin.ToString();
            towerLevel = 1;
            if (towerLevel < 3)
            {
                // Upgrading from level 1 costs 100, the price ButtonUpgrade charges.
                coinUpgrade.text = 100.ToString();
                buttonUpgrade.SetActive(true);
            }
            leveltext.text = towerLevel.ToString();
            StartCoroutine(LoadSound());
            for (int i = 0; i < MenuController.mc.itemSelect.Count; i++)
            {
                itemUsed[i].name = MenuController.mc.itemSelect[i];
                // Each known item name turns on one flag; a name not listed here only gets its
                // icon.
                switch (itemUsed[i].name)
                {
                    case "MorePower":
                        fasterGift = true;
                        break;
                    case "ExtremePower":
                        extremePower = true;
                        break;
                    case "EnergyBuff":
                        moreCoin = true;
                        break;
                    case "GoldOfMidas":
                        goldOfMidas = true;
                        break;
                    case "LetThemDown":
                        letThemDown = true;
                        break;
                    case "DieForFreedom":
                        dieForFreedom = true;
                        break;
                }
                // Setting the item's unlock pref to 0 uses the item up, and after the loop the
                // saved item selection is cleared.
                PlayerPrefs.SetInt(itemUsed[i].name + DataString.UNLOCK, 0);
                itemUsed[i].GetComponent<Image>().sprite = Resources.Load<Sprite>("Item/" + itemUsed[i].name);
                itemUsed[i].SetActive(true);
            }
            PlayerPrefs.SetString(DataString.ITEM, null);

            for (int i = 0; i < MenuController.mc.armySelect.Count; i++)
            {
                // Each unit button gets the prefab Resources/Prefabs/<name> and takes that name.
                allbtn[i].turtleObject = Resources.Load<GameObject>("Prefabs/" + MenuController.mc.armySelect[i]);
                allbtn[i].name = MenuController.mc.armySelect[i];
                allbtn[i].gameObject.SetActive(true);
            }
            for (int i = 0; i < MenuController.mc.skillSelect.Count; i++)
            {
                allskill[i].avt.GetComponent<Image>().sprite = Resources.Load<Sprite>("Skill/" + MenuController.mc.skillSelect[i]);
                allskill[i].name = MenuController.mc.skillSelect[i];
                allskill[i].gameObject.SetActive(true);
            }

            // Counters are zeroed here because the mode branches below add into totalkill and
            // allE.
            currentwave = 0;
            currentunit = 0;
            totalkill = 0;
            time = 7;
            switch (sortPlay)
            {
                // Mission mode sums the kill target of every wave at the chosen star and gathers
                // the distinct enemy ids. For waves with totalkill 10 and 15 and ids {1, 2} and
                // {2, 4}, totalkill is 25, allE is [1, 2, 4], allkillcount is 21 and the counter
                // starts at 46.
                case 1:
                    currentstar = MenuController.currentStar;
                    for (int i = 0; i < WaveController.missions[MenuController.currentMission - 1].star[MenuController.currentStar].wave.Count; i++)
                    {
                        totalkill = totalkill + WaveController.missions[MenuController.currentMission - 1].star[MenuController.currentStar].wave[i].totalkill;
                        for (int j = 0; j < WaveController.missions[MenuController.currentMission - 1].star[MenuController.currentStar].wave[i].nameUnit.Count; j++)
                        {
                            if (!allE.Contains(WaveController.missions[MenuController.currentMission - 1].star[MenuController.currentStar].wave[i].nameUnit[j]))
                            {
                                allE.Add(WaveController.missions[MenuController.currentMission - 1].star[MenuController.currentStar].wave[i].nameUnit[j]);
                            }
                        }
                    }
                    allkillcount = allE.Count * 7;

                    StartCoroutine(currentCoroutine);
                    // The first banner comes after 3 s and reads 1, since wavestt is still 0.
                    StartCoroutine(WaveShow(true, 3, wavestt, false));
                    enemyScore = maxEnemyScore = totalkill + allkillcount;
                    enemyScoreText.text = enemyScore + " / " + maxEnemyScore;
                    // Loads the size of the first group so that the first tick can spawn.
                    numberUnit = WaveController.missions[MenuController.currentMission - 1].star[MenuController.currentStar].wave[currentwave].numberUnit[currentunit];
                    break;
                // Mode 2 counts toward three achievements on every start, then checkagain builds
                // the wave state from mission 0 at star index 2.
                case 2:
                    MenuController.mc.DoAchievment("I am the best I", 1);
                    MenuController.mc.DoAchievment("I am the best II", 1);
                    MenuController.mc.DoAchievment("I am the best III", 1);
                    currentMission = 0;
                    checkagain();
                    break;
            }
        }

        // Subscribes before making the request, so the result of the first load reaches
        // HandleVideoLoaded.
        rewardBasedVideo = RewardBasedVideoAd.Instance;
        this.rewardBasedVideo.OnAdLoaded += this.HandleVideoLoaded;
        RequestRewardedVideo();

    }

    /// <summary>
    /// Scripted enemy waves of the tutorial, keyed by tutlv. All its waits are realtime, so they
    /// keep their length whatever timeScale the tutorial has set, and each case ends by freezing
    /// time, showing the next prompt and advancing tutlv (10 to 11, 14 to 15).
    /// </summary>
    IEnumerator SpawnTutorial()
    {
        switch (tutlv)
        {
            case 10:
                // One rabbit in the middle lane; 11 s later the game freezes and asks for a
                // shield.
                GameObject etut = ObjectPoolerManager.Instance.rabbitSoldierPooler.GetPooledObject();
                etut.transform.position = spawnEnemyTransform.transform.position;
                etut.GetComponent<RabbitController>().line = 3;
                etut.SetActive(true);
                yield return new WaitForSecondsRealtime(11);
                Time.timeScale = 0;
                SetText("Look, Rabbit Army is coming.Let put out the Shield Sheldon to protect your Archer.", true, true, true);
                tutlv++;
                break;
            case 14:
                yield return new WaitForSecondsRealtime(10);
                // Three rabbits 0.2 s apart in lanes 2, 4 and 3, at the same offsets the main
                // spawner uses.
                etut = ObjectPoolerManager.Instance.rabbitSoldierPooler.GetPooledObject();
                etut.transform.position = new Vector2(spawnEnemyTransform.position.x + 0.125f, spawnEnemyTransform.position.y + 0.95f);
                etut.GetComponent<RabbitController>().line = 2;
                etut.SetActive(true);
                yield return new WaitForSecondsRealtime(0.2f);
                etut = ObjectPoolerManager.Instance.rabbitSoldierPooler.GetPooledObject();
                etut.transform.position = new Vector2(spawnEnemyTransform.position.x - 0.125f, spawnEnemyTransform.position.y - 1.05f);
                etut.GetComponent<RabbitController>().line = 4;
                etut.SetActive(true);
                yield return new WaitForSecondsRealtime(0.2f);
                etut = ObjectPoolerManager.Instance.rabbitSoldierPooler.GetPooledObject();
                etut.transform.position = spawnEnemyTransform.transform.position;
                etut.GetComponent<RabbitController>().line = 3;
                etut.SetActive(true);
                yield return new WaitForSecondsRealtime(17);
                Time.timeScale = 0;
                SetText("When your lanes have so many many rabbits, it time to use skills.Let’s me show you.", true, true, true);
                tutlv++;
                break;
        }
    }

    /// <summary>
    /// Moves the pointing hand onto the scene object with that exact name; GameObject.Find returns
    /// null when no active object has the name, so the target must exist and be active when this is
    /// called.
    /// </summary>
    public void SetHand(string name)
    {
        target = GameObject.Find(name).transform;
        hand.transform.position = target.position;
        hand.SetActive(true);
    }

    /// <summary>
    /// Three layouts: the panel with the chief portrait and typed text, the panel alone with OK
    /// hidden and nothing typed, or no panel. btnOK matters only when the chief talks, where it
    /// decides whether OK appears once typing ends.
    /// </summary>
    public void SetText(string textTut, bool displayTutImg, bool chiefTalk, bool btnOK)
    {
        if (displayTutImg)
        {
            if (chiefTalk)
            {
                tutsImg.SetActive(true);
                chiefAvt.SetActive(true);
                buttonTutOk.SetActive(false);
                // OK is hidden first and is shown by DisplayText only after the last character.
                StartCoroutine(DisplayText(chiefTalk, textTut, btnOK));
            }
            else
            {
                tutsImg.SetActive(true);
                chiefAvt.SetActive(false);
                buttonTutOk.SetActive(false);
            }
        }
        else
        {
            tutsImg.SetActive(false);
        }
    }

    /// <summary>
    /// Typewriter effect in realtime waits, so it runs while the tutorial has timeScale at 0. The
    /// text must be non-empty because its last character is indexed. charIndex is a field, reset to 0 only
    /// when the OK button is shown.
    /// </summary>
    IEnumerator DisplayText(bool talk, string textTut, bool btnOk)
    {
        textTutorial.text = string.Empty;

        while (talk)
        {
            // Appends one character every 0.01 s up to the next-to-last one, and the else branch
            // adds the last. For "Hi!" the loop adds H and i, then the else branch adds the
            // exclamation mark.
            if (charIndex < textTut.Length - 1)
            {
                yield return new WaitForSecondsRealtime(0.01f);
                textTutorial.text += textTut[charIndex];
                charIndex++;
            }
            else
            {
                talk = false;
                textTutorial.text += textTut[charIndex];
                // Holds the finished text for half a second before OK appears.
                yield return new WaitForSecondsRealtime(0.5f);
                if (btnOk)
                {
                    charIndex = 0;
                    buttonTutOk.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Runs one of the first two tutorial steps per call: step 0 waits a frame and shows the start
    /// image, and step 1 waits 1 s and shows the introduction. Start calls it at step 0 and
    /// ButtonTutorial calls it at step 1.
    /// </summary>
    IEnumerator DelayStartTut()
    {
        switch (tutlv)
        {
            case 0:
                yield return new WaitForEndOfFrame();
                startImg.SetActive(true);
                tutlv++;
                break;
            case 1:
                yield return new WaitForSeconds(1);
                SetText("We are standing in Battle Arena where we will against the Rabbit Army. Your mission is protect the Sheldon Tower from Rabbit Army.If Rabbit Army can take down the Tower, they can enter the village.", true, true, true);
                tutlv++;
                break;
        }
    }

    /// <summary>
    /// OK-button handler; each case shows the next prompt or highlight and advances tutlv. Steps
    /// not listed here (4, 5, 12, 13, 16, 17) wait for taps in Update or for the win in SetWin, so
    /// on those steps this only plays the click sound.
    /// </summary>
    public void ButtonTutorial()
    {
        SoundController.instance.PlaySound(soundGame.buttonClick);
        switch (tutlv)
        {
            case 1:
                startImg.SetActive(false);
                StartCoroutine(DelayStartTut());
                break;
            case 2:
                SetText("Firstly, I will guide you to prepare the sheldon army. Your current army will appear in right conner. Let’s start with Archer Sheldon.", true, true, true);
                fullArmySheldon.SetActive(true);
                tutlv++;
                break;
            case 3:
                fullArmySheldon.SetActive(false);
                // Empty text with the panel on and no chief hides the OK button, so the player can
                // move on only by tapping the marked button.
                SetText(string.Empty, true, false, false);
                SetHand("SheldonArcher");
                fakeSheldonArcher.SetActive(true);
                tutlv++;
                break;
            case 6:
                SetText("In Battle Arena, Rabbit Army can enter the tower in 5 lanes, that mean you need prepare Sheldon Army in all lane.", true, true, true);
                fullSlot.SetActive(true);
                tutlv++;
                break;
            case 7:
                fullSlot.SetActive(false);
                SetText("You need collect enough Sheldon Energy to put Sheldon Army in Battle Arena.Your current energy will show up in left corner. It will auto increase until energy full.You can upgrade it to increase the size of energy.Let’s try.", true, true, true);
                fullEnergy.SetActive(true);
                tutlv++;
                break;
            case 8:
                fullEnergy.SetActive(false);
                SetText(string.Empty, true, false, false);
                SetHand("Upgrade");
                fakeUpgrade.SetActive(true);
                tutlv++;
                break;
            case 9:
                fakeUpgrade.SetActive(false);
                hand.SetActive(false);
                SetText("Easy, right? Each of sheldon have different energy to put out.Increase the size of energy can let you put out more sheldon army and one thing, UPGRADE BUTTON just show up when you get enough energy to upgrade it.", true, true, true);
                tutlv++;
                // Freezes time while the prompt is read; case 10 restores it.
                Time.timeScale = 0;
                break;
            // tutlv stays at 10 here, so SpawnTutorial runs its case 10 and then advances to 11
            // itself.
            case 10:
                Time.timeScale = 1;
                SetText(string.Empty, false, false, false);
                StartCoroutine(SpawnTutorial());
                break;
            case 11:
                SetText(string.Empty, true, false, false);
                SetHand("SheldonShield");
                fakeSheldonShield.SetActive(true);
                tutlv++;
                break;
            // Same pattern as case 10, for the second enemy wave.
            case 14:
                Time.timeScale = 1;
                SetText(string.Empty, false, false, false);
                StartCoroutine(SpawnTutorial());
                break;
            case 15:
                SetText(string.Empty, true, false, false);
                // Points at the skill button named FIREBALLS; step 16 in Update fires whichever
                // ready skill is tapped.
                SetHand("FIREBALLS");
                fakeSkill.SetActive(true);
                tutlv++;
                break;
            // Reached after the tutorial win, since SetWin moves tutlv from 17 to 18.
            case 18:
                SetText("I think you learn it very well.We will leave the Battle Arena and I will show you something new.", true, true, true);
                tutlv++;
                break;
            case 19:
                SetText(string.Empty, false, false, false);
                StartCoroutine(EndTut());
                break;
        }
    }
    /// <summary>
    /// Marks the tutorial as done so that the next Awake enters normal play, then starts loading
    /// scene 0 with the world map requested; Update activates it when the bar fills.
    /// </summary>
    IEnumerator EndTut()
    {
        yield return new WaitForSeconds(1);
        Time.timeScale = 1;

        PlayerPrefs.SetInt(DataString.TEST, 1);
        MenuController.openWorldMap = true;
        LoadingPanel.gameObject.SetActive(true);
        async = SceneManager.LoadSceneAsync(0);
        async.allowSceneActivation = false;
    }

    /// <summary>
    /// Mode 2 counterpart of the mission-mode setup in Start, reading
    /// missions[currentMission].star[2]. It adds to totalkill and allE without resetting them, so
    /// it relies on Start having zeroed them. The final rush sends five of each type, hence
    /// allE.Count * 5, and the first banner comes after 1 s.
    /// </summary>
    public void checkagain()
    {
        for (int i = 0; i < WaveController.missions[currentMission].star[2].wave.Count; i++)
        {
            totalkill = totalkill + WaveController.missions[currentMission].star[2].wave[i].totalkill;
            for (int j = 0; j < WaveController.missions[currentMission].star[2].wave[i].nameUnit.Count; j++)
            {
                if (!allE.Contains(WaveController.missions[currentMission].star[2].wave[i].nameUnit[j]))
                {
                    allE.Add(WaveController.missions[currentMission].star[2].wave[i].nameUnit[j]);
                }
            }
        }
        allkillcount = allE.Count * 5;

        StartCoroutine(currentCoroutine);
        StartCoroutine(WaveShow(true, 1, wavestt, false));
        enemyScore = maxEnemyScore = totalkill + allkillcount;
        enemyScoreText.text = enemyScore + " / " + maxEnemyScore;
        numberUnit = WaveController.missions[currentMission].star[2].wave[currentwave].numberUnit[currentunit];
    }




    /// <summary>
    /// Spawn clock: each pass waits 0.5 s, ticks RandomSpawnEnemy if gs is play, waits time
    /// seconds, then starts a new pass and ends. With time 7 a tick comes every 7.5 s, and in the
    /// final rush every 1.5 s. The waits use scaled time, so a pause stops spawning and triple
    /// speed triples its rate.
    /// </summary>
    public IEnumerator NormalSpawn()
    {
        yield return new WaitForSeconds(0.5f);
        if (gs == GameState.play)
        {

            RandomSpawnEnemy();
        }
        yield return new WaitForSeconds(time);
        StartCoroutine(NormalSpawn());
    }

    /// <summary>
    /// Shows the wave banner for 2 s after an optional delay. Normal waves show a 1-based number
    /// (sttwave + 1). The end banner leaves the number blank and sets endBannerShown so it is not shown again.
    /// </summary>
    IEnumerator WaveShow(bool delayed, float delay, int sttwave, bool end)
    {
        if (delayed)
        {
            yield return new WaitForSeconds(delay);
        }
        wavePanel.SetActive(true);
        if (!end)
        {
            ws.fl = 1;
            waveText.text = (sttwave + 1).ToString();
        }
        if (end)
        {
            ws.fl = 2;
            waveText.text = string.Empty;
            endBannerShown = true;
        }

        yield return new WaitForSeconds(2);
        wavePanel.SetActive(false);
    }

    /// <summary>
    /// Leaves for scene 0 with openWorldMap and nextmission set; timeScale goes back to 1 because
    /// the loading bar in Update fills with scaled time.
    /// </summary>
    public void btnNext()
    {
        SoundController.instance.PlaySound(soundGame.buttonClick);
        Time.timeScale = 1;
        MenuController.openWorldMap = true;
        MenuController.nextmission = true;
        LoadingPanel.gameObject.SetActive(true);
        async = SceneManager.LoadSceneAsync(0);
        async.allowSceneActivation = false;
    }
    /// <summary>
    /// One spawn tick. Outside the final rush a tick either spawns one enemy of the current group
    /// or, when that group is used up, moves to the next group or wave without spawning. After the
    /// last group of the last wave, ticks idle until totalkill reaches 0, and then the final rush
    /// starts. For one wave with groups (id 1 × 2, id 3 × 1) the ticks are: spawn, spawn, move to
    /// group 2, spawn, idle.
    /// </summary>
    void RandomSpawnEnemy()
    {
        switch (sortPlay)
        {
            case 1:
                if (!spawnall)
                {
                    if (numberUnit > 0)
                    {
                        // Enemy id from the wave table; ids 1 to 13 each select one pool.
                        switch (WaveController.missions[MenuController.currentMission - 1].star[MenuController.currentStar].wave[currentwave].nameUnit[currentunit])
                        {
                            case 1:
                                e = ObjectPoolerManager.Instance.rabbitSoldierPooler.GetPooledObject();
                                break;
                            case 2:
                                e = ObjectPoolerManager.Instance.rabbitArmoredPooler.GetPooledObject();
                                break;
                            case 3:
                                e = ObjectPoolerManager.Instance.rabbitFighterPooler.GetPooledObject();
                                break;
                            case 4:
                                e = ObjectPoolerManager.Instance.rabbitGunnerPooler.GetPooledObject();
                                break;
                            case 5:
                                e = ObjectPoolerManager.Instance.rabbitPoisonPooler.GetPooledObject();
                                break;
                            case 6:
                                e = ObjectPoolerManager.Instance.rabbitGiantPooler.GetPooledObject();
                                break;
                            case 7:
                                e = ObjectPoolerManager.Instance.rabbitNinjaPooler.GetPooledObject();
                                break;
                            case 8:
                                e = ObjectPoolerManager.Instance.rabbitBalloonPooler.GetPooledObject();
                                break;
                            case 9:
                                e = ObjectPoolerManager.Instance.rabbitHealingPooler.GetPooledObject();
                                break;
                            case 10:
                                e = ObjectPoolerManager.Instance.rabbitBomberPooler.GetPooledObject();
                                break;
                            case 11:
                                e = ObjectPoolerManager.Instance.rabbitShamanPooler.GetPooledObject();
                                break;
                            case 12:
                                e = ObjectPoolerManager.Instance.rabbitKnightPooler.GetPooledObject();
                                break;
                            case 13:
                                e = ObjectPoolerManager.Instance.rabbitWizardPooler.GetPooledObject();
                                break;
                        }

                        rabbitController = e.GetComponent<RabbitController>();
                        int lanePick = Random.Range(1, 6);
                        if (lanePick == 1)
                        {
                            e.transform.position = spawnEnemyTransform.transform.position;
                            rabbitController.line = 3;
                        }
                        if (lanePick == 2)
                        {
                            e.transform.position = new Vector2(spawnEnemyTransform.position.x + 0.125f, spawnEnemyTransform.position.y + 0.95f);
                            rabbitController.line = 2;
                        }
                        if (lanePick == 3)
                        {
                            e.transform.position = new Vector2(spawnEnemyTransform.position.x + 0.25f, spawnEnemyTransform.position.y + 1.85f);
                            rabbitController.line = 1;
                        }
                        if (lanePick == 4)
                        {
                            e.transform.position = new Vector2(spawnEnemyTransform.position.x - 0.125f, spawnEnemyTransform.position.y - 1.05f);
                            rabbitController.line = 4;
                        }
                        if (lanePick == 5)
                        {
                            e.transform.position = new Vector2(spawnEnemyTransform.position.x - 0.25f, spawnEnemyTransform.position.y - 2.1f);
                            rabbitController.line = 5;
                        }
                        e.SetActive(true);
                        numberUnit--;
                    }
                    else
                    {
                        // Next group in the same wave; its count is loaded now and spawning
                        // resumes on the next tick.
                        if (currentunit < WaveController.missions[MenuController.currentMission - 1].star[MenuController.currentStar].wave[currentwave].numberUnit.Count - 1)
                        {
                            currentunit++;
                            numberUnit = WaveController.missions[MenuController.currentMission - 1].star[MenuController.currentStar].wave[currentwave].numberUnit[currentunit];
                        }
                        else
                        {
                            // Next wave: its banner appears 5 s later, the tick interval drops by
                            // 2 s while it is above 3 s (7 to 5 to 3), and the cursor goes to the
                            // wave's first group.
                            if (currentwave < WaveController.missions[MenuController.currentMission - 1].star[MenuController.currentStar].wave.Count - 1)
                            {
                                wavestt++;
                                StartCoroutine(WaveShow(true, 5, wavestt, false));
                                currentwave++;
                                if (time > 3)
                                {
                                    time = time - 2;
                                }
                                currentunit = 0;
                                numberUnit = WaveController.missions[MenuController.currentMission - 1].star[MenuController.currentStar].wave[currentwave].numberUnit[currentunit];
                            }
                            else
                            {
                                if (currentwave == (WaveController.missions[MenuController.currentMission - 1].star[MenuController.currentStar].wave.Count - 1))
                                {
                                    // Waits until every enemy counted in totalkill is beaten, then
                                    // resets the cursor and speeds ticks up to 1 s for the rush.
                                    if (totalkill <= 0)
                                    {
                                        spawnall = true;
                                        time = 1;
                                        currentwave = 0;
                                        currentunit = 0;
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    SpawnAll();
                    // endBannerShown is set by the end banner, so the final-wave banner is shown once.
                    if (!endBannerShown)
                    {
                        StartCoroutine(WaveShow(false, 0, wavestt, true));
                    }
                }
                break;
            case 2:
                // Mode 2 mirrors mission mode on missions[currentMission].star[2], except that the
                // tick interval is never shortened and endBannerShown is cleared on every ordinary
                // tick.
                if (!spawnall)
                {
                    endBannerShown = false;
                    if (numberUnit > 0)
                    {
                        switch (WaveController.missions[currentMission].star[2].wave[currentwave].nameUnit[currentunit])
                        {
                            case 1:
                                e = ObjectPoolerManager.Instance.rabbitSoldierPooler.GetPooledObject();
                                break;
                            case 2:
                                e = ObjectPoolerManager.Instance.rabbitArmoredPooler.GetPooledObject();
                                break;
                            case 3:
                                e = ObjectPoolerManager.Instance.rabbitFighterPooler.GetPooledObject();
                                break;
                            case 4:
                                e = ObjectPoolerManager.Instance.rabbitGunnerPooler.GetPooledObject();
                                break;
                            case 5:
                                e = ObjectPoolerManager.Instance.rabbitPoisonPooler.GetPooledObject();
                                break;
                            case 6:
                                e = ObjectPoolerManager.Instance.rabbitGiantPooler.GetPooledObject();
                                break;
                            case 7:
                                e = ObjectPoolerManager.Instance.rabbitNinjaPooler.GetPooledObject();
                                break;
                            case 8:
                                e = ObjectPoolerManager.Instance.rabbitBalloonPooler.GetPooledObject();
                                break;
                            case 9:
                                e = ObjectPoolerManager.Instance.rabbitHealingPooler.GetPooledObject();
                                break;
                            case 10:
                                e = ObjectPoolerManager.Instance.rabbitBomberPooler.GetPooledObject();
                                break;
                            case 11:
                                e = ObjectPoolerManager.Instance.rabbitShamanPooler.GetPooledObject();
                                break;
                            case 12:
                                e = ObjectPoolerManager.Instance.rabbitKnightPooler.GetPooledObject();
                                break;
                            case 13:
                                e = ObjectPoolerManager.Instance.rabbitWizardPooler.GetPooledObject();
                                break;
                        }

                        rabbitController = e.GetComponent<RabbitController>();
                        int lanePick = Random.Range(1, 6);
                        if (lanePick == 1)
                        {
                            e.transform.position = spawnEnemyTransform.transform.position;
                            rabbitController.line = 3;
                        }
                        if (lanePick == 2)
                        {
                            e.transform.position = new Vector2(spawnEnemyTransform.position.x + 0.125f, spawnEnemyTransform.position.y + 0.95f);
                            rabbitController.line = 2;
                        }
                        if (lanePick == 3)
                        {
                            e.transform.position = new Vector2(spawnEnemyTransform.position.x + 0.25f, spawnEnemyTransform.position.y + 1.85f);
                            rabbitController.line = 1;
                        }
                        if (lanePick == 4)
                        {
                            e.transform.position = new Vector2(spawnEnemyTransform.position.x - 0.125f, spawnEnemyTransform.position.y - 1.05f);
                            rabbitController.line = 4;
                        }
                        if (lanePick == 5)
                        {
                            e.transform.position = new Vector2(spawnEnemyTransform.position.x - 0.25f, spawnEnemyTransform.position.y - 2.1f);
                            rabbitController.line = 5;
                        }
                        e.SetActive(true);
                        numberUnit--;
                    }
                    else
                    {
                        if (currentunit < WaveController.missions[currentMission].star[2].wave[currentwave].numberUnit.Count - 1)
                        {
                            currentunit++;
                            numberUnit = WaveController.missions[currentMission].star[2].wave[currentwave].numberUnit[currentunit];
                        }
                        else
                        {
                            if (currentwave < WaveController.missions[currentMission].star[2].wave.Count - 1)
                            {
                                wavestt++;
                                StartCoroutine(WaveShow(true, 5, wavestt, false));
                                currentwave++;
                                currentunit = 0;
                                numberUnit = WaveController.missions[currentMission].star[2].wave[currentwave].numberUnit[currentunit];
                            }
                            else
                            {
                                if (currentwave == (WaveController.missions[currentMission].star[2].wave.Count - 1))
                                {
                                    if (totalkill <= 0)
                                    {
                                        spawnall = true;
                                        time = 1;
                                        currentwave = 0;
                                        currentunit = 0;
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    SpawnAll();
                    if (!endBannerShown)
                    {
                        wavestt++;
                        // delayed is false, so WaveShow sets endBannerShown before StartCoroutine
                        // returns and later rush ticks skip this block; the end banner prints no
                        // number, so the extra wavestt step does not show.
                        StartCoroutine(WaveShow(false, 5, wavestt, true));

                    }
                }
                break;
        }
    }
    /// <summary>
    /// Final rush: each call spawns one enemy of id allE[0] in a random lane and, after 7 of that
    /// id in mission mode or 5 in mode 2, removes it so the next id follows. With allE [1, 2, 4],
    /// mission mode sends 7 of id 1, then 7 of id 2, then 7 of id 4, 21 in all, equal to
    /// allkillcount. Once allE is empty, calls spawn nothing.
    /// </summary>
    void SpawnAll()
    {
        switch (sortPlay)
        {
            case 1:
                // count reaches 7 and is reset in the same call, so count < 8 holds on every call
                // and only the emptiness check stops the spawning.
                if (allE.Count > 0 && count < 8)
                {
                    count++;

                    switch (allE[0])
                    {
                        case 1:
                            e = ObjectPoolerManager.Instance.rabbitSoldierPooler.GetPooledObject();
                            break;
                        case 2:
                            e = ObjectPoolerManager.Instance.rabbitArmoredPooler.GetPooledObject();
                            break;
                        case 3:
                            e = ObjectPoolerManager.Instance.rabbitFighterPooler.GetPooledObject();
                            break;
                        case 4:
                            e = ObjectPoolerManager.Instance.rabbitGunnerPooler.GetPooledObject();
                            break;
                        case 5:
                            e = ObjectPoolerManager.Instance.rabbitPoisonPooler.GetPooledObject();
                            break;
                        case 6:
                            e = ObjectPoolerManager.Instance.rabbitGiantPooler.GetPooledObject();
                            break;
                        case 7:
                            e = ObjectPoolerManager.Instance.rabbitNinjaPooler.GetPooledObject();
                            break;
                        case 8:
                            e = ObjectPoolerManager.Instance.rabbitBalloonPooler.GetPooledObject();
                            break;
                        case 9:
                            e = ObjectPoolerManager.Instance.rabbitHealingPooler.GetPooledObject();
                            break;
                        case 10:
                            e = ObjectPoolerManager.Instance.rabbitBomberPooler.GetPooledObject();
                            break;
                        case 11:
                            e = ObjectPoolerManager.Instance.rabbitShamanPooler.GetPooledObject();
                            break;
                        case 12:
                            e = ObjectPoolerManager.Instance.rabbitKnightPooler.GetPooledObject();
                            break;
                        case 13:
                            e = ObjectPoolerManager.Instance.rabbitWizardPooler.GetPooledObject();
                            break;
                    }

                    rabbitController = e.GetComponent<RabbitController>();
                    int lanePick = Random.Range(1, 6);
                    if (lanePick == 1)
                    {
                        e.transform.position = spawnEnemyTransform.transform.position;
                        rabbitController.line = 3;
                    }
                    if (lanePick == 2)
                    {
                        e.transform.position = new Vector2(spawnEnemyTransform.position.x + 0.125f, spawnEnemyTransform.position.y + 0.95f);
                        rabbitController.line = 2;
                    }
                    if (lanePick == 3)
                    {
                        e.transform.position = new Vector2(spawnEnemyTransform.position.x + 0.25f, spawnEnemyTransform.position.y + 1.85f);
                        rabbitController.line = 1;
                    }
                    if (lanePick == 4)
                    {
                        e.transform.position = new Vector2(spawnEnemyTransform.position.x - 0.125f, spawnEnemyTransform.position.y - 1.05f);
                        rabbitController.line = 4;
                    }
                    if (lanePick == 5)
                    {
                        e.transform.position = new Vector2(spawnEnemyTransform.position.x - 0.25f, spawnEnemyTransform.position.y - 2.1f);
                        rabbitController.line = 5;
                    }
                    e.SetActive(true);
                    if (count == 7)
                    {
                        allE.RemoveAt(0);
                        count = 0;
                    }
                }
                break;
            case 2:
                if (allE.Count > 0 && count < 5)
                {
                    count++;

                    switch (allE[0])
                    {
                        case 1:
                            e = ObjectPoolerManager.Instance.rabbitSoldierPooler.GetPooledObject();
                            break;
                        case 2:
                            e = ObjectPoolerManager.Instance.rabbitArmoredPooler.GetPooledObject();
                            break;
                        case 3:
                            e = ObjectPoolerManager.Instance.rabbitFighterPooler.GetPooledObject();
                            break;
                        case 4:
                            e = ObjectPoolerManager.Instance.rabbitGunnerPooler.GetPooledObject();
                            break;
                        case 5:
                            e = ObjectPoolerManager.Instance.rabbitPoisonPooler.GetPooledObject();
                            break;
                        case 6:
                            e = ObjectPoolerManager.Instance.rabbitGiantPooler.GetPooledObject();
                            break;
                        case 7:
                            e = ObjectPoolerManager.Instance.rabbitNinjaPooler.GetPooledObject();
                            break;
                        case 8:
                            e = ObjectPoolerManager.Instance.rabbitBalloonPooler.GetPooledObject();
                            break;
                        case 9:
                            e = ObjectPoolerManager.Instance.rabbitHealingPooler.GetPooledObject();
                            break;
                        case 10:
                            e = ObjectPoolerManager.Instance.rabbitBomberPooler.GetPooledObject();
                            break;
                        case 11:
                            e = ObjectPoolerManager.Instance.rabbitShamanPooler.GetPooledObject();
                            break;
                        case 12:
                            e = ObjectPoolerManager.Instance.rabbitKnightPooler.GetPooledObject();
                            break;
                        case 13:
                            e = ObjectPoolerManager.Instance.rabbitWizardPooler.GetPooledObject();
                            break;
                    }

                    rabbitController = e.GetComponent<RabbitController>();
                    int lanePick = Random.Range(1, 6);
                    if (lanePick == 1)
                    {
                        e.transform.position = spawnEnemyTransform.transform.position;
                        rabbitController.line = 3;
                    }
                    if (lanePick == 2)
                    {
                        e.transform.position = new Vector2(spawnEnemyTransform.position.x + 0.125f, spawnEnemyTransform.position.y + 0.95f);
                        rabbitController.line = 2;
                    }
                    if (lanePick == 3)
                    {
                        e.transform.position = new Vector2(spawnEnemyTransform.position.x + 0.25f, spawnEnemyTransform.position.y + 1.85f);
                        rabbitController.line = 1;
                    }
                    if (lanePick == 4)
                    {
                        e.transform.position = new Vector2(spawnEnemyTransform.position.x - 0.125f, spawnEnemyTransform.position.y - 1.05f);
                        rabbitController.line = 4;
                    }
                    if (lanePick == 5)
                    {
                        e.transform.position = new Vector2(spawnEnemyTransform.position.x - 0.25f, spawnEnemyTransform.position.y - 2.1f);
                        rabbitController.line = 5;
                    }
                    e.SetActive(true);
                    if (count == 5)
                    {
                        allE.RemoveAt(0);
                        count = 0;
                    }
                }
                break;
        }
    }
    /// <summary>
    /// Input runs only while the round is neither over (stop) nor paused. serialChooseCheck is
    /// 0 with nothing picked and 1 while a unit or the shovel is held. Press selects or fires;
    /// release places or removes.
    /// </summary>
    void Update()
    {
        if (!stop && !paused)
        {
            if (Input.GetMouseButtonDown(0))
            {
                // Tutorial presses act only at steps 4, 12 and 16, and only with nothing held;
                // every other press is ignored.
                if (playerSTT == 0)
                {
                    if (tutlv == 4 && serialChooseCheck == 0)
                    {
                        posVector3 = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                        hit = Physics2D.Raycast(posVector3, Vector2.zero, 20, layerMaskDown);
                        if (hit.collider != null)
                        {
                            if (hit.collider.name == "SheldonArcher")
                            {
                                SoundController.instance.PlaySound(soundGame.buttonClick);
                                checkObject = hit.collider.gameObject;
                                chooseSlotButton = checkObject.GetComponent<ChooseSlotButton>();
                                // check 0 means the button is ready (it becomes 1 when used,
                                // together with SetTime), and serialSlot 1 marks a unit button.
                                if (chooseSlotButton.check == 0 && chooseSlotButton.serialSlot == 1)
                                {
                                    chooseSlotButton.choosen = true;
                                    chosenObject = chooseSlotButton.turtleObject;
                                    // The tutorial sets the marker sprite from the unit's avatar
                                    // before showing it.
                                    pickObject.GetComponent<SpriteRenderer>().sprite = chooseSlotButton.turtleObject.GetComponent<TurtleController>().avatar;
                                    pickObject.transform.position = checkObject.transform.position;
                                    pickObject.SetActive(true);
                                    net.SetActive(true);
                                    serialChooseCheck = 1;
                                    // Step 4 becomes 5, and the hand moves to Slot (23), where the
                                    // step-5 release must land.
                                    tutlv++;
                                    hand.SetActive(false);
                                    fakeSheldonArcher.SetActive(false);
                                    fullArmySheldon.SetActive(false);
                                    SetText(string.Empty, true, false, false);
                                    SetHand("Slot (23)");
                                    slot23.SetActive(true);
                                    fakeSlotArcher.SetActive(true);
                                }
                            }

                        }
                    }
                    if (tutlv == 12 && serialChooseCheck == 0)
                    {
                        posVector3 = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                        hit = Physics2D.Raycast(posVector3, Vector2.zero, 20, layerMaskDown);
                        if (hit.collider != null)
                        {
                            checkObject = hit.collider.gameObject;
                            chooseSlotButton = checkObject.GetComponent<ChooseSlotButton>();
                            if (chooseSlotButton.check == 0 && chooseSlotButton.serialSlot == 1 && hit.collider.name == "SheldonShield")
                            {
                                SoundController.instance.PlaySound(soundGame.buttonClick);
                                chooseSlotButton.choosen = true;
                                chosenObject = chooseSlotButton.turtleObject;
                                pickObject.GetComponent<SpriteRenderer>().sprite = chooseSlotButton.turtleObject.GetComponent<TurtleController>().avatar;
                                pickObject.transform.position = checkObject.transform.position;
                                pickObject.SetActive(true);
                                net.SetActive(true);
                                serialChooseCheck = 1;
                                // Step 12 becomes 13, and the hand points at Slot (24).
                                tutlv++;
                                hand.SetActive(false);
                                fakeSheldonShield.SetActive(false);
                                SetText(string.Empty, true, false, false);
                                SetHand("Slot (24)");
                                fakeSlotShield.SetActive(true);
                                slot24.SetActive(true);
                            }
                        }
                    }
                    if (tutlv == 16 && serialChooseCheck == 0)
                    {
                        posVector3 = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                        hit = Physics2D.Raycast(posVector3, Vector2.zero, 20, layerMaskDown);

                        if (hit.collider != null)
                        {
                            checkObject = hit.collider.gameObject;
                            chooseSlotButton = checkObject.GetComponent<ChooseSlotButton>();
                            // serialSlot 5 marks a skill button; any ready skill counts, not only
                            // the one the hand points at.
                            if (chooseSlotButton.check == 0 && chooseSlotButton.serialSlot == 5)
                            {
                                SoundController.instance.PlaySound(soundGame.buttonClick);
                                // Time was frozen for the prompt, and firing the skill resumes it.
                                Time.timeScale = 1;
                                tutlv++;
                                hand.SetActive(false);
                                fakeSkill.SetActive(false);
                                SetText(string.Empty, false, false, false);
                                // Same firing sequence as in normal play: tell ChiefController
                                // which skill to use, start it, put the button on recharge and pay
                                // its price.
                                chiefController.sttSkill = chooseSlotButton.sttSkill;
                                chiefController.SkillButton();
                                chiefController.playing = true;
                                chooseSlotButton.check = 1;
                                chooseSlotButton.SetTime();
                                usedEnergyPoint = chooseSlotButton.price;
                                energyPoint -= usedEnergyPoint;
                                energyPointText.text = energyPoint.ToString();
                            }
                        }
                    }
                }
                if (playerSTT == 1)
                {
                    // With serialChooseCheck 0 a press picks a unit or the shovel, fires a skill
                    // or collects a coin. With 1, a press on the same button cancels, a press on
                    // another button switches or fires, and a coin tap collects and cancels.
                    switch (serialChooseCheck)
                    {
                        case 0:
                            posVector3 = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                            hit = Physics2D.Raycast(posVector3, Vector2.zero, 20, layerMaskDown);
                            if (hit.collider != null && hit.collider.tag == "Button")
                            {
                                SoundController.instance.PlaySound(soundGame.buttonClick);
                                checkObject = hit.collider.gameObject;
                                chooseSlotButton = checkObject.GetComponent<ChooseSlotButton>();
                                if (chooseSlotButton.check == 0)
                                {
                                    // serialSlot 1 is a unit, 5 a skill and 10 the shovel; a unit
                                    // or the shovel is only held here, and placing or removing
                                    // happens on release.
                                    switch (chooseSlotButton.serialSlot)
                                    {
                                        case 1:
                                            chooseSlotButton.choosen = true;
                                            chosenObject = chooseSlotButton.turtleObject;
                                            pickObject.transform.position = checkObject.transform.position;
                                            pickObject.SetActive(true);
                                            net.SetActive(true);
                                            serialChooseCheck = 1;
                                            break;
                                        // A skill fires on the press itself, nothing is held, and
                                        // energy is taken at the button's price.
                                        case 5:
                                            chiefController.sttSkill = chooseSlotButton.sttSkill;
                                            chiefController.SkillButton();
                                            chiefController.playing = true;
                                            chooseSlotButton.check = 1;
                                            chooseSlotButton.SetTime();
                                            usedEnergyPoint = chooseSlotButton.price;
                                            energyPoint -= usedEnergyPoint;
                                            energyPointText.text = energyPoint.ToString();
                                            break;
                                        case 10:
                                            chosenObject = shovel;
                                            selectDestroy.SetActive(true);
                                            net.SetActive(true);
                                            serialChooseCheck = 1;
                                            break;
                                    }
                                }
                            }
                            // Coins carry the tag Coin; the effect appears 0.25 above the coin
                            // before the coin is hidden.
                            if (hit.collider != null && hit.collider.tag == "Coin")
                            {
                                ef = ObjectPoolerManager.Instance.effectCoinPooler.GetPooledObject();
                                ef.transform.position = new Vector2(hit.collider.transform.position.x, hit.collider.transform.position.y + 0.25f);
                                ef.SetActive(true);
                                hit.collider.gameObject.GetComponent<Coin>().Collect();
                                hit.collider.gameObject.SetActive(false);
                                SoundController.instance.PlaySound(soundGame.coin);
                            }
                            break;
                        case 1:
                            posVector3 = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                            hit = Physics2D.Raycast(posVector3, Vector2.zero, 20, layerMaskDown);
                            // Pressing the held button again drops the hold.
                            if (hit.collider != null && hit.collider.tag == "Button" && hit.collider.gameObject == checkObject)
                            {
                                SoundController.instance.PlaySound(soundGame.buttonClick);
                                chooseSlotButton.choosen = false;
                                serialChooseCheck = 0;
                                pickObject.SetActive(false);
                                selectDestroy.SetActive(false);
                                net.SetActive(false);
                                chosenObject = null;
                            }
                            if (hit.collider != null && hit.collider.tag == "Button" && hit.collider.gameObject != checkObject)
                            {
                                SoundController.instance.PlaySound(soundGame.buttonClick);
                                // Clears the old button's chosen flag before chooseSlotButton is
                                // pointed at the new one.
                                chooseSlotButton.choosen = false;
                                checkObject = hit.collider.gameObject;
                                chooseSlotButton = checkObject.GetComponent<ChooseSlotButton>();
                                switch (chooseSlotButton.serialSlot)
                                {
                                    case 1:
                                        chooseSlotButton.choosen = true;
                                        chosenObject = chooseSlotButton.turtleObject;
                                        net.SetActive(true);
                                        pickObject.transform.position = checkObject.transform.position;
                                        pickObject.SetActive(true);
                                        selectDestroy.SetActive(false);
                                        break;
                                    // Tapping a skill while holding something fires it and drops
                                    // the hold.
                                    case 5:
                                        serialChooseCheck = 0;
                                        net.SetActive(false);
                                        pickObject.SetActive(false);
                                        selectDestroy.SetActive(false);
                                        chiefController.sttSkill = chooseSlotButton.sttSkill;
                                        chiefController.SkillButton();
                                        chiefController.playing = true;
                                        chooseSlotButton.check = 1;
                                        chooseSlotButton.SetTime();
                                        usedEnergyPoint = chooseSlotButton.price;
                                        energyPoint -= usedEnergyPoint;
                                        energyPointText.text = energyPoint.ToString();
                                        break;
                                    case 10:
                                        chosenObject = shovel;
                                        net.SetActive(true);
                                        pickObject.SetActive(false);
                                        selectDestroy.SetActive(true);
                                        break;
                                }
                            }
                            if (hit.collider != null && hit.collider.tag == "Coin")
                            {
                                // A coin tap also ends any hold.
                                chooseSlotButton.choosen = false;
                                serialChooseCheck = 0;
                                pickObject.SetActive(false);
                                selectDestroy.SetActive(false);
                                net.SetActive(false);
                                chosenObject = null;
                                ef = ObjectPoolerManager.Instance.effectCoinPooler.GetPooledObject();
                                ef.transform.position = new Vector2(hit.collider.transform.position.x, hit.collider.transform.position.y + 0.25f);
                                ef.SetActive(true);
                                hit.collider.gameObject.GetComponent<Coin>().Collect();
                                hit.collider.gameObject.SetActive(false);
                                SoundController.instance.PlaySound(soundGame.coin);
                            }
                            break;
                    }
                }
            }

            if (Input.GetMouseButtonUp(0))
            {
                // Tutorial releases matter only at steps 5 and 13, and only on the slot the hand
                // points at; a release anywhere else leaves the hold in place so the player can
                // try again.
                if (playerSTT == 0)
                {
                    if (tutlv == 5)
                    {
                        posVector3 = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                        hit = Physics2D.Raycast(posVector3, Vector2.zero, 20, layerMaskUp);
                        if (hit.collider != null && hit.collider.gameObject != checkObject && chosenObject != null)
                        {
                            GameObject slot = hit.collider.gameObject;
                            slotUseCheck = slot.GetComponent<SlotUseCheck>();
                            chooseSlotButton = checkObject.GetComponent<ChooseSlotButton>();
                            if (pickObject.activeInHierarchy && slot.tag == "Slot")
                            {
                                if (slot.name == "Slot (23)")
                                {
                                    pickObject.SetActive(false);
                                    net.SetActive(false);
                                    if (chooseSlotButton.serialSlot == 1)
                                    {
                                        ef = ObjectPoolerManager.Instance.effectPutPooler.GetPooledObject();
                                        ef.GetComponent<EffectTime>().line = slotUseCheck.line;
                                        ef.transform.position = slot.transform.position;
                                        ef.SetActive(true);
                                        SoundController.instance.PlaySound(soundGame.putSheldon);
                                        // The archer pool is used directly; the tutorial does not
                                        // read sortTurtleObject.
                                        placedUnit = ObjectPoolerManager.Instance.archerPooler.GetPooledObject();
                                        turtleController = placedUnit.GetComponent<TurtleController>();
                                        turtleController.line = slotUseCheck.line;
                                        turtleController.slot = slot;
                                        placedUnit.transform.position = slot.transform.position;
                                        placedUnit.SetActive(true);
                                        slotUseCheck.turtleController = placedUnit;
                                        slotUseCheck.slotUseCheck = 1;
                                        // The button's recharge time comes from the placed unit,
                                        // SetTime starts it, and check 1 keeps the press code from
                                        // accepting the button again.
                                        chooseSlotButton.timeReCharge = turtleController.reCharge;
                                        chooseSlotButton.SetTime();
                                        chooseSlotButton.check = 1;
                                        usedEnergyPoint = chooseSlotButton.price;
                                        energyPoint -= usedEnergyPoint;
                                        energyPointText.text = energyPoint + " / " + maxEnergyPoint;
                                        energyFill.fillAmount = energyPoint / maxEnergyPoint;
                                        hand.SetActive(false);
                                        fakeSlotArcher.SetActive(false);
                                        slot23.SetActive(false);
                                        tutlv++;
                                        SetText("Now, you have Archer Sheldon to protect Tower.Beside of that control, you can drag selected army and drop it in Battle Arena to put out.", true, true, true);
                                    }
                                    slot = null;
                                    serialChooseCheck = 0;
                                    net.SetActive(false);
                                    chosenObject = null;
                                    chooseSlotButton.choosen = false;
                                }
                            }
                        }
                    }
                    if (tutlv == 13)
                    {

                        posVector3 = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                        hit = Physics2D.Raycast(posVector3, Vector2.zero, 20, layerMaskUp);
                        if (hit.collider != null && hit.collider.gameObject != checkObject && chosenObject != null)
                        {
                            GameObject slot = hit.collider.gameObject;
                            slotUseCheck = slot.GetComponent<SlotUseCheck>();
                            chooseSlotButton = checkObject.GetComponent<ChooseSlotButton>();
                            if (pickObject.activeInHierarchy && slot.tag == "Slot")
                            {
                                if (slot.name == "Slot (24)")
                                {
                                    // Only an empty slot (slotUseCheck 0) accepts the shield; an
                                    // occupied one leaves the hold as it is.
                                    switch (slotUseCheck.slotUseCheck)
                                    {
                                        case 0:
                                            pickObject.SetActive(false);
                                            net.SetActive(false);
                                            // timeScale is set to 1 here and back to 0 at the end
                                            // of the case, so the game stays frozen for the prompt
                                            // that follows.
                                            Time.timeScale = 1;
                                            if (chooseSlotButton.serialSlot == 1)
                                            {
                                                ef = ObjectPoolerManager.Instance.effectPutPooler.GetPooledObject();
                                                ef.GetComponent<EffectTime>().line = slotUseCheck.line;
                                                ef.transform.position = slot.transform.position;
                                                ef.SetActive(true);
                                                SoundController.instance.PlaySound(soundGame.putSheldon);
                                                placedUnit = ObjectPoolerManager.Instance.shieldPooler.GetPooledObject();
                                                turtleController = placedUnit.GetComponent<TurtleController>();
                                                turtleController.line = slotUseCheck.line;
                                                turtleController.slot = slot;
                                                placedUnit.transform.position = slot.transform.position;
                                                placedUnit.SetActive(true);
                                                slotUseCheck.turtleController = placedUnit;
                                                slotUseCheck.slotUseCheck = 1;
                                                chooseSlotButton.timeReCharge = turtleController.reCharge;
                                                chooseSlotButton.SetTime();
                                                chooseSlotButton.check = 1;
                                                usedEnergyPoint = chooseSlotButton.price;
                                                energyPoint -= usedEnergyPoint;
                                                energyPointText.text = energyPoint + " / " + maxEnergyPoint;
                                                energyFill.fillAmount = energyPoint / maxEnergyPoint;
                                                hand.SetActive(false);
                                                fakeSlotShield.SetActive(false);
                                                slot24.SetActive(false);
                                                SetText("Each of sheldon have different ability.Based on your situation, choose the right sheldon army.", true, true, true);
                                                tutlv++;
                                            }
                                            slot = null;
                                            serialChooseCheck = 0;
                                            net.SetActive(false);
                                            chosenObject = null;
                                            chooseSlotButton.choosen = false;
                                            Time.timeScale = 0;
                                            break;
                                        case 1:
                                            break;
                                    }
                                }
                            }
                        }
                    }
                }
                if (playerSTT == 1)
                {
                    posVector3 = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    hit = Physics2D.Raycast(posVector3, Vector2.zero, 20, layerMaskUp);
                    // Releasing over nothing drops the hold.
                    if (hit.collider == null)
                    {
                        serialChooseCheck = 0;
                        chosenObject = null;
                        pickObject.SetActive(false);
                        selectDestroy.SetActive(false);
                        net.SetActive(false);
                    }
                    // Releasing over the held button keeps the hold and puts the marker back on
                    // the button, so a tap on a button followed by a tap on a slot works as well
                    // as a drag.
                    if (hit.collider != null && hit.collider.gameObject == checkObject)
                    {
                        pickObject.transform.position = checkObject.transform.position;
                    }
                    // Releasing over any other collider treats it as the target and ends the hold
                    // below.
                    if (hit.collider != null && hit.collider.gameObject != checkObject && chosenObject != null)
                    {
                        GameObject slot = hit.collider.gameObject;
                        slotUseCheck = slot.GetComponent<SlotUseCheck>();
                        chooseSlotButton = checkObject.GetComponent<ChooseSlotButton>();
                        // One of the markers must be visible, so a unit hold whose marker
                        // ButtonPause hid does nothing on release.
                        if (pickObject.activeInHierarchy || selectDestroy.activeInHierarchy)
                        {
                            if (slot.tag == "Slot")
                            {
                                // slotUseCheck 0 is an empty slot, which takes a unit, and 1 is an
                                // occupied slot, which the shovel clears; a unit on an occupied
                                // slot or the shovel on an empty one only ends the hold.
                                switch (slotUseCheck.slotUseCheck)
                                {
                                    case 0:
                                        pickObject.SetActive(false);
                                        net.SetActive(false);
                                        if (chooseSlotButton.serialSlot == 1)
                                        {
                                            ef = ObjectPoolerManager.Instance.effectPutPooler.GetPooledObject();
                                            ef.GetComponent<EffectTime>().line = slotUseCheck.line;
                                            ef.transform.position = slot.transform.position;
                                            ef.SetActive(true);
                                            SoundController.instance.PlaySound(soundGame.putSheldon);
                                            // sortTurtleObject picks the pool; the values 1 to 9
                                            // and 11 to 14 each have one.
                                            switch (chooseSlotButton.sortTurtleObject)
                                            {
                                                case 1:
                                                    placedUnit = ObjectPoolerManager.Instance.priestPooler.GetPooledObject();
                                                    break;
                                                case 2:
                                                    placedUnit = ObjectPoolerManager.Instance.shieldPooler.GetPooledObject();
                                                    break;
                                                case 3:
                                                    placedUnit = ObjectPoolerManager.Instance.archerPooler.GetPooledObject();
                                                    break;
                                                case 4:
                                                    placedUnit = ObjectPoolerManager.Instance.paladinPooler.GetPooledObject();
                                                    break;
                                                case 5:
                                                    placedUnit = ObjectPoolerManager.Instance.magePooler.GetPooledObject();
                                                    break;
                                                case 6:
                                                    placedUnit = ObjectPoolerManager.Instance.sacrificePooler.GetPooledObject();
                                                    break;
                                                case 7:
                                                    placedUnit = ObjectPoolerManager.Instance.snowballGunPooler.GetPooledObject();
                                                    break;
                                                case 8:
                                                    placedUnit = ObjectPoolerManager.Instance.giantPooler.GetPooledObject();
                                                    break;
                                                case 9:
                                                    placedUnit = ObjectPoolerManager.Instance.darkArcherPooler.GetPooledObject();
                                                    break;
                                                case 11:
                                                    placedUnit = ObjectPoolerManager.Instance.rocketPooler.GetPooledObject();
                                                    break;
                                                case 12:
                                                    placedUnit = ObjectPoolerManager.Instance.fireTouchPooler.GetPooledObject();
                                                    break;

                                                case 13:
                                                    placedUnit = ObjectPoolerManager.Instance.spearPooler.GetPooledObject();
                                                    break;
                                                case 14:
                                                    placedUnit = ObjectPoolerManager.Instance.wizardPooler.GetPooledObject();
                                                    break;
                                            }
                                            turtleController = placedUnit.GetComponent<TurtleController>();
                                            turtleController.line = slotUseCheck.line;
                                            turtleController.slot = slot;
                                            placedUnit.transform.position = slot.transform.position;
                                            placedUnit.SetActive(true);
                                            // Slot and unit now point at each other, and
                                            // slotUseCheck 1 marks the slot as taken.
                                            slotUseCheck.turtleController = placedUnit;
                                            slotUseCheck.slotUseCheck = 1;
                                            chooseSlotButton.timeReCharge = turtleController.reCharge;
                                            chooseSlotButton.SetTime();
                                            chooseSlotButton.check = 1;
                                            usedEnergyPoint = chooseSlotButton.price;
                                            energyPoint -= usedEnergyPoint;
                                            energyPointText.text = energyPoint + " / " + maxEnergyPoint;
                                            energyFill.fillAmount = energyPoint / maxEnergyPoint;
                                        }
                                        slot = null;
                                        break;
                                    case 1:
                                        selectDestroy.SetActive(false);
                                        net.SetActive(false);
                                        if (chooseSlotButton.serialSlot == 10)
                                        {
                                            GameObject effect = ObjectPoolerManager.Instance.effectRabbitShamanPooler.GetPooledObject();
                                            effect.transform.position = new Vector2(slot.transform.position.x + 0.1f, slot.transform.position.y + 0.3f);
                                            effect.GetComponent<EffectTime>().line = slotUseCheck.line;
                                            effect.SetActive(true);
                                            slotUseCheck.turtleController.SetActive(false);
                                            slotUseCheck.slotUseCheck = 0;
                                            if (!dieForFreedom)
                                            {
                                                // Integer arithmetic: a price of 125 refunds 125 *
                                                // 40 / 100 = 50, or 100 at 80% with DieForFreedom,
                                                // and RePay caps the result at maxEnergyPoint.
                                                RePay(slotUseCheck.turtleController.GetComponent<TurtleController>().price * 40 / 100);
                                            }
                                            if (dieForFreedom)
                                            {
                                                RePay(slotUseCheck.turtleController.GetComponent<TurtleController>().price * 80 / 100);
                                            }
                                        }
                                        slot = null;
                                        break;
                                }
                            }
                        }
                        // Any release on a collider other than the held button ends the hold,
                        // whether or not anything was placed or removed.
                        chooseSlotButton.choosen = false;
                        serialChooseCheck = 0;
                        pickObject.SetActive(false);
                        selectDestroy.SetActive(false);
                        net.SetActive(false);
                        chosenObject = null;
                    }
                }
            }
            if (win)
            {
                StartCoroutine(SetWin());
            }
            if (lose)
            {
                StartCoroutine(SetLose());
            }
        }
        // Runs even after stop, so the bar keeps filling behind the win and lose panels.
        // Activation needs both the load at 0.9, where a load with activation off waits, and the
        // bar full; Image.fillAmount is clamped to 1, so timeload passing 100 still counts as
        // full.
        if (LoadingPanel.gameObject.activeSelf)
        {
            if(timeload < 100)
            {
                timeload += Time.deltaTime * 20;
            }
            loadingFill.fillAmount = timeload / 100;
            if (async.progress >= 0.9f && loadingFill.fillAmount == 1)
            {
                async.allowSceneActivation = true;
            }
        }
        // Uses unscaled time and sits outside the stop and paused check, so the sound-tap window
        // also runs on the pause panel.
        if (checkTest)
        {
            timeTest -= Time.unscaledDeltaTime;
            if (timeTest <= 0)
            {
                checkTest = false;
                sttTest = 0;
            }
        }

    }
    /// <summary>
    /// Adds refunded energy and caps it at maxEnergyPoint; 250 + 80 with a cap of 300 gives 300.
    /// </summary>
    public void RePay(int price)
    {
        energyPoint += price;
        if (energyPoint > maxEnergyPoint)
        {
            energyPoint = maxEnergyPoint;
        }
        
        energyPointText.text = Mathf.RoundToInt(energyPoint) + " / " + maxEnergyPoint;
        energyFill.fillAmount = energyPoint / maxEnergyPoint;
    }
    /// <summary>
    /// Refill loop: every 0.1 s of scaled time it reapplies the cap and rate for towerLevel, adds
    /// the rate, clamps and redraws. That is 5, 7.5 and 12.5 per second at levels 1 to 3, or 7.5,
    /// 12.5 and 20 with moreCoin. Because the table is read on every tick, values ButtonUpgrade
    /// sets last only until the next tick; the loop ends at the first tick after stop is set, and a
    /// pause freezes it.
    /// </summary>
    IEnumerator Energy()
    {
        yield return new WaitForSeconds(0.1f);
        if (!moreCoin)
        {
            switch (towerLevel)
            {
                case 1:
                    maxEnergyPoint = 300;
                    heal = 0.5f;
                    break;
                case 2:
                    maxEnergyPoint = 500;
                    heal = 0.75f;
                    break;
                case 3:
                    maxEnergyPoint = 800;
                    heal = 1.25f;
                    break;
            }
        }
        if (moreCoin)
        {
            switch (towerLevel)
            {
                case 1:
                    maxEnergyPoint = 300;
                    heal = 0.75f;
                    break;
                case 2:
                    maxEnergyPoint = 500;
                    heal = 1.25f;
                    break;
                case 3:
                    maxEnergyPoint = 800;
                    heal = 2f;
                    break;
            }
        }
        leveltext.text = towerLevel.ToString();
                
        // At level 1, 299.8 becomes 300.3 and is clamped to 300.
        if (energyPoint < maxEnergyPoint)
        {
            energyPoint = energyPoint + heal;
            if (energyPoint > maxEnergyPoint)
            {
                energyPoint = maxEnergyPoint;
            }
        }
        energyPointText.text = Mathf.RoundToInt(energyPoint) + " / " + maxEnergyPoint;
        energyFill.fillAmount = energyPoint / maxEnergyPoint;
        if (!stop)
        {
            StartCoroutine(Energy());
        }
    }
    /// <summary>
    /// Win handling; timeScale goes back to 1 first, so the later waits run at normal speed even
    /// after triple speed. The tutorial only shows its last prompt, while normal play ends the
    /// round, pays from a first-clear table or a replay table, saves the coins and reports
    /// achievements.
    /// </summary>
    IEnumerator SetWin()
    {
        Time.timeScale = 1;
        switch (playerSTT)
        {
            // Tutorial win: waits to the end of the frame, ends input, shows the skill-energy tip
            // and moves tutlv from 17 to 18 for ButtonTutorial.
            case 0:
                yield return new WaitForEndOfFrame();
                stop = true;
                pickObject.SetActive(false);
                SetText("Each skill will require certain amount of energy, make sure you collect enough it.", true, true, true);
                tutlv++;
                break;
            case 1:
                stop = true;
                pickObject.SetActive(false);
                selectDestroy.SetActive(false);
                net.SetActive(false);
                // The x2 button is offered only if a rewarded video has loaded in this scene.
                if (videoLoaded)
                {
                    buttonX2video.SetActive(true);
                }
                gs = GameState.gameover;
                auS.Stop();
                SoundController.instance.PlaySound(soundGame.victory);
                yield return new WaitForSeconds(1.5f);
                if (MenuController.currentMission == 15 && PlayerPrefs.GetInt(DataString.STAR) >= 45 || MenuController.currentMission == 30 && PlayerPrefs.GetInt(DataString.STAR) >= 90 || MenuController.currentMission == 45 && PlayerPrefs.GetInt(DataString.STAR) >= 135)
                {
                    
                    PlayerPrefs.SetInt((MenuController.currentMission + 1) + DataString.UNLOCK, 1);
                }
                else
                {
                    PlayerPrefs.SetInt((MenuController.currentMission + 1) + DataString.UNLOCK, 1);
                }
                // Star pref 0 means the mission has never been cleared. A first clear opens a
                // lucky box, stores 1 star, and grants 2 diamonds, 2 skill points, one finished
                // mission and one total star.
                if (PlayerPrefs.GetInt(MenuController.currentMission + DataString.STAR) == 0)
                {
                    x2Table = 1;
                    panelLuckyBox.SetActive(true);
                    Gift();
                    PlayerPrefs.SetInt(MenuController.currentMission + DataString.STAR, 1);
                    PlayerPrefs.SetInt(DataString.DIAMOND, PlayerPrefs.GetInt(DataString.DIAMOND) + 2);
                    PlayerPrefs.SetInt(DataString.SKILLPOINT, PlayerPrefs.GetInt(DataString.SKILLPOINT) + 2);
                    PlayerPrefs.SetInt(DataString.TOTALMISSION, PlayerPrefs.GetInt(DataString.TOTALMISSION) + 1);
                    PlayerPrefs.SetInt(DataString.STAR, PlayerPrefs.GetInt(DataString.STAR) + 1);
                    if (MenuController.currentMission == 15)
                    {
                        MenuController.mc.DoAchievment("Protector I", 1);
                    }
                    else if (MenuController.currentMission == 40)
                    {
                        MenuController.mc.DoAchievment("Protector II", 1);
                    }
                    else if (MenuController.currentMission == 60)
                    {
                        MenuController.mc.DoAchievment("Protector III", 1);
                    }
                    MenuController.mc.DoAchievment("Fight For Freedom I", 1);
                    MenuController.mc.DoAchievment("Fight For Freedom II", 1);
                    MenuController.mc.DoAchievment("Fight For Freedom III", 1);
                    if (!goldOfMidas)
                    {
                        bonusCoin = 100;
                    }
                    // The gold collected in play is already in the wallet. Gold of Midas pays it
                    // once more, doubles the lucky coins, and gives 200 bonus instead of 100.
                    if (goldOfMidas)
                    {
                        coin = coin + coinPlay;
                        coinPlay = coinPlay * 2;
                        bonusCoin = 200;
                        luckyCoin = luckyCoin * 2;
                    }
                    // Without Gold of Midas and with a 40-coin box, this adds 100 + 40 = 140.
                    coin = coin + bonusCoin + luckyCoin;
                    switch (luckyCheck)
                    {
                        case 1:
                            textWin.text = "Collect Gold" + "\n" + "Bonus Gold" + "\n" + "Gift" + "\n" + "SkillPoint" + "\n" + "Lucky Box";
                            textScore.text = "+ " + coinPlay + "\n" + "+ " + bonusCoin + "\n" + "+ 2" + "\n" + "+ 2" + "\n" + "+ " + luckyCoin;
                            coincoin1.SetActive(true);
                            break;
                        case 3:
                            textWin.text = "Collect Gold" + "\n" + "Bonus Gold" + "\n" + "Gift" + "\n" + "SkillPoint" + "\n" + "Lucky Box";
                            // Diamond box: the row reads +5 and 5 diamonds are added; Gift does
                            // not set luckyCoin in this case.
                            textScore.text = "+ " + coinPlay + "\n" + "+ " + bonusCoin + "\n" + "+ 2" + "\n" + "+ 2" + "\n" + "+ 5";
                            coindiamond1.SetActive(true);
                            PlayerPrefs.SetInt(DataString.DIAMOND, PlayerPrefs.GetInt(DataString.DIAMOND) + 5);
                            break;
                    }
                }
                else
                {
                    // A replay raises the star count only when the stored count equals the star
                    // just played and is below 3: a stored 1 with star 1 played gives 2, plus one
                    // more total star.
                    if (PlayerPrefs.GetInt(MenuController.currentMission + DataString.STAR) < 3 && PlayerPrefs.GetInt(MenuController.currentMission + DataString.STAR) == MenuController.currentStar)
                    {
                        PlayerPrefs.SetInt(MenuController.currentMission + DataString.STAR, PlayerPrefs.GetInt(MenuController.currentMission + DataString.STAR) + 1);
                        PlayerPrefs.SetInt(DataString.STAR, PlayerPrefs.GetInt(DataString.STAR) + 1);
                        MenuController.mc.DoAchievment("Fight For Freedom I", 1);
                        MenuController.mc.DoAchievment("Fight For Freedom II", 1);
                        MenuController.mc.DoAchievment("Fight For Freedom III", 1);
                    }
                    x2Table = 2;
                    // Lucky box odds by star are 3 in 10 at star 0, 1 in 2 at star 1 and 2 in 3 at
                    // star 2. Without a box, luckyCheck keeps its value, 0 unless Gift ran
                    // earlier, and only the Collect Gold row is shown.
                    switch (currentstar)
                    {
                        case 0:
                            int ran = Random.Range(0, 10);
                            if (ran == 0 || ran == 1 || ran == 2)
                            {
                                panelLuckyBox.SetActive(true);
                                Gift();
                            }
                            else
                            {
                                panelWin.SetActive(true);
                            }
                            break;
                        case 1:
                            if (Random.Range(0, 2) == 0)
                            {
                                panelLuckyBox.SetActive(true);
                                Gift();
                            }
                            else
                            {
                                panelWin.SetActive(true);
                            }
                            break;
                        case 2:
                            if (Random.Range(0, 3) < 2)
                            {
                                panelLuckyBox.SetActive(true);
                                Gift();
                            }
                            else
                            {
                                panelWin.SetActive(true);
                            }
                            break;
                    }
                    // After the box, so that its lucky coins are doubled too. The gold collected
                    // in play is already in the wallet, so Gold of Midas pays it once more.
                    if (goldOfMidas)
                    {
                        coin = coin + coinPlay;
                        coinPlay = coinPlay * 2;
                        luckyCoin = luckyCoin * 2;
                    }
                    coin = coin + luckyCoin;
                    switch (luckyCheck)
                    {
                        case 0:
                            textWin.text = "Collect Gold";
                            textScore.text = "+ " + coinPlay;
                            coin3.SetActive(true);
                            break;
                        case 1:
                            textWin.text = "Collect Gold" + "\n" + "Lucky Box";
                            textScore.text = "+ " + coinPlay + "\n" + "+ " + luckyCoin;
                            coincoin2.SetActive(true);
                            break;
                        case 3:
                            textWin.text = "Collect Gold" + "\n" + "Lucky Box";
                            textScore.text = "+ " + coinPlay + "\n" + "+ 5";
                            coindiamond2.SetActive(true);
                            PlayerPrefs.SetInt(DataString.DIAMOND, PlayerPrefs.GetInt(DataString.DIAMOND) + 5);
                            break;
                    }
                }
                // Coins are saved once here for both tables; x2Gift saves again if the video pays
                // out.
                PlayerPrefs.SetInt(DataString.COIN, coin);
                MenuController.mc.DoAchievment("Rabbit Hunstreet I", numberkill);
                MenuController.mc.DoAchievment("Rabbit Hunstreet II", numberkill);
                MenuController.mc.DoAchievment("Rabbit Hunstreet III", numberkill);
                MenuController.mc.DoAchievment("Rabbit Killer", numberkill);
                MenuController.mc.DoAchievment("Skill Master I", numberuserskill);
                MenuController.mc.DoAchievment("Skill Master II", numberuserskill);
                MenuController.mc.DoAchievment("Skill Master III", numberuserskill);
                break;
        }
    }
    /// <summary>
    /// Loss handling: drops the held marker, ends input and spawning, stops the music, plays the
    /// lose sound and shows the panel 1 s later.
    /// </summary>
    IEnumerator SetLose()
    {
        Time.timeScale = 1;
        stop = true;
        if (pickObject.activeInHierarchy)
        {
            pickObject.SetActive(false);
        }
        gs = GameState.gameover;
        auS.Stop();
        SoundController.instance.PlaySound(soundGame.lose);
        yield return new WaitForSeconds(1f);
        panelLose.SetActive(true);
    }

    /// <summary>
    /// Rolls the lucky box: 1 in 10 gives diamonds (luckyCheck 3), otherwise coins (luckyCheck 1)
    /// of 20 + 10 × a roll from 0 to 4. It then rolls a material prize by star and saves it at
    /// once. Star 0 gives one piece, star 1 gives one to three, and star 2 gives two to four.
    /// LuckySc receives the count and tier, and Win also gets code 1 or 2 at star 0, or 3 or 4
    /// above it, for coins or diamonds.
    /// </summary>
    public void Gift()
    {
        if (Random.Range(0, 10) == 0)
        {
            luckyCheck = 3;
        }
        else
        {
            luckyCheck = 1;
            int random1 = Random.Range(0, 5);
            if (random1 == 0)
            {
                luckyCoin = 20;
            }
            if (random1 == 1)
            {
                luckyCoin = 30;
            }
            if (random1 == 2)
            {
                luckyCoin = 40;
            }
            if (random1 == 3)
            {
                luckyCoin = 50;
            }
            if (random1 == 4)
            {
                luckyCoin = 60;
            }

        }
        switch (currentstar)
        {
            case 0:
                // random runs from 0 to 99: 0 to 94 gives bronze, 95 to 98 silver and 99 gold.
                int random = Random.Range(0, 100);
                if (random < 95)
                {
                    material = 1;
                    PlayerPrefs.SetInt(DataString.BRONZE, PlayerPrefs.GetInt(DataString.BRONZE) + 1);
                }
                if (random >= 95 && random < 99)
                {
                    material = 2;
                    PlayerPrefs.SetInt(DataString.SILVER, PlayerPrefs.GetInt(DataString.SILVER) + 1);
                }
                if (random == 99)
                {
                    material = 3;
                    PlayerPrefs.SetInt(DataString.GOLD, PlayerPrefs.GetInt(DataString.GOLD) + 1);
                }
                luckyBox.GetComponent<LuckySc>().Text(1, material);
                switch (luckyCheck)
                {
                    case 1:
                        luckyBox.GetComponent<LuckySc>().Win(1, material, 1);
                        break;
                    case 3:
                        luckyBox.GetComponent<LuckySc>().Win(1, material, 2);
                        break;
                }
                break;
            case 1:
                // Random.Range(1, 4) gives 1 to 3 pieces; the tiers split 80, 15 and 5 in 100.
                int nu = Random.Range(1, 4);
                int random1 = Random.Range(0, 100);
                if (random1 < 80)
                {
                    material = 1;
                    PlayerPrefs.SetInt(DataString.BRONZE, PlayerPrefs.GetInt(DataString.BRONZE) + nu);
                }
                if (random1 >= 80 && random1 < 95)
                {
                    material = 2;
                    PlayerPrefs.SetInt(DataString.SILVER, PlayerPrefs.GetInt(DataString.SILVER) + nu);
                }
                if (random1 >= 95 && random1 < 100)
                {
                    material = 3;
                    PlayerPrefs.SetInt(DataString.GOLD, PlayerPrefs.GetInt(DataString.GOLD) + nu);
                }
                luckyBox.GetComponent<LuckySc>().Text(nu, material);
                switch (luckyCheck)
                {
                    case 1:
                        luckyBox.GetComponent<LuckySc>().Win(nu, material, 3);
                        break;
                    case 3:
                        luckyBox.GetComponent<LuckySc>().Win(nu, material, 4);
                        break;
                }
                break;
            case 2:
                // 2 to 4 pieces, with the tiers split 70, 20 and 10 in 100.
                int nu1 = Random.Range(2, 5);
                int random2 = Random.Range(0, 100);
                if (random2 < 70)
                {
                    material = 1;
                    PlayerPrefs.SetInt(DataString.BRONZE, PlayerPrefs.GetInt(DataString.BRONZE) + nu1);
                }
                if (random2 >= 70 && random2 < 90)
                {
                    material = 2;
                    PlayerPrefs.SetInt(DataString.SILVER, PlayerPrefs.GetInt(DataString.SILVER) + nu1);
                }
                if (random2 >= 90 && random2 < 100)
                {
                    material = 3;
                    PlayerPrefs.SetInt(DataString.GOLD, PlayerPrefs.GetInt(DataString.GOLD) + nu1);
                }
                luckyBox.GetComponent<LuckySc>().Text(nu1, material);
                switch (luckyCheck)
                {
                    case 1:
                        luckyBox.GetComponent<LuckySc>().Win(nu1, material, 3);
                        break;
                    case 3:
                        luckyBox.GetComponent<LuckySc>().Win(nu1, material, 4);
                        break;
                }
                break;
        }
    }
    /// <summary>
    /// Closes the box panel and shows the win panel with the totals SetWin already wrote.
    /// </summary>
    public void ButtonGift()
    {
        panelWin.SetActive(true);
        panelLuckyBox.SetActive(false);
    }
    /// <summary>
    /// Shows the rewarded video; if it pays out, HandleAdRewarded calls x2Gift.
    /// </summary>
    public void ButtonX2Video()
    {
        rewardBasedVideo.Show();
    }
    
    /// <summary>
    /// Two paths, chosen by the TEST pref. In the tutorial (0) each tap raises towerLevel for free
    /// and hides the button. In normal play (1) level 1 to 2 costs 100 coins and keeps the button
    /// with the next price of 200, and level 2 to 3 costs 200 and hides it; too few coins freezes
    /// time and opens the buy panel. Normal play changes only towerLevel, and Energy applies the
    /// new cap within 0.1 s.
    /// </summary>
    public void ButtonUpgrade()
    {
        if (PlayerPrefs.GetInt(DataString.TEST) == 0)
        {
            towerLevel++;
            leveltext.text = towerLevel.ToString();
            switch (towerLevel)
            {
                case 1:
                    maxEnergyPoint = 300;
                    heal = 0.5f;
                    break;
                case 2:
                    maxEnergyPoint = 500;
                    heal = 1f;
                    break;
                case 3:
                    maxEnergyPoint = 800;
                    heal = 2f;
                    break;
            }
            energyPointText.text = Mathf.RoundToInt(energyPoint) + " / " + maxEnergyPoint;
            energyFill.fillAmount = energyPoint / maxEnergyPoint;
            buttonUpgrade.SetActive(false);
        }
        if (PlayerPrefs.GetInt(DataString.TEST) == 1)
        {
            switch (towerLevel)
            {
                case 1:
                    if (coin >= 100)
                    {
                        towerLevel++;
                        coin -= 100;
                        coinText.text = coin.ToString();
                        coinUpgrade.text = 200.ToString();
                        PlayerPrefs.SetInt(DataString.COIN, coin);
                    }
                    else
                    {
                        Time.timeScale = 0;
                        panelUpgrade.SetActive(true);
                    }
                    break;
                case 2:
                    if (coin >= 200)
                    {
                        buttonUpgrade.SetActive(false);
                        towerLevel++;
                        coin -= 200;
                        coinText.text = coin.ToString();
                        PlayerPrefs.SetInt(DataString.COIN, coin);
                    }
                    else
                    {
                        Time.timeScale = 0;
                        panelUpgrade.SetActive(true);
                    }
                    break;
            }
        }
        SoundController.instance.PlaySound(soundGame.buttonClick);
    }
    /// <summary>
    /// Trades 15 diamonds for 300 coins, saves both, closes the panel and resumes time. With fewer
    /// diamonds it shows cantUpgrade, and time stays frozen until ButtonCacelUpgrade.
    /// </summary>
    public void ButtonBuyCoin()
    {
        if (PlayerPrefs.GetInt(DataString.DIAMOND) >= 15)
        {
            coin += 300;
            coinText.text = coin.ToString();
            PlayerPrefs.SetInt(DataString.COIN, coin);
            PlayerPrefs.SetInt(DataString.DIAMOND, PlayerPrefs.GetInt(DataString.DIAMOND) - 15);
            panelUpgrade.SetActive(false);
            Time.timeScale = 1;
        }
        else
        {
            cantUpgrade.SetActive(true);
        }
    }

    /// <summary>
    /// Closes both upgrade panels and unfreezes time.
    /// </summary>
    public void ButtonCacelUpgrade()
    {
        Time.timeScale = 1;
        cantUpgrade.SetActive(false);
        panelUpgrade.SetActive(false);
    }

    /// <summary>
    /// paused blocks input and end checks in Update. One pause in five also shows a full-screen ad.
    /// </summary>
    public void ButtonPause()
    {
        Time.timeScale = 0;
        paused = true;
        // Only the marker is hidden; serialChooseCheck and chosenObject keep the hold.
        if (pickObject.activeInHierarchy)
        {
            pickObject.SetActive(false);
        }
        panelPause.SetActive(true);
        SoundController.instance.PlaySound(soundGame.buttonClick);
        if (Random.Range(0, 5) == 0)
        {
            AdsController.Instance.ShowFull();
        }
    }

    /// <summary>
    /// Reopens input in Update and resumes at time scale 1.
    /// </summary>
    public void ButtonResume()
    {
        panelPause.SetActive(false);
        paused = false;
        Time.timeScale = 1;
        SoundController.instance.PlaySound(soundGame.buttonClick);
    }

    /// <summary>
    /// Reloads the battle, scene 1 for normal play or scene 2 for the tutorial. gs gameover stops
    /// spawn ticks while the bar fills, and timeScale 1 lets the bar, which uses scaled time, move.
    /// </summary>
    public void ButtonRestart()
    {
        gs = GameState.gameover;
        Time.timeScale = 1;
        if (wavePanel.activeInHierarchy)
        {
            wavePanel.SetActive(false);
        }
        LoadingPanel.gameObject.SetActive(true);
        if (playerSTT == 1)
        {
            async = SceneManager.LoadSceneAsync(1);
            async.allowSceneActivation = false;
        }
        if (playerSTT == 0)
        {
            async = SceneManager.LoadSceneAsync(2);
            async.allowSceneActivation = false;
        }
        SoundController.instance.PlaySound(soundGame.buttonClick);
    }

    /// <summary>
    /// Returns to scene 0 with the world map requested and nextmission cleared, where btnNext sets
    /// it.
    /// </summary>
    public void ButtonMainMenu()
    {
        gs = GameState.gameover;
        Time.timeScale = 1;
        if (wavePanel.activeInHierarchy)
        {
            wavePanel.SetActive(false);
        }
        MenuController.openWorldMap = true;
        MenuController.nextmission = false;
        LoadingPanel.gameObject.SetActive(true);
        async = SceneManager.LoadSceneAsync(0);
        async.allowSceneActivation = false;
        SoundController.instance.PlaySound(soundGame.buttonClick);
    }

    /// <summary>
    /// Flips the SOUND pref between 0 and 1 and applies it; any other stored value is left
    /// unchanged. Each tap also counts toward the eight-tap window that reveals buttonUpSpeed.
    /// </summary>
    public void ButtonSound()
    {
        switch (PlayerPrefs.GetInt(DataString.SOUND))
        {
            case 0:
                PlayerPrefs.SetInt(DataString.SOUND, 1);
                soundbt.GetComponent<Image>().sprite = yes;
                break;
            case 1:
                PlayerPrefs.SetInt(DataString.SOUND, 0);
                soundbt.GetComponent<Image>().sprite = no;
                break;
        }
        SoundController.instance.SetOnOff();
        SoundController.instance.PlaySound(soundGame.buttonClick);
        // The first tap opens a 3 s window, and since checkTest is true right after, that tap
        // counts as one.
        if (!checkTest)
        {
            timeTest = 3;
            checkTest = true;
        }
        if (checkTest)
        {
            sttTest++;
            if (sttTest == 8)
            {
                buttonUpSpeed.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Flips the MUSIC pref and mutes or unmutes the battle music through SetMusic.
    /// </summary>
    public void ButtonMusic()
    {
        switch (PlayerPrefs.GetInt(DataString.MUSIC))
        {
            case 0:
                PlayerPrefs.SetInt(DataString.MUSIC, 1);
                musicbt.GetComponent<Image>().sprite = yes;
                break;
            case 1:
                PlayerPrefs.SetInt(DataString.MUSIC, 0);
                musicbt.GetComponent<Image>().sprite = no;
                break;
        }
        SetMusic();
        SoundController.instance.PlaySound(soundGame.buttonClick);
    }

    /// <summary>
    /// Normal-play audio setup 0.2 s after Start: button sprites from the prefs, the music mute
    /// applied before play starts, and SoundController told to apply its own setting.
    /// </summary>
    private IEnumerator LoadSound()
    {
        yield return new WaitForSeconds(0.2f);
        switch (PlayerPrefs.GetInt(DataString.MUSIC))
        {
            case 0:
                musicbt.GetComponent<Image>().sprite = no;
                break;
            case 1:
                musicbt.GetComponent<Image>().sprite = yes;
                break;
        }
        SetMusic();
        auS.Play();
        switch (PlayerPrefs.GetInt(DataString.SOUND))
        {
            case 0:
                soundbt.GetComponent<Image>().sprite = no;
                break;
            case 1:
                soundbt.GetComponent<Image>().sprite = yes;
                break;
        }
        SoundController.instance.SetOnOff();
    }
    /// <summary>
    /// Mute follows the MUSIC pref: 0 mutes, 1 plays, and other values leave it unchanged.
    /// </summary>
    private void SetMusic()
    {
        switch (PlayerPrefs.GetInt(DataString.MUSIC))
        {
            case 0:
                auS.mute = true;
                break;
            case 1:
                auS.mute = false;
                break;
        }
    }

    /// <summary>
    /// Stores the current time under totaltimewhenout when the app goes to the background;
    /// AddMinutes(0) leaves the time unchanged.
    /// </summary>
    public void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            DateTimeUtils.GetInstance().PutDateTime(System.DateTime.Now.AddMinutes(0), "totaltimewhenout");
        }
    }

    /// <summary>
    /// Stores the same record when the app quits.
    /// </summary>
    public void OnApplicationQuit()
    {
        DateTimeUtils.GetInstance().PutDateTime(System.DateTime.Now.AddMinutes(0), "totaltimewhenout");
    }
    #region video
    /// <summary>
    /// Loads the next rewarded video; it is called from Start and again after each close, so a
    /// fresh ad can be ready for the next win.
    /// </summary>
    private void RequestRewardedVideo()
    {
        string adUnitId = "ca-app-pub-0000000000000000/0000000000";

        AdRequest request = new AdRequest.Builder().Build();
        this.rewardBasedVideo.LoadAd(request, adUnitId);
    }

    /// <summary>
    /// Close and reward handlers are attached only once an ad has loaded and are removed again on
    /// close. Each loaded ad therefore has exactly one set of handlers. videoLoaded is what lets
    /// SetWin offer the x2 button.
    /// </summary>
    private void HandleVideoLoaded(object sender, System.EventArgs eventArgs)
    {
        videoLoaded = true;
        this.rewardBasedVideo.OnAdClosed += this.HandleVideoClosed;
        this.rewardBasedVideo.OnAdRewarded += this.HandleAdRewarded;
    }

    /// <summary>
    /// Removes this ad's handlers before requesting the next one, so the next load adds exactly one
    /// new set.
    /// </summary>
    private void HandleVideoClosed(object sender, System.EventArgs eventArgs)
    {
        this.rewardBasedVideo.OnAdClosed -= this.HandleVideoClosed;
        this.rewardBasedVideo.OnAdRewarded -= this.HandleAdRewarded;
        RequestRewardedVideo();
    }

    /// <summary>
    /// Reward event: pays the doubled rewards.
    /// </summary>
    private void HandleAdRewarded(object sender, Reward reward)
    {
        x2Gift();
    }

    /// <summary>
    /// A battle left behind no longer answers the shared video's events.
    /// </summary>
    void OnDestroy()
    {
        RewardBasedVideoAd.Instance.OnAdLoaded -= this.HandleVideoLoaded;
        RewardBasedVideoAd.Instance.OnAdClosed -= this.HandleVideoClosed;
        RewardBasedVideoAd.Instance.OnAdRewarded -= this.HandleAdRewarded;
    }
    #endregion
    /// <summary>
    /// Doubles rewards by granting the already-paid amounts a second time, then doubling the
    /// displayed figures. For example, coinPlay 150, bonus 100 and lucky 40 add 290 more coins, and
    /// the panel then reads +300, +200 and +80. x2Table 1 is the first-clear table and 2 is the replay
    /// table; luckyCheck picks the row set, as in SetWin.
    /// </summary>
    private void x2Gift()
    {
        switch (x2Table)
        {
            case 1:
                switch (luckyCheck)
                {
                    case 1:
                        coin = coin + coinPlay + bonusCoin + luckyCoin;
                        coinPlay = coinPlay * 2;
                        bonusCoin = bonusCoin * 2;
                        luckyCoin = luckyCoin * 2;
                        textWin.text = "Collect Gold" + "\n" + "Bonus Gold" + "\n" + "Gift" + "\n" + "SkillPoint" + "\n" + "Lucky Box";
                        textScore.text = "+ " + coinPlay + "\n" + "+ " + bonusCoin + "\n" + "+ 4" + "\n" + "+ 4" + "\n" + "+ " + luckyCoin;
                        // Grants the first-clear 2 diamonds and 2 skill points again, so those
                        // rows read +4.
                        PlayerPrefs.SetInt(DataString.DIAMOND, PlayerPrefs.GetInt(DataString.DIAMOND) + 2);
                        PlayerPrefs.SetInt(DataString.SKILLPOINT, PlayerPrefs.GetInt(DataString.SKILLPOINT) + 2);
                        break;
                    case 3:
                        coin = coin + coinPlay + bonusCoin;
                        coinPlay = coinPlay * 2;
                        bonusCoin = bonusCoin * 2;
                        textWin.text = "Collect Gold" + "\n" + "Bonus Gold" + "\n" + "Gift" + "\n" + "SkillPoint" + "\n" + "Lucky Box";
                        textScore.text = "+ " + coinPlay + "\n" + "+ " + bonusCoin + "\n" + "+ 4" + "\n" + "+ 4" + "\n" + "+ 10";
                        // 7 diamonds: the first-clear 2 again plus the box's 5 again, shown as +10
                        // on the box row.
                        PlayerPrefs.SetInt(DataString.DIAMOND, PlayerPrefs.GetInt(DataString.DIAMOND) + 7);
                        PlayerPrefs.SetInt(DataString.SKILLPOINT, PlayerPrefs.GetInt(DataString.SKILLPOINT) + 2);
                        break;
                }
                break;
            case 2:
                switch (luckyCheck)
                {
                    case 0:
                        coin = coin + coinPlay;
                        coinPlay = coinPlay * 2;
                        textWin.text = "Collect Gold";
                        textScore.text = "+ " + coinPlay;
                        break;
                    case 1:
                        coin = coin + coinPlay + luckyCoin;
                        coinPlay = coinPlay * 2;
                        luckyCoin = luckyCoin * 2;
                        textWin.text = "Collect Gold" + "\n" + "Lucky Box";
                        textScore.text = "+ " + coinPlay + "\n" + "+ " + luckyCoin;
                        break;
                    case 3:
                        coin = coin + coinPlay;
                        coinPlay = coinPlay * 2;
                        textWin.text = "Collect Gold" + "\n" + "Lucky Box";
                        textScore.text = "+ " + coinPlay + "\n" + "+ 10";
                        // The box's 5 diamonds again, shown as +10.
                        PlayerPrefs.SetInt(DataString.DIAMOND, PlayerPrefs.GetInt(DataString.DIAMOND) + 5);
                        break;
                }
                break;
        }
        // Saves the new coin total and hides the x2 button, so the reward can be taken once.
        PlayerPrefs.SetInt(DataString.COIN, coin);
        buttonX2video.SetActive(false);
    }
    /// <summary>
    /// Toggles between time scale 1 and 3, showing sprite x0 at triple speed and x2 at normal
    /// speed. Pause, resume, win, loss and scene changes set the time scale themselves.
    /// </summary>
    public void ButtonUpSpeed()
    {
        switch (upSpeed)
        {
            case 0:
                upSpeed = 1;
                Time.timeScale = 3f;
                btUpSpeed.GetComponent<Image>().sprite = x0;
                break;
            case 1:
                upSpeed = 0;
                Time.timeScale = 1;
                btUpSpeed.GetComponent<Image>().sprite = x2;
                break;
        }
        SoundController.instance.PlaySound(soundGame.buttonClick);
    }
}
