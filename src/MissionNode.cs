using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One mission button on the world map. Its GameObject name is the mission number, "1" to "60",
/// which builds the keys that GameController.SetWin writes: number + UNLOCK and number + STAR.
/// </summary>
public class MissionNode : MonoBehaviour
{
    public GameObject lockImg;
    public List<GameObject> stars;

    void OnEnable()
    {
        Display();
    }

    /// <summary>
    /// Mission 1 is open from the start. Every other mission opens when the previous one is won.
    /// </summary>
    bool IsOpen()
    {
        return gameObject.name == "1" || PlayerPrefs.GetInt(gameObject.name + DataString.UNLOCK) == 1;
    }

    /// <summary>
    /// One star per grade won, e.g. a stored 2 lights stars 0 and 1.
    /// </summary>
    void Display()
    {
        lockImg.SetActive(!IsOpen());
        for (int i = 0; i < stars.Count; i++)
        {
            stars[i].SetActive(i < PlayerPrefs.GetInt(gameObject.name + DataString.STAR));
        }
    }

    /// <summary>
    /// The map button. It answers only once the tutorial is over, or at step 1 on mission 1.
    /// </summary>
    public void Open()
    {
        if (MenuController.tutcount >= 100)
        {
            SoundController.instance.PlaySound(soundGame.buttonClick);
            if (IsOpen())
            {
                ShowMission();
            }
            else
            {
                MenuController.mc.WarningUnlockPanel.SetActive(true);
            }
        }
        else if (MenuController.tutcount == 1 && gameObject.name == "1")
        {
            SoundController.instance.PlaySound(soundGame.buttonClick);
            ShowMission();
            MenuController.mc.DisableTut(0);
            MenuController.mc.StartCoroutine(MenuController.mc.DisplayText(true, DataString.TUT2, true, -1, "btnOKtut"));
            MenuController.tutcount = 2;
        }
    }

    /// <summary>
    /// The panel opens on the easy grade, as MenuController.Start does for the next mission.
    /// </summary>
    void ShowMission()
    {
        MenuController.currentMission = int.Parse(gameObject.name);
        MenuController.currentStar = 0;
        MenuController.mc.missionInfoPanel.DisplayMapInfo();
        MenuController.mc.missionInfoPanel.DisplayWhenOpenCampainMode();
    }
}
