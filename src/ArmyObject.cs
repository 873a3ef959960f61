using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One unit of the army screen. Its GameObject name is the unit's name, which builds its UNLOCK
/// and LEVEL keys and is what the roster (DataString.ARMY) holds.
/// </summary>
public class ArmyObject : MonoBehaviour
{
    public Image myImg, bouderImg, lockImg, selectImg;
    /// <summary>
    /// Coins, or diamonds when coinOrdiamond is 1. diamondUnlock is the diamond price offered when
    /// a coin-priced unit cannot be afforded.
    /// </summary>
    public int price, diamondUnlock;
    /// <summary>
    /// Missions that must be passed first; 1000 marks a unit that is coming soon.
    /// </summary>
    public int levelrequireUnlock;
    public int coinOrdiamond;
    public string info;
    /// <summary>
    /// The new ability at each level, indexed by level up to 6; an empty entry means none.
    /// </summary>
    public string[] specialskillinfo = new string[7];

    /// <summary>
    /// A locked unit is greyed, which ArmyPanel reads as its lock flag; an unlocked one is white
    /// and marked when it is in the roster.
    /// </summary>
    public void Display()
    {
        if (PlayerPrefs.GetInt(gameObject.name + DataString.UNLOCK) == 0)
        {
            myImg.color = Color.gray;
            bouderImg.color = Color.gray;
            lockImg.gameObject.SetActive(true);
            selectImg.gameObject.SetActive(false);
        }
        else
        {
            myImg.color = Color.white;
            bouderImg.color = Color.white;
            lockImg.gameObject.SetActive(false);
            selectImg.gameObject.SetActive(MenuController.mc.armySelect.Contains(gameObject.name));
        }
    }
}
