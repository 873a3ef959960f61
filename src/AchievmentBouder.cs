/*
 * Drives one achievement row in the menu. Display fills the row from supplied values and renames
 * the GameObject, and that name then prefixes the row's PlayerPrefs keys for progress (name +
 * CURRENT) and the claimed flag (name + DONE). displayAgain runs on every enable. It shows the
 * claim button only when progress has reached total and the reward is unclaimed, or shows the done
 * marks once it has been claimed. GetBtn adds the reward to the PlayerPrefs key named by
 * nameReward and asks MenuController to refresh.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievmentBouder : MonoBehaviour {
	public int total;
	public string nameReward;
	public GameObject btnGet;
	public GameObject doneImg,donebouderImg;
	public Text desText,nameText,rewardText;
	public Image rewardDiamondOrGoldImg;
	public Sprite diamondBtnSp,goldBtnSp;
	public void OnEnable(){
		displayAgain ();
	}
	public void displayAgain(){
		if (nameText != null) {
			nameText.text = transform.gameObject.name;
			btnGet.SetActive (false);
			doneImg.SetActive (false);
			donebouderImg.SetActive(false);
			rewardDiamondOrGoldImg.gameObject.SetActive(true);
			// A DONE value of 0, which is also what a never-written key returns, means unclaimed;
			// any other value shows the row as completed.
			if(PlayerPrefs.GetInt(transform.gameObject.name + DataString.DONE) == 0){
				// Example: with total 50, a CURRENT count of 49 keeps the reward icon, while 50 or
				// more swaps it for the claim button.
				if(PlayerPrefs.GetInt(transform.gameObject.name + DataString.CURRENT) >= total){
					btnGet.SetActive(true);
					rewardDiamondOrGoldImg.gameObject.SetActive(false);
				}
			}else{
				doneImg.SetActive (true);
				donebouderImg.SetActive(true);
				rewardDiamondOrGoldImg.gameObject.SetActive(false);
			}
		}
	}
	public void Display(string _name,int _total,string _namereward,string _des,int _reward){
		// The rename must come first, because every PlayerPrefs key this row reads or writes is
		// built from the GameObject name.
		transform.gameObject.name = _name;
		nameText.text = transform.gameObject.name;
		total = _total;
		nameReward = _namereward;
		desText.text = _des;
		rewardText.text = "" + _reward;
		if (nameReward.Equals (DataString.DIAMOND)) {
			rewardDiamondOrGoldImg.sprite = diamondBtnSp;
		} else {
			rewardDiamondOrGoldImg.sprite = goldBtnSp;
		}
		// Forces z to 0 and unit scale so the row stays flat and full-size wherever it was placed.
		transform.localPosition = new Vector3 (transform.localPosition.x,transform.localPosition.y,0f);
		transform.localScale = new Vector3 (1f, 1f, 1f);
	}
	public void GetBtn(){
		if (PlayerPrefs.GetInt (transform.gameObject.name + DataString.DONE) == 0) {
			if (MenuController.tutcount == 35) {
				if (gameObject.name == "I am Beginer") {
					SoundController.instance.PlaySound(soundGame.buttonClick);
					PlayerPrefs.SetInt (transform.gameObject.name + DataString.DONE, 1);
					// The amount is parsed back from the displayed reward text, so rewardText must
					// hold a plain integer.
					PlayerPrefs.SetInt (nameReward, PlayerPrefs.GetInt (nameReward) + int.Parse (rewardText.text));
					doneImg.SetActive (true);
					donebouderImg.SetActive(true);
					btnGet.SetActive (false);
					rewardDiamondOrGoldImg.gameObject.SetActive(false);
					// Moving tutcount to 36 leaves this tutorial step, so this branch pays out
					// only once.
					MenuController.tutcount = 36;
					MenuController.mc.DisableTut(17);
					MenuController.mc.DisplayGift(rewardText.text,rewardDiamondOrGoldImg.sprite);
					StartCoroutine(MenuController.mc.DisplayText(false,null,false,-1,"btnoktakegift"));
					MenuController.mc.DisplayComponent();
				}
			} else if(MenuController.tutcount >= 100){
				SoundController.instance.PlaySound(soundGame.buttonClick);
				PlayerPrefs.SetInt (transform.gameObject.name + DataString.DONE, 1);
				PlayerPrefs.SetInt (nameReward, PlayerPrefs.GetInt (nameReward) + int.Parse (rewardText.text));
				doneImg.SetActive (true);
				donebouderImg.SetActive(true);
				btnGet.SetActive (false);
				rewardDiamondOrGoldImg.gameObject.SetActive(false);
				MenuController.mc.DisplayComponent();
			}
		}
	}
}
