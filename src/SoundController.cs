/*
 * Keeps a single SoundController in the static instance and plays named audio clips through its
 * AudioSource. Awake keeps the first instance and destroys any later object that carries this
 * component. SetOnOff mutes or unmutes au from the saved SOUND preference. PlaySound maps each
 * handled soundGame value to one clip, and PlayOneShot lets overlapping sounds share the same
 * source.
 */
using UnityEngine;
public class SoundController : MonoBehaviour {
	/// <summary>
	/// The first SoundController to wake is stored here. Callers reach the shared clips through
	/// this field.
	/// </summary>
	public static SoundController instance;
	public AudioClip soundButtonClick,soundCoin,soundPutSheldon, soundHit, soundEffectSkill,soundFireballSkill,soundFreezeSkill, soundtornadoSkill, soundGiantEffect, soundShieldDefend,soundPaladinAttack, soundMageAttack, soundLightningEffect, soundFreezeShoot, soundPriestStaff, soundarchershoot, soundGunShoot, soundNinjaAttack, soundKnightStart, soundKnightAttack, soundKnightWalk, soundRabbitNormalAttack, soundVictory,soundLose;
	public AudioSource au;
	// Use this for initialization
	void Awake () {
		if (instance == null) {
			instance = this;
		} else {
			// DestroyImmediate removes the whole duplicate game object at once, not just this
			// component.
			DestroyImmediate (this.gameObject);
		}
	}
	public void SetOnOff () {
		// When the key has never been saved, GetInt returns 0, so the source is muted. Any stored
		// value other than 0 or 1 leaves mute as it was.
		switch (PlayerPrefs.GetInt (DataString.SOUND)) {
			case 0:
				au.mute = true;
				break;
			case 1:
				au.mute = false;
				break;
		}
	}
	/// <summary>
	/// Clips are read from the surviving instance, but playback uses this object's au.
	/// </summary>
	public void PlaySound (soundGame currentSound) {
		// If no instance has been registered, nothing plays.
		if (instance != null) {
			// Each of the 24 clip fields has its own case. A soundGame value with no case here
			// plays nothing.
			switch (currentSound) {
				case soundGame.buttonClick:
					au.PlayOneShot (instance.soundButtonClick);
					break;
				case soundGame.coin:
					au.PlayOneShot (instance.soundCoin);
					break;
				case soundGame.putSheldon:
					au.PlayOneShot (instance.soundPutSheldon);
					break;
				case soundGame.fireBallSkill:
					au.PlayOneShot (instance.soundFireballSkill);
					break;
				case soundGame.tornadoskill:
					au.PlayOneShot (instance.soundtornadoSkill);
					break;
				case soundGame.shieldDefend:
					au.PlayOneShot (instance.soundShieldDefend);
					break;
				case soundGame.paladinAttack:
					au.PlayOneShot (instance.soundPaladinAttack);
					break;
				case soundGame.lightningEffect:
					au.PlayOneShot (instance.soundLightningEffect);
					break;
				case soundGame.mageAttack:
					au.PlayOneShot (instance.soundMageAttack);
					break;
				case soundGame.archerShoot:
					au.PlayOneShot (instance.soundarchershoot);
					break;
				case soundGame.freezeshoot:
					au.PlayOneShot (instance.soundFreezeShoot);
					break;
				case soundGame.priestStaff:
					au.PlayOneShot (instance.soundPriestStaff);
					break;
				case soundGame.gunShoot:
					au.PlayOneShot (instance.soundGunShoot);
					break;
				case soundGame.ninjaAttack:
					au.PlayOneShot (instance.soundNinjaAttack);
					break;
				case soundGame.victory:
					au.PlayOneShot (instance.soundVictory);
					break;
				case soundGame.effectSkill:
					au.PlayOneShot (instance.soundEffectSkill);
					break;
				case soundGame.knightAttack:
					au.PlayOneShot (instance.soundKnightAttack);
					break;
				case soundGame.lose:
					au.PlayOneShot (instance.soundLose);
					break;
				case soundGame.freezeSkill:
					au.PlayOneShot (instance.soundFreezeSkill);
					break;
				case soundGame.knightWalk:
					au.PlayOneShot (instance.soundKnightWalk);
					break;
				case soundGame.knightStart:
					au.PlayOneShot (instance.soundKnightStart);
					break;
				case soundGame.hit:
					au.PlayOneShot (instance.soundHit);
					break;
				case soundGame.giantEffect:
					au.PlayOneShot(instance.soundGiantEffect);
					break;
				case soundGame.rabbitNormalAttack:
					au.PlayOneShot (instance.soundRabbitNormalAttack);
					break;
			}
		}
	}
}
