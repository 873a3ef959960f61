using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Spine.Unity;

/// <summary>
/// The panel before a battle: the campaign form shows MenuController.currentMission with its
/// grades (currentStar 0 easy, 1 normal, 2 hard), the survival form only the survival info. Its
/// shop buttons open the shop on a tab, and Play starts the battle.
/// </summary>
public class MissionInfoPanel : MonoBehaviour
{
    /// <summary>
    /// Where the shop was opened from: 0 the main menu, 1 this panel.
    /// </summary>
    public static int changeshop;
    public Text missionNameText, numberWaveText, killEnemyText, rewardText;
    /// <summary>
    /// The easy, normal and hard grade buttons.
    /// </summary>
    public List<SkeletonGraphic> grades;
    public GameObject campainObj, survivalObj;
    static string[] activeStates = { DataString.EASY_ACTIVE, DataString.NORMAL_ACTIVE, DataString.HARD_ACTIVE };
    static string[] lockStates = { DataString.EASY_LOCK, DataString.NORMAL_LOCK, DataString.HARD_LOCK };
    static string[] selectStates = { DataString.EASY_SELECT, DataString.NORMAL_SELECT, DataString.HARD_SELECT };

    /// <summary>
    /// A grade is open up to the mission's stored stars: SetWin adds a star only when the grade
    /// played equals them. The enemy count is the battle's enemy score: every wave's kills plus 7
    /// for each enemy type in the final rush.
    /// </summary>
    public void DisplayMapInfo()
    {
        int stars = PlayerPrefs.GetInt(MenuController.currentMission + DataString.STAR);
        List<WaveController.Wave> waves = WaveController.missions[MenuController.currentMission - 1].star[MenuController.currentStar].wave;
        List<int> types = new List<int>();
        int kill = 0;
        for (int i = 0; i < waves.Count; i++)
        {
            kill += waves[i].totalkill;
            for (int j = 0; j < waves[i].nameUnit.Count; j++)
            {
                if (!types.Contains(waves[i].nameUnit[j]))
                {
                    types.Add(waves[i].nameUnit[j]);
                }
            }
        }
        missionNameText.text = DataString.MISSIONNAME + MenuController.currentMission;
        numberWaveText.text = DataString.NUMBERWAVE + waves.Count;
        killEnemyText.text = DataString.KILLENEMY + (kill + types.Count * 7);
        // A first clear gives 100 gold, 2 diamonds, 2 skill points and the lucky box; a replay
        // only a chance at the lucky box.
        if (stars == 0)
        {
            rewardText.text = DataString.REWARD + "100 Gold, 2 Diamond, 2 Skill Point, Lucky Box";
        }
        else
        {
            rewardText.text = DataString.REWARD + "Lucky Box";
        }
        for (int i = 0; i < grades.Count; i++)
        {
            if (i == MenuController.currentStar)
            {
                grades[i].AnimationState.SetAnimation(0, selectStates[i], true);
            }
            else if (i <= stars)
            {
                grades[i].AnimationState.SetAnimation(0, activeStates[i], true);
            }
            else
            {
                grades[i].AnimationState.SetAnimation(0, lockStates[i], true);
            }
        }
    }

    public void DisplayWhenOpenCampainMode()
    {
        MenuController.mode = 1;
        campainObj.SetActive(true);
        survivalObj.SetActive(false);
        gameObject.SetActive(true);
    }

    public void DisplayWhenOpenSurvivalMode()
    {
        MenuController.mode = 2;
        campainObj.SetActive(false);
        survivalObj.SetActive(true);
        gameObject.SetActive(true);
    }

    /// <summary>
    /// The grade buttons: 0 easy, 1 normal, 2 hard. A grade above the stars earned stays locked.
    /// </summary>
    public void SelectGrade(int star)
    {
        if (MenuController.tutcount >= 100 && star <= PlayerPrefs.GetInt(MenuController.currentMission + DataString.STAR))
        {
            SoundController.instance.PlaySound(soundGame.buttonClick);
            MenuController.currentStar = star;
            DisplayMapInfo();
        }
    }

    // The tutorial step at which each shop button answers, the image it closes and the text it shows.
    static int[] tutSteps = { 4, 9, 14 }, tutImages = { 1, 4, 6 };
    static string[] tutTexts = { DataString.TUT4, DataString.TUT6, DataString.TUT8 };

    /// <summary>
    /// The shop buttons: tab 0 items, 1 skills, 2 army. In the tutorial each answers at its own
    /// step; the army step is set before the tab opens, since ArmyPanel.Start reads it.
    /// </summary>
    public void OpenShop(int tab)
    {
        MenuController mc = MenuController.mc;
        if (MenuController.tutcount >= 100)
        {
            SoundController.instance.PlaySound(soundGame.buttonClick);
            ShowShop(tab);
        }
        else if (MenuController.tutcount == tutSteps[tab])
        {
            SoundController.instance.PlaySound(soundGame.buttonClick);
            MenuController.tutcount++;
            ShowShop(tab);
            mc.DisableTut(tutImages[tab]);
            mc.StartCoroutine(mc.DisplayText(true, tutTexts[tab], true, -1, "btnOKtut"));
        }
    }

    void ShowShop(int tab)
    {
        changeshop = 1;
        gameObject.SetActive(false);
        MenuController.mc.shopPanel.ShowMe(tab);
    }

    /// <summary>
    /// The close button, once the tutorial is over.
    /// </summary>
    public void Close()
    {
        if (MenuController.tutcount >= 100)
        {
            SoundController.instance.PlaySound(soundGame.buttonClick);
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Spends one energy and loads the battle (scene 1) for MenuController.mode; MenuController.Update
    /// lets the scene switch once the loading bar is full. At tutorial step 27 it starts mission 1,
    /// and TUT 1 makes the menu resume at step 28 afterwards.
    /// </summary>
    public void Play()
    {
        MenuController mc = MenuController.mc;
        if (MenuController.tutcount >= 100 || MenuController.tutcount == 27)
        {
            SoundController.instance.PlaySound(soundGame.buttonClick);
            if (PlayerPrefs.GetInt(DataString.ENERGY) > 0)
            {
                if (MenuController.tutcount == 27)
                {
                    mc.DisableTut(13);
                    PlayerPrefs.SetInt(DataString.TUT, 1);
                }
                PlayerPrefs.SetInt(DataString.MODE, MenuController.mode);
                PlayerPrefs.SetInt(DataString.ENERGY, PlayerPrefs.GetInt(DataString.ENERGY) - 1);
                mc.DisplayComponent();
                mc.SetAllArmy();
                mc.LoadingPanel.SetActive(true);
                mc.async = SceneManager.LoadSceneAsync(1);
                mc.async.allowSceneActivation = false;
            }
            else
            {
                mc.OpenIapPanel(2);
            }
        }
    }
}
