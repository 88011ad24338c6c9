/*
 * Collects the game's shared enums and constants in one class with no state or methods, so other
 * code reads them as GlobalDefine members. Several enums set explicit values with gaps, so a
 * member's number can't be taken from its position.
 */
using System.Security.Cryptography;
using BestHTTP.SignalR.Transports;

public class GlobalDefine {
    public enum AudioType {
        MonsterDeath,
        BossDeath,
        BossSpawn,
        MonsterTapHit,
        BurstCharge,
        CollectCoin,
        CollectCoin2,
        OpenBox,
        CollectRelic,
        DiamondSound,
        FairyTap,
        TapButton1,
        TapButton2,
        Unavailable,
        Upgrade,
        MagicLaunch,
    };
	/// <summary>
	/// Values run from 0 for TotalTapTimes to 15 for TotalItemGet, so the closing TotalMax is 16,
	/// the number of entries before it.
	/// </summary>
	public enum Statistics{
		TotalTapTimes = 0,
		TotalMonsterKills,
		TotalBossKills,
		TotalGameHighestLevel,
		
		TotalPrestiges,
		TotalPvpWins,
		TotalPvpTimes,
		TotalSkillUsed,

        TotalChests,
		TotalPlayerHighestLevel,
		TotalCompanionLevelUps,
		TotalGold,

		TotalRevials,
		TotalHonor,
		TotalCriticals,
		TotalItemGet,

        TotalMax,       //Don't forget modify gameServer defines if there's new statistics!
	};
    public enum EventsType
    {
        FairyGolds = 0,
        FairyDiamond,
        AdGolds,
        AdDiamond
    }
    public enum eMonsterAudioType
    {
        Male,
        Female
    }
    /// <summary>
    /// Numbering starts at 1, so the default value 0 matches no member.
    /// </summary>
    public enum eSkillEffectType
    {
        UpProp = 1,         //技能1：增加属性一定时间
        ThunderChop = 2,    //技能2：雷砍
        Weakness = 3,       //技能3：弱点
        Powering = 4,       //技能4：蓄力攻击
    };
    /// <summary>
    /// The explicit 3 on Price30 skips 2: PriceMin is -1, Price6 is 0, Price12 is 1, then Price30
    /// is 3, Price68 4, and on up to Price648 7 and PriceMax 8.
    /// </summary>
    public enum ePriceType
    {
        PriceMin = -1,
        Price6,
        Price12,
        Price30 = 3,
        Price68,
        Price163,
        Price328,
        Price648,
        PriceMax
    };
    /// <summary>
    /// Values jump from 16 for SkillDurationRate to 21 for Dmg2Boss, so 17 to 20 name no member.
    /// </summary>
    public enum eBuffType
    {
        TapAtkRate = 0,
        GoldRate = 1,
        HeroDPSRate = 2,
        PartnerSelfDPSRate = 3,
        PartnerSpeedRate = 4,
        PartnerALLDPSRate = 5,
        AllDPSRate = 6,
        HPRate = 7,
        AvoidRate = 8,
        CritalRate = 9,
        CritalValue = 10,
        ChallengeTimeRate = 11,
        SkillCDRate = 12,
        PartnerSelfSpirtRate = 13,
        PartnerSpirtRate = 14,
        PartnerSpirtMax = 15,
        SkillDurationRate = 16,
        Dmg2Boss = 21,
        DmgReduceRate = 22,
        DropRate = 23,
        LevelUpCostDownRate = 24

    }
    /// <summary>
    /// Values 5 and 6 have no member, so a cast from those numbers gives an unnamed value.
    /// </summary>
    public enum eResourceType
    {
        Honor = 1,
        Diamond = 2,
        Revial = 3,
        Gold = 4,
        AwakeSpell = 7
    }
    /// <summary>
    /// Starts at 1 like eSkillEffectType, so 0 matches no member.
    /// </summary>
    public enum eBuffCalculateType
    {
        Add = 1,
        Mul = 2
    }
    public enum VSMode
    {
        PVE = 0,
        PVP
    }
    public enum UmengStatistics
    {
        UmengInBuyDiamond   = 0,
        UmengInAirshipDrop         ,
        UmengInAchievement         ,
        UmengInMail                ,
        UmengInEvent7DayLogin      ,
        UmengInEventDoubledDiamond ,
        UmengInGiftDiamond         ,
        UmengOutBuyCompanion       ,
        UmengOutLottery            ,
        UmengOutStore              ,
        UmengOutItemSalvage        ,
        UmengOutItemLevelUp        ,
        UmengOutPvpClearCD         ,
        UmengOutClearSkillCD       ,
        UmengOutUseShadowAttack    ,
        UmengOutBuyBackPackCapacity,
        /// <summary>
        /// Implicit numbering gives the entries 0 to 15, and uNull is 16.
        /// </summary>
        uNull                      ,
    };
    public const float YFS_TIME = 180f;
    public const int MAX_TUTORIAL_COUNT = 7;
    /// <summary>
    /// Both path constants end with a slash so a prefab name can be appended directly.
    /// </summary>
    public const string MISSLE_PATH = "Prefabs/missles/";
    public const string LEVEL_MAPS = "Prefabs/bgs/";

    /// <summary>
    /// These string constants hold text identical to their names.
    /// </summary>
    public const string EQUIPED_TREASURES = "EquipedTreasures";
    public const string UNVERIFY_PURCHASES = "UnVerifyPurchases";
    public const string ENDLEVEL_SENDPARAMS = "EndLevelSendParams";
    public const string PURCHASE_TIMES = "PurchaseTimes";

    public const string BGMONOFF = "BGMONOFF";
    public const string SOUNDONOFF = "SOUNDONOFF";
}
