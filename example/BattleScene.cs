// Scenes 1 (the battle) and 2 (the tutorial battle) as the project holds them: GameController with every field it
// reads, the tower (ChiefController), five lanes of SlotUseCheck slots, the ChooseSlotButton bar (six units, three
// skills, the shovel), HUD, pause/win/lose/lucky box/upgrade/wave/loading panels, the tutorial's texts, images and
// fake highlights, SoundController, AdsController and ObjectPoolerManager with its pools.
// World and screen coordinates are the same. Rabbits walk left from the spawn point (x 6) past the field of slots
// (leftPoint x -6 to rightPoint x 4, where units reach) and the chief's reach (5 left of leftPoint) to the tower (right
// edge x -10); lane 3 is y 0, lanes 1..5 sit at the y offsets the scripts cast along. Slot (n), n = (lane-1)*9 + column-1,
// column c at x -5.5 + (c-1), lanes above lane 3 shifted right by 0.125 each as the spawn points are.
using System;
using System.Reflection;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public static class BattleScene
{
    public static readonly float[] LaneY = { 1.85f, 0.95f, 0f, -1.05f, -2.1f };
    public const int Columns = 9;

    public static Vector3 SlotPosition(int lane, int column) => new Vector3(-5.5f + (column - 1) + (3 - lane) * 0.125f, LaneY[lane - 1], 0);

    public static void Build(bool tutorial)
    {
        Sound();
        var ads = Ui.Add<AdsController>("AdsController");
        (ads.interstitialId, ads.bannerId) = ("ca-app-pub-0000000000000000/1111111111", "ca-app-pub-0000000000000000/2222222222");
        Pools();

        var gc = Ui.Add<GameController>("GameController");
        gc.slots = new List<GameObject>();
        gc.enemySlots = new List<GameObject>();
        gc.layerMaskDown = Layers.Down;
        gc.layerMaskUp = Layers.Up;
        gc.auS = Ui.Add<AudioSource>("Music");
        gc.leftPoint = At(Ui.Obj("LeftPoint"), -6, 0).transform;
        gc.rightPoint = At(Ui.Obj("RightPoint"), 4, 0).transform;
        gc.spawnEnemyTransform = At(Ui.Obj("SpawnEnemy"), 6, 0).transform;
        gc.chiefTower = Tower();
        var field = Ui.Obj("Lanes").transform;
        for (int lane = 1; lane <= 5; lane++)
            for (int c = 1; c <= Columns; c++)
            {
                var go = At(Ui.Obj("Slot (" + ((lane - 1) * Columns + c - 1) + ")", field, true, "Slot", Layers.Slot), SlotPosition(lane, c));
                var s = go.AddComponent<SlotUseCheck>();
                (s.line, s.column) = (lane, c);
                s.shine = Ui.Obj("Shine", go.transform, false);
                s.dark = Ui.Obj("Dark", go.transform, false);
                Ui.Box(go, 0.9f, 0.8f);
            }
        var pick = At(Ui.Obj("PickObject", null, false), 0, 4.2f);
        pick.AddComponent<SpriteRenderer>();
        gc.pickObject = pick;
        gc.selectDestroy = Ui.Obj("SelectDestroy", null, false);
        gc.net = Ui.Obj("Net", null, false);
        gc.test = Ui.Obj("Test", null, false);

        var ui = Ui.Obj("Canvas").transform;
        Hud(gc, ui);
        Bar(gc, ui, tutorial);
        Panels(gc, ui);
        Tutorial(gc, ui);
    }

    static GameObject At(GameObject go, float x, float y) => At(go, new Vector3(x, y, 0));

    static GameObject At(GameObject go, Vector3 p)
    {
        go.transform.position = p;
        return go;
    }

    static GameObject Image(string name, Transform parent, bool active = true)
    {
        var go = Ui.Image(name, parent).gameObject;
        go.SetActive(active);
        return go;
    }

    static void Sound()
    {
        var sc = Ui.Add<SoundController>("SoundController");
        sc.au = sc.gameObject.AddComponent<AudioSource>();
        foreach (var f in typeof(SoundController).GetFields(BindingFlags.Public | BindingFlags.Instance))
            if (f.FieldType == typeof(AudioClip)) f.SetValue(sc, new AudioClip(f.Name));
    }

    /// <summary>One child ObjectPooler for each pool field, its prefab from Prefabs.ForPool(field name).</summary>
    static void Pools()
    {
        var pm = Ui.Add<ObjectPoolerManager>("ObjectPoolerManager");
        foreach (var f in typeof(ObjectPoolerManager).GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (f.FieldType != typeof(ObjectPooler)) continue;
            var p = Ui.Add<ObjectPooler>(f.Name, pm.transform);
            p.pooledObject = Prefabs.ForPool(f.Name) ?? throw new InvalidOperationException("no prefab for pool " + f.Name);
            f.SetValue(pm, p);
        }
    }

    /// <summary>The tower: a box over all five lanes (tag "Tower") whose right edge, x -10, is where rabbits stop.</summary>
    static GameObject Tower()
    {
        var go = At(Ui.Obj("ChiefTower", null, true, "Tower", Layers.Tower), -11, -0.1f);
        var cc = go.AddComponent<ChiefController>();
        (cc.healthPoint, cc.normalDamage, cc.cooldown) = (150, 20, 6);
        cc.col = Ui.Box(go, 2, 5.2f);
        cc.skeletonAnimation = go.AddComponent<SkeletonAnimation>();
        cc.skeletonAnimation.skeletonDataAsset = Prefabs.ChiefData;
        (cc.idle, cc.normal, cc.skill) = ("idle", "normal", "skill");
        cc.meshRenderer = go.AddComponent<MeshRenderer>();
        cc.towerRenderer1 = Ui.Add<SpriteRenderer>("Tower1", go.transform);
        cc.towerRenderer2 = Ui.Add<SpriteRenderer>("Tower2", go.transform);
        cc.towerRenderer3 = Ui.Add<SpriteRenderer>("Tower3", go.transform);
        cc.mask = Layers.RabbitMask;
        // Active at load, so that its Start caches the animation state; with no skill chosen it hides itself.
        var sn = Ui.Add<SkillNameEffect>("SkillName");
        sn.sg = sn.gameObject.AddComponent<SkeletonGraphic>();
        sn.sg.skeletonDataAsset = Prefabs.SkillNameData;
        Prefabs.SetSkillName(sn);
        cc.effectName = sn.gameObject;
        return go;
    }

    static void Hud(GameController gc, Transform ui)
    {
        var hud = Ui.Obj("Hud", ui).transform;
        gc.energyPointText = Ui.Text("EnergyText", hud);
        gc.energyFill = Ui.Image("EnergyFill", hud);
        gc.coinText = Ui.Text("CoinText", hud);
        gc.leveltext = Ui.Text("LevelText", hud);
        gc.enemyScoreText = Ui.Text("EnemyScoreText", hud);
        // The upgrade spot: the tutorial points the hand at it (step 8); its button shows once GameController.Start
        // finds the tower below level 3 (a normal battle) and hides at level 3 or after the tutorial's upgrade.
        var spot = At(Ui.Obj("Upgrade", hud), -10, 4.2f);
        spot.AddComponent<Button>().onClick.AddListener(() => UpgradeTap(gc));
        var up = Ui.Button("UpgradeButton", spot.transform, gc.ButtonUpgrade);
        At(up.gameObject, -10, 4.2f).SetActive(false);
        gc.buttonUpgrade = up.gameObject;
        gc.coinUpgrade = Ui.Text("UpgradeCost", up.transform);
        Ui.Button("Pause", hud, gc.ButtonPause);
        gc.btUpSpeed = Ui.Button("UpSpeed", hud, gc.ButtonUpSpeed);
        gc.btUpSpeed.gameObject.AddComponent<Image>();
        gc.buttonUpSpeed = gc.btUpSpeed.gameObject;
        gc.buttonUpSpeed.SetActive(false);
        (gc.x2, gc.x0, gc.yes, gc.no) = (Ui.Sprite("UI/x2"), Ui.Sprite("UI/x0"), Ui.Sprite("UI/on"), Ui.Sprite("UI/off"));
        gc.itemUsed = new List<GameObject>();
        for (int i = 1; i <= 3; i++) gc.itemUsed.Add(Image("Item" + i, hud, false));
    }

    // A tap on the upgrade spot goes to what lies on top there: the tutorial's highlighted copy while shown, else the
    // button when shown.
    static void UpgradeTap(GameController gc)
    {
        if (gc.fakeUpgrade.activeInHierarchy) gc.fakeUpgrade.GetComponent<Button>().onClick.Invoke();
        else if (gc.buttonUpgrade.activeInHierarchy) gc.ButtonUpgrade();
    }

    /// <summary>The bar GameController picks by raycast (layer Button, tag "Button"): six units at the top, three skills
    /// and the shovel at the bottom. A battle names and shows them from the menu's choice; the tutorial has its own.</summary>
    static void Bar(GameController gc, Transform ui, bool tutorial)
    {
        var bar = Ui.Obj("Bar", ui).transform;
        gc.allbtn = new List<ChooseSlotButton>();
        for (int i = 0; i < 6; i++)
        {
            string name = !tutorial ? "UnitButton" + (i + 1) : i == 0 ? DataString.SHELDONARCHER : i == 1 ? DataString.SHELDONSHIELD : "UnitButton" + (i + 1);
            var b = SlotButton(name, bar, -1 + 1.5f * i, 4.2f, 1);
            if (tutorial && i < 2) b.turtleObject = Prefabs.Get(name);
            else b.gameObject.SetActive(false);
            gc.allbtn.Add(b);
        }
        gc.allskill = new List<ChooseSlotButton>();
        for (int i = 0; i < 3; i++)
        {
            var b = SlotButton(tutorial && i == 0 ? "FIREBALLS" : "SkillButton" + (i + 1), bar, -1 + 1.5f * i, -4.2f, 5);
            if (tutorial && i == 0)
            {
                // Not a DataString skill name, so ChooseSlotButton keeps these values: the fireball's.
                (b.sttSkill, b.price, b.timeReCharge) = (1, 200, 30);
                b.avt.GetComponent<Image>().sprite = Ui.Sprite("Skill/" + DataString.FIREBALLS);
            }
            else b.gameObject.SetActive(false);
            gc.allskill.Add(b);
        }
        var shovel = SlotButton("Shovel", bar, 5, -4.2f, 10);
        shovel.gameObject.AddComponent<ShovelClick>();
        gc.shovel = shovel.gameObject;
    }

    static ChooseSlotButton SlotButton(string name, Transform parent, float x, float y, int serial)
    {
        var go = At(Ui.Obj(name, parent, true, "Button", Layers.Button), x, y);
        go.AddComponent<Image>();
        var b = go.AddComponent<ChooseSlotButton>();
        b.serialSlot = serial;
        b.col = Ui.Box(go, 1.2f, 1.2f);
        b.info = Ui.Text("Price", go.transform);
        b.img = Ui.Image("Recharge", go.transform);
        b.img2 = Image("Dark", go.transform, false);
        b.avt = Image("Avatar", go.transform);
        return b;
    }

    static void Panels(GameController gc, Transform ui)
    {
        var pause = Ui.Obj("PausePanel", ui, false);
        gc.panelPause = pause;
        Ui.Button("Resume", pause.transform, gc.ButtonResume);
        Ui.Button("Restart", pause.transform, gc.ButtonRestart);
        Ui.Button("Home", pause.transform, gc.ButtonMainMenu);
        gc.soundbt = Ui.Button("Sound", pause.transform, gc.ButtonSound);
        gc.soundbt.gameObject.AddComponent<Image>();
        gc.musicbt = Ui.Button("Music", pause.transform, gc.ButtonMusic);
        gc.musicbt.gameObject.AddComponent<Image>();

        var win = Ui.Obj("WinPanel", ui, false).transform;
        gc.panelWin = win.gameObject;
        Ui.Text("Victory", win, "Victory");
        gc.textWin = Ui.Text("WinText", win);
        gc.textScore = Ui.Text("ScoreText", win);
        gc.coincoin1 = Image("CoinCoin1", win, false);
        gc.coindiamond1 = Image("CoinDiamond1", win, false);
        gc.coincoin2 = Image("CoinCoin2", win, false);
        gc.coindiamond2 = Image("CoinDiamond2", win, false);
        gc.coin3 = Image("Coin3", win, false);
        Ui.Button("Next", win, gc.btnNext);
        Ui.Button("Home", win, gc.ButtonMainMenu);
        Ui.Button("Restart", win, gc.ButtonRestart);
        gc.buttonX2video = Ui.Button("X2Video", win, gc.ButtonX2Video).gameObject;
        gc.buttonX2video.SetActive(false);

        var lose = Ui.Obj("LosePanel", ui, false).transform;
        gc.panelLose = lose.gameObject;
        gc.textLose = Ui.Text("LoseText", lose, "Defeat: the rabbits took the tower");
        Ui.Button("Restart", lose, gc.ButtonRestart);
        Ui.Button("Home", lose, gc.ButtonMainMenu);

        LuckyBox(gc, ui);

        var upgrade = Ui.Obj("UpgradePanel", ui, false).transform;
        gc.panelUpgrade = upgrade.gameObject;
        Ui.Text("UpgradeInfo", upgrade, "Not enough gold. Buy 300 gold for 15 diamonds?");
        Ui.Button("BuyCoin", upgrade, gc.ButtonBuyCoin);
        Ui.Button("CancelUpgrade", upgrade, gc.ButtonCacelUpgrade);
        gc.cantUpgrade = Ui.Text("CantUpgrade", upgrade, "Not enough diamonds").gameObject;
        gc.cantUpgrade.SetActive(false);

        var wave = Ui.Obj("WavePanel", ui, false).transform;
        gc.wavePanel = wave.gameObject;
        gc.waveText = Ui.Text("WaveText", wave);
        var ws = Ui.Add<WaveShow>("WaveBanner", wave);
        ws.skeletonGraphic = ws.gameObject.AddComponent<SkeletonGraphic>();
        ws.skeletonGraphic.skeletonDataAsset = new SkeletonDataAsset("WaveBanner").Anim("wave", 2).Anim("finalwave", 2);
        (ws.wave, ws.finalWave) = ("wave", "finalwave");
        gc.sklWave = ws.gameObject;

        var load = Ui.Obj("LoadingPanel", ui, false).transform;
        gc.LoadingPanel = load.gameObject;
        gc.textLoad = Ui.Text("LoadingText", load);
        gc.loadingFill = Ui.Image("LoadingFill", load);
    }

    /// <summary>The lucky box: the box opens (start, mid, end), then shows the gift (LuckyGift) and its OK button; the
    /// material pieces show in the win panel's row of the outcome (LuckySc.Win's slot 1 to 4).</summary>
    static void LuckyBox(GameController gc, Transform ui)
    {
        var panel = Ui.Obj("LuckyBoxPanel", ui, false).transform;
        gc.panelLuckyBox = panel.gameObject;
        var ls = Ui.Add<LuckySc>("LuckyBox", panel);
        gc.luckyBox = ls.gameObject;
        ls.box = Ui.Obj("Box", ls.transform);
        ls.sklGp = ls.box.AddComponent<SkeletonGraphic>();
        ls.sklGp.skeletonDataAsset = new SkeletonDataAsset("LuckyBox").Anim("start", 0.5f).Anim("mid", 1).Anim("end", 1);
        (ls.start, ls.mid, ls.end) = ("start", "mid", "end");
        ls.effectBg = Image("EffectBg", ls.transform);
        ls.effect1 = Ui.Obj("Effect1", ls.transform, false);
        ls.par1 = ls.effect1.AddComponent<ParticleSystem>();
        ls.effect2 = Ui.Obj("Effect2", ls.transform, false);
        ls.par2 = ls.effect2.AddComponent<ParticleSystem>();
        (ls.broze, ls.silver, ls.gold) = (Ui.Sprite("Material/bronze"), Ui.Sprite("Material/silver"), Ui.Sprite("Material/gold"));
        ls.materialSprite = Image("Material", ls.transform, false);
        ls.materialText = Ui.Text("MaterialText", ls.materialSprite.transform);
        var gift = Ui.Add<LuckyGift>("GiftShow", ls.transform);
        ls.giftShow = gift.gameObject;
        ls.giftText = Ui.Text("GiftText", gift.transform);
        gift.sklAnm = gift.gameObject.AddComponent<SkeletonGraphic>();
        gift.sklAnm.skeletonDataAsset = new SkeletonDataAsset("LuckyGift").Anim("coin", 1).Anim("diamond", 1);
        (gift.coin, gift.diamond) = ("coin", "diamond");
        gift.buttonOk = Ui.Button("GiftOk", gift.transform, gc.ButtonGift).gameObject;
        gift.buttonOk.SetActive(false);
        gift.gameObject.SetActive(false);
        var rows = new[] { gc.coincoin1, gc.coindiamond1, gc.coincoin2, gc.coindiamond2 };
        var m = new GameObject[4];
        var t = new Text[4];
        for (int i = 0; i < 4; i++)
        {
            m[i] = Image("Material" + (i + 1), rows[i].transform);
            t[i] = Ui.Text("MaterialCount" + (i + 1), m[i].transform);
        }
        (ls.m1, ls.m2, ls.m3, ls.m4, ls.t1, ls.t2, ls.t3, ls.t4) = (m[0], m[1], m[2], m[3], t[0], t[1], t[2], t[3]);
    }

    /// <summary>What GameController's tutorial steps show: the start image, the chief's text box with its OK button, the
    /// hand and the highlights. Scene 1 holds them too, unused.</summary>
    static void Tutorial(GameController gc, Transform ui)
    {
        var t = Ui.Obj("Tutorial", ui).transform;
        var start = Ui.Obj("TutorialStartPanel", t, false);
        Ui.Text("TapToStart", start.transform, "Battle Arena: tap to start");
        start.AddComponent<Button>().onClick.AddListener(gc.ButtonTutorial);
        gc.startImg = start;
        var box = Ui.Obj("TutorialPanel", t, false).transform;
        gc.tutsImg = box.gameObject;
        gc.chiefAvt = Image("ChiefAvatar", box, false);
        gc.textTutorial = Ui.Text("TutorialText", box);
        gc.buttonTutOk = Ui.Button("OK", box, gc.ButtonTutorial).gameObject;
        gc.buttonTutOk.SetActive(false);
        gc.hand = Image("Hand", t, false);
        gc.fullArmySheldon = Image("FullArmySheldon", t, false);
        gc.fullSlot = Image("FullSlot", t, false);
        gc.fullEnergy = Image("FullEnergy", t, false);
        gc.fakeSheldonArcher = At(Image("FakeSheldonArcher", t, false), -1, 4.2f);
        gc.fakeSheldonShield = At(Image("FakeSheldonShield", t, false), 0.5f, 4.2f);
        gc.fakeSlotArcher = At(Image("FakeSlotArcher", t, false), SlotPosition(3, 6));
        gc.fakeSlotShield = At(Image("FakeSlotShield", t, false), SlotPosition(3, 7));
        gc.fakeUpgrade = At(Image("FakeUpgrade", t, false), -10, 4.2f);
        var fu = gc.fakeUpgrade.AddComponent<Button>();
        fu.onClick.AddListener(gc.ButtonUpgrade);
        fu.onClick.AddListener(gc.ButtonTutorial);
        gc.fakeSkill = At(Image("FakeSkill", t, false), -1, -4.2f);
        gc.slot23 = At(Image("Slot23Light", t, false), SlotPosition(3, 6));
        gc.slot24 = At(Image("Slot24Light", t, false), SlotPosition(3, 7));
    }
}
