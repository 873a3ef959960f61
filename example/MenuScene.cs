// Scene 0, the menu, as the scene file would hold it: MenuController with its panels (start,
// registry, story, skip offer, wait, world map with 60 missions, mission panel, shop with items,
// skills and army, purchase, daily gift, achievements, settings, info, avatars, tutorial, loading),
// WaveController, SoundController, AdsController and Purchaser.
using System;
using System.Collections.Generic;
using System.Linq;
using CompleteProject;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using D = DataString;

/// <summary>
/// Build creates the whole menu in one pass and wires each MenuController field and each button
/// listener. The order of the static tables below fixes indices that the scripts and Driver depend
/// on.
/// </summary>
public static class MenuScene
{
    // armys order: [0] chief, [1] archer, [2] shield (unlocked at the start), [3] paladin (the
    // tutorial's unit), then the rest. price (coins, or diamonds when paid in diamonds),
    // diamondUnlock, missions to pass (1000: coming soon), 0 coins / 1 diamonds.
    static readonly (string name, int price, int diamond, int pass, int coinOrDiamond, string info)[] Army =
    {
        (D.SHELDONCHIEF, 100, 0, 0, 0, "Chief: guards the tower and strikes the rabbits in its lanes."),
        (D.SHELDONARCHER, 100, 10, 0, 0, "Archer: shoots arrows along its lane."),
        (D.SHELDONSHIELD, 100, 10, 0, 0, "Shield: a wall that holds the rabbits back."),
        (D.SHELDONPALADIN, 150, 15, 0, 0, "Paladin: strikes the rabbits in front of him."),
        (D.SHELDONDARKARCHER, 1200, 60, 16, 0, "Dark Archer: arrows that pierce the line."),
        (D.SHELDONFIRETORCH, 1500, 70, 25, 0, "Fire Torch: burns the rabbits around it."),
        (D.SHELDONGIANT, 1000, 50, 13, 0, "Giant: shakes the ground and stuns the lane."),
        (D.SHELDONMAGE, 400, 20, 3, 0, "Mage: lightning on the rabbits in reach."),
        (D.SHELDONPRIEST, 500, 25, 5, 0, "Priest: heals the army around him."),
        (D.SHELDONPUNISHER, 2000, 100, 1000, 0, "Punisher."),
        (D.SHELDONROCKET, 1300, 65, 20, 0, "Rocket: a rocket that blasts an area."),
        (D.SHELDONSACRIFICE, 600, 30, 7, 0, "Sacrifice: explodes among the rabbits."),
        (D.SHELDONSNOWBALLGUN, 800, 40, 10, 0, "Snowball Gun: slows the rabbits it hits."),
        (D.SHELDONSPEARS, 50, 50, 30, 1, "Spears: spears rise from the ground."),
        (D.SHELDONWITCHER, 2000, 100, 1000, 0, "Witcher."),
        (D.SHELDONWIZARD, 80, 80, 35, 1, "Wizard: strikes the strongest rabbits."),
    };
    /// <summary>
    /// Each item becomes an ItemObject named by its key and carrying its price and info, in this
    /// order inside ItemScroll.
    /// </summary>
    static readonly (string name, int price, string info)[] Items =
    {
        (D.DIEFORFREEDOM, 5, "Die For Freedom: the shovel gives back 80% of a unit's price."),
        (D.MOREPOWER, 10, "More Power: the army costs less energy."),
        (D.EXTREMEPOWER, 20, "Extreme Power: the army hits much harder."),
        (D.ENERGYBUFF, 10, "Energy Buff: energy comes back faster."),
        (D.GOLDOFMIDAS, 15, "Gold Of Midas: a win pays double gold."),
        (D.LETTHEMDOWN, 15, "Let Them Down: the rabbits are weaker."),
    };
    /// <summary>
    /// Each skill becomes a SkillObject in SkillScroll in the same way, named by its key.
    /// </summary>
    static readonly (string name, int price, string info)[] Skills =
    {
        (D.FIREBALLS, 300, "Fire Balls: fire rains on every lane."),
        (D.FREEZE, 300, "Freeze: the rabbits stop for a while."),
        (D.TORNADO, 500, "Tornado: sweeps every lane."),
        (D.POISONEFFECTS, 800, "Poison: hurts the rabbits over time."),
        (D.PUSHTHEMOUT, 1000, "Push Them Out: pushes the rabbits back."),
        (D.DRAGONTAILS, 1500, "Dragon Tails: strikes every rabbit and holds it for a while."),
    };
    // The tutorial images (MenuController.tutImgdisplay) by index, named as the tutorial's hand
    // looks them up; each lies over the button it points at and passes the tap on to it.
    static readonly string[] TutTargets =
    {
        "1tut", "changeitemtut", "selectitembtntut", "exitshopBtntutimg", "changeskilltut", "selectskillbtntut",
        "changearmytut", "unlockarmybtntut", "Sheldonarchertutimg", "upgradearmybtntut", "goldbtntutimg", "OKBtntutimg",
        "CancelBtntutimg", "PlayBtntutimg", "DailyBtntutimg", "CollectDailyGifttutimg", "ArchievmentBtntutimg",
        "GetBtntutimg", "BackAchievmenttutimg", "selectarmybtnTut",
    };

