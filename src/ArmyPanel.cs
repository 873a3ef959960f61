/*
 * Drives the army screen: it shows the chosen army, unlocks it with coins or diamonds, opens an
 * upgrade table, and adds it to or removes it from the battle roster. Saved state lives in
 * PlayerPrefs keys built from each army's name plus the UNLOCK or LEVEL suffix, in shared currency
 * and material keys, and in the armySelect list on MenuController. The index current picks the
 * matching entry of armys, nameEsp, displayArmys and displayArmysInUpgradeTable for the display,
 * unlock and upgrade methods. A gray myImg marks an army as locked, so Display and
 * UnlockAndUpgrade branch on that color rather than on PlayerPrefs. Many button handlers act only
 * when tutcount is 100 or more, or at one exact tutorial step, where they advance tutcount and cue
 * the next hint.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

public class ArmyPanel : MonoBehaviour {

    public GameObject effectUpgrade;
    public List<Sprite> nameEsp;
    public GameObject archerspineTut;
    /// <summary>
    /// One object per upgrade level. Display turns on as many of them as the army's saved level.
    /// </summary>
    public List<GameObject> stars;
    /// <summary>
    /// Parallel to armys by index. Display shows only the entry at current and hides the rest.
    /// </summary>
    public List<GameObject> displayArmys;
    /// <summary>
    /// Parallel to armys by index. The upgrade table shows only the current entry, and UpGrade
    /// anchors its warnings at that entry's position.
    /// </summary>
    public List<GameObject> displayArmysInUpgradeTable;
    public Image btnselectSp;
    public GameObject UnlockByDiamondPanel;
    public GameObject UpgradePanel;
    /// <summary>
    /// Each entry supplies name, price, info and the lock images for one army. Its list index is
    /// the value stored in current.
    /// </summary>
    public List<ArmyObject> armys;
    /// <summary>
    /// Index of the army on show. It stays at its default of 0 unless Start sees tutcount 15, which
    /// makes it 3.
    /// </summary>
    int current;
    public Text infoarmyText;
    public Text priceText;
    public Text missionpassText;
    public static ArmyPanel ap;
    public Image btnUnlock;
    public Image nameS;
    public Image nameinupgrade;
    public Sprite select;
    public Sprite selected;
    public SkeletonGraphic sg;
    public ScrollRect sr;
    //Upgrade table
    string nameMaterial;
    /// <summary>
    /// Reused buffer for the roster string that Select writes to PlayerPrefs.
    /// </summary>
    string temp;
    public Text bronzeText;
    public Text silverText;
    public Text goldText;
    public Text coinText;
    public Text skillpointText;
    public Text levelText;
    public Text currentcerText;
    /// <summary>
    /// Slot order is bronze, silver, gold. Each slot's GameObject name is copied into nameMaterial
    /// and used as a PlayerPrefs key, so those names must match the material count keys.
    /// </summary>
    public List<GameObject> materials;
    public GameObject selectMaterialImg;
    /// <summary>
    /// Percent chance from 0 to 100 that a normal-play UpGrade succeeds. The chosen material sets
    /// it, and the upgrade table shows it.
    /// </summary>
    int successChance;
    /// <summary>
    /// Last roll made by UpGrade, from 0 to 99.
    /// </summary>
    int ran;
    // Use this for initialization
    void OnEnable ()
    {
        // Scrolls the army list back to its left end each time the panel is enabled. Scrolling is
        // turned on only once tutcount reaches 100, so the list stays fixed during tutorial steps.
        sr.horizontalNormalizedPosition = 0;
        if (MenuController.tutcount >= 100)
        {
            sr.enabled = true;
        }
        else
        {
            sr.enabled = false;
        }
    }
    void Start () {
        // Starts at 1, so armys[0] keeps the look set in the scene and is never grayed or locked
        // here. A saved UNLOCK of 0 turns an army gray, which is the color that later checks treat
        // as locked.
        for (int i = 1; i < armys.Count; i++)
        {
            if (PlayerPrefs.GetInt(armys[i].name + DataString.UNLOCK) == 0)
            {
                armys[i].myImg.color = Color.gray;
                armys[i].bouderImg.color = Color.gray;
                armys[i].lockImg.gameObject.SetActive(true);
            }
            else
            {
                armys[i].myImg.color = Color.white;
                armys[i].bouderImg.color = Color.white;
                armys[i].lockImg.gameObject.SetActive(false);
                // The tick shows only for unlocked armies whose name is already in the roster.
                // Locked armies never get one.
                if (MenuController.mc.armySelect.Contains(armys[i].name))
                {
                    armys[i].selectImg.gameObject.SetActive(true);
                }
            }
        }
        // Tutorial step 15 opens on army 3. Any other value below 100 leaves current at its
        // default of 0.
        if (MenuController.tutcount == 15)
        {
            current = 3;
        }
        else if (MenuController.tutcount >= 100)
        {
            current = 0;
        }
        ap = this;
        // Start must run before Display, because Display relies on the colors set in the loop
        // above.
        Display();
    }
    /// <summary>
    /// Button handler for the army list. In normal play it shows the clicked index. At tutorial
    /// step 19 it ignores the argument, forces army 1, moves the tutorial to step 20 and shows the
    /// hint for the upgrade button. At any other step the click does nothing.
    /// </summary>
    public void SelectArmy(int _current)
    {
        if (MenuController.tutcount >= 100)
        {
            SoundController.instance.PlaySound(soundGame.buttonClick);
            current = _current;
            Display();
        }
        else 
        if (MenuController.tutcount == 19)
        {
            SoundController.instance.PlaySound(soundGame.buttonClick);
            current = 1;
            Display();
            MenuController.mc.DisableTut(8);
            MenuController.tutcount = 20;
            archerspineTut.SetActive(true);
            StartCoroutine(MenuController.mc.DisplayText(false, null, false, 9, "upgradearmybtntut"));
        }
    }
    /// <summary>
    /// Refreshes every widget for armys[current] and hides the other army previews. Other methods
    /// call it after any change to unlock state, level or roster, so the buttons and stars match
    /// the saved data.
    /// </summary>
    public void Display()
    {
        armys[current].Display();
        nameinupgrade.sprite = nameEsp[current];
        nameS.sprite = nameEsp[current];

        for (int i = 0; i < displayArmys.Count; i++)
        {
            if(i!=current)
            displayArmys[i].SetActive(false);
        }
        displayArmys[current].SetActive(true);
        // Locked view. The bottom button shows the unlock price, and the select button is hidden
        // because only an unlocked army can join the roster.
        if (armys[current].myImg.color == Color.gray)
        {
            btnselectSp.gameObject.SetActive(false);
            priceText.text = string.Empty+armys[current].price;
            if (PlayerPrefs.GetInt(armys[current].name + DataString.UNLOCK) == 0)
            {
                if (armys[current].levelrequireUnlock > 0)
                {
                    // A levelrequireUnlock of 1000 shows the "Comming soon" text and hides both
                    // the mission hint and the unlock button. Any other positive value shows "Pass
                    // Mission N to Unlock".
                    if (armys[current].levelrequireUnlock != 1000)
                    {
                        infoarmyText.text = armys[current].info;
                        missionpassText.text = "Pass Mission " + armys[current].levelrequireUnlock + " to Unlock";
                        missionpassText.gameObject.SetActive(true);
                        btnUnlock.gameObject.SetActive(true);
                    }
                    else
                    {
                        infoarmyText.text = "Comming soon";

                        missionpassText.gameObject.SetActive(false);
                        btnUnlock.gameObject.SetActive(false);
                    }
                }
                else
                {
                    infoarmyText.text = armys[current].info;
                    missionpassText.gameObject.SetActive(false);
                    btnUnlock.gameObject.SetActive(true);
                }
            }
            else
            {
                infoarmyText.text = armys[current].info;
                missionpassText.gameObject.SetActive(false);
                btnUnlock.gameObject.SetActive(true);
            }  
            // coinOrdiamond 0 plays the gold animation and 1 plays the diamond one, matching the
            // currency UnlockAndUpgrade charges.
            if (armys[current].coinOrdiamond == 0)
            {
                sg.AnimationState.SetAnimation(0,DataString.GOLD, true);
            }
            else
            {
                sg.AnimationState.SetAnimation(0, DataString.DIAMOND, true);
            }
            // A locked army shows no stars, whatever LEVEL holds.
            for (int i = 0; i < stars.Count; i++)
            {
                stars[i].SetActive(false);
            }
        }
        else
        {
            btnUnlock.gameObject.SetActive(true);
            // Army 0 never gets a select button, so it cannot be added to or removed from the
            // roster from this screen.
            if(current == 0)
                btnselectSp.gameObject.SetActive(false);
            else
                btnselectSp.gameObject.SetActive(true);
            // Level 6 is the cap, so the button reads MAX there and UPGRADE below it.
            if(PlayerPrefs.GetInt(armys[current].name + DataString.LEVEL) < 6)
                priceText.text = DataString.UPGRADE;
            else
                priceText.text = DataString.MAX;
            sg.AnimationState.SetAnimation(0, DataString.GOLD, true);
			infoarmyText.text = armys[current].info;
            if (current > 0)
            {
                if (MenuController.mc.armySelect.Contains(armys[current].name))
                {
                    btnselectSp.sprite = selected;
                    armys[current].selectImg.gameObject.SetActive(true);
                }
                else
                {
                    btnselectSp.sprite = select;
                    armys[current].selectImg.gameObject.SetActive(false);
                }
            }
            // Star i is lit when i is below the saved level. For example, level 3 lights stars 0,
            // 1 and 2 and turns off the rest.
            for (int i = 0; i < stars.Count; i++)
            {
                if (i < PlayerPrefs.GetInt(armys[current].name + DataString.LEVEL))
                {
                    stars[i].SetActive(true);
                }
                else
                {
                    stars[i].SetActive(false);
                }
            }
        }
    }
    /// <summary>
    /// Answers the diamond unlock dialog that UnlockAndUpgrade opens when the player lacks coins.
    /// An index of 0 confirms and any other index just closes the dialog.
    /// </summary>
    public void UnLockByDiamond(int index)
    {
        if (index == 0)//yes
        {
            SoundController.instance.PlaySound(soundGame.buttonClick);
            // The diamond cost here is diamondUnlock, not price. For example, with 50 diamonds and
            // a cost of 30, the balance drops to 20 and the army unlocks at level 1.
            if (PlayerPrefs.GetInt(DataString.DIAMOND) >= armys[current].diamondUnlock)
            {
                PlayerPrefs.SetInt(DataString.DIAMOND, PlayerPrefs.GetInt(DataString.DIAMOND) - armys[current].diamondUnlock);
                PlayerPrefs.SetInt(armys[current].name + DataString.UNLOCK, 1);
                PlayerPrefs.SetInt(armys[current].name + DataString.LEVEL, 1);
                armys[current].lockImg.gameObject.SetActive(false);
                armys[current].myImg.color = Color.white;
                UnlockByDiamondPanel.SetActive(false);
                // Display runs after the color turns white, so it picks the unlocked view.
                Display();
                MenuController.mc.Displaywarning("SUCCESS", Vector2.zero);
                missionpassText.gameObject.SetActive(false);
                MenuController.mc.DisplayComponent();
            }
            else
            {
                MenuController.mc.Displaywarning("NOT ENOUGH DIAMOND", Vector2.zero);
            }
        }
        else
        {
            SoundController.instance.PlaySound(soundGame.buttonClick);
            UnlockByDiamondPanel.SetActive(false);
        }
    }
    /// <summary>
    /// Fills the upgrade table from PlayerPrefs: material counts, skill points, the coin cost, the
    /// success chance and the text for the next level. UnlockAndUpgrade, and UpGrade after each
    /// attempt, call it to show the new balances.
    /// </summary>
    void DisplayUpgradeTable()
    {
        bronzeText.text = string.Empty+PlayerPrefs.GetInt(DataString.BRONZE);
        silverText.text = string.Empty + PlayerPrefs.GetInt(DataString.SILVER);
        goldText.text = string.Empty + PlayerPrefs.GetInt(DataString.GOLD);
        // The coin cost of one upgrade attempt equals the army's unlock price.
        coinText.text = string.Empty + armys[current].price;
        skillpointText.text = string.Empty + PlayerPrefs.GetInt(DataString.SKILLPOINT);
        // Bronze 10%, silver 25%, and any other name, gold included, 50%. This overwrites the
        // level-based successChance set when the table opens.
        if (nameMaterial == DataString.BRONZE)
        {
            successChance = 10;
        }
        else if(nameMaterial == DataString.SILVER)
        {
            successChance = 25;
        }
        else 
        {
            successChance = 50;
        }
        currentcerText.text = string.Concat(successChance, "%");
        if (PlayerPrefs.GetInt(armys[current].name + DataString.LEVEL) < 6)
        {
            // The next-level text reads specialskillinfo at the current level plus 1. Because
            // level is below 6 here, the list needs entries up to index 6. An empty entry leaves
            // out the skill line.
            if (!string.IsNullOrEmpty(armys[current].specialskillinfo[PlayerPrefs.GetInt(armys[current].name + DataString.LEVEL) + 1]))
            {
                levelText.text = string.Concat(" \nNext ", DataString.LEVEL, ": ", PlayerPrefs.GetInt(armys[current].name + DataString.LEVEL) + 1, "\n", armys[current].specialskillinfo[PlayerPrefs.GetInt(armys[current].name + DataString.LEVEL) + 1], "\nIncrease Statics");
            }
            else
            {
                levelText.text = " \nNext " + DataString.LEVEL + ": " + (PlayerPrefs.GetInt(armys[current].name + DataString.LEVEL) + 1) + "\nIncrease Statics";
            }
        }
        else
        {
            // At max level the table repeats the army info that Display wrote.
            levelText.text = infoarmyText.text;
        }
    }
    /// <summary>
    /// Button handler for the material slots. It moves the highlight onto the chosen slot and
    /// stores that slot's name as the key that UpGrade will spend.
    /// </summary>
    public void SelectMaterial(int _material)
    {
        // Tutorial step 22 accepts only material 2. It keeps successChance unchanged, so the 0 set at step
        // 20 is shown.
        if (MenuController.tutcount == 22)
        {
            if (_material == 2)
            {
                SoundController.instance.PlaySound(soundGame.buttonClick);
                MenuController.tutcount = 23;
                nameMaterial = materials[_material].name;
                selectMaterialImg.transform.position = materials[_material].transform.position;
                MenuController.mc.DisableTut(10);
                StartCoroutine(MenuController.mc.DisplayText(false, null, false, 11, "OKBtntutimg"));
                // The tutorial upgrade at step 23 always succeeds and never reads successChance.
                currentcerText.text = string.Concat(successChance, "%");
            }
        }
        else
        if (MenuController.tutcount >= 100)
        {
            SoundController.instance.PlaySound(soundGame.buttonClick);
            // Indices 0, 1 and 2 match the bronze, silver and gold order of materials. Any other
            // index keeps the previous successChance and fails on materials[_material].
            if (_material == 0)
            {
                successChance = 10;
            }
            else if (_material == 1)
            {
                successChance = 25;
            }
            else if (_material == 2)
            {
                successChance = 50;
            }
            currentcerText.text = string.Concat(successChance, "%");
            nameMaterial = materials[_material].name;
            selectMaterialImg.transform.position = materials[_material].transform.position;
        }
    }
    /// <summary>
    /// Closes the upgrade table and refreshes the army view. At tutorial step 25 it also moves on
    /// to step 26 and points at the shop exit. At any other step below 100 the click is ignored and
    /// the table stays open.
    /// </summary>
    public void CloseUpgradeTable()
    {
        if (MenuController.tutcount == 25)
        {
            SoundController.instance.PlaySound(soundGame.buttonClick);
            UpgradePanel.SetActive(false);
            MenuController.tutcount = 26;
            MenuController.mc.DisableTut(12);
            MenuController.mc.StartCoroutine(MenuController.mc.DisplayText(false, null, false, 3, "exitshopBtntutimg"));
            Display();
        }
        else
        if (MenuController.tutcount >= 100)
        {
            SoundController.instance.PlaySound(soundGame.buttonClick);
            UpgradePanel.SetActive(false);
            Display();
        }
    }
    /// <summary>
    /// One upgrade attempt needs a level below 6, at least one of the chosen material, one skill
    /// point and coins equal to price.
    /// </summary>
    public void UpGrade()
    {
        if (PlayerPrefs.GetInt(armys[current].name + DataString.LEVEL) < 6 && PlayerPrefs.GetInt(nameMaterial) > 0 &&
           PlayerPrefs.GetInt(DataString.SKILLPOINT) > 0 && PlayerPrefs.GetInt(DataString.COIN) >= armys[current].price)
        {
            // Clicks are ignored while the upgrade effect or a warning is still showing, which
            // keeps a rapid double tap from spending twice.
            if (!effectUpgrade.activeSelf && !MenuController.mc.warningtextobject.activeSelf)
            {
                if (MenuController.tutcount == 23)
                {
                    SoundController.instance.PlaySound(soundGame.buttonClick);
                    PlayerPrefs.SetInt(armys[current].name + DataString.LEVEL, PlayerPrefs.GetInt(armys[current].name + DataString.LEVEL) +1);
                    PlayerPrefs.SetInt(DataString.SKILLPOINT, PlayerPrefs.GetInt(DataString.SKILLPOINT) - 1);
                    MenuController.tutcount = 24;
                    PlayerPrefs.SetInt(nameMaterial, PlayerPrefs.GetInt(nameMaterial) - 1);
                    PlayerPrefs.SetInt(DataString.COIN, PlayerPrefs.GetInt(DataString.COIN) - armys[current].price);
                    MenuController.mc.DisableTut(11);
                    StartCoroutine(MenuController.mc.DisplayText(true, DataString.TUT12, true, -1, "btnOktut"));
                    DisplayUpgradeTable();
                    MenuController.mc.DisplayComponent();
                    effectUpgrade.SetActive(true);
            }
                else
                    if (MenuController.tutcount >= 100)
                {
                    SoundController.instance.PlaySound(soundGame.buttonClick);
                    ran = UnityEngine.Random.Range(0, 100);
                    // Range(0, 100) gives 0 to 99, so success is successChance out of 100, e.g.
                    // successChance 10 gives 10%.
                    if (ran < successChance)
                    {
                        // On success only, the level rises by one and a skill point is spent. The
                        // three Power Up achievements are each fed one step.
                        PlayerPrefs.SetInt(armys[current].name + DataString.LEVEL, PlayerPrefs.GetInt(armys[current].name + DataString.LEVEL) + 1);
                        MenuController.mc.DoAchievment("Power Up I", 1);
                        MenuController.mc.DoAchievment("Power Up II", 1);
                        MenuController.mc.DoAchievment("Power Up III", 1);
                        PlayerPrefs.SetInt(DataString.SKILLPOINT, PlayerPrefs.GetInt(DataString.SKILLPOINT) - 1);
                        effectUpgrade.SetActive(true);
                    }
                    else
                    {
                        MenuController.mc.Displaywarning(DataString.FAIL, displayArmysInUpgradeTable[current].transform.position);
                    }
                    // Material and coins are spent whether the roll wins or fails. For example,
                    // with successChance 25 and a roll of 30, the level stays the same but one
                    // material and price coins are still taken.
                    PlayerPrefs.SetInt(nameMaterial, PlayerPrefs.GetInt(nameMaterial) - 1);
                    PlayerPrefs.SetInt(DataString.COIN, PlayerPrefs.GetInt(DataString.COIN) - armys[current].price);
                    DisplayUpgradeTable();
                    MenuController.mc.DisplayComponent();
                }
            }
        }
        else
        if (PlayerPrefs.GetInt(armys[current].name + DataString.LEVEL) == 6 )
        {
            // Reached when the level is exactly 6, whatever the currency balances are, and only
            // the MAX warning is shown.
            if (!effectUpgrade.activeSelf && !MenuController.mc.warningtextobject.activeSelf)
            {
                SoundController.instance.PlaySound(soundGame.buttonClick);
                MenuController.mc.Displaywarning(DataString.MAX, displayArmysInUpgradeTable[current].transform.position);
            }
        }
        else
        if (MenuController.tutcount >= 100)
        {
            // Any other failed requirement ends here with NOTENOUGH, but only in normal play.
            // During the tutorial it stays silent.
            if (!effectUpgrade.activeSelf && !MenuController.mc.warningtextobject.activeSelf)
            {
                SoundController.instance.PlaySound(soundGame.buttonClick);
                MenuController.mc.Displaywarning(DataString.NOTENOUGH, displayArmysInUpgradeTable[current].transform.position);
            }
        }
    }
    /// <summary>
    /// Handles the main action button. A gray army is unlocked with coins or diamonds. An unlocked
    /// army below level 6 opens the upgrade table. Display runs at the end of every path.
    /// </summary>
    public void UnlockAndUpgrade()
    {
        if (armys[current].myImg.color == Color.gray)
        {
            // The unlock needs TOTALMISSION to be at least levelrequireUnlock. Otherwise a warning
            // names the mission, or says "Coming Soon" when the value is 1000.
            if (PlayerPrefs.GetInt(DataString.TOTALMISSION) >= armys[current].levelrequireUnlock)
            {   
                // Coin armies cost price coins and start at level 1. In the tutorial this runs
                // only at step 16 and moves on to step 17.
                if (armys[current].coinOrdiamond == 0)
                {
                    if (PlayerPrefs.GetInt(DataString.COIN) >= armys[current].price)
                    {
                        if (MenuController.tutcount == 16)
                        {
                            SoundController.instance.PlaySound(soundGame.buttonClick);
                            PlayerPrefs.SetInt(DataString.COIN, PlayerPrefs.GetInt(DataString.COIN) - armys[current].price);
                            PlayerPrefs.SetInt(armys[current].name + DataString.UNLOCK, 1);
                            PlayerPrefs.SetInt(armys[current].name + DataString.LEVEL, 1);
                            armys[current].lockImg.gameObject.SetActive(false);
                            armys[current].myImg.color = Color.white;
                            armys[current].bouderImg.color = Color.white;
                            MenuController.tutcount = 17;
                            MenuController.mc.DisableTut(7);
                            StartCoroutine(MenuController.mc.DisplayText(false, null, false, 19, "selectarmybtnTut"));
                            MenuController.mc.DisplayComponent();
                            missionpassText.gameObject.SetActive(false);
                        }
                        else
                        if (MenuController.tutcount >= 100)
                        {
                            SoundController.instance.PlaySound(soundGame.buttonClick);
                            PlayerPrefs.SetInt(DataString.COIN, PlayerPrefs.GetInt(DataString.COIN) - armys[current].price);
                            PlayerPrefs.SetInt(armys[current].name + DataString.UNLOCK, 1);
                            PlayerPrefs.SetInt(armys[current].name + DataString.LEVEL, 1);
                            armys[current].lockImg.gameObject.SetActive(false);
                            armys[current].myImg.color = Color.white;
                            armys[current].bouderImg.color = Color.white;
                            MenuController.mc.Displaywarning("SUCCESS", Vector2.zero);
                            MenuController.mc.DisplayComponent();
                            missionpassText.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        SoundController.instance.PlaySound(soundGame.buttonClick);
                        // Without enough coins, the diamond unlock dialog opens instead. It relies
                        // on the dialog's child layout: child 0/1 takes the army sprite and child
                        // 0/2/0 takes the diamondUnlock cost.
                        UnlockByDiamondPanel.transform.GetChild(0).GetChild(1).GetComponent<Image>().sprite = armys[current].myImg.sprite;
                        UnlockByDiamondPanel.transform.GetChild(0).GetChild(2).GetChild(0).GetComponent<Text>().text =string.Empty+ armys[current].diamondUnlock;
                        UnlockByDiamondPanel.SetActive(true);
                    }
                }
                // Diamond armies charge price in diamonds, not diamondUnlock. This branch has no
                // tutcount check.
                if(armys[current].coinOrdiamond == 1)
                {
                    SoundController.instance.PlaySound(soundGame.buttonClick);
                    if (PlayerPrefs.GetInt(DataString.DIAMOND) >= armys[current].price)
                    {
                        PlayerPrefs.SetInt(DataString.DIAMOND, PlayerPrefs.GetInt(DataString.DIAMOND) - armys[current].price);
                        PlayerPrefs.SetInt(armys[current].name + DataString.UNLOCK, 1);
                        PlayerPrefs.SetInt(armys[current].name + DataString.LEVEL, 1);
                        armys[current].lockImg.gameObject.SetActive(false);
                        armys[current].myImg.color = Color.white;
                        armys[current].bouderImg.color = Color.white;
                        MenuController.mc.Displaywarning("SUCCESS", Vector2.zero);
                        MenuController.mc.DisplayComponent();

                    }
                    else
                    {
                        MenuController.mc.Displaywarning("NOT ENOUGH DIAMOND", Vector2.zero);
                    }
                }
            }
            else
            {
                SoundController.instance.PlaySound(soundGame.buttonClick);
                if (armys[current].levelrequireUnlock != 1000)
                    MenuController.mc.Displaywarning("YOU MUST PASS " + armys[current].levelrequireUnlock + " TO UNLOCK", Vector2.zero);
                else
                    MenuController.mc.Displaywarning("Coming Soon", Vector2.zero);
            }
        }
        else
            if (PlayerPrefs.GetInt(armys[current].name + DataString.LEVEL) < 6 )
        {
            if (MenuController.tutcount == 20)
            {
                SoundController.instance.PlaySound(soundGame.buttonClick);
                // Tutorial opens the table on gold with successChance 0. DisplayUpgradeTable then shows
                // gold's 50%.
                nameMaterial = DataString.GOLD;
                successChance = 0;
                selectMaterialImg.transform.position = materials[2].transform.position;
                for (int i = 0; i < displayArmysInUpgradeTable.Count; i++)
                {
                    if (i != current)
                        displayArmysInUpgradeTable[i].SetActive(false);
                }
                displayArmysInUpgradeTable[current].SetActive(true);
                DisplayUpgradeTable();
                UpgradePanel.SetActive(true);
                MenuController.tutcount = 21;
                MenuController.mc.DisableTut(9);
                StartCoroutine(MenuController.mc.DisplayText(true, DataString.TUT11, true, -1, "btnOktut"));
                archerspineTut.SetActive(false);
                // Army 1's preview is turned back on after the tutorial opens the upgrade table,
                // because that is the army step 19 selected.
                displayArmys[1].SetActive(true);
            }
            else
            if (MenuController.tutcount >= 100)
            {
                SoundController.instance.PlaySound(soundGame.buttonClick);
                nameMaterial = DataString.BRONZE;
                // Normal play always opens on bronze with its highlight on slot 0.
                successChance = PlayerPrefs.GetInt(armys[current].name + DataString.LEVEL)*10;
                selectMaterialImg.transform.position = materials[0].transform.position;
                for (int i = 0; i < displayArmysInUpgradeTable.Count; i++)
                {
                    if (i != current)
                        displayArmysInUpgradeTable[i].SetActive(false);
                }
                displayArmysInUpgradeTable[current].SetActive(true);
                DisplayUpgradeTable();
                UpgradePanel.SetActive(true);
            }
        }
        // Running Display last lets unlock state, button labels and stars reflect whatever this
        // call changed.
        Display();
    }
    /// <summary>
    /// Adds the shown army to the roster or removes it. The roster holds at most 6 names and only
    /// unlocked armies. The result is saved as the names joined with a trailing "@" each, for
    /// example "Archer@Knight@".
    /// </summary>
    public void Select()
    {
        if (MenuController.tutcount >= 100)
        {
            SoundController.instance.PlaySound(soundGame.buttonClick);
            if (armys[current].myImg.color == Color.white)
            {
                // A name already in the roster is removed, even when the roster is full. Adding a
                // seventh name shows FULL and leaves the list as it is.
                if (MenuController.mc.armySelect.Count < 6 && !MenuController.mc.armySelect.Contains(armys[current].name))
                {
                    MenuController.mc.armySelect.Add(armys[current].name);
                }
                else
                   if (MenuController.mc.armySelect.Contains(armys[current].name))
                {
                    MenuController.mc.armySelect.Remove(armys[current].name);
                }
                else 
                {
                    MenuController.mc.Displaywarning("FULL", this.transform.position);
                }
                temp = string.Empty;
                for (int i = 0; i < MenuController.mc.armySelect.Count; i++)
                {
                    temp = string.Concat(temp, MenuController.mc.armySelect[i], "@");
                }
                PlayerPrefs.SetString(DataString.ARMY, temp);
                Display();
            }
        }
        else
        if (MenuController.tutcount == 17)
        {
            // Tutorial step 17 adds the shown army without the count or duplicate checks, then
            // moves on to step 18.
            SoundController.instance.PlaySound(soundGame.buttonClick);
            MenuController.tutcount = 18;
            MenuController.mc.DisableTut(19);
            MenuController.mc.armySelect.Add(armys[current].name);
            temp = string.Empty;
            for (int i = 0; i < MenuController.mc.armySelect.Count; i++)
            {
                temp = string.Concat(temp, MenuController.mc.armySelect[i], "@");
            }
            PlayerPrefs.SetString(DataString.ARMY, temp);
            Display();
            StartCoroutine(MenuController.mc.DisplayText(true, DataString.TUT9, true, -1, "btnOKtut"));
        }
    }
}
