/// <summary>
/// The sounds SoundController.PlaySound knows, one for each of its clips.
/// </summary>
public enum soundGame
{
    buttonClick, coin, putSheldon, hit, effectSkill, fireBallSkill, freezeSkill, tornadoskill, giantEffect, shieldDefend, paladinAttack, mageAttack, lightningEffect, freezeshoot, priestStaff, archerShoot, gunShoot, ninjaAttack, knightStart, knightAttack, knightWalk, rabbitNormalAttack, victory, lose
}
