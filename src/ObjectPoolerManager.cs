/*
 * Gives the rest of the game one place to reach every pool. Nothing here assigns the pooler
 * references, so they must be set from outside. Awake publishes this component through the static
 * Instance, so callers should read it from Start or later, since reading it in another Awake
 * depends on script order.
 */
using UnityEngine;

/// <summary>
/// The battle's pools, one for each unit, rabbit, bullet, skill and effect that is spawned while
/// playing.
/// </summary>
public class ObjectPoolerManager : MonoBehaviour
{
    /// <summary>
    /// Each Awake overwrites this, so with two managers the last one awoken wins. Nothing here
    /// clears it when this object is destroyed.
    /// </summary>
    public static ObjectPoolerManager Instance;
    // units
    public ObjectPooler priestPooler, shieldPooler, archerPooler, paladinPooler, magePooler, sacrificePooler, snowballGunPooler, giantPooler, darkArcherPooler, rocketPooler, fireTouchPooler, spearPooler, wizardPooler;
    // rabbits
    public ObjectPooler rabbitSoldierPooler, rabbitArmoredPooler, rabbitFighterPooler, rabbitGunnerPooler, rabbitPoisonPooler, rabbitGiantPooler, rabbitNinjaPooler, rabbitBalloonPooler, rabbitHealingPooler, rabbitBomberPooler, rabbitShamanPooler, rabbitKnightPooler, rabbitWizardPooler;
    // bullets
    public ObjectPooler arrowPooler, beamPooler, bulletSlowPooler, bulletDarkArcherPooler, bulletRocketPooler, bulletFireTouchPooler, bulletSpearPooler, bulletPoisonPooler, lightningWizardPooler, bulletRabbitPooler, bulletRabbitShamanPooler, bulletRabbitWizardPooler, bombBalloonPooler;
    // skills
    public ObjectPooler fireballPooler, freezePooler, tornadoPooler, poisonPooler, dragonTailPooler, pushoutPooler;
    // effects
    public ObjectPooler coinPooler, effectCoinPooler, effectPutPooler, effectChiefPooler, effectBloodPooler, effectHealingPooler, skinHealingPooler, effectGiantPooler, effect1PaladinPooler, effect2PaladinPooler, effectArrowPooler, effectBeamPooler, effectSlowPooler, effectDarkArcherPooler, effectBulletRocketPooler, effectFireTouchPooler, effectBulletFireTouchPooler, effectBombSacrificePooler, effectBulletPooler, effectBulletPoisonPooler, effectPoisonPooler, effectFireballPooler, effectFreezePooler, effectDragonTailPooler, effectRabbitBalloonPooler, effectRabbitBomberPooler, effectRabbitShamanPooler, effectRabbitWizardPooler;

    void Awake()
    {
        Instance = this;
    }
}
