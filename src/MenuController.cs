/*
 * Runs the main menu. On start it seeds or resets saved progress in PlayerPrefs according to the
 * tutorial stage, builds achievement and daily-gift rows from XML resources, and shows either the
 * start screen or the world map depending on the static openWorldMap flag. Button handlers go
 * through AllButton and OkTut, and most are gated on the static tutcount. tutcount walks a
 * numbered tutorial in which each step points a hand at a named UI object, optionally after typing
 * text through DisplayText. Update drives the timed UI: the connection wait, the story slideshow,
 * the scene-loading bar and the Escape shortcut. Unit stats come from fixed per-level tables, and
 * energy refills over time up to a cap of 30.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MenuController : MonoBehaviour
{
    public Image avatar;
    public GameObject AvatarPanel, selectAvatar;
    /// <summary>
    /// Story pages revealed one by one by Update while StoryPanel is active; currentstory counts
    /// how many have been shown.
    /// </summary>
    public List<GameObject> storys;
    public GameObject RegistryPanel, StoryPanel,warningdailygift, warningachievment;
    public AudioSource au;
    public GameObject SkipTutPanel, PanelTakeGift;
    public List<MissionNode> missions;
    /// <summary>
    /// Deferred scene load started in UnSkipAllTut; Update activates it once the bar is full.
    /// </summary>
    public AsyncOperation async;
    /// <summary>
    /// Progress of the loading bar on a 0 to 100 scale, advanced by 20 per second in Update.
    /// </summary>
    float timeload = 0f;
    public Text textLoad;
    public Image loadingFill, waitfill;
    public GameObject LoadingPanel,TutPanel, WaitConnectPanel;
    public Text tutText;
    public static IAPBouder iapB;
    /// <summary>
    /// Static, so these values survive scene loads; currentMission is used as a 1-based mission
    /// number, indexing missions at currentMission - 1.
    /// </summary>
    public static int currentPack, currentMission, currentStar, haveBoss, currentDay;
    public IAPController iapPanel;
    /// <summary>
    /// Delay before the first story page appears; after each page, Update resets it to 2 seconds.
    /// </summary>
    float timedelaydisplaystory = .5f;

    /// <summary>
    /// Expects PanelTakeGift's first child to hold the gift Image as its child 0 and the amount
    /// Text as its child 1.
    /// </summary>
    public void DisplayGift(string number, Sprite displayImg)
    {
        PanelTakeGift.transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite = displayImg;
        PanelTakeGift.transform.GetChild(0).GetChild(1).GetComponent<Text>().text = number;
        PanelTakeGift.SetActive(true);
    }

    /// <summary>
    /// Like most handlers, it does nothing until tutcount reaches 100, meaning the tutorial is
    /// finished or skipped.
    /// </summary>
    public void SelectAvatar()
    {
        if (tutcount >= 100)
        {
            if (!AvatarPanel.activeSelf)
            {
                AvatarPanel.SetActive(true);
            }
            else
            {
                AvatarPanel.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Writes large resource amounts and the finished-tutorial flags, and marks every mission in
    /// missions unlocked, so the whole menu is usable at once.
    /// </summary>
    public void HACK()
    {
        PlayerPrefs.SetInt(DataString.GOLD, 100000);
        PlayerPrefs.SetInt(DataString.SKILLPOINT, 10000);
        PlayerPrefs.SetInt(DataString.COIN, 100000);
        PlayerPrefs.SetInt(DataString.DIAMOND, 100000);
        PlayerPrefs.SetInt(DataString.TEST, 1);
        // TUT = 2 makes Awake set tutcount to 100 on later launches.
        PlayerPrefs.SetInt(DataString.TUT, 2);
        tutcount = 100;
        for (int i = 0; i < missions.Count; i++)
        {
            PlayerPrefs.SetInt(missions[i].name + DataString.UNLOCK, 1);
        }
        PlayerPrefs.SetInt(DataString.TOTALMISSION, 60);
    }

    /// <summary>
    /// Besides closing the gift and daily panels, this advances the tutorial when it is waiting on
    /// a gift claim. At step 31 it moves to 32 and types TUT14. At step 36 it moves to 37 and
    /// points at the achievement back button without text.
    /// </summary>
    public void OkTakeGift()
    {
        PanelTakeGift.SetActive(false);
        DailyPanel.SetActive(false);
        if (tutcount == 31)
        {
            DisableTut(15);
            tutcount = 32;
            StartCoroutine(DisplayText(true, DataString.TUT14, true, -1, "btnOKtut"));
        }
        else if (tutcount == 36)
        {
            DisableTut(17);
            tutcount = 37;
            StartCoroutine(DisplayText(false, null, false, 18, "BackAchievmenttutimg"));
        }
        SoundController.instance.PlaySound(soundGame.buttonClick);
    }

    /// <summary>
    /// A stored value of 0 means off; any other value, including the default for a missing key,
    /// means on. Music mutes this object's AudioSource, and sound mutes the SoundController's
    /// source.
    /// </summary>
    void DisplaySetting()
    {
        if (PlayerPrefs.GetInt(DataString.MUSIC) == 0)
        {
            btnMusic.sprite = offSp;
            au.mute = true;
        }
        else
        {
            btnMusic.sprite = onSp;
            au.mute = false;
        }

        if (PlayerPrefs.GetInt(DataString.SOUND) == 0)
        {
            btnSound.sprite = offSp;
            SoundController.instance.au.mute = true;
        }
        else
        {
            btnSound.sprite = onSp;
            SoundController.instance.au.mute = false;
        }
    }


    /// <summary>
    /// Ends a typing step: it clears the text and counter, hides the chief, shows the optional
    /// tutorial image (a negative index skips it), and moves the hand onto the object found by
    /// name.
    /// </summary>
    public void SetHand(int tutimgindex, string targetname)
    {
        tutText.text = string.Empty;
        countText = 0;
        ChiefTut.SetActive(false);
        if (tutimgindex >= 0)
        {
            tutImgdisplay[tutimgindex].gameObject.SetActive(true);
        }
        // GameObject.Find returns null for a missing or inactive object, so each target name must
        // match an active object in the scene.
        target = GameObject.Find(targetname).transform;
        hand.transform.position = target.transform.position;
        hand.SetActive(true);
    }

    /// <summary>
    /// index must be a valid position in tutImgdisplay; callers pass the image of the step being
    /// left.
    /// </summary>
    public void DisableTut(int index)
    {
        countText = 0;
        tutText.text = string.Empty;
        hand.SetActive(false);
        ChiefTut.SetActive(false);
        tutImgdisplay[index].SetActive(false);
    }

    /// <summary>
    /// Typewriter effect for tutorial text. Each call waits 0.003 s of real time, appends one
    /// character and starts itself again. Only the first quarter of the text is typed that way,
    /// then the whole string is set at once. For a 40-character text, countText runs 0 to 10 and
    /// then the full text appears. After that, either the OK button is shown or, with btnOk false,
    /// SetHand points at the target. With displaychief false, no text is typed and SetHand runs at
    /// once.
    /// </summary>
    public IEnumerator DisplayText(bool displaychief, string _textTut, bool btnOk, int tutimgindex, string targetname)
    {
        if (displaychief)
        {
            // The first character is added only when the chief panel opens, which relies on
            // countText having been reset to 0 by SetHand or DisableTut beforehand.
            if (!ChiefTut.activeSelf)
            {
                tutText.text += _textTut[0];
                ChiefTut.SetActive(true);
            }
            if (countText < _textTut.Length / 4)
            {
                // Real-time waits keep the typing running even when the game's time scale is 0.
                yield return new WaitForSecondsRealtime(.003f);
                countText++;
                tutText.text += _textTut[countText];
                StartCoroutine(DisplayText(displaychief, _textTut, btnOk, tutimgindex, targetname));
            }
            else
            {
                tutText.text = _textTut;
                yield return new WaitForSecondsRealtime(.01f);
                if (btnOk)
                {
                    btnOKTut.SetActive(true);
                    StopCoroutine(DisplayText(displaychief, string.Empty, btnOk, -1, targetname));
                }
                else
                {
                    SetHand(tutimgindex, targetname);
                    btnOKTut.SetActive(false);
                    StopCoroutine(DisplayText(displaychief, string.Empty, btnOk, -1, targetname));
                }
            }
        }
        else
        {
            SetHand(tutimgindex, targetname);
            StopCoroutine(DisplayText(displaychief, string.Empty, btnOk, -1, targetname));
        }
    }
    /// <summary>
    /// When the daily-gift timer has run out, the gift becomes available. When the stored day is
    /// exactly 29, every day's done flag is cleared and the cycle restarts at day 1.
    /// </summary>
    private void ResetDailyGift()
    {
        if (DateTimeUtils.GetInstance().GetDurationMinute(DataString.TIMEDAILYGIFT) <= 0)
        {
            activeDailyGift = true;
            if (PlayerPrefs.GetInt(DataString.CURRENTDAY) == 29)
            {
                for (int i = 0; i < dailybouderLS.Count; i++)
                {
                    PlayerPrefs.SetInt(dailybouderLS[i].name + DataString.DONE, 0);
                }
                PlayerPrefs.SetInt(DataString.CURRENTDAY, 1);
                currentDay = 1;
            }
        }
    }

    public void Displaywarning(string s, Vector2 pos)
    {
        // Disabling first makes the following check always pass, so a warning already on screen is
        // replaced with the new text and position.
        warningtextobject.SetActive(false);
        if (!warningtextobject.activeSelf)
        {
            warningText.text = s;
            warningtextobject.transform.position = pos;
            warningtextobject.SetActive(true);
        }
    }

    /// <summary>
    /// Applies the saved level stats to each unit in tutC, matched by the unit's name.
    /// </summary>
    public void SetAllArmy()
    {
        for (int i = 0; i < tutC.Count; i++)
        {
            SetParametArmy(tutC[i].name, tutC[i]);
        }
    }

    /// <summary>
    /// Each case holds six-entry tables for health, damage, recharge and price, one entry per level
    /// 1 to 6. A null table leaves that stat as it already is on the unit. Names without a case are
    /// left untouched.
    /// </summary>
    public void SetParametArmy(string name, TurtleController ttC)
    {
        switch (name)
        {
            case "SheldonArcher":
                // For this unit the level key is built from the name argument; the other cases
                // build it from the component's GameObject name.
                SetLevelStats(ttC, PlayerPrefs.GetInt(name + DataString.LEVEL),
                    new int[] { 50, 55, 60, 65, 70, 75 },
                    new int[] { 25, 27, 29, 31, 33, 35 },
                    new float[] { 7, 7, 6, 6, 5, 5 },
                    new int[] { 85, 80, 75, 70, 65, 60 });
                break;
            case "SheldonShield":
                SetLevelStats(ttC, PlayerPrefs.GetInt(ttC.gameObject.name + DataString.LEVEL),
                    new int[] { 120, 140, 160, 190, 220, 250 },
                    null,
                    new float[] { 7, 7, 6, 6, 5, 5 },
                    new int[] { 30, 30, 25, 25, 20, 20 });
                break;
            case "SheldonPaladin":
                SetLevelStats(ttC, PlayerPrefs.GetInt(ttC.gameObject.name + DataString.LEVEL),
                    new int[] { 50, 55, 60, 65, 70, 80 },
                    new int[] { 65, 67, 69, 71, 73, 75 },
                    new float[] { 10, 9, 9, 8, 8, 7 },
                    new int[] { 100, 90, 80, 70, 60, 50 });
                break;
            case "SheldonMage":
                SetLevelStats(ttC, PlayerPrefs.GetInt(ttC.gameObject.name + DataString.LEVEL),
                    new int[] { 50, 55, 55, 60, 60, 70 },
                    new int[] { 15, 15, 20, 20, 20, 25 },
                    new float[] { 15, 13, 13, 11, 10, 8 },
                    new int[] { 170, 160, 160, 150, 150, 140 });
                break;
            case "SheldonPriest":
                SetLevelStats(ttC, PlayerPrefs.GetInt(ttC.gameObject.name + DataString.LEVEL),
                    new int[] { 50, 55, 55, 60, 60, 65 },
                    new int[] { 5, 6, 7, 8, 9, 10 },
                    new float[] { 10, 9, 8, 7, 6, 5 },
                    new int[] { 35, 35, 35, 30, 30, 25 });
                break;
            case "SheldonSacrifice":
                SetLevelStats(ttC, PlayerPrefs.GetInt(ttC.gameObject.name + DataString.LEVEL),
                    new int[] { 50, 55, 55, 60, 60, 65 },
                    null,
                    new float[] { 10, 9, 8, 7, 6, 5 },
                    new int[] { 170, 160, 150, 140, 130, 120 });
                break;
            case "SheldonSnowballGun":
                SetLevelStats(ttC, PlayerPrefs.GetInt(ttC.gameObject.name + DataString.LEVEL),
                    new int[] { 30, 35, 40, 45, 50, 50 },
                    new int[] { 25, 27, 29, 31, 33, 35 },
                    new float[] { 10, 9, 8, 7, 6, 5 },
                    new int[] { 135, 130, 125, 120, 115, 110 });
                break;
            case "SheldonGiant":
                SetLevelStats(ttC, PlayerPrefs.GetInt(ttC.gameObject.name + DataString.LEVEL),
                    new int[] { 50, 55, 55, 60, 60, 65 },
                    null,
                    new float[] { 10, 9, 9, 8, 8, 8 },
                    new int[] { 170, 160, 160, 150, 150, 135 });
                break;
            case "SheldonDarkArcher":
                SetLevelStats(ttC, PlayerPrefs.GetInt(ttC.gameObject.name + DataString.LEVEL),
                    new int[] { 30, 35, 40, 45, 50, 50 },
                    new int[] { 25, 27, 29, 31, 33, 35 },
                    new float[] { 15, 14, 13, 12, 11, 10 },
                    new int[] { 135, 130, 125, 120, 115, 110 });
                break;
            case "SheldonPunisher":
                SetLevelStats(ttC, PlayerPrefs.GetInt(ttC.gameObject.name + DataString.LEVEL),
                    new int[] { 50, 55, 55, 60, 60, 65 },
                    null,
                    new float[] { 10, 9, 9, 8, 8, 8 },
                    new int[] { 170, 160, 160, 150, 150, 135 });
                break;
            case "SheldonRocket":
                SetLevelStats(ttC, PlayerPrefs.GetInt(ttC.gameObject.name + DataString.LEVEL),
                    new int[] { 60, 65, 70, 75, 80, 85 },
                    new int[] { 10, 12, 14, 16, 18, 20 },
                    new float[] { 15, 14, 13, 12, 11, 10 },
                    new int[] { 250, 240, 230, 220, 210, 200 });
                break;
            case "SheldonFireTorch":
                SetLevelStats(ttC, PlayerPrefs.GetInt(ttC.gameObject.name + DataString.LEVEL),
                    null,
                    null,
                    new float[] { 35, 34, 33, 32, 31, 30 },
                    new int[] { 150, 145, 140, 135, 130, 120 });
                break;
            case "SheldonSpears":
                SetLevelStats(ttC, PlayerPrefs.GetInt(ttC.gameObject.name + DataString.LEVEL),
                    new int[] { 100, 105, 110, 115, 120, 120 },
                    new int[] { 35, 37, 39, 41, 43, 45 },
                    new float[] { 15, 14, 13, 12, 11, 10 },
                    new int[] { 125, 120, 115, 110, 105, 100 });
                break;
            case "SheldonWizard":
                SetLevelStats(ttC, PlayerPrefs.GetInt(ttC.gameObject.name + DataString.LEVEL),
                    new int[] { 50, 50, 55, 55, 60, 60 },
                    new int[] { 20, 22, 24, 26, 28, 30 },
                    new float[] { 30, 28, 26, 24, 22, 20 },
                    new int[] { 250, 240, 160, 150, 150, 135 });
                break;
            case "SheldonWitcher":
                SetLevelStats(ttC, PlayerPrefs.GetInt(ttC.gameObject.name + DataString.LEVEL),
                    new int[] { 50, 55, 55, 60, 60, 65 },
                    null,
                    new float[] { 10, 9, 9, 8, 8, 8 },
                    new int[] { 170, 160, 160, 150, 150, 135 });
                break;
        }
    }

    /// <summary>
    /// Level 1 to 6 maps to array index 0 to 5. Level 0, which is what a missing key reads as, or
    /// any level above 6, returns without changing anything. For example, SheldonArcher at level 3
    /// uses index 2: health 60, damage 29, recharge 6, price 75.
    /// </summary>
    void SetLevelStats(TurtleController ttC, int level, int[] health, int[] damage, float[] recharge, int[] price)
    {
        if (level < 1 || level > 6)
        {
            return;
        }
        int i = level - 1;
        if (health != null)
        {
            ttC.healthPoint = health[i];
        }
        if (damage != null)
        {
            ttC.totalDamage = damage[i];
        }
        // recharge and price are always indexed, so every case must pass them non-null.
        ttC.reCharge = recharge[i];
        ttC.totalPrice = price[i];
    }

    /// <summary>
    /// Applies the saved tutorial stage before Start runs. TUT 0 resets the starting inventory,
    /// army, unlocks and gift state and begins the tutorial at step 0. TUT 1 resets gift progress
    /// and resumes at step 28, the daily-gift part. TUT 2 marks the tutorial done with tutcount
    /// 100. For any other value tutcount keeps its static value.
    /// </summary>
    private void Awake()
    {
        if (PlayerPrefs.GetInt(DataString.TUT) == 0)
        {
            PlayerPrefs.DeleteKey(DataString.TIMEDAILYGIFT);
            PlayerPrefs.SetInt(DataString.CURRENTDAY, 1);
            PlayerPrefs.SetInt("DAY1" + DataString.DONE, 0);
            PlayerPrefs.SetInt("I am Beginer" + DataString.DONE, 0);
            PlayerPrefs.SetInt("I am Beginer" + DataString.CURRENT, 0);
            PlayerPrefs.SetInt(DataString.COIN, 300);
            PlayerPrefs.SetInt(DataString.SKILLPOINT, 1);
            PlayerPrefs.SetInt(DataString.GOLD, 1);
            PlayerPrefs.SetString(DataString.ARMY, "SheldonArcher@SheldonShield");
            PlayerPrefs.SetInt("SheldonPaladin" + DataString.UNLOCK, 0);
            PlayerPrefs.SetInt("SheldonPaladin" + DataString.LEVEL, 0);
            PlayerPrefs.SetInt("SheldonShield" + DataString.UNLOCK, 1);
            PlayerPrefs.SetInt("SheldonShield" + DataString.LEVEL, 1);
            PlayerPrefs.SetInt("SheldonArcher" + DataString.UNLOCK, 1);
            PlayerPrefs.SetInt("SheldonArcher" + DataString.LEVEL, 1);
            PlayerPrefs.SetInt("SheldonChief" + DataString.UNLOCK, 1);
            PlayerPrefs.SetInt("SheldonChief" + DataString.LEVEL, 1);
            PlayerPrefs.SetInt("DieForFreedom" + DataString.UNLOCK, 1);
            PlayerPrefs.SetInt("FireBalls" + DataString.UNLOCK, 1);
            PlayerPrefs.SetInt("Freeze" + DataString.UNLOCK, 1);
            PlayerPrefs.SetInt(DataString.TOTALMISSION, 0);
            PlayerPrefs.SetString(DataString.ITEM, null);
            PlayerPrefs.SetString(DataString.SKILL, "FireBalls");
            // The item and skill lists are scrolled to the start and locked so the tutorial hand
            // targets stay in place.
            itemscroll.horizontalNormalizedPosition = 0;
            skillscroll.horizontalNormalizedPosition = 0;
            itemscroll.enabled = false;
            skillscroll.enabled = false;
            tutcount = 0;
        }
        else if (PlayerPrefs.GetInt(DataString.TUT) == 1)
        {
            PlayerPrefs.DeleteKey(DataString.TIMEDAILYGIFT);
            PlayerPrefs.SetInt(DataString.CURRENTDAY, 1);
            PlayerPrefs.SetInt(DataString.COIN, 100);
            PlayerPrefs.SetInt("DAY1" + DataString.DONE, 0);
            PlayerPrefs.SetInt("I am Beginer" + DataString.DONE, 0);
            // Presets progress of the beginner achievement to 1, so it is already complete when
            // the achievement step of the tutorial is reached.
            PlayerPrefs.SetInt("I am Beginer" + DataString.CURRENT, 1);
            tutcount = 28;
            itemscroll.enabled = true;
            skillscroll.enabled = true;
        }
        else if (PlayerPrefs.GetInt(DataString.TUT) == 2)
        {
            tutcount = 100;
            itemscroll.enabled = true;
            skillscroll.enabled = true;
        }
    }

    /// <summary>
    /// Stores the typed name as the username and closes registration; an empty field only shows a
    /// warning over this object.
    /// </summary>
    public void RegistryBtn()
    {
        if (string.IsNullOrEmpty(usernamefield.text))
        {
            Displaywarning("Do not empty", transform.position);
        }
        else
        {
            PlayerPrefs.SetString(DataString.USERNAME, usernamefield.text);
            RegistryPanel.SetActive(false);
            usernameText.text = usernamefield.text;
        }
    }

    /// <summary>
    /// First-run setup happens only when no username is stored. It writes the default currencies,
    /// settings, army and unlocks, then opens the registry panel. Every run then loads the selected
    /// item, skill and army lists and builds the achievement and daily-gift rows.
    /// </summary>
    void Init()
    {
        if (!PlayerPrefs.HasKey(DataString.USERNAME))
        {
            RegistryPanel.SetActive(true);
            PlayerPrefs.SetString(DataString.ITEM, string.Empty);
            PlayerPrefs.SetInt(DataString.SOUND, 1);
            PlayerPrefs.SetInt(DataString.MUSIC, 1);
            PlayerPrefs.SetInt(DataString.DIAMOND, 10);
            PlayerPrefs.SetInt(DataString.COIN, 300);
            PlayerPrefs.SetInt(DataString.SKILLPOINT, 1);
            PlayerPrefs.SetInt(DataString.ENERGY, 10);
            PlayerPrefs.SetInt(DataString.BRONZE, 0);
            PlayerPrefs.SetInt(DataString.SILVER, 0);
            PlayerPrefs.SetInt(DataString.GOLD, 1);
            PlayerPrefs.SetInt(DataString.MUSIC, 1);
            PlayerPrefs.SetInt(DataString.CURRENTDAY, 1);
            PlayerPrefs.SetInt(DataString.TOTALMISSION, 0);
            PlayerPrefs.SetString(DataString.ARMY, "SheldonArcher@SheldonShield");
            PlayerPrefs.SetInt(DataString.TUT, 0);
            PlayerPrefs.SetInt("DieForFreedom" + DataString.UNLOCK, 1);
            PlayerPrefs.SetInt("FireBalls" + DataString.UNLOCK, 1);
            PlayerPrefs.SetInt("Freeze" + DataString.UNLOCK, 1);
            PlayerPrefs.SetString(DataString.ITEM, null);
            PlayerPrefs.SetString(DataString.SKILL, "FireBalls");
            // The first three entries of ArmyPanel.armys (indices 0 to 2) start unlocked at level
            // 1; the rest start locked.
            for (int i = 0; i < ArmyPanel.armys.Count; i++)
            {
                if (i <= 2)
                {
                    PlayerPrefs.SetInt(ArmyPanel.armys[i].name + DataString.UNLOCK, 1);
                    PlayerPrefs.SetInt(ArmyPanel.armys[i].name + DataString.LEVEL, 1);
                }
                else
                {
                    PlayerPrefs.SetInt(ArmyPanel.armys[i].name + DataString.UNLOCK, 0);
                }
            }
        }
        currentDay = PlayerPrefs.GetInt(DataString.CURRENTDAY);
        // Selections are stored as '@'-joined names. For example, "SheldonArcher@SheldonShield"
        // gives two army entries; empty pieces, such as from an empty string, are skipped.
        string[] items = PlayerPrefs.GetString(DataString.ITEM).Split('@');
        if (items.Length > 0)
        {
            for (int i = 0; i < items.Length; i++)
            {
                if (!string.IsNullOrEmpty(items[i]))
                {
                    itemSelect.Add(items[i]);
                }
            }
        }
        string[] skill = PlayerPrefs.GetString(DataString.SKILL).Split('@');
        if (skill.Length > 0)
        {
            for (int i = 0; i < skill.Length; i++)
            {
                if (!string.IsNullOrEmpty(skill[i]))
                {
                    skillSelect.Add(skill[i]);
                }
            }
        }
        string[] armySelect = PlayerPrefs.GetString(DataString.ARMY).Split('@');
        if (armySelect.Length > 0)
        {
            for (int i = 0; i < armySelect.Length; i++)
            {
                if (!string.IsNullOrEmpty(armySelect[i]))
                {
                    this.armySelect.Add(armySelect[i]);
                }
            }
        }
        XmlDocument xmAchivment = new XmlDocument();
        // Each achievement node's attributes fill one row under GridAchi. int.Parse throws if a
        // total or reward amount attribute is not a whole number.
        TextAsset achi = Resources.Load<TextAsset>("Achievment");
        xmAchivment.LoadXml(achi.text);

        foreach (XmlElement node in xmAchivment.SelectNodes(DataString.PATHACHIEVMENTXML))
        {
            AchievmentBouder ach = Instantiate(achibouder, GridAchi.transform);
            ach.Display(node.GetAttribute(DataString.NAMENODEACHI), int.Parse(node.GetAttribute(DataString.TOTALNODEACHI)), node.GetAttribute(DataString.NAMEREWARDNODEACHI), node.GetAttribute(DataString.DESACHI), int.Parse(node.GetAttribute(DataString.NUMBERGETACHI)));
            achibouderLS.Add(ach);
        }
        countdaily = 0;
        XmlDocument xmDailyGift = new XmlDocument();
        TextAsset dailyGift = Resources.Load<TextAsset>("DailyGift");
        xmDailyGift.LoadXml(dailyGift.text);
        // countdaily gives each daily row its 1-based day number in document order.
        foreach (XmlElement node in xmDailyGift.SelectNodes(DataString.PATHDAILYGIFTXML))
        {
            DailyGiftBouder dl = Instantiate(dailybouder, GridDaily.transform);
            countdaily++;
            dl.Display(node.GetAttribute(DataString.NAMEREWARDDL), node.GetAttribute(DataString.NUMBERREWARDDL), countdaily);
            dailybouderLS.Add(dl);
        }


        // instanceBegin is static, so WaveController.wc.Init runs once per app session, not on
        // every return to the menu.
        if (!instanceBegin)
        {
            WaveController.wc.Init();
            instanceBegin = true;
        }
    }

    public AchievmentBouder achibouder;
    public DailyGiftBouder dailybouder;
    public GameObject GridAchi, GridDaily;
    public ArmyPanel ArmyPanel;
    /// <summary>
    /// Rows created in Init; checkAchi and ResetDailyGift walk these lists.
    /// </summary>
    public List<AchievmentBouder> achibouderLS = new List<AchievmentBouder>();
    public List<DailyGiftBouder> dailybouderLS = new List<DailyGiftBouder>();
    /// <summary>
    /// Set elsewhere before this scene loads: openWorldMap opens the map directly, and nextmission
    /// advances to the next mission after a win.
    /// </summary>
    public static bool openWorldMap, nextmission;
    public GameObject StartPanel, WorldPanel, AchievmentPanel, SettingPanel, DailyPanel, WarningUnlockPanel;

    public MissionInfoPanel missionInfoPanel;
    public ShopPanel shopPanel;
    /// <summary>
    /// Set in Start, after Init and DisplaySetting have run.
    /// </summary>
    public static MenuController mc;
    public List<string> itemSelect;
    public List<string> skillSelect;
    public List<string> armySelect;
    public Text diamondText, coinText, starText, energyText, usernameText;
    public Image btnSound, btnMusic;
    public Sprite onSp, offSp;
    public ScrollRect worldscroll, dailyscroll, itemscroll, skillscroll, achiscroll;

    public GameObject hand;
    Transform target;
    public List<GameObject> tutImgdisplay;
    /// <summary>
    /// Current tutorial step. Values of 100 or more mean the tutorial is over. 51 and 52 are extra
    /// steps inserted between 2→3 and 21→22.
    /// </summary>
    public static int tutcount;
    public GameObject btnOKTut, ChiefTut;
    int countText = 0;
    public GameObject warningtextobject;
    public Text warningText;
    public List<TurtleController> tutC;
    public InputField usernamefield;
    int currentstory = 0;
    public static int mode = 0;
    public GameObject InfoPanel;
    /// <summary>
    /// skiptut holds the TEST flag read when Play is pressed: 0 means the player has not yet chosen
    /// to skip or take the tutorial.
    /// </summary>
    int countdaily = 0, skiptut = 0;
    float energyAdd;
    int ran;
    float timewaitconnect = 0;
    public static bool havedailygift;
    public static bool activeDailyGift;
    static bool instanceBegin;
    public void Info()
    {
        if (tutcount >= 100)
        {
            if (!InfoPanel.activeSelf)
            {
                InfoPanel.SetActive(true);
            }
            else
            {
                InfoPanel.SetActive(false);
            }
        }
    }
    public void DisplayComponent()
    {
        // Concatenating with string.Empty turns the stored integers into display text.
        diamondText.text = string.Empty + PlayerPrefs.GetInt(DataString.DIAMOND);
        coinText.text = string.Empty + PlayerPrefs.GetInt(DataString.COIN);
        energyText.text = string.Empty + PlayerPrefs.GetInt(DataString.ENERGY);
    }
    /// <summary>
    /// Runs four independent UI timers each frame. Several panels can be active at once, so more
    /// than one block may run in the same frame.
    /// </summary>
    void Update()
    {
        if (LoadingPanel.gameObject.activeSelf)
        {
            if (timeload < 100f)
            {
                // At 20 units per second the bar fills in about 5 seconds of scaled time, whatever
                // the real load speed.
                timeload += Time.deltaTime * 20;
            }
            loadingFill.fillAmount = timeload / 100f;
            // With allowSceneActivation false, Unity holds progress at 0.9 until activation is
            // allowed. Image.fillAmount is clamped to 1, so overshooting timeload still satisfies
            // the check.
            if (async.progress >= 0.9f && loadingFill.fillAmount == 1)
            {
                AdsController.Instance.HideBanner();
                async.allowSceneActivation = true;
            }

        }
        if (StoryPanel.activeSelf)
        {
            // Pages advance every 2 seconds, or sooner on a click. Once all pages are shown, the
            // next tick or click closes the panel. Timer and click can both fire in one frame,
            // revealing two pages.
            timedelaydisplaystory -= Time.deltaTime;
            if (timedelaydisplaystory <= 0)
            {
                if (currentstory < storys.Count)
                {
                    storys[currentstory].SetActive(true);
                    timedelaydisplaystory = 2;
                    currentstory++;
                }
                else if (currentstory == storys.Count)
                {
                    StoryPanel.SetActive(false);
                }
            }
            if (Input.GetMouseButtonDown(0))
            {
                if (currentstory < storys.Count)
                {
                    storys[currentstory].SetActive(true);
                    currentstory++;
                    timedelaydisplaystory = 2;
                }
                else if (currentstory == storys.Count)
                {
                    StoryPanel.SetActive(false);
                }
            }
        }
        if (WaitConnectPanel.activeSelf)
        {
            if (timewaitconnect < 10f)
            {
                // The wait bar fills at 3 units per second, reaching 10 in about 3.3 seconds. The
                // map appears once it passes 3, after about one second.
                timewaitconnect += Time.deltaTime * 3;
            }
            else if (WaitConnectPanel.activeSelf)
            {
                WaitConnectPanel.SetActive(false);
                // With skiptut 0, the skip-tutorial prompt and the story are shown. With 1, the
                // tutorial opens at its first step (tutcount 0) or at the daily-gift part
                // (tutcount 28); any other tutcount opens nothing.
                if (skiptut == 0)
                {
                    SkipTutPanel.SetActive(true);
                    StoryPanel.SetActive(true);
                }
                else if (skiptut == 1)
                {
                    AdsController.Instance.HideBanner();
                    if (tutcount == 0)
                    {
                        TutPanel.SetActive(true);
                        StartCoroutine(DisplayText(true, DataString.TUT1, true, -1, "btnOKtut"));
                        worldscroll.enabled = false;
                        worldscroll.horizontalNormalizedPosition = 0;
                    }
                    else if (tutcount == 28)
                    {
                        TutPanel.SetActive(true);
                        StartCoroutine(DisplayText(true, DataString.TUT13, true, -1, "btnOKtut"));
                        worldscroll.enabled = false;
                        worldscroll.horizontalNormalizedPosition = 0;
                    }
                }
            }
            // timewaitconnect stops growing at 10, and the panel is hidden in that same frame, so
            // the branch above runs once per wait.
            waitfill.fillAmount = timewaitconnect / 10f;
            if (timewaitconnect >= 3f)
            {
                if (!WorldPanel.activeSelf)
                {
                    WorldPanel.SetActive(true);
                    starText.text = PlayerPrefs.GetInt(DataString.STAR) + "/180";
                    usernameText.text = PlayerPrefs.GetString(DataString.USERNAME);
                    DisplayComponent();
                }
            }
        }
        // Escape returns from the world map to the start screen only when no overlay panel or
        // loading screen is open.
        if (!StartPanel.activeSelf && WorldPanel.activeSelf && !missionInfoPanel.gameObject.activeSelf && !shopPanel.gameObject.activeSelf && !DailyPanel.activeSelf && !AchievmentPanel.activeSelf && !iapPanel.gameObject.activeSelf && !SettingPanel.activeSelf && !TutPanel.activeSelf && !LoadingPanel.activeSelf)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                StartPanel.SetActive(true);
                WorldPanel.SetActive(false);
                openWorldMap = false;
            }

        }
    }
    /// <summary>
    /// Saves TEST 1 and TUT 2 so later launches skip both the prompt and the tutorial, and unlocks
    /// every scroll view that the tutorial had disabled.
    /// </summary>
    public void SkipAllTut()
    {
        PlayerPrefs.SetInt(DataString.TEST, 1);
        PlayerPrefs.SetInt(DataString.TUT, 2);
        // Clearing this progress removes the preset from Awake, so the beginner achievement is no
        // longer counted as complete.
        PlayerPrefs.SetInt("I am Beginer" + DataString.CURRENT, 0);
        warningachievment.SetActive(false);
        tutcount = 100;
        SkipTutPanel.SetActive(false);
        worldscroll.enabled = true;
        itemscroll.enabled = true;
        skillscroll.enabled = true;
        achiscroll.enabled = true;
        dailyscroll.enabled = true;
        SoundController.instance.PlaySound(soundGame.buttonClick);
    }
    /// <summary>
    /// Starts loading build scene 2 with activation held back; Update shows the loading bar and
    /// activates the scene when both are done.
    /// </summary>
    public void UnSkipAllTut()
    {
        if (skiptut == 0)
        {
            LoadingPanel.gameObject.SetActive(true);
            async = SceneManager.LoadSceneAsync(2, LoadSceneMode.Single);
            async.allowSceneActivation = false;
            SkipTutPanel.SetActive(false);
            SoundController.instance.PlaySound(soundGame.buttonClick);
        }
    }
    /// <summary>
    /// Order matters here: Init loads saved data and builds the rows, and DisplaySetting mutes
    /// audio before the panels are chosen. The energy refill must run before addenergy starts.
    /// </summary>
    void Start()
    {
        mode = 1;
        MissionInfoPanel.changeshop = 0;
        tutText.text = string.Empty;
        textLoad.text = DataString.infoLoading[Random.Range(0, DataString.infoLoading.Length)];
        Init();
        DisplaySetting();

        mc = this;
        if (openWorldMap)
        {
            StartPanel.SetActive(false);
            WorldPanel.SetActive(true);
            if (tutcount == 0)
            {                
                    TutPanel.SetActive(true);
                    StartCoroutine(DisplayText(true, DataString.TUT1, true, -1, "btnOKtut"));
                    worldscroll.enabled = false;
                    worldscroll.horizontalNormalizedPosition = 0;                
            }
            else if (tutcount == 28)
            {                
                    TutPanel.SetActive(true);
                    StartCoroutine(DisplayText(true, DataString.TUT13, true, -1, "btnOKtut"));
                    worldscroll.enabled = false;
                    worldscroll.horizontalNormalizedPosition = 0;               
            }
            if (tutcount >= 100)
            {
                // Random.Range with ints excludes the upper bound, so ran is 0 to 99 and 41 of 100
                // values show a full-screen ad.
                ran = Random.Range(0, 100);
                if (ran <= 40)
                {
                    AdsController.Instance.ShowFull();
                }
                worldscroll.enabled = true;
                // Set when returning from a won mission. The map opens on the following mission if
                // it is unlocked; otherwise the unlock warning is shown. After the last mission
                // there is none to open.
                if (nextmission && currentMission < missions.Count)
                {
                    currentMission++;
                    currentStar = 0;
                    if (PlayerPrefs.GetInt(missions[currentMission - 1].name + DataString.UNLOCK) == 1)
                    {
                        missionInfoPanel.DisplayMapInfo();
                        missionInfoPanel.DisplayWhenOpenCampainMode();
                    }
                    else
                    {
                        WarningUnlockPanel.SetActive(true);
                    }
                    nextmission = false;
                    worldscroll.horizontalNormalizedPosition = (float)(currentMission - 1) / 60;
                }
                if (havedailygift)
                {
                    warningdailygift.SetActive(true);
                }
            }
            usernameText.text = PlayerPrefs.GetString(DataString.USERNAME);
            DisplayComponent();
        }
        else
        {
            StartPanel.SetActive(true);
            WorldPanel.SetActive(false);
            worldscroll.horizontalNormalizedPosition = 0;
            if (tutcount >= 100)
            {
                worldscroll.enabled = true;
            }
            ran = Random.Range(0, 100);
            if (ran <= 40)
            {
                AdsController.Instance.ShowFull();
            }
            AdsController.Instance.ShowBanner();
        }
        starText.text = PlayerPrefs.GetInt(DataString.STAR) + "/180";
        itemscroll.horizontalNormalizedPosition = 0;
        skillscroll.horizontalNormalizedPosition = 0;
        if (PlayerPrefs.GetInt(DataString.ENERGY) < 30)
        {
            // Offline refill: the stored time of the last pause or quit gives a negative duration
            // in seconds, so it is negated and divided by 300, one energy per 5 minutes as in
            // addenergy. For example, -900 seconds gives energyAdd = 3, and RoundToInt turns 1.6
            // into 2.
            energyAdd = (-1f * DateTimeUtils.GetInstance().GetDurationMinute("totaltimewhenout")) / 300f;
            // The refill is clamped so energy never rises above 30.
            if (PlayerPrefs.GetInt(DataString.ENERGY) + Mathf.RoundToInt(energyAdd) <= 30)
            {
                PlayerPrefs.SetInt(DataString.ENERGY, PlayerPrefs.GetInt(DataString.ENERGY) + Mathf.RoundToInt(energyAdd));
            }
            else
            {
                PlayerPrefs.SetInt(DataString.ENERGY, 30);
            }

        }
        // The coroutine restarts itself every time, so calling it once here keeps it running for
        // the life of this object.
        StartCoroutine(addenergy());

        checkAchi();
    }
    /// <summary>
    /// Adds one energy every 300 seconds of scaled time while below 30, refreshes the counters,
    /// then schedules the next run.
    /// </summary>
    IEnumerator addenergy()
    {
        yield return new WaitForSeconds(300);
        if (PlayerPrefs.GetInt(DataString.ENERGY) < 30)
        {
            PlayerPrefs.SetInt(DataString.ENERGY, PlayerPrefs.GetInt(DataString.ENERGY) + 1);
            DisplayComponent();
        }
        StartCoroutine(addenergy());
    }
    /// <summary>
    /// Index 0 is Play: it checks the daily gift, starts the connection wait and reads the skip
    /// flag. 1 opens the shop, 2 toggles settings, and 3 starts survival mode or the energy store.
    /// 4 shows a warning, 5 does nothing, 6 handles achievements, 7 the daily panel, 8 collects a
    /// gift, and 9 closes the unlock warning.
    /// </summary>
    public void AllButton(int index)
    {
        switch (index)
        {
            case 0:
                if (tutcount>=100)
                {
                    if (DateTimeUtils.GetInstance().GetDurationMinute(DataString.TIMEDAILYGIFT) <= 0)
                    {
                        ResetDailyGift();
                        DailyPanel.SetActive(true);
                        warningdailygift.SetActive(true);
                        havedailygift = true;
                        // Day 1 to 10 scrolls to the top, 11 to 20 to the middle and 21 to 28 to
                        // the bottom, since a boundary day such as 10 matches the earlier branch.
                        // Day 29 and later leave the scroll where it is.
                        if (currentDay >= 1 && currentDay <= 10)
                        {
                            dailyscroll.verticalNormalizedPosition = 1;
                        }
                        else if (currentDay >= 10 && currentDay <= 20)
                        {
                            dailyscroll.verticalNormalizedPosition = .5f;
                        }
                        else if (currentDay >= 20 && currentDay <= 28)
                        {
                            dailyscroll.verticalNormalizedPosition = 0;
                        }
                        AdsController.Instance.HideBanner();
                    }
                }
                SoundController.instance.PlaySound(soundGame.buttonClick);
                timewaitconnect = 0;
                WaitConnectPanel.SetActive(true);
                StartPanel.SetActive(false);
                // TEST is 0 until the player chooses to skip or take the tutorial, which decides
                // what Update does at the end of the wait.
                skiptut = PlayerPrefs.GetInt(DataString.TEST);

                break;
            case 1:
                if (tutcount >= 100)
                {
                    ran = Random.Range(0, 100);
                    if (ran <= 40)
                    {
                        AdsController.Instance.ShowFull();
                    }
                    MissionInfoPanel.changeshop = 0;
                    shopPanel.ShowMe(0);
                    SoundController.instance.PlaySound(soundGame.buttonClick);
                }

                break;
            case 2:
                if (tutcount >= 100)
                {
                    AdsController.Instance.HideBanner();
                    SoundController.instance.PlaySound(soundGame.buttonClick);
                    if (!SettingPanel.activeSelf)
                    {
                        SettingPanel.SetActive(true);
                    }
                    else
                    {
                        SettingPanel.SetActive(false);
                    }
                }

                break;
            case 3:
                if (tutcount >= 100)
                {
                    SoundController.instance.PlaySound(soundGame.buttonClick);
                    // Survival mode needs at least one energy; with none, the store opens on tab
                    // 2.
                    if (PlayerPrefs.GetInt(DataString.ENERGY) > 0)
                    {
                        missionInfoPanel.DisplayWhenOpenSurvivalMode();
                    }
                    else
                    {
                        OpenIapPanel(2);
                    }
                }

                break;
            case 4:
                if (tutcount >= 100)
                {
                    SoundController.instance.PlaySound(soundGame.buttonClick);
                    Displaywarning("Coming Soon", transform.position);
                }

                break;
            case 5:
                break;
            case 6:
                if (tutcount >= 100)
                {
                    AdsController.Instance.HideBanner();
                    SoundController.instance.PlaySound(soundGame.buttonClick);
                    if (!AchievmentPanel.activeSelf)
                    {
                        AchievmentPanel.SetActive(true);
                        achiscroll.verticalNormalizedPosition = 1;
                    }
                    else
                    {
                        AchievmentPanel.SetActive(false);
                        checkAchi();
                    }
                }
                else if (tutcount == 33)
                {
                    AdsController.Instance.HideBanner();
                    SoundController.instance.PlaySound(soundGame.buttonClick);
                    if (!AchievmentPanel.activeSelf)
                    {
                        tutcount = 34;
                        AchievmentPanel.SetActive(true);
                        DisableTut(16);
                        StartCoroutine(DisplayText(true, DataString.TUT141, true, -1, "btnOKtut"));
                        achiscroll.verticalNormalizedPosition = 1;
                        achiscroll.enabled = false;
                    }
                }
                else if (tutcount == 37)
                {
                    AdsController.Instance.HideBanner();
                    SoundController.instance.PlaySound(soundGame.buttonClick);
                    AchievmentPanel.SetActive(false);
                    DisableTut(18);
                    StartCoroutine(DisplayText(true, DataString.TUT15, true, -1, "btnOKtut"));
                    PlayerPrefs.SetInt(DataString.TUT, 2);
                    achiscroll.enabled = true;
                    tutcount = 38;
                }

                break;
            case 7:
                if (tutcount >= 100)
                {
                    AdsController.Instance.HideBanner();
                    SoundController.instance.PlaySound(soundGame.buttonClick);
                    if (!DailyPanel.activeSelf)
                    {
                        DailyPanel.SetActive(true);
                        if (currentDay >= 1 && currentDay <= 10)
                        {
                            dailyscroll.verticalNormalizedPosition = 1;
                        }
                        else if (currentDay >= 10 && currentDay <= 20)
                        {
                            dailyscroll.verticalNormalizedPosition = .5f;
                        }
                        else if (currentDay >= 20 && currentDay <= 28)
                        {
                            dailyscroll.verticalNormalizedPosition = 0;
                        }
                    }
                    else
                    {
                        DailyPanel.SetActive(false);
                    }
                }
                else if (tutcount == 29)
                {
                    AdsController.Instance.HideBanner();
                    SoundController.instance.PlaySound(soundGame.buttonClick);
                    tutcount = 30;
                    activeDailyGift = true;
                    DailyPanel.SetActive(true);
                    dailyscroll.verticalNormalizedPosition = 1;
                    dailyscroll.enabled = false;
                    DisableTut(14);
                    StartCoroutine(DisplayText(false, null, false, 15, "CollectDailyGifttutimg"));
                }

                break;
            case 8:
                if (tutcount >= 100)
                {
                    SoundController.instance.PlaySound(soundGame.buttonClick);
                    dailybouder.Collect();
                }
                else if (tutcount == 30)
                {
                    SoundController.instance.PlaySound(soundGame.buttonClick);
                    dailybouder.Collect();
                }

                break;
            case 9:
                SoundController.instance.PlaySound(soundGame.buttonClick);
                WarningUnlockPanel.gameObject.SetActive(false);
                break;

        }
    }
    /// <summary>
    /// Opens the purchase panel on the given tab, only after the tutorial.
    /// </summary>
    public void OpenIapPanel(int i)
    {
        if (tutcount >= 100)
        {
            AdsController.Instance.HideBanner();
            SoundController.instance.PlaySound(soundGame.buttonClick);
            iapPanel.currentTab = i;
            iapPanel.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Progress is added only while the achievement's done flag is 0; once claimed, further
    /// progress is ignored.
    /// </summary>
    public void DoAchievment(string name, int add)
    {
        if (PlayerPrefs.GetInt(name + DataString.DONE) == 0)
        {
            PlayerPrefs.SetInt(name + DataString.CURRENT, PlayerPrefs.GetInt(name + DataString.CURRENT) + add);
        }
    }

    /// <summary>
    /// Shows the achievement warning if at least one achievement has reached its total but is not
    /// yet claimed; the loop stops at the first such one.
    /// </summary>
    public void checkAchi()
    {
        warningachievment.SetActive(false);
        for (int i = 0; i < achibouderLS.Count; i++)
        {
            if (PlayerPrefs.GetInt(achibouderLS[i].name + DataString.CURRENT) >= achibouderLS[i].total)
            {
                if (PlayerPrefs.GetInt(achibouderLS[i].name + DataString.DONE) == 0)
                {
                    warningachievment.SetActive(true);
                    break;
                }
            }

        }
    }
    /// <summary>
    /// music 0 toggles the music setting; any other value toggles sound effects. The setting is
    /// then reapplied to the audio sources and button icons.
    /// </summary>
    public void btnMusicAndSound(int music)
    {
        if (music == 0)
        {
            if (PlayerPrefs.GetInt(DataString.MUSIC) == 0)
            {
                PlayerPrefs.SetInt(DataString.MUSIC, 1);
            }
            else
            {
                PlayerPrefs.SetInt(DataString.MUSIC, 0);
            }
        }
        else
        {
            if (PlayerPrefs.GetInt(DataString.SOUND) == 0)
            {
                PlayerPrefs.SetInt(DataString.SOUND, 1);

            }
            else
            {
                PlayerPrefs.SetInt(DataString.SOUND, 0);
            }
        }
        DisplaySetting();
        SoundController.instance.PlaySound(soundGame.buttonClick);
    }
    /// <summary>
    /// Advances the tutorial when its OK button is pressed. Each listed step starts the next hint
    /// and sets the next step number. Steps not listed leave tutcount unchanged, and the button is
    /// hidden in every case.
    /// </summary>
    public void OkTut()
    {
        SoundController.instance.PlaySound(soundGame.buttonClick);
        switch (tutcount)
        {
            case 0:
                StartCoroutine(DisplayText(false, null, true, 0, "1tut"));
                tutcount = 1;
                break;
            case 2:
                DisableTut(0);
                StartCoroutine(DisplayText(true, DataString.TUT21, true, -1, "btnOktut"));
                tutcount = 51;
                break;
            case 51:
                DisableTut(0);
                StartCoroutine(DisplayText(true, DataString.TUT3, true, -1, "btnOktut"));
                tutcount = 3;
                break;
            case 52:
                DisableTut(0);
                tutcount = 22;
                StartCoroutine(DisplayText(false, null, false, 10, "goldbtntutimg"));
                break;
            case 3:
                StartCoroutine(DisplayText(false, null, false, 1, "changeitemtut"));
                tutcount = 4;
                break;
            case 5:
                StartCoroutine(DisplayText(false, null, false, 2, "selectitembtntut"));
                tutcount = 6;
                break;
            case 8:
                StartCoroutine(DisplayText(false, null, false, 4, "changeskilltut"));
                tutcount = 9;
                break;
            case 10:
                StartCoroutine(DisplayText(false, null, false, 5, "selectskillbtntut"));
                tutcount = 11;
                break;
            case 13:
                StartCoroutine(DisplayText(false, null, false, 6, "changearmytut"));
                tutcount = 14;
                break;
            case 15:
                tutcount = 16;
                StartCoroutine(DisplayText(false, null, false, 7, "unlockarmybtntut"));
                break;
            case 18:
                tutcount = 19;
                StartCoroutine(DisplayText(false, null, false, 8, "Sheldonarchertutimg"));
                break;
            case 21:
                tutcount = 52;
                DisableTut(0);
                StartCoroutine(DisplayText(true, DataString.TUT112, true, -1, "btnOktut"));
                break;
            case 24:
                tutcount = 25;
                StartCoroutine(DisplayText(false, null, false, 12, "CancelBtntutimg"));
                break;
            case 28:
                tutcount = 29;
                StartCoroutine(DisplayText(false, null, false, 14, "DailyBtntutimg"));
                break;
            case 32:
                tutcount = 33;
                StartCoroutine(DisplayText(false, null, false, 16, "ArchievmentBtntutimg"));
                break;
            case 34:
                tutcount = 35;
                StartCoroutine(DisplayText(false, null, false, 17, "GetBtntutimg"));
                break;
            // The last step hides the tutorial and sets tutcount to 100, which unlocks all gated
            // buttons for this session.
            case 38:
                DisableTut(18);
                TutPanel.SetActive(false);
                tutcount = 100;
                worldscroll.enabled = true;
                break;
        }
        btnOKTut.SetActive(false);
    }
    /// <summary>
    /// The time saved on pause, and on quit below, is what Start reads back to refill energy for
    /// time spent away.
    /// </summary>
    public void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            DateTimeUtils.GetInstance().PutDateTime(System.DateTime.Now.AddMinutes(0), "totaltimewhenout");
        }
    }
    public void OnApplicationQuit()
    {
        DateTimeUtils.GetInstance().PutDateTime(System.DateTime.Now.AddMinutes(0), "totaltimewhenout");
    }

}
