// The battle's prefab assets (what the project keeps as prefabs): units, rabbits, bullets, skills and effects, built
// once per run with Host.NewPrefab. Units are also Resources "Prefabs/<unit>"; each ObjectPoolerManager pool field
// maps to its prefab (ForPool), the same object, so MenuController.SetAllArmy's stats reach the pools.
// Roots are inactive: a pool's clone waits inactive until its caller places it and SetActive(true)s it.
using System;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

public static class Prefabs
{
    static readonly Dictionary<string, GameObject> byName = new Dictionary<string, GameObject>(), byPool = new Dictionary<string, GameObject>();
    /// <summary>The 15 units in sortTurtle order (MenuController.tutC).</summary>
    public static readonly List<TurtleController> Units = new List<TurtleController>();
    /// <summary>Spine data of scene objects: the tower's chief (idle, normal, skill) and ChiefController.effectName.</summary>
    public static SkeletonDataAsset ChiefData, SkillNameData;

    public static GameObject Get(string name) => name != null && byName.TryGetValue(name, out var g) ? g : null;
    public static GameObject ForPool(string poolField) => poolField != null && byPool.TryGetValue(poolField, out var g) ? g : null;

    // Rabbit pools: name, sortRabbit (RabbitController's switches), health, damage, coolDown, rangeAttack, speed.
    static readonly (string n, int s, int hp, int dmg, float cd, float range, float speed)[] rabbits =
    {
        ("Soldier", 1, 60, 5, 1, 0.75f, 0.4f), ("Armored", 1, 150, 8, 1, 0.75f, 0.35f), ("Fighter", 12, 100, 12, 1, 0.75f, 0.5f),
        ("Gunner", 2, 80, 6, 2, 4, 0.4f), ("Poison", 4, 80, 3, 3, 4, 0.4f), ("Giant", 3, 400, 25, 2, 1.2f, 0.25f),
        ("Ninja", 6, 100, 10, 5, 0.75f, 0.5f), ("Balloon", 9, 80, 15, 3, 0, 0.35f), ("Healing", 5, 90, 5, 6, 2, 0.4f),
        ("Bomber", 11, 90, 6, 1.5f, 1.5f, 0.4f), ("Shaman", 10, 120, 6, 3, 4, 0.35f), ("Knight", 7, 200, 12, 8, 3, 0.4f),
        ("Wizard", 8, 110, 8, 4, 4, 0.35f),
    };

    // Units in sortTurtle order (TurtleController's switches): name, pool, price, health, damage, coolDown, rangeAttack,
    // reCharge; level-1 values of MenuController.SetParametArmy. Punisher and Witcher have no pool.
    static readonly (string n, string pool, int price, int hp, int dmg, int cd, float range, float re)[] units =
    {
        ("Priest", "priest", 35, 50, 5, 3, 3, 10), ("Shield", "shield", 30, 120, 0, 0, 1.2f, 7),
        ("Archer", "archer", 85, 50, 25, 1, 6, 7), ("Paladin", "paladin", 100, 50, 65, 2, 1.5f, 10),
        ("Mage", "mage", 170, 50, 15, 3, 6, 15), ("Sacrifice", "sacrifice", 170, 50, 100, 0, 1.5f, 10),
        ("SnowballGun", "snowballGun", 135, 30, 25, 1, 6, 10), ("Giant", "giant", 170, 50, 60, 4, 1.5f, 10),
        ("DarkArcher", "darkArcher", 135, 30, 25, 2, 6, 15), ("Punisher", null, 170, 50, 200, 0, 1.5f, 10),
        ("Rocket", "rocket", 250, 60, 10, 3, 6, 15), ("FireTorch", "fireTouch", 150, 50, 40, 5, 0, 35),
        ("Spears", "spear", 125, 100, 35, 2, 5, 15), ("Wizard", "wizard", 250, 50, 20, 5, 0, 30),
        ("Witcher", null, 170, 50, 0, 1, 1, 10),
    };

