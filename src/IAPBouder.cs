/*
 * One shop offer. On enable it shows number, plus price as plain diamonds, or pricediamond with a
 * dollar sign on tab 1. Select copies price, number and name into the shared IAPController and
 * opens its confirm panel. On tab 1 it also records itself and int.Parse(name) as the real-money
 * pack, so name must be numeric there.
 */
using UnityEngine;
using UnityEngine.UI;

public class IAPBouder : MonoBehaviour {
	public int price;
	public int number;
	public float pricediamond;
	public Text numberText,priceText;
	void OnEnable(){
		numberText.text = ""+number;
		if(MenuController.mc.iapPanel.currentTab != 1){
			priceText.text = ""+price;
		} else {
			priceText.text = "$ " + pricediamond;
		}
	}
	public void Select(string name){
		SoundController.instance.PlaySound(soundGame.buttonClick);
		if (MenuController.mc.iapPanel.currentTab == 1) {
			MenuController.iapB = this;
			MenuController.currentPack = int.Parse(name);
		} 
		MenuController.mc.iapPanel.price = price;
		MenuController.mc.iapPanel.number = number;
		MenuController.mc.iapPanel.name = name;
		MenuController.mc.iapPanel.confirmPanel.SetActive(true);
	}
}
