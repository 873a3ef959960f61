/*
 * Runs one shop item, keyed by its GameObject name: it unlocks the item with diamonds under the
 * name plus the UNLOCK suffix, and adds it to or removes it from MenuController's itemSelect list.
 * The selection is saved as names joined with "@" under the ITEM key. Display runs once, from
 * Start, and later state changes set the buttons directly.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ItemObject : MonoBehaviour {

	//thông tin vũ khí
	public string info;
	public Text infoText;

	//giá của vũ khí

    public Text priceText;
	/// <summary>
	/// Cost in diamonds, taken by Unlock.
	/// </summary>
	public int price;

    public Image selectBtnImg;
    public Sprite selectSp;
    public Sprite selectedSp;

    public GameObject btnUnlock;
    public GameObject lockImg;
    string temp;
	// Use this for initialization
	void Start () {
		
		Display ();
	}

  
    void Display()
    {
        // A saved UNLOCK of 1 shows the select button, ticked when the name is already selected.
        // Any other value shows the price, the lock and the unlock button.
        if (PlayerPrefs.GetInt(this.gameObject.name + DataString.UNLOCK) == 1)
        {
            if (MenuController.mc.itemSelect.Contains(this.gameObject.name))
            {
                selectBtnImg.sprite = selectedSp;

            }
            else 
                selectBtnImg.sprite = selectSp;
            selectBtnImg.gameObject.SetActive(true);
            btnUnlock.SetActive(false);
            lockImg.SetActive(false);
        }
        else
        {
            priceText.text =string.Empty+ price;
            selectBtnImg.gameObject.SetActive(false);
            btnUnlock.SetActive(true);
            lockImg.SetActive(true);
        }
        infoText.text = info;
        
  
    }
    public void Unlock()
    {
        if (MenuController.tutcount >= 100)
        {
            SoundController.instance.PlaySound(soundGame.buttonClick);
            // Only runs in normal play. The item's diamond price is deducted, the unlock is saved,
            // and the select button appears unticked.
            if (PlayerPrefs.GetInt(DataString.DIAMOND) >= price)
            {
                PlayerPrefs.SetInt(this.gameObject.name + DataString.UNLOCK, 1);
                selectBtnImg.sprite = selectSp;
                selectBtnImg.gameObject.SetActive(true);
                btnUnlock.SetActive(false);
                lockImg.SetActive(false);
                PlayerPrefs.SetInt(DataString.DIAMOND, PlayerPrefs.GetInt(DataString.DIAMOND) - price);
                MenuController.mc.Displaywarning(DataString.SUCCESS, this.transform.position);
                MenuController.mc.DisplayComponent();
            }
            else
            {
                MenuController.mc.Displaywarning("NOT ENOUGH DIAMOND", this.transform.position);
            }
        }
    }
	public void Select()
    { 
		if(MenuController.tutcount >=100)
        {
            SoundController.instance.PlaySound(soundGame.buttonClick);
            // Clicking again removes the item. Up to 3 can be selected, and a fourth shows FULL
            // without changing the list.
            if (MenuController.mc.itemSelect.Contains(this.gameObject.name))
            {
                selectBtnImg.sprite = selectSp;
                MenuController.mc.itemSelect.Remove(this.gameObject.name);
            }
            else
               if (MenuController.mc.itemSelect.Count < 3)
            {
                selectBtnImg.sprite = selectedSp;
                MenuController.mc.itemSelect.Add(this.gameObject.name);
            }
            else 
            {
                MenuController.mc.Displaywarning("FULL", this.transform.position);
            }
            // The saved string is rebuilt from the whole list, for example "A@B@" for two items.
            temp = string.Empty;
            for (int i = 0; i < MenuController.mc.itemSelect.Count; i++)
            {
                temp = string.Concat(temp, MenuController.mc.itemSelect[i], "@");
            }
            PlayerPrefs.SetString(DataString.ITEM, temp);
		}
        else
        if (this.gameObject.name == "DieForFreedom" && MenuController.tutcount == 6)
        {
            SoundController.instance.PlaySound(soundGame.buttonClick);
            MenuController.mc.DisableTut(2);
            selectBtnImg.sprite = selectedSp;
            MenuController.mc.itemSelect.Add(this.gameObject.name);
            StartCoroutine(MenuController.mc.DisplayText(false, null, false, 3, "exitshopBtntutimg"));
            MenuController.tutcount = 7;
            temp = string.Empty;
            for (int i = 0; i < MenuController.mc.itemSelect.Count; i++)
            {
                temp = string.Concat(temp, MenuController.mc.itemSelect[i], "@");
            }
            PlayerPrefs.SetString(DataString.ITEM, temp); 
        }
    }
}