    // EffectTime pools: pool (without "Pooler"), sttEffect (1 one-shot or, with a collider, the fireball's shock,
    // 2 follows its rabbit, 3 early/idle/end, 4/20/21 depth only and ended by DestroyUnit, 5 tornado, 6 push-out).
    static readonly (string pool, int stt)[] effects =
    {
        ("effectArrow", 1), ("effectSlow", 1), ("effectDarkArcher", 1), ("effectBulletRocket", 1), ("effectBeam", 1),
        ("effectRabbitShaman", 1), ("effect1Paladin", 1), ("lightningWizard", 1), ("effectFireball", 1),
        ("effectGiant", 3), ("effectFireTouch", 3), ("effectBombSacrifice", 3), ("effect2Paladin", 3), ("effectDragonTail", 3),
        ("effectRabbitBomber", 3), ("effectRabbitBalloon", 3), ("beam", 3),
        ("effectChief", 4), ("effectBlood", 20), ("effectPut", 21), ("effectFreeze", 2), ("tornado", 5), ("pushout", 6),
    };

    static readonly (string, float)[] none = Array.Empty<(string, float)>();

    public static void Register()
    {
        byName.Clear();
        byPool.Clear();
        Units.Clear();
        ChiefData = new SkeletonDataAsset("Chief").Anim("idle", 1f).Anim("normal", 0.8f).Anim("skill", 1f);
        SkillNameData = new SkeletonDataAsset("SkillName").Anim("fireBall", 1f).Anim("freeze", 1f).Anim("tornado", 1f)
            .Anim("poison", 1f).Anim("pushthemout", 1f).Anim("dragontail", 1f);
        foreach (var r in rabbits) Rabbit(r.n, r.s, r.hp, r.dmg, r.cd, r.range, r.speed);
        for (int i = 0; i < units.Length; i++) Unit(i + 1, units[i]);

        // Units' shots: sortBullet 1 arrow, 2 slowing snowball, 3 dark arrow
        string[] bullets = { "Arrow", "BulletSlow", "BulletDarkArcher" };
        for (int i = 0; i < 3; i++)
        {
            int sort = i + 1;
            Shot<Bullet>(bullets[i], Low(bullets[i]), (b, c, body, r) => { b.sortBullet = sort; b.speed = 4 + sort; b.col = c; b.body = body; b.myRenderer = r; });
        }
        Shot<BulletRocket>("BulletRocket", "bulletRocket", (b, c, body, r) => { b.speed = 5; b.col = c; b.body = body; b.myRenderer = r; });
        Shot<Spear>("BulletSpear", "bulletSpear", (b, c, body, r) => { b.sort = 0; body.gravityScale = 1; b.rid = body; b.myRenderer = r; }, 0.8f, 0.4f);
        Shot<Spear>("BulletFireTouch", "bulletFireTouch", (b, c, body, r) => { b.sort = 1; body.gravityScale = 1; b.rid = body; b.myRenderer = r; }, 0.6f, 0.4f);
        // Rabbits' shots: 1 hits with an impact effect, 2 leaves poison on the unit, 3 (shaman) hits plainly
        string[] rabbitShots = { "BulletRabbit", "BulletPoison", "BulletRabbitShaman" };
        for (int i = 0; i < 3; i++)
        {
            int sort = i + 1;
            Shot<BulletRabbit>(rabbitShots[i], Low(rabbitShots[i]), (b, c, body, r) =>
            {
                b.sortBullet = sort; b.speed = 4; b.delay = 0.05f; b.body = body; b.myRenderer = r;
                b.son = Child(b.gameObject, "Image", 0, 0, false);
                b.son.AddComponent<SpriteRenderer>();
            });
        }
        Shot<BulletRabbitWizard>("BulletRabbitWizard", "bulletRabbitWizard", (b, c, body, r) => { c.enabled = false; b.myRenderer = r; });
        Shot<BombBalloon>("BombBalloon", "bombBalloon", (b, c, body, r) => { c.enabled = false; b.mask = Layers.TurtleMask; b.myRenderer = r; });

        // Effects
        foreach (var (pool, stt) in effects) Effect(pool, stt);
        EffectRabbit("skinHealing", 20);
        EffectRabbit("effectHealing", 4);
        EffectRabbit("effectBullet", 5);
        EffectRabbit("effectBulletPoison", 2);

        var ps = Root("EffectPoison", "effectPoison").AddComponent<PoisonSkill>();
        ps.damage = 10;
        ps.appear = Child(ps.gameObject, "Appear", 0, 0, false);
        ps.particalAppear = ps.appear.AddComponent<ParticleSystem>();
        ps.live = Child(ps.gameObject, "Live", 0, 0, false);
        ps.particalLive = ps.live.AddComponent<ParticleSystem>();
        ps.renderer1 = ps.appear.AddComponent<SpriteRenderer>();
        ps.renderer11 = Sprite(ps.appear, "A1");
        ps.renderer12 = Sprite(ps.appear, "A2");
        ps.renderer2 = ps.live.AddComponent<SpriteRenderer>();
        ps.renderer21 = Sprite(ps.live, "L1");
        ps.renderer22 = Sprite(ps.live, "L2");

        var rw = Root("EffectRabbitWizard", "effectRabbitWizard").AddComponent<EffectRabbitWizard>();
        rw.damage = 20;
        rw.idle = "idle";
        Box(rw.gameObject, 0.9f, 0.7f, 0.25f);
        Body(rw.gameObject);
        rw.myRenderer = rw.gameObject.AddComponent<MeshRenderer>();
        rw.skeletonAnimation = Skel(rw.gameObject, new SkeletonDataAsset("EffectRabbitWizard").Anim("idle", 0.6f));

        var ft = Root("EffectBulletFireTouch", "effectBulletFireTouch").AddComponent<EffectFireTouch>();
        ft.col = Box(ft.gameObject, 0.8f, 0.6f);
        ft.myRenderer = ft.gameObject.AddComponent<SpriteRenderer>();
        Ends(ft.gameObject, 0.5f);

        var coin = Root("Coin", "coin", "Coin", Layers.Coin).AddComponent<Coin>();
        coin.col = Box(coin.gameObject, 0.5f, 0.5f, 0, false);
        coin.body = Body(coin.gameObject);
        coin.myRenderer = coin.gameObject.AddComponent<MeshRenderer>();
        coin.start = "start";
        coin.end = "end";
        coin.skeletonAnimation = Skel(coin.gameObject, new SkeletonDataAsset("Coin").Anim("start", 0.5f).Anim("end", 1f));
        Root("EffectCoin", "effectCoin").AddComponent<EffectCoin>().gameObject.AddComponent<SpriteRenderer>();

        // Skills: 1 fireball falling on a slot; 2 freeze, 4 poison and 5 dragon tail cover the field at (0, 0) for 0.5 s
        for (int stt = 1; stt <= 5; stt++)
        {
            if (stt == 3) continue;
            string pool = stt == 1 ? "fireball" : stt == 2 ? "freeze" : stt == 4 ? "poison" : "dragonTail";
            var sk = Root(Up(pool), pool).AddComponent<SkillControl>();
            sk.sttSkill = stt;
            sk.damage = 40;
            sk.renderer = sk.gameObject.AddComponent<SpriteRenderer>();
            if (stt != 1) Box(sk.gameObject, 40, 16);
        }
    }

