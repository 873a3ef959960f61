/// <summary>
/// Holds the fixed strings the game shares: PlayerPrefs key names and suffixes, player-facing
/// messages, loading tips, tutorial dialogue, unit names, resource paths with their XML node names,
/// and sprite names for mission grades. Every field is public static and not readonly, so any code
/// can reassign one at runtime, and every key built from it later changes with it.
/// </summary>
public class DataString{
	/// <summary>
	/// Several of these are suffixes added to a GameObject name to form per-object keys; for
	/// example, an achievement row named "X" keeps its claimed flag under "X" + DONE, giving
	/// "Xdone". DIAMOND, BRONZE, SILVER and GOLD are whole keys holding balances, and DIAMOND is
	/// also the reward name the gift and achievement rows compare against to choose their icon.
	/// </summary>
	public static string  BESTWAVE = "bestwave",STAR = "star",DONE = "done",UNLOCK = "unlock",CURRENT = "current",COIN = "coin",ENERGY = "energy",DIAMOND = "diamond",ITEM = "item",SKILL = "skill",ARMY = "army",USERNAME = "username",SELECT = "SELECT",SELECTED = "SELECTED",MUSIC = "music",SOUND = "sound",CURRENTDAY = "currentday",TIMEDAILYGIFT = "timedailygift",LEVEL = "level",
	TOTALMISSION = "totalmission",
	BRONZE = "bronze",SILVER = "silver",GOLD = "gold",SKILLPOINT = "skillpoint",
	MAX = "Max",NOTENOUGH = "Not enough!!please check again component",UPGRADE = "Upgrade",SUCCESS = "Success",FAIL = "Fail",
	NUMBERWAVE = "Number Wave: ",KILLBOSS = "Kill Boss",KILLENEMY =  "Kill Enemy: ",MISSIONNAME = "MISSION ",REWARD = "Reward: ",
	TUT = "tut",TEST = "test",MODE = "mode",PASS = "pass",ACTIVE = "active",ACTIVED = "actived";
	/// <summary>
	/// Six standalone loading tips. Four of them repeat sentences word for word from the tutorial
	/// strings below, so editing one copy does not change the other.
	/// </summary>
	public static string[] infoLoading =    
	{"A mission will have 3 grade: Easy, Normal and Hard. Each grade will have very in quantity of rabbit army and their stats",
	"You can select 3 items as maximum. Seleted items will active when you start mission",
	"Choose right skill for each mission, will help you destroy more rabbit army and complete the mission in short time.",
	"You can collect materials from completed mission. High grade mission will have big change to get Gold materials as rewards.",
	" Do not forget upgrade your army, to get more power!",
	"Survival mode is the best way to get more rewards!"};
	//tut
	public static string TUT1= "Hi. We are meet again. In this time, i will lead you to world map where you can find so many mission. Let's see one of them",
	TUT2="A mission will have 3 grade: Easy, Normal and Hard. Each grade will have very in quantity of rabbit army and their stats. You need clear previous grade to unlock the higher grade. Start with Easy grade.",TUT21="Based on grade, you can get more rewards if you complete the mission."+
	"You can get the gold, diamond and materials. Diamond can use to purchase the items."+
	"Gold and materials can use to upgrade your army and buy the skills.",
	TUT3="Prepare yourself is the most important thing before you start a mission. Remember, select the right items, skills and army can help you complete the mission easier."+
	"I will show you.",
			TUT4="That are all item which you can use in mission. You can select 3 items as maximum. Seleted items will active when you start mission."+
	"Items can effect for only one mission even you loose. Let’s select one of them.",
			TUT5="In Battle Arena, you knew how to use the skill. Now, i will guide you how to choose the right skill for a mission. Follow me.",
			TUT6="You can select 3 skills as maximum. Skill can not auto active like items, it will active when you touched on skill button. "+
	"Choose right skill for each mission, will help you destroy more rabbit army and complete the mission in short time.",
			TUT7="The last thing, it’s your army.Don’t waste the time.Let’s go for it.",
			TUT8="Some kind of sheldon Army will auto unlock, some kind not. You can unlock the new sheldon army by complete the requirement, after that you can buy it by use Gold. If you can not wait, "+
	"you can buy it immediatly by use diamond.I will give you new sheldon army as gift. Let’s take it.",
			TUT9="Congratulation! You have new one. Each of Sheldon Army have different ability, read it carefuly and choose the right. ",
			TUT10="Beside of unlock new sheldon, you can upgrade current sheldon army to unlock new ability and increase sheldon’s stats. Let try it.",
			TUT11="You need materials and gold to upgrade sheldon’s level. Have 3 kind of materials. Gold, Silver and Brozen. Each of it have different success rate "+
	"which effect directly on upgrade progress. High rate on Gold, medium on silver and low on bronze.",TUT112="You can collect materials from completed mission. High grade mission will have big change to get Gold materials as rewards. "+
	"Now, upgrade one.",
			TUT12="Great! Your sheldon upgraded. Army’s power increased. Let’s start a real battle and enjoy it.",
			TUT13="Did you enjoy the last battle? I guest you are. And now, i will show you something new, something specials for your adventures. First, it’s about Daily Gift.",
			TUT14="I will give you a gift for each day you againts rabbit army. Remember that.",TUT141="And next, it’s Achievement which will reward base your record. Destroy more rabbits, unlock more sheldon,etc ... Everything can take a reward.",
			TUT15="Everything i know, i showed to you. Let's discover your adventures by yourself. Good luck!";
	/// <summary>
	/// Sixteen names carrying the Sheldon prefix followed by twelve others; as plain strings, any
	/// key or lookup built from them must match their exact spelling and casing.
	/// </summary>
	public static string SHELDONARCHER = "SheldonArcher",
	SHELDONCHIEF = "SheldonChief" ,
	SHELDONDARKARCHER = "SheldonDarkArcher"  ,
	SHELDONFIRETORCH = "SheldonFireTorch"  ,
	SHELDONGIANT = "SheldonGiant"  ,
	SHELDONMAGE = "SheldonMage"  ,
	SHELDONPALADIN = "SheldonPaladin" ,
	SHELDONPRIEST = "SheldonPriest"  ,
	SHELDONPUNISHER = "SheldonPunisher"  ,
	SHELDONROCKET = "SheldonRocket"  ,
	SHELDONSACRIFICE = "SheldonSacrifice"  ,
	SHELDONSHIELD = "SheldonShield"  ,
	SHELDONSNOWBALLGUN = "SheldonSnowballGun"  ,
	SHELDONSPEARS = "SheldonSpears"  ,
	SHELDONWITCHER = "SheldonWitcher"  ,
	SHELDONWIZARD = "SheldonWizard" ,
	FIREBALLS = "FireBalls",
	FREEZE = "Freeze",
	TORNADO = "Tornado",
	POISONEFFECTS = "PoisonEffects",
	PUSHTHEMOUT =  "PushThemOut", 
	DRAGONTAILS =  "DragonTails", 
	DIEFORFREEDOM = "DieForFreedom" ,
	EXTREMEPOWER =  "ExtremePower" ,
	MOREPOWER =  "MorePower" ,
	GOLDOFMIDAS = "GoldOfMidas"  ,
	LETTHEMDOWN =  "LetThemDown" ,
	ENERGYBUFF =  "EnergyBuff" ;
	/// <summary>
	/// Path of the achievement data plus the node names read for each entry: name, total, reward
	/// type, reward amount and description, paralleling the five values AchievmentBouder.Display
	/// takes.
	/// </summary>
	public static string PATHACHIEVMENTXML = "ACHIEVMENT/Achievment",NAMENODEACHI = "name",TOTALNODEACHI = "total",NAMEREWARDNODEACHI = "namereward",NUMBERGETACHI = "numberget",DESACHI = "des";
	/// <summary>
	/// NAMEREWARDDL has the same text as NAMEREWARDNODEACHI, so the daily gift and achievement data
	/// both name their reward-type node namereward.
	/// </summary>
	public static string PATHDAILYGIFTXML = "DAILYGIFT/DailyGift",NAMEREWARDDL = "namereward",NUMBERREWARDDL  = "numberreward";
	/// <summary>
	/// STARMS and WAVEMS are capitalised while the other node names are lower case, and XML names
	/// are case-sensitive, so that casing must match the data.
	/// </summary>
	public static string PATHMISSION = "MISSION/Mission",NAMEUNITMS = "nameunit",NUMBERUNITMS = "numberunit",STARMS = "Star",WAVEMS = "Wave";
	/// <summary>
	/// Each grade maps to a metal (Easy to bronze, Normal to silver, Hard to gold), and the _LOCK
	/// names end in "pass" rather than "lock".
	/// </summary>
	public static string EASY_ACTIVE = "bronze_active",EASY_LOCK = "bronze_pass",EASY_SELECT = "bronze_active_animation",
	NORMAL_ACTIVE = "silver_active",NORMAL_LOCK = "silver_pass",NORMAL_SELECT = "silver_active_animation",
	HARD_ACTIVE = "gold_active",HARD_LOCK = "gold_pass",HARD_SELECT = "gold_active_animation";
}