    /// <summary>
    /// Only the transform is returned, because callers hang children on it and store .gameObject in
    /// a MenuController field.
    /// </summary>
    static Transform Panel(string name, Transform parent) => Ui.Obj(name, parent, false).transform;

    /// <summary>
    /// Badges, stars, marks and unit displays pass false, so they start hidden.
    /// </summary>
    static GameObject Img(string name, Transform parent, bool active = true)
    {
        var g = Ui.Image(name, parent).gameObject;
        g.SetActive(active);
        return g;
    }

    static ScrollRect Scroll(string name, Transform parent) => Ui.Add<ScrollRect>(name, parent);

    /// <summary>
    /// Registers each given animation name on a new SkeletonDataAsset named like the object, then
    /// attaches that asset to a SkeletonGraphic. The names given here are the ones Driver.Grade
    /// reads back.
    /// </summary>
    static SkeletonGraphic Spine(string name, Transform parent, params string[] anims)
    {
        var data = new SkeletonDataAsset(name);
        foreach (var a in anims) data.Anim(a, 1f);
        var sg = Ui.Add<SkeletonGraphic>(name, parent);
        sg.skeletonDataAsset = data;
        return sg;
    }

    /// <summary>
    /// Builds the controllers that have no UI first, then the Canvas with MenuController, then
    /// every panel section by section. Each section fills MenuController fields and button
    /// listeners, so a field that no section sets stays null.
    /// </summary>
    public static void Build()
    {
        var sound = Ui.Add<SoundController>("SoundController");
        sound.au = sound.gameObject.AddComponent<AudioSource>();
        // Type.GetFields returns public fields, so every public AudioClip field of SoundController
        // gets a clip named after the field, and a new clip field needs no line here.
        foreach (var f in typeof(SoundController).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
            f.SetValue(sound, Clip(f.Name));
        Ui.Add<WaveController>("WaveController");
        var ads = Ui.Add<AdsController>("AdsController");
        ads.interstitialId = "menu-interstitial";
        ads.bannerId = "menu-banner";
        var purchaser = Ui.Add<Purchaser>("Purchaser");
        // The order matters: the diamond packs below carry the keys "0" to "3", the index of their
        // product id in this list, so Diamonds60 goes with "diamonds.60".
        purchaser.kProductIDConsumables = new List<string> { "diamonds.60", "diamonds.200", "diamonds.500", "diamonds.1200" };

        var canvas = Ui.Obj("Canvas").transform;
        var mc = Ui.Add<MenuController>("MenuController", canvas);
        mc.au = mc.gameObject.AddComponent<AudioSource>();
        mc.onSp = Ui.Sprite("on");
        mc.offSp = Ui.Sprite("off");
        // The selection lists start empty; Driver's army line checks armySelect to print "in the
        // roster".
        mc.itemSelect = new List<string>();
        mc.skillSelect = new List<string>();
        mc.armySelect = new List<string>();

        // Start screen, registry, story and skip offer, the wait bar.
        mc.StartPanel = Ui.Obj("StartPanel", canvas);
        Ui.Text("Title", mc.StartPanel.transform, "Defend the lanes");
        // AllButton indices used in this file are 0 start, 1 shop, 2 settings, 3 survival, 4 more,
        // 6 achievements, 7 daily gift, 8 collect and 9 unlock warning. Settings, achievements and
        // daily gift close with the same index that opens them.
        Ui.Button("Start", mc.StartPanel.transform, () => mc.AllButton(0));
        var reg = Panel("RegistryPanel", canvas);
        mc.RegistryPanel = reg.gameObject;
        Ui.Text("RegistryLabel", reg, "Your name");
        mc.usernamefield = Ui.Add<InputField>("NameField", reg);
        Ui.Button("Register", reg, mc.RegistryBtn);
        var story = Panel("StoryPanel", canvas);
        mc.StoryPanel = story.gameObject;
        string[] tale = { "The rabbit army marches on the turtles' land.", "The turtle villages fall one by one.",
            "Only the chief's tower still stands.", "Gather the army and defend the lanes!" };
        mc.storys = new List<GameObject>();
        // Story1 to Story4, one for each line of the tale, start hidden and are kept in order in
        // storys.
        for (int i = 0; i < tale.Length; i++)
        {
            var s = Ui.Text("Story" + (i + 1), story, tale[i]).gameObject;
            s.SetActive(false);
            mc.storys.Add(s);
        }
        var skip = Panel("SkipTutPanel", canvas);
        mc.SkipTutPanel = skip.gameObject;
        Ui.Text("SkipQuestion", skip, "Skip the tutorial?");
        Ui.Button("Skip", skip, mc.SkipAllTut);
        Ui.Button("PlayTutorial", skip, mc.UnSkipAllTut);
        var wait = Panel("WaitConnectPanel", canvas);
        mc.WaitConnectPanel = wait.gameObject;
        Ui.Text("Connecting", wait, "Connecting...");
        mc.waitfill = Ui.Image("WaitFill", wait);

        // World map: the player's figures, the menu buttons and the 60 missions.
        var world = Panel("WorldPanel", canvas);
        mc.WorldPanel = world.gameObject;
        mc.usernameText = Ui.Text("UserName", world);
        mc.diamondText = Ui.Text("Diamonds", world);
        mc.coinText = Ui.Text("Coins", world);
        mc.energyText = Ui.Text("Energy", world);
        mc.starText = Ui.Text("Stars", world);
        mc.avatar = Ui.Image("Avatar", world);
        mc.avatar.gameObject.AddComponent<Button>().onClick.AddListener(mc.SelectAvatar);
        Ui.Button("BuyCoins", world, () => mc.OpenIapPanel(0));
        Ui.Button("BuyDiamonds", world, () => mc.OpenIapPanel(1));
        Ui.Button("BuyEnergy", world, () => mc.OpenIapPanel(2));
        Ui.Button("BuyMaterials", world, () => mc.OpenIapPanel(3));
        Ui.Button("Shop", world, () => mc.AllButton(1));
        Ui.Button("Settings", world, () => mc.AllButton(2));
        Ui.Button("Survival", world, () => mc.AllButton(3));
        Ui.Button("More", world, () => mc.AllButton(4));
        var achiBtn = Ui.Button("Achievements", world, () => mc.AllButton(6));
        mc.warningachievment = Img("AchievementBadge", achiBtn.transform, false);
        var dailyBtn = Ui.Button("DailyGift", world, () => mc.AllButton(7));
        mc.warningdailygift = Img("DailyGiftBadge", dailyBtn.transform, false);
        Ui.Button("Info", world, mc.Info);
        mc.worldscroll = Scroll("WorldMap", world);
        mc.missions = new List<MissionNode>();
        // Nodes are named "1" to "60", which is how Driver's click and tap and the tutorial's
        // "1tut" image reach a mission.
        for (int i = 1; i <= 60; i++)
        {
            var node = Ui.Add<MissionNode>(i.ToString(), mc.worldscroll.transform);
            // Nodes are laid out at x = 2i and y = 2(i mod 3): mission 4 sits at (8, 2, 0) and
            // mission 3 at (6, 0, 0). tap by name presses at this position.
            node.transform.position = new Vector3(i * 2f, (i % 3) * 2f, 0);
            node.gameObject.AddComponent<Button>().onClick.AddListener(node.Open);
            node.lockImg = Img("Lock", node.transform);
            node.stars = new List<GameObject>();
            // Each node starts with its lock shown and three hidden stars.
            for (int s = 1; s <= 3; s++) node.stars.Add(Img("Star" + s, node.transform, false));
            mc.missions.Add(node);
        }

        // Mission panel.
        var mp = Ui.Add<MissionInfoPanel>("MissionPanel", canvas);
        mc.missionInfoPanel = mp;
        var camp = Ui.Obj("CampaignInfo", mp.transform);
        mp.campainObj = camp;
        mp.missionNameText = Ui.Text("MissionName", camp.transform);
        mp.numberWaveText = Ui.Text("Waves", camp.transform);
        mp.killEnemyText = Ui.Text("Enemies", camp.transform);
        mp.rewardText = Ui.Text("Reward", camp.transform);
        mp.grades = new List<SkeletonGraphic>();
        string[] grade = { "Easy", "Normal", "Hard" }, tier = { "bronze", "silver", "gold" };
        for (int i = 0; i < 3; i++)
        {
            // The loop index is copied into g so that each grade's listener keeps its own value; a
            // lambda using i would see its final value, 3.
            int g = i;
            // Each grade gets three animations named from its tier; Easy gets bronze_active,
            // bronze_pass and bronze_active_animation.
            var sg = Spine(grade[i], camp.transform, tier[i] + "_active", tier[i] + "_pass", tier[i] + "_active_animation");
            sg.gameObject.AddComponent<Button>().onClick.AddListener(() => mp.SelectGrade(g));
            mp.grades.Add(sg);
        }
        mp.survivalObj = Ui.Obj("SurvivalInfo", mp.transform, false);
        Ui.Text("SurvivalText", mp.survivalObj.transform, "Survival: mission after mission, on their hardest waves, until the tower falls.");
        Ui.Button("Items", mp.transform, () => mp.OpenShop(0));
        Ui.Button("Skills", mp.transform, () => mp.OpenShop(1));
        Ui.Button("Army", mp.transform, () => mp.OpenShop(2));
        Ui.Button("Play", mp.transform, mp.Play);
        Ui.Button("CloseMission", mp.transform, mp.Close);
        // The mission panel is hidden only after all its children are attached.
        mp.gameObject.SetActive(false);

        // Shop: items, skills, army.
        var shop = Ui.Add<ShopPanel>("ShopPanel", canvas);
        mc.shopPanel = shop;
        // Tab indices are 0 items, 1 skills and 2 army, matching the order of shop.tabs below and
        // the mission panel's OpenShop buttons.
        Ui.Button("TabItems", shop.transform, () => shop.ChangeTab(0));
        Ui.Button("TabSkills", shop.transform, () => shop.ChangeTab(1));
        Ui.Button("TabArmy", shop.transform, () => shop.ChangeTab(2));
        Ui.Button("CloseShop", shop.transform, shop.Close);
        var itemTab = Ui.Obj("ItemTab", shop.transform, false);
        mc.itemscroll = Scroll("ItemScroll", itemTab.transform);
        Sprite selectSp = Ui.Sprite("select"), selectedSp = Ui.Sprite("selected");
        foreach (var it in Items)
        {
            // Each item object is named by its key, which Under relies on when it looks for that
            // key followed by "/Select".
            var io = Ui.Add<ItemObject>(it.name, mc.itemscroll.transform);
            io.info = it.info;
            io.price = it.price;
            io.infoText = Ui.Text("Info", io.transform);
            io.priceText = Ui.Text("Price", io.transform);
            io.selectSp = selectSp;
            io.selectedSp = selectedSp;
            io.selectBtnImg = Ui.Image("Select", io.transform);
            io.selectBtnImg.gameObject.AddComponent<Button>().onClick.AddListener(io.Select);
            io.btnUnlock = Ui.Button("Unlock", io.transform, io.Unlock).gameObject;
            io.lockImg = Img("Lock", io.transform);
        }
        var skillTab = Ui.Obj("SkillTab", shop.transform, false);
        mc.skillscroll = Scroll("SkillScroll", skillTab.transform);
        foreach (var sk in Skills)
        {
            var so = Ui.Add<SkillObject>(sk.name, mc.skillscroll.transform);
            so.info = sk.info;
            so.price = sk.price;
            so.infoText = Ui.Text("Info", so.transform);
            so.priceText = Ui.Text("Price", so.transform);
            so.selectSp = selectSp;
            so.selectedSp = selectedSp;
            so.selectBtnImg = Ui.Image("Select", so.transform);
            so.selectBtnImg.gameObject.AddComponent<Button>().onClick.AddListener(so.Select);
            so.btnUnlock = Ui.Button("Unlock", so.transform, so.Unlock).gameObject;
            so.lockImg = Img("Lock", so.transform);
        }
        // The army tab is an ArmyPanel, so MenuController and Driver can reach its lists;
        // BuildArmy fills it before it is hidden.
        var ap = Ui.Add<ArmyPanel>("ArmyTab", shop.transform);
        mc.ArmyPanel = ap;
        BuildArmy(ap, selectSp, selectedSp);
        ap.gameObject.SetActive(false);
        // This list must stay in the order items, skills, army to match the ChangeTab indices.
        shop.tabs = new List<GameObject> { itemTab, skillTab, ap.gameObject };
        shop.gameObject.SetActive(false);

        // Purchase panel: coins, diamonds (real money, through Purchaser), energy, materials.
        var iap = Ui.Add<IAPController>("PurchasePanel", canvas);
        mc.iapPanel = iap;
        iap.Tabs = new List<GameObject>();
        string[] tabs = { "CoinTab", "DiamondTab", "EnergyTab", "MaterialTab" };
        string[] tabBtns = { "TabCoins", "TabDiamonds", "TabEnergy", "TabMaterials" };
        // Tab buttons and tab objects are made in pairs, so ChangeTab(t) and Tabs[t] refer to the
        // same tab; t copies i for the listener.
        for (int i = 0; i < 4; i++)
        {
            int t = i;
            Ui.Button(tabBtns[i], iap.transform, () => iap.ChangeTab(t));
            iap.Tabs.Add(Ui.Obj(tabs[i], iap.transform, false));
        }
        Ui.Button("ClosePurchase", iap.transform, iap.CloseIAP);
        // (entry name, tab, what it adds: a PlayerPrefs key, or the pack index on the diamond tab, amount, diamonds or price in $)
        var packs = new (string n, int tab, string key, int number, float price)[]
        {
            ("Coins300", 0, D.COIN, 300, 15), ("Coins1000", 0, D.COIN, 1000, 45), ("Coins3000", 0, D.COIN, 3000, 120),
            ("Diamonds60", 1, "0", 60, 0.99f), ("Diamonds200", 1, "1", 200, 2.99f), ("Diamonds500", 1, "2", 500, 6.99f), ("Diamonds1200", 1, "3", 1200, 14.99f),
            ("Energy5", 2, D.ENERGY, 5, 10), ("Energy15", 2, D.ENERGY, 15, 25),
            ("Bronze5", 3, D.BRONZE, 5, 10), ("Silver5", 3, D.SILVER, 5, 25), ("Gold5", 3, D.GOLD, 5, 50),
        };
        foreach (var p in packs)
        {
            // Each pack goes into the tab named by its second field, so tab 1 collects the four
            // diamond packs.
            var b = Ui.Add<IAPBouder>(p.n, iap.Tabs[p.tab].transform);
            b.number = p.number;
            // A diamond pack adds its price field in diamonds (Purchaser.ProcessPurchase).
            b.price = p.tab == 1 ? p.number : (int)p.price;
            // For example, Diamonds200 gets price 200 and pricediamond 2.99, while Coins1000 gets
            // price 45 and pricediamond 45.
            b.pricediamond = p.price;
            b.numberText = Ui.Text("Number", b.transform);
            b.priceText = Ui.Text("Price", b.transform);
            // The key is copied so that each listener passes its own pack's key to Select.
            string key = p.key;
            b.gameObject.AddComponent<Button>().onClick.AddListener(() => b.Select(key));
        }
        iap.materialbouder = Ui.Obj("MaterialBar", iap.transform, false);
        iap.bronzeText = Ui.Text("BronzeCount", iap.materialbouder.transform);
        iap.silverText = Ui.Text("SilverCount", iap.materialbouder.transform);
        iap.goldText = Ui.Text("GoldCount", iap.materialbouder.transform);
        var confirm = Panel("ConfirmPanel", iap.transform);
        iap.confirmPanel = confirm.gameObject;
        Ui.Text("ConfirmQuestion", confirm, "Buy this?");
        // One confirm panel holds both paths: Confirm goes to IAPController.ConfirmBtn and Buy
        // goes to Purchaser.BuyConsumable.
        iap.btn1 = Ui.Button("Confirm", confirm, iap.ConfirmBtn).gameObject;
        iap.btn2 = Ui.Button("Buy", confirm, purchaser.BuyConsumable).gameObject;
        Ui.Button("CancelConfirm", confirm, iap.CloseConfirmPanel);
        iap.gameObject.SetActive(false);

        // Daily gift: the 28 days come from DailyGift.xml into the grid, cloned from the entry template.
        var daily = Panel("DailyPanel", canvas);
        mc.DailyPanel = daily.gameObject;
        mc.dailyscroll = Scroll("DailyScroll", daily);
        mc.GridDaily = Ui.Obj("DailyGrid", mc.dailyscroll.transform);
        Ui.Button("Collect", daily, () => mc.AllButton(8));
        Ui.Button("CloseDaily", daily, () => mc.AllButton(7));
        // The entry template comes from Host.NewPrefab and is kept in dailybouder, with its lock,
        // done mark, reward text, icon and both reward sprites.
        var dayT = Host.NewPrefab("DailyGiftEntry").AddComponent<DailyGiftBouder>();
        dayT.lockImg = Img("Lock", dayT.transform);
        dayT.doneImg = Img("Done", dayT.transform);
        dayT.rewardText = Ui.Text("Reward", dayT.transform);
        dayT.icon = Ui.Image("Icon", dayT.transform);
        dayT.coinSp = Ui.Sprite("coin");
        dayT.diamondSp = Ui.Sprite("diamond");
        mc.dailybouder = dayT;
        var take = Panel("TakeGiftPanel", canvas);
        mc.PanelTakeGift = take.gameObject;
        var frame = Ui.Obj("GiftFrame", take).transform;
        Ui.Image("GiftIcon", frame);
        Ui.Text("GiftAmount", frame);
        // The gift icon and amount are not stored in any field; only the OK button is wired, to
        // mc.OkTakeGift.
        Ui.Button("btnoktakegift", frame, mc.OkTakeGift);

        // Achievements, from Achievment.xml into the grid, cloned from the entry template.
        var achi = Panel("AchievementPanel", canvas);
        mc.AchievmentPanel = achi.gameObject;
        mc.achiscroll = Scroll("AchievementScroll", achi);
        mc.GridAchi = Ui.Obj("AchievementGrid", mc.achiscroll.transform);
        Ui.Button("CloseAchievements", achi, () => mc.AllButton(6));
        var achT = Host.NewPrefab("AchievementEntry").AddComponent<AchievmentBouder>();
        achT.nameText = Ui.Text("Name", achT.transform);
        achT.desText = Ui.Text("Description", achT.transform);
        achT.rewardText = Ui.Text("Reward", achT.transform);
        achT.rewardDiamondOrGoldImg = Ui.Image("RewardIcon", achT.transform);
        achT.btnGet = Ui.Button("GetBtn", achT.transform, achT.GetBtn).gameObject;
        achT.doneImg = Img("Done", achT.transform);
        achT.donebouderImg = Img("DoneBorder", achT.transform);
        achT.diamondBtnSp = Ui.Sprite("diamondbtn");
        achT.goldBtnSp = Ui.Sprite("goldbtn");
        mc.achibouder = achT;

        // Settings, info, avatars, the unlock warning, the warning text.
        var set = Panel("SettingPanel", canvas);
        mc.SettingPanel = set.gameObject;
        mc.btnMusic = Ui.Image("Music", set);
        // btnMusicAndSound(0) is music and (1) is sound; Driver reports both from their prefs.
        mc.btnMusic.gameObject.AddComponent<Button>().onClick.AddListener(() => mc.btnMusicAndSound(0));
        mc.btnSound = Ui.Image("Sound", set);
        mc.btnSound.gameObject.AddComponent<Button>().onClick.AddListener(() => mc.btnMusicAndSound(1));
        Ui.Button("CloseSettings", set, () => mc.AllButton(2));
        var info = Panel("InfoPanel", canvas);
        mc.InfoPanel = info.gameObject;
        Ui.Text("About", info, "Place your army on the five lanes and stop the rabbits before they reach the tower.");
        // Info both opens and closes the info panel, and SelectAvatar does the same for the avatar
        // panel.
        Ui.Button("CloseInfo", info, mc.Info);
        var avp = Panel("AvatarPanel", canvas);
        mc.AvatarPanel = avp.gameObject;
        Ui.Button("CloseAvatar", avp, mc.SelectAvatar);
        // One avatar per unit, in Army order, each with the face sprite "avatar/" plus the unit
        // name and a lock. The chief's face becomes the starting avatar, and Driver drops the
        // "avatar/" prefix when it prints the avatar.
        foreach (var u in Army)
        {
            var ac = Ui.Add<AvatarController>(u.name, avp);
            var face = Ui.Image("Face", ac.transform);
            face.sprite = Ui.Sprite("avatar/" + u.name);
            ac.lockobj = Img("Lock", ac.transform);
            ac.gameObject.AddComponent<Button>().onClick.AddListener(ac.SelectAva);
            if (u.name == D.SHELDONCHIEF) mc.avatar.sprite = face.sprite;
        }
        mc.selectAvatar = Img("AvatarMark", avp);
        mc.WarningUnlockPanel = Panel("WarningUnlockPanel", canvas).gameObject;
        Ui.Text("UnlockHint", mc.WarningUnlockPanel.transform, "Win the previous mission to unlock this one.");
        Ui.Button("CloseWarning", mc.WarningUnlockPanel.transform, () => mc.AllButton(9));
        mc.warningtextobject = Ui.Obj("Warning", canvas, false);
        mc.warningText = Ui.Text("WarningText", mc.warningtextobject.transform);
        // The warning text is hidden again 1.5 seconds after its animation starts, through Fade.
        Fade(mc.warningtextobject, 1.5f);

        // Tutorial: hand, chief with the text, OK, and the images the hand points at.
        var tut = Panel("TutPanel", canvas);
        mc.TutPanel = tut.gameObject;
        mc.hand = Img("Hand", tut, false);
        mc.ChiefTut = Img("Chief", tut, false);
        mc.tutText = Ui.Text("TutText", mc.ChiefTut.transform);
        mc.btnOKTut = Ui.Button("btnOKtut", tut, mc.OkTut).gameObject;
        mc.btnOKTut.SetActive(false);
        mc.tutImgdisplay = new List<GameObject>();
        // Each tutorial image is a hidden button that passes its click on to the button Under
        // finds. When that button is missing or inactive, the ?. makes the click do nothing. The
        // name is copied into under for the listener.
        foreach (var name in TutTargets)
        {
            string under = name;
            var b = Ui.Button(name, tut, () => Under(under)?.onClick.Invoke());
            b.gameObject.SetActive(false);
            mc.tutImgdisplay.Add(b.gameObject);
        }

        // Loading screen.
        var load = Panel("LoadingPanel", canvas);
        mc.LoadingPanel = load.gameObject;
        mc.loadingFill = Ui.Image("LoadingFill", load);
        mc.textLoad = Ui.Text("LoadingTip", load);

        // The battle's units, whose stats SetAllArmy sets from the upgrade levels before a battle.
        mc.tutC = new List<TurtleController>(Prefabs.Units);
    }

    /// <summary>
    /// For each unit in Army order, one entry is added to armys, nameEsp, displayArmys and
    /// displayArmysInUpgradeTable, so a single index names the same unit in all four lists;
    /// Driver's army line depends on this.
    /// </summary>
    static void BuildArmy(ArmyPanel ap, Sprite selectSp, Sprite selectedSp)
    {
        var t = ap.transform;
        ap.sr = Scroll("ArmyScroll", t);
        ap.armys = new List<ArmyObject>();
        ap.nameEsp = new List<Sprite>();
        ap.displayArmys = new List<GameObject>();
        ap.displayArmysInUpgradeTable = new List<GameObject>();
        ap.select = selectSp;
        ap.selected = selectedSp;
        var view = Ui.Obj("ArmyView", t).transform;
        ap.UpgradePanel = Panel("UpgradePanel", t).gameObject;
        var up = ap.UpgradePanel.transform;
        for (int i = 0; i < Army.Length; i++)
        {
            var u = Army[i];
            // k copies i so that SelectArmy receives this unit's index.
            int k = i;
            var ao = Ui.Add<ArmyObject>(u.name, ap.sr.transform);
            ao.gameObject.AddComponent<Button>().onClick.AddListener(() => ap.SelectArmy(k));
            ao.price = u.price;
            ao.diamondUnlock = u.diamond;
            ao.levelrequireUnlock = u.pass;
            ao.coinOrdiamond = u.coinOrDiamond;
            ao.info = u.info;
            // Seven level slots, of which only 3 and 6 get text; the others stay null.
            ao.specialskillinfo = new string[7];
            ao.specialskillinfo[3] = "Stronger attack";
            ao.specialskillinfo[6] = "Master: the special skill at its best";
            ao.myImg = Ui.Image("Img", ao.transform);
            ao.myImg.sprite = Ui.Sprite("unit/" + u.name);
            ao.bouderImg = Ui.Image("Border", ao.transform);
            ao.lockImg = Ui.Image("Lock", ao.transform);
            ao.selectImg = Ui.Image("Selected", ao.transform);
            ao.selectImg.gameObject.SetActive(false);
            ap.armys.Add(ao);
            ap.nameEsp.Add(Ui.Sprite("name/" + u.name));
            ap.displayArmys.Add(Img(u.name + "Display", view, false));
            ap.displayArmysInUpgradeTable.Add(Img(u.name + "InUpgrade", up, false));
        }
        ap.archerspineTut = Img("ArcherSpineTut", view, false);
        ap.stars = new List<GameObject>();
        // Six level stars, LevelStar1 to LevelStar6, all hidden at first.
        for (int i = 1; i <= 6; i++) ap.stars.Add(Img("LevelStar" + i, view, false));
        ap.nameS = Ui.Image("UnitName", view);
        ap.infoarmyText = Ui.Text("ArmyInfo", view);
        ap.priceText = Ui.Text("ArmyPrice", view);
        ap.missionpassText = Ui.Text("MissionPass", view);
        // PriceIcon's two animations are named by the gold and diamond keys.
        ap.sg = Spine("PriceIcon", view, D.GOLD, D.DIAMOND);
        ap.btnUnlock = Ui.Image("UnlockUpgrade", view);
        ap.btnUnlock.gameObject.AddComponent<Button>().onClick.AddListener(ap.UnlockAndUpgrade);
        ap.btnselectSp = Ui.Image("SelectArmy", view);
        ap.btnselectSp.gameObject.AddComponent<Button>().onClick.AddListener(ap.Select);

        // The diamond dialog: child 0 holds the unit's image at 1 and the diamond price under 2.
        var ubd = Panel("UnlockByDiamondPanel", t);
        ap.UnlockByDiamondPanel = ubd.gameObject;
        var box = Ui.Obj("Dialog", ubd).transform;
        Ui.Text("Question", box, "Not enough coins. Unlock with diamonds?");
        Ui.Image("UnitImg", box);
        Ui.Text("DiamondCost", Ui.Obj("Cost", box).transform);
        // UnLockByDiamond(0) means yes and (1) means no.
        Ui.Button("DiamondYes", box, () => ap.UnLockByDiamond(0));
        Ui.Button("DiamondNo", box, () => ap.UnLockByDiamond(1));

        // Upgrade table: bronze, silver and gold (their objects named as their PlayerPrefs keys).
        ap.nameinupgrade = Ui.Image("UpgradeUnitName", up);
        ap.bronzeText = Ui.Text("BronzeCount", up);
        ap.silverText = Ui.Text("SilverCount", up);
        ap.goldText = Ui.Text("GoldCount", up);
        ap.coinText = Ui.Text("UpgradeCoins", up);
        ap.skillpointText = Ui.Text("SkillPoints", up);
        ap.levelText = Ui.Text("NextLevel", up);
        ap.currentcerText = Ui.Text("Chance", up);
        ap.materials = new List<GameObject>();
        // Material buttons are named by their PlayerPrefs keys and indexed 0 bronze, 1 silver, 2
        // gold for SelectMaterial; they sit at x 0, 3 and 6 on y -4.
        string[] mats = { D.BRONZE, D.SILVER, D.GOLD };
        for (int i = 0; i < 3; i++)
        {
            int m = i;
            var b = Ui.Button(mats[i], up, () => ap.SelectMaterial(m));
            b.transform.position = new Vector3(i * 3f, -4f, 0);
            ap.materials.Add(b.gameObject);
        }
        ap.selectMaterialImg = Img("MaterialMark", up);
        Ui.Button("DoUpgrade", up, ap.UpGrade);
        Ui.Button("CloseUpgrade", up, ap.CloseUpgradeTable);
        ap.effectUpgrade = Img("UpgradeEffect", up, false);
        // The upgrade effect starts hidden and is hidden again one second after its animation
        // starts.
        Fade(ap.effectUpgrade, 1f);
    }

    /// <summary>
    /// The button under a tutorial image: the one its name points at, if shown now.
    /// </summary>
    static Button Under(string tutName)
    {
        // Any name without an entry here, selectarmybtnTut among them, falls through to
        // SelectArmy.
        string path = tutName switch
        {
            "1tut" => "1", "changeitemtut" => "Items", "selectitembtntut" => D.DIEFORFREEDOM + "/Select",
            "exitshopBtntutimg" => "CloseShop", "changeskilltut" => "Skills", "selectskillbtntut" => D.FREEZE + "/Select",
            "changearmytut" => "Army", "unlockarmybtntut" => "UnlockUpgrade", "Sheldonarchertutimg" => "ArmyTab/" + D.SHELDONARCHER,
            "upgradearmybtntut" => "UnlockUpgrade", "goldbtntutimg" => D.GOLD, "OKBtntutimg" => "DoUpgrade",
            "CancelBtntutimg" => "CloseUpgrade", "PlayBtntutimg" => "Play", "DailyBtntutimg" => "DailyGift",
            "CollectDailyGifttutimg" => "Collect", "ArchievmentBtntutimg" => "Achievements", "GetBtntutimg" => "I am Beginer/GetBtn",
            "BackAchievmenttutimg" => "CloseAchievements", _ => "SelectArmy",
        };
        string parent = null, name = path;
        int slash = path.IndexOf('/');
        // The path is split at its first slash, and the parent part must name the direct parent or
        // the grandparent. The archer's ArmyObject sits in ArmyScroll inside ArmyTab, while an
        // item's Select sits directly under the item.
        if (slash > 0) { parent = path.Substring(0, slash); name = path.Substring(slash + 1); }
        foreach (var g in Host.SceneObjects())
        {
            // Only active objects with a Button qualify; the first one in Host.SceneObjects order
            // is returned, or null when there is none.
            if (g == null || g.name != name || !g.activeInHierarchy) continue;
            if (parent != null && (g.transform.parent == null || (g.transform.parent.name != parent && g.transform.parent.parent?.name != parent))) continue;
            var b = g.GetComponent<Button>();
            if (b != null) return b;
        }
        return null;
    }

    /// <summary>
    /// An animated object that hides itself when its animation ends (DestroyUnit).
    /// </summary>
    static void Fade(GameObject go, float seconds)
    {
        // Used by the warning text and the upgrade effect; seconds is stored as the Animator's
        // stateLength, and DestroyUnit is given that Animator.
        var anim = go.AddComponent<Animator>();
        anim.stateLength = seconds;
        go.AddComponent<DestroyUnit>().anim = anim;
    }

    /// <summary>
    /// SoundController gets one clip per AudioClip field, each named after its field.
    /// </summary>
    static AudioClip Clip(string name) => new AudioClip(name);
}