    static void Rabbit(string n, int s, int hp, int dmg, float cd, float range, float speed)
    {
        var go = Root("Rabbit" + n, "rabbit" + n, "Rabbit", Layers.Rabbit);
        var rc = go.AddComponent<RabbitController>();
        rc.sortRabbit = s;
        // healthPoint and damage as serialized too: the tutorial (sortPlay 0) scales neither.
        rc.totalHealth = rc.healthPoint = hp;
        rc.totalDamage = rc.damage = dmg;
        rc.coolDown = cd;
        rc.rangeAttack = range;
        rc.speed = speed;
        rc.col = Box(go, 0.5f, 0.8f, 0.25f);
        rc.body = Body(go);
        rc.myRenderer = rc.meshRenderer = go.AddComponent<MeshRenderer>();
        // Events: "hit" lands a melee blow (the balloon's bomb drop is "fire" in its attack), "fire" a shot or the
        // healer's heal, "cast" the wizard's strike, the shaman's summon and the knight's charge blow.
        rc.skeletonAnimation = Skel(go, new SkeletonDataAsset(go.name).Anim("idle", 1f).Anim("walk", 1f).Anim("dead", 0.8f)
            .Anim("attack", 0.8f, (s == 9 ? "fire" : "hit", 0.4f))
            .Anim("shoot", 0.8f, (s == 8 ? "cast" : "fire", 0.4f))
            .Anim("skill1", s == 10 ? 1f : 0.5f, s == 10 ? new[] { ("cast", 0.5f) } : none)
            .Anim("skill2", 0.5f)
            .Anim("skill3", 0.6f, s == 7 ? new[] { ("cast", 0.3f) } : none)
            .Bone("gun", -0.3f, s == 9 ? 1f : 0.4f));
        (rc.idle, rc.walk, rc.attack, rc.shoot, rc.dead) = ("idle", "walk", "attack", "shoot", "dead");
        (rc.skill1, rc.skill2, rc.skill3, rc.effectPlace) = ("skill1", "skill2", "skill3", "gun");
        (rc.eventAttack, rc.eventShoot, rc.eventSkill) = ("hit", "fire", "cast");
        rc.mask = Layers.TurtleMask;
        rc.maskFinish = Layers.TowerMask;
        // The healer heals rabbits around it; the wizard's strike falls on the slots (SlotUseCheck) near its target.
        rc.maskSpecial = s == 8 ? Layers.SlotMask : Layers.RabbitMask;
        var stun = Child(go, "Stun", 0, 0.9f, false);
        stun.AddComponent<EffectStunRabbit>().myRenderer = stun.AddComponent<SpriteRenderer>();
        rc.effectStun = stun;
    }

