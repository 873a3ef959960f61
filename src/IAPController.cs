/*
 * Runs the shop panel. The tab index chooses which Tabs entry shows, tab 1 swaps btn1 for btn2,
 * and tab 3 adds the material counts. IAPBouder.Select fills price, number and name before opening
 * the confirm panel, and ConfirmBtn spends diamonds to add number to the PlayerPrefs key held in
 * name.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class IAPController : MonoBehaviour {
	public int currentTab;
	public List<GameObject> Tabs;
	public GameObject confirmPanel,btn1,btn2,materialbouder;
	public int number,price;
	/// <summary>
	/// Hides the inherited Object.name, so setting it never renames the GameObject; it only holds
	/// the key that ConfirmBtn credits.
	/// </summary>
	public string name;
	public Text bronzeText,silverText,goldText;
	private void DisPlay(){
		for (int i=0; i < Tabs.Count; i++) {
			Tabs[i].SetActive(false);
		}
		if(currentTab == 1){
			btn1.SetActive(false);
			btn2.SetActive(true);
		} else {
			btn1.SetActive(true);
			btn2.SetActive(false);
		}
		if (currentTab == 3) {
			materialbouder.SetActive(true);
		} else {
			materialbouder.SetActive(false);
		}
		// currentTab must be a valid index into Tabs, or this throws after every tab has already
		// been hidden.
		Tabs [currentTab].SetActive(true);
	}
	public void CloseIAP(){
		SoundController.instance.PlaySound(soundGame.buttonClick);
		gameObject.SetActive (false);
	}
	public void ChangeTab(int i){
		SoundController.instance.PlaySound(soundGame.buttonClick);
		currentTab = i;
		DisPlay ();
	}
	public void DisplayMaterial(){
		bronzeText.text = ""+PlayerPrefs.GetInt(DataString.BRONZE);
		silverText.text = ""+PlayerPrefs.GetInt(DataString.SILVER);
		goldText.text = ""+PlayerPrefs.GetInt(DataString.GOLD);
	}
	void OnEnable(){
		DisplayMaterial ();
		DisPlay ();
	}

	public void ConfirmBtn(){
		SoundController.instance.PlaySound(soundGame.buttonClick);
		// Example: with 120 diamonds and price 100 the purchase goes through and leaves 20; with
		// price 150 nothing changes and a warning shows. The confirm panel closes in both cases.
		if (PlayerPrefs.GetInt (DataString.DIAMOND) >= price) {
			PlayerPrefs.SetInt(DataString.DIAMOND,PlayerPrefs.GetInt(DataString.DIAMOND) - price);
			PlayerPrefs.SetInt(name,PlayerPrefs.GetInt(name) + number);
			MenuController.mc.Displaywarning(DataString.SUCCESS,transform.position);
			if(currentTab == 3){
				DisplayMaterial();
			}
			MenuController.mc.DisplayComponent();
		} else {
			MenuController.mc.Displaywarning("NOT ENOUGH DIAMOND",transform.position);
		}
		confirmPanel.SetActive(false);
	}
	public void CloseConfirmPanel(){
		SoundController.instance.PlaySound(soundGame.buttonClick);
		confirmPanel.SetActive(false);
	}
}
