/*
 * Makes an avatar tile selectable once its name + UNLOCK key is non-zero. Selecting copies the
 * tile's first-child sprite to the menu avatar and re-parents the selection marker onto the tile.
 * Enabling re-marks the tile whose sprite matches the current avatar.
 */
using UnityEngine;

public class AvatarController : MonoBehaviour {
	public GameObject lockobj;
	public void SelectAva(){
		if (!lockobj.activeSelf) {
			MenuController.mc.avatar.sprite = gameObject.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().sprite;
			MenuController.mc.selectAvatar.transform.position = gameObject.transform.position;
			MenuController.mc.selectAvatar.transform.parent = gameObject.transform;
		}
	}
	public void OnEnable(){
		if (PlayerPrefs.GetInt (transform.gameObject.name + DataString.UNLOCK) == 0) {
			lockobj.SetActive (true);
		} else {
			lockobj.SetActive(false);
			if(gameObject.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().sprite == MenuController.mc.avatar.sprite){
				MenuController.mc.selectAvatar.transform.position = gameObject.transform.position;
				MenuController.mc.selectAvatar.transform.parent = gameObject.transform;
			}
		}
	}
}
