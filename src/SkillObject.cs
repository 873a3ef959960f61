/*
 * Drives one skill card of the menu shop. Display chooses the bought or locked look, Unlock spends
 * saved coins on the skill, and Select adds or removes its name in the selection that
 * MenuController.mc shares with every card. Ownership and coins live in PlayerPrefs, and Save
 * writes the selection back after each change, so MenuController.mc and its skillSelect list must
 * exist before Start. While MenuController.tutcount is under 100 both buttons do nothing, except
 * for one tutorial step in Select.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shop entry for one skill (DataString FIREBALLS to DRAGONTAILS). PlayerPrefs keys and the
/// selection list use the GameObject name, which GameController also uses to pick the skill.
/// </summary>
public class SkillObject : MonoBehaviour
{
    public string info;
    public Text infoText;
    public Text priceText;
    public int price;
    public Image selectBtnImg;
    public Sprite selectSp, selectedSp;
    public GameObject btnUnlock;
    public GameObject lockImg;
    string temp;

    void Start()
    {
        Display();
    }

    void Display()
    {
        // GetInt gives 0 for a missing key, so a skill never bought shows as locked.
        if (PlayerPrefs.GetInt(gameObject.name + DataString.UNLOCK) == 1)
        {
            if (MenuController.mc.skillSelect.Contains(gameObject.name))
            {
                selectBtnImg.sprite = selectedSp;
            }
            else
            {
                selectBtnImg.sprite = selectSp;
            }
            selectBtnImg.gameObject.SetActive(true);
            btnUnlock.SetActive(false);
            lockImg.SetActive(false);
        }
        else
        {
            priceText.text = string.Empty + price;
            selectBtnImg.gameObject.SetActive(false);
            btnUnlock.SetActive(true);
            lockImg.SetActive(true);
        }
        infoText.text = info;
    }

    /// <summary>
    /// Skills are bought with coins (the game's gold), once for good, and only outside the
    /// tutorial.
    /// </summary>
    public void Unlock()
    {
        // Any tutcount under 100 drops the press with no sound and no warning.
        if (MenuController.tutcount >= 100)
        {
            SoundController.instance.PlaySound(soundGame.buttonClick);
            // Example: 500 coins and a price of 300 leave 200 and save the unlock flag. With 200
            // coins nothing changes and only the warning shows.
            if (PlayerPrefs.GetInt(DataString.COIN) >= price)
            {
                PlayerPrefs.SetInt(DataString.COIN, PlayerPrefs.GetInt(DataString.COIN) - price);
                PlayerPrefs.SetInt(gameObject.name + DataString.UNLOCK, 1);
                Display();
                MenuController.mc.Displaywarning(DataString.SUCCESS, transform.position);
                MenuController.mc.DisplayComponent();
            }
            else
            {
                MenuController.mc.Displaywarning("NOT ENOUGH COIN", transform.position);
            }
        }
    }

    /// <summary>
    /// Toggles the skill in the battle's selection, 3 at most.
    /// </summary>
    public void Select()
    {
        if (MenuController.tutcount >= 100)
        {
            SoundController.instance.PlaySound(soundGame.buttonClick);
            // A name already chosen is always removed, even when the list is full. A new name is
            // added only while there are fewer than three, so a fourth press shows FULL and
            // changes nothing, though Save still rewrites the same string.
            if (MenuController.mc.skillSelect.Contains(gameObject.name))
            {
                selectBtnImg.sprite = selectSp;
                MenuController.mc.skillSelect.Remove(gameObject.name);
            }
            else if (MenuController.mc.skillSelect.Count < 3)
            {
                selectBtnImg.sprite = selectedSp;
                MenuController.mc.skillSelect.Add(gameObject.name);
            }
            else
            {
                MenuController.mc.Displaywarning("FULL", transform.position);
            }
            Save();
        }
        else if (gameObject.name == DataString.FREEZE && MenuController.tutcount == 11)
        {
            // Tutorial step: only the FREEZE card reacts, only at tutcount 11, and it adds the
            // name without the duplicate or size checks. Setting tutcount to 12 afterwards makes a
            // second press do nothing, because 12 matches neither branch.
            SoundController.instance.PlaySound(soundGame.buttonClick);
            MenuController.mc.DisableTut(5);
            selectBtnImg.sprite = selectedSp;
            MenuController.mc.skillSelect.Add(gameObject.name);
            Save();
            MenuController.mc.StartCoroutine(MenuController.mc.DisplayText(false, null, false, 3, "exitshopBtntutimg"));
            MenuController.tutcount = 12;
        }
    }

    /// <summary>
    /// Saved as names each followed by "@", the form MenuController.Init splits.
    /// </summary>
    void Save()
    {
        // The string is rebuilt from scratch in list order: names A and B give "A@B@", with a
        // trailing separator.
        temp = string.Empty;
        for (int i = 0; i < MenuController.mc.skillSelect.Count; i++)
        {
            temp = string.Concat(temp, MenuController.mc.skillSelect[i], "@");
        }
        PlayerPrefs.SetString(DataString.SKILL, temp);
    }
}
