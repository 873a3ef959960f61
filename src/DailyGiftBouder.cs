/*
 * Drives one day slot of the daily gift strip. Display sets the slot's day number, reward and icon
 * and renames the GameObject to "DAY" plus that number, which prefixes its PlayerPrefs DONE key.
 * OnEnable picks the slot's look by comparing countdaily with MenuController.currentDay. Collect
 * credits the reward only for today's active, unclaimed slot, then starts a 24-hour wait through
 * DateTimeUtils and moves the stored day on.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyGiftBouder : MonoBehaviour {
	public GameObject lockImg,doneImg;
	public Text rewardText;
	public Image icon;
	public Sprite coinSp,diamondSp;
	public string nameReward;
	public int countdaily;
	
	public void Collect(){
		// All three must hold (this is today's slot, the gift is active, and its DONE flag is 0);
		// otherwise a tap does nothing.
		if (countdaily == MenuController.currentDay && MenuController.activeDailyGift && PlayerPrefs.GetInt (gameObject.name + DataString.DONE) == 0) {
			MenuController.havedailygift = false;
			MenuController.mc.warningdailygift.SetActive (false);
			PlayerPrefs.SetInt (gameObject.name + DataString.DONE, 1);
			PlayerPrefs.SetInt (nameReward, PlayerPrefs.GetInt (nameReward) + int.Parse (rewardText.text));
			doneImg.SetActive (true);
			// 1440 minutes is 24 hours; the next gift time is saved under TIMEDAILYGIFT as a point
			// in time that GetDurationMinute later counts down to.
			DateTimeUtils.GetInstance ().PutDateTime (System.DateTime.Now.AddMinutes (1440d), DataString.TIMEDAILYGIFT);
			// Only the stored day moves on here; the static MenuController.currentDay keeps its
			// value.
			PlayerPrefs.SetInt (DataString.CURRENTDAY, MenuController.currentDay + 1);
			MenuController.activeDailyGift = false;
			MenuController.mc.dailyscroll.enabled = true;
			MenuController.mc.DisplayGift (rewardText.text, icon.sprite);
			if(gameObject.name == "DAY1" && MenuController.tutcount == 30){
				gameObject.GetComponent<Canvas>().overrideSorting = false;
				MenuController.tutcount = 31;
				MenuController.mc.DisableTut(15);
				StartCoroutine(MenuController.mc.DisplayText(false,null,false,-1,"btnoktakegift"));
			}
			MenuController.mc.DisplayComponent ();
		} 
	}

	void OnEnable(){
		// During tutorial step 30 the DAY1 slot gets its own Canvas with overrideSorting on, and
		// Collect turns the override off when that step is finished.
		if (gameObject.name == "DAY1" && MenuController.tutcount == 30) {
			gameObject.AddComponent<Canvas>().overrideSorting = true;
		}
		lockImg.SetActive (false);
		doneImg.SetActive (false);
		if (countdaily == MenuController.currentDay) {
			if (PlayerPrefs.GetInt (gameObject.name + DataString.DONE) == 1) {
				doneImg.SetActive (true);
			} else if (MenuController.activeDailyGift) {
				MenuController.mc.dailybouder = this;
			} else {
				lockImg.SetActive (true);
			}
		} else if(countdaily < MenuController.currentDay){
			lockImg.SetActive (true);
			doneImg.SetActive (true);
		} else if(countdaily > MenuController.currentDay){
			lockImg.SetActive (true);
		}
	}
	public void Display(string _nameReward,string _reward,int _countdaily){
		countdaily = _countdaily;
		nameReward = _nameReward;
		rewardText.text = _reward;
		if (nameReward.Equals (DataString.DIAMOND)) {
			icon.sprite = diamondSp;
		} else {
			icon.sprite = coinSp;
		}
		transform.localPosition = new Vector3 (transform.localPosition.x,transform.localPosition.y,0f);
		transform.localScale = new Vector3 (1f, 1f, 1f);
		transform.gameObject.name = "DAY" + countdaily;
	}
}