    static void Unit(int s, (string n, string pool, int price, int hp, int dmg, int cd, float range, float re) u)
    {
        var go = Root("Sheldon" + u.n, u.pool, "Turtle", Layers.Turtle);
        var tc = go.AddComponent<TurtleController>();
        tc.sortTurtle = s;
        (tc.totalPrice, tc.healthPoint, tc.totalDamage, tc.coolDown, tc.rangeAttack, tc.reCharge) = (u.price, u.hp, u.dmg, u.cd, u.range, u.re);
        tc.avatar = Ui.Sprite("Avatar/" + go.name);
        tc.col = Box(go, 0.6f, 0.8f, 0.25f);
        tc.myRenderer = tc.meshRenderer = go.AddComponent<MeshRenderer>();
        // "shot" is the skill's hit or launch; the rocket launches three, "shot" "shot2" "shot3" from "gun" "gun2" "gun3".
        tc.skeletonAnimation = Skel(go, new SkeletonDataAsset(go.name).Anim("idle", 1f).Anim("delaySkill", 0.5f).Anim("respawn", 1f)
            .Anim("skill", s == 11 ? 1.2f : s == 2 || s == 5 ? 0.5f : 0.8f,
                s == 11 ? new[] { ("shot", 0.3f), ("shot2", 0.6f), ("shot3", 0.9f) } : new[] { ("shot", 0.4f) })
            .Bone("gun", 0.3f, 0.4f).Bone("gun2", 0.35f, 0.3f).Bone("gun3", 0.3f, 0.2f));
        (tc.idle, tc.skill, tc.delaySkill, tc.respawn) = ("idle", "skill", "delaySkill", "respawn");
        (tc.effectPlace, tc.effectPlace2, tc.effectPlace3) = ("gun", "gun2", "gun3");
        (tc.eventSkill, tc.eventSkill2, tc.eventSkill3) = ("shot", "shot2", "shot3");
        // The priest heals the units to its right; every other unit casts for rabbits (the spears' fallback too).
        tc.mask = s == 1 ? Layers.TurtleMask : Layers.RabbitMask;
        tc.maskSpecial = Layers.RabbitMask;
        Units.Add(tc);
        Host.RegisterResource("Prefabs/" + go.name, go);
    }

    static void Shot<T>(string name, string pool, Action<T, BoxCollider2D, Rigidbody2D, Renderer> set, float w = 0.3f, float h = 0.15f) where T : Component
    {
        var go = Root(name, pool);
        var c = go.AddComponent<T>();
        set(c, Box(go, w, h), Body(go), go.AddComponent<SpriteRenderer>());
    }

