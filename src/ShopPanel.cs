using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The shop: tab 0 the items, 1 the skills, 2 the army (ArmyPanel). Opened from the main menu
/// (MissionInfoPanel.changeshop 0) or from the mission panel (changeshop 1), which it hides and
/// shows again on close.
/// </summary>
public class ShopPanel : MonoBehaviour
{
    public List<GameObject> tabs;

    public void ShowMe(int tab)
    {
        for (int i = 0; i < tabs.Count; i++)
        {
            tabs[i].SetActive(i == tab);
        }
        gameObject.SetActive(true);
    }

    /// <summary>
    /// The shop's own tab buttons, which answer only once the tutorial is over.
    /// </summary>
    public void ChangeTab(int tab)
    {
        if (MenuController.tutcount >= 100)
        {
            SoundController.instance.PlaySound(soundGame.buttonClick);
            ShowMe(tab);
        }
    }

    /// <summary>
    /// The close button. In the tutorial it ends the items (7), skills (12) and army (26) steps.
    /// </summary>
    public void Close()
    {
        MenuController mc = MenuController.mc;
        if (MenuController.tutcount >= 100)
        {
            SoundController.instance.PlaySound(soundGame.buttonClick);
            Hide();
        }
        else if (MenuController.tutcount == 7 || MenuController.tutcount == 12)
        {
            SoundController.instance.PlaySound(soundGame.buttonClick);
            Hide();
            mc.DisableTut(3);
            mc.StartCoroutine(mc.DisplayText(true, MenuController.tutcount == 7 ? DataString.TUT5 : DataString.TUT7, true, -1, "btnOKtut"));
            MenuController.tutcount++;
        }
        else if (MenuController.tutcount == 26)
        {
            SoundController.instance.PlaySound(soundGame.buttonClick);
            Hide();
            MenuController.tutcount = 27;
            mc.DisableTut(3);
            mc.StartCoroutine(mc.DisplayText(false, null, false, 13, "PlayBtntutimg"));
        }
    }

    void Hide()
    {
        gameObject.SetActive(false);
        if (MissionInfoPanel.changeshop == 1)
        {
            MenuController.mc.missionInfoPanel.gameObject.SetActive(true);
        }
    }
}