    static void Effect(string pool, int stt)
    {
        var go = Root(Up(pool), pool);
        var e = go.AddComponent<EffectTime>();
        e.sttEffect = stt;
        e.renderer = go.AddComponent<MeshRenderer>();
        (e.idle, e.early, e.end) = ("idle", "early", "end");
        e.skeletonAnimation = Skel(go, pool == "beam" ? new SkeletonDataAsset(go.name).Anim("early", 0.5f).Anim("idle", 1f).Anim("end", 0.5f)
            : new SkeletonDataAsset(go.name).Anim("early", 0.3f).Anim("idle", 0.5f).Anim("end", 0.3f));
        switch (pool)
        {
            case "effectFireball": // the blast on a slot: 30 to each rabbit there (ten times that in the tutorial)
                e.damage = 30;
                e.col = Box(go, 1.2f, 0.8f, 0.25f);
                break;
            case "tornado": // sweeps the five lanes at 0.1 a frame
                e.damage = 25;
                e.speed = 0.1f;
                e.col = Box(go, 0.6f, 0.7f, 0.25f, false);
                break;
            case "pushout": // charges, then runs right at 3 a second pushing rabbits back
                e.speed = 3;
                e.col = Box(go, 0.6f, 0.7f, 0.25f, false);
                e.body = Body(go);
                break;
            case "effectRabbitBomber": // the bomber's blast also bursts on the slots it covers (1.75 below the effect)
                var bs = go.AddComponent<BombSacrifice>();
                bs.col = Box(go, 3f, 1.6f, -1.75f, false);
                bs.body = Body(go);
                bs.mask = Layers.SlotMask;
                break;
        }
        if (stt == 4 || stt >= 20) Ends(go, 0.5f);
    }

    static void EffectRabbit(string pool, int sort)
    {
        var go = Root(Up(pool), pool);
        var e = go.AddComponent<EffectRabbit>();
        e.sortEffect = sort;
        e.renderer1 = go.AddComponent<SpriteRenderer>();
        e.effect = Child(go, "Effect", 0, 0, false);
        e.effectPartical = e.effect.AddComponent<ParticleSystem>();
        e.renderer11 = Sprite(e.effect, "R1");
        e.renderer12 = Sprite(e.effect, "R2");
        e.renderer13 = Sprite(e.effect, "R3");
    }

    // An animated effect that DestroyUnit hides once its Animator state has played.
    static void Ends(GameObject go, float length)
    {
        var a = go.AddComponent<Animator>();
        a.stateLength = length;
        go.AddComponent<DestroyUnit>().anim = a;
    }

    static GameObject Root(string name, string pool, string tag = null, int layer = Layers.Shot)
    {
        var go = Host.NewPrefab(name);
        if (tag != null) go.tag = tag;
        go.layer = layer;
        go.SetActive(false);
        byName[name] = go;
        if (pool != null) byPool[pool + "Pooler"] = go;
        return go;
    }

    static GameObject Child(GameObject parent, string name, float x, float y, bool active)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        go.transform.localPosition = new Vector3(x, y, 0);
        go.layer = parent.layer;
        go.SetActive(active);
        return go;
    }

    static string Up(string s) => char.ToUpper(s[0]) + s.Substring(1);
    static string Low(string s) => char.ToLower(s[0]) + s.Substring(1);

    static SpriteRenderer Sprite(GameObject parent, string name) => Child(parent, name, 0, 0, true).AddComponent<SpriteRenderer>();

    static BoxCollider2D Box(GameObject go, float w, float h, float offsetY = 0, bool enabled = true)
    {
        var c = Ui.Box(go, w, h);
        c.offset = new Vector2(0, offsetY);
        c.enabled = enabled;
        return c;
    }

    static Rigidbody2D Body(GameObject go)
    {
        var b = go.AddComponent<Rigidbody2D>();
        b.gravityScale = 0;
        return b;
    }

    static SkeletonAnimation Skel(GameObject go, SkeletonDataAsset data)
    {
        var s = go.AddComponent<SkeletonAnimation>();
        s.skeletonDataAsset = data;
        return s;
    }

    /// <summary>Gives ChiefController.effectName's SkillNameEffect its animation names (SkillNameData).</summary>
    public static void SetSkillName(SkillNameEffect e)
    {
        (e.fireBall, e.freeze, e.tornado, e.poison, e.pushthemout, e.dragontail) = ("fireBall", "freeze", "tornado", "poison", "pushthemout", "dragontail");
    }
}
