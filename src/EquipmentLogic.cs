/*
 * Tracks the player's equipped items and backpack, rolls the buffs of newly dropped equipment, and
 * keeps player buffs and server state in step with every change. A drop goes through DropEquip,
 * which rolls buffs with _DropItemSetupBuffs, places the item on the body or in the bag, and posts
 * it with _RequestServerEquipNewItem; moves between body and bag go through SwitchItemsFromPool.
 * Slot numbers are shared with the server: 0 to MAX_SLOT-1 are body slots and higher numbers are
 * bag slots, whose list index is the slot minus MAX_SLOT. Any change to the equipped list is
 * wrapped in ResetSetBuffs(false) before and ResetSetBuffs(true) after, so set bonuses are removed
 * for the old piece counts and re-added for the new ones. Init must run first because it frees the
 * server ID table and the set records.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class EquipmentLogic
{
    /// <summary>
    /// Number of body slots, and also the offset between a bag list index and its slot number, so
    /// bag index 0 is slot 6.
    /// </summary>
    private const int MAX_SLOT = 6;

    /// <summary>
    /// Set by every DropEquip call, even when the dropped item finds no room and is stored nowhere.
    /// </summary>
    public EquipInfo m_LatestDroppedEquip;
    /// <summary>
    /// Equipped items in the order they were added, not ordered by body slot; lookups search by
    /// m_BodyID and return the first match, so at most one item per body ID is expected.
    /// </summary>
    public List<EquipInfo> m_EquipmentList = new List<EquipInfo>();
    /// <summary>
    /// After a load it holds 18 entries, with null meaning an empty bag slot; only the first
    /// m_BackPackCapacity entries are read or filled.
    /// </summary>
    public List<EquipInfo> m_BagEquipmentList = new List<EquipInfo>();

    public EquipInfo m_ServerSwitchingItem = null;  //save the item which is switching on Server side
    public int m_ToWhichSlot;   //where the switching item should be
    public int m_SwitchedTimes; //How many times we have switched true equip items (not including back bag)

    /// <summary>
    /// Name colours picked by GetNameColor; Color10To16 turns them into hex for label markup.
    /// </summary>
    public Color m_ItemColorGreen = new Color(0f, 1f, 0f, 1f);
    public Color m_ItemColorBlue = new Color(0f, 0.7f, 1f , 1f);
    public Color m_ItemColorViolet = new Color(0.57f, 0f, 1f, 1f);
    public Color m_ItemColorGolden = new Color(1f, 0.6f, 0f, 1f);

    /// <summary>
    /// Index 0 is never used, as every loop over the array runs from 1 to 18. All entries are 0
    /// until _JsonToEquipItems marks the range free.
    /// </summary>
    public int[] m_ItemServerIDArray = new int[19]; //records if certain server id is taken (1) or free (-1), the least num has higher priority

    /// <summary>
    /// Filled by SetAddBuff: indexes 1, 2, 3 and 5 hold a granted set buff packed as type times
    /// 100000 plus value, and index 6 holds the set ID, or -1 while the record is free.
    /// </summary>
    public int[] m_Set0BuffTypeValueArray = new int[7]; //record buffTypes and values created by the first equipped set
    public int[] m_Set1BuffTypeValueArray = new int[7]; //record buffTypes and values created by the second equipped set
    public int[] m_Set2BuffTypeValueArray = new int[7]; //record buffTypes and values created by the third equipped set

    //event
    public delegate void NewEquipmentDelegate(int equipID);
    /// <summary>
    /// Raised by DropEquip with the dropped item's m_ID, once per drop, whichever branch the drop
    /// took.
    /// </summary>
    public event NewEquipmentDelegate onGetNewEquipment;

    public EquipmentLogic()
    {
    }

    /// <summary>
    /// All three set records are marked free before loading, since SetAddBuff only claims a record
    /// whose index 6 is -1.
    /// </summary>
    public void Init(JsonData equipData)
    {
        //intialise
        m_Set0BuffTypeValueArray[6] = -1;
        m_Set1BuffTypeValueArray[6] = -1;
        m_Set2BuffTypeValueArray[6] = -1;
        _JsonToEquipItems(equipData);
    }

    /// <summary>
    /// Rolls a new drop and routes it: if its body slot is taken and it is not a gamble item it
    /// goes to the first free bag slot, a gamble item always goes to the bag, and otherwise it is
    /// equipped directly. Only a directly equipped item has its buffs applied now. The event, the
    /// statistics count and the panel refresh run in every case, including when no room was found.
    /// </summary>
    public void DropEquip(bool ifGamble, int dropLevel)
    {
        // Cleared only when the item had nowhere to go; the value is passed to the panel refresh
        // at the end.
        bool ifShowWarn = true;

        EquipInfo dropItemInfo = SingletonMonoBehaviour<ConfManager>.Instance.GenerateLevelDropItem(ifGamble);

        dropItemInfo.m_DropLevel = dropLevel;
        m_LatestDroppedEquip = dropItemInfo;
        // Buffs must be rolled before any branch below, since the server request serializes both
        // buff lists.
        _DropItemSetupBuffs(dropItemInfo, dropLevel);

        EquipInfo targetItemInfo = _GetItemOfCertainBodyID(dropItemInfo.m_BodyID);
        // Either a slot number of MAX_SLOT or more, or -1; a free bag index 2 gives 8, which maps
        // back to m_BagEquipmentList[2].
        int emptySlotNum = GetFirstBackPackEmptySlot();


        // Stays true in both bag branches; only the direct-equip branch clears it, and that is
        // what later decides whether item buffs are applied.
        bool ifInPool = true;

        if ( targetItemInfo != null && !ifGamble)
        {
            if (emptySlotNum != -1)
            {
                m_BagEquipmentList[emptySlotNum - MAX_SLOT] = dropItemInfo;
                // The isbuy argument of 0 marks a normal drop; the gamble branch sends 1.
                _RequestServerEquipNewItem(dropItemInfo, dropLevel, emptySlotNum, 0, SingletonMonoBehaviour<ConfManager>.Instance.m_LuckType);
            }
            else
            {
                ifShowWarn = false;
                ZMDebug.Log("body slot is taken, no space in back pack neither, new item can't be stored!");
            }

        }
        else if(ifGamble)
        {
            ZMDebug.Log("Game Event: get gamble item = " + dropItemInfo.m_ID);
            if (0 <= (emptySlotNum - MAX_SLOT))//equals emptySlotNum != -1
            {
                m_BagEquipmentList[emptySlotNum - MAX_SLOT] = dropItemInfo;
                _RequestServerEquipNewItem(dropItemInfo, dropLevel, emptySlotNum, 1, SingletonMonoBehaviour<ConfManager>.Instance.m_LuckType);
            }
        }
        else
        {
            ifInPool = false;
            // Set bonuses are removed against the current list and re-added after the add, so a
            // piece that reaches a set threshold changes the bonus for the new count.
            ResetSetBuffs(false);
            m_EquipmentList.Add(dropItemInfo);
            ResetSetBuffs(true);
            // A body item is posted with its body ID as the slot number.
            _RequestServerEquipNewItem(dropItemInfo, dropLevel, dropItemInfo.m_BodyID, 0, SingletonMonoBehaviour<ConfManager>.Instance.m_LuckType);

            //the popup....
            GamePlayUI.Instance.showPopupWithTimeDelay("EquipmentDroppedPopup", 1.5f);
        }

        if (!ifGamble && !ifInPool)
        {
            // ifInPool is false only in the direct-equip branch, so items placed in the bag carry
            // no active buffs.
            ItemAddBuff(dropItemInfo);
        }

        //trigger equip got event
        if (this.onGetNewEquipment != null)
        {
            onGetNewEquipment(dropItemInfo.m_ID);
        }

        Calculator.DoStatistics(false, GlobalDefine.Statistics.TotalItemGet, 1);
        GamePlayUI.Instance.epScript.Refresh(ifShowWarn);
    }

    /// <summary>
    /// Fills the five base buffs and then copies them into the upgraded list. Entry 0 comes from
    /// the item's table effect type with no discount; entries 1 to 4 are drawn by weight, each
    /// differing from the ones before it, and scaled by the buff's discount. The value is (base +
    /// dropLevel times m_LevelModifiy times 1000) times discount times a random swing, truncated;
    /// base 50, modifier 0.002, drop level 10, discount 50 and swing 1.0 give (50 + 20) times 0.5 =
    /// 35.
    /// </summary>
    private void _DropItemSetupBuffs(EquipInfo equipInfo, int dropLevel)
    {
        int[] buffTypes = {-1, -1, -1, -1, -1};
        // The item's effect type doubles as the ItemBuffTable row ID for its first buff.
        int effectType = SingletonMonoBehaviour<TablesManager>.Instance.GetTableByID<EquipmentsTable>((uint)equipInfo.m_ID).m_EffectType;
        
        //第一条buff是必然有的
        equipInfo.m_BaseBuffList[0].m_Description = SingletonMonoBehaviour<TablesManager>.Instance.GetTableByID<ItemBuffTable>((uint)effectType).m_Description;
        // Types 31 to 39 carry a number in their last digit: it is stored in m_Data (35 gives 5)
        // and the type becomes SkillDurationRate, whose row then supplies base value and level
        // modifier. The description has already been read under the raw type.
        if (30 < effectType && 40 > effectType)
        {
            equipInfo.m_BaseBuffList[0].m_Data = effectType % 30;
            effectType = (int)GlobalDefine.eBuffType.SkillDurationRate;
        }
        equipInfo.m_BaseBuffList[0].m_BuffType = (GlobalDefine.eBuffType)effectType; 
        buffTypes[0] = effectType;
        int buffBaseValue = SingletonMonoBehaviour<TablesManager>.Instance.GetTableByID<ItemBuffTable>((uint)effectType).m_BuffBaseValue;
        float levelModify = SingletonMonoBehaviour<TablesManager>.Instance.GetTableByID<ItemBuffTable>((uint)effectType).m_LevelModifiy * 1000;
        float discount = 1f;
        // Each buff gets its own random factor from Calculator.NormalDistribution, so two drops at
        // the same level can differ.
        float swingFactor = Calculator.NormalDistribution(1, 0.1f);
        equipInfo.m_BaseBuffList[0].m_Value = (int)((buffBaseValue + dropLevel * levelModify) * swingFactor);

        for (int i = 1; i < 5; i++)
        {
            //上衣的内置buff,和上衣自己的buff类型不可以相同
            buffTypes[i] = _GenerateBuffTypes(buffTypes, buffTypes[0], buffTypes[1], buffTypes[2], buffTypes[3]);
            equipInfo.m_BaseBuffList[i].m_BuffType = (GlobalDefine.eBuffType)buffTypes[i];
            ItemBuffTable itemBuffTempTable;            
            itemBuffTempTable = SingletonMonoBehaviour<TablesManager>.Instance.GetTableByID<ItemBuffTable>((uint)buffTypes[i]);
            // When the drawn type has no row, the entry keeps its new type but its description and
            // value are left as they were.
            if (null == itemBuffTempTable)
            {
                continue;
            }
            equipInfo.m_BaseBuffList[i].m_Description = itemBuffTempTable.m_Description;
            buffBaseValue = itemBuffTempTable.m_BuffBaseValue;
            levelModify = itemBuffTempTable.m_LevelModifiy * 1000;
            // Sub-buffs use the table discount as a percentage, so an m_Discount of 50 halves the
            // value.
            discount = itemBuffTempTable.m_Discount / 100f;
            swingFactor = Calculator.NormalDistribution(1, 0.1f);
            equipInfo.m_BaseBuffList[i].m_Value = (int)((buffBaseValue + dropLevel * levelModify) * discount * swingFactor);
        }

        // The upgraded list starts as a copy of the base values. The copy is taken before the fold
        // below, so for entries 1 to 4 an upgraded type in 31 to 39 stays raw while the base entry
        // becomes SkillDurationRate with its number in m_Data.
        for (int i = 0; i < 5; i++)
        {
            BuffInfo upgradedBuff = new BuffInfo();
            upgradedBuff.m_BuffType = equipInfo.m_BaseBuffList[i].m_BuffType;
            upgradedBuff.m_Value = equipInfo.m_BaseBuffList[i].m_Value;

            upgradedBuff.m_Description = equipInfo.m_BaseBuffList[i].m_Description;
            upgradedBuff.m_Data = equipInfo.m_BaseBuffList[i].m_Data;
            //make 16 from 31x, x as skill id, from [2,8]
            if (30 < (int)equipInfo.m_BaseBuffList[i].m_BuffType && 40 > (int)equipInfo.m_BaseBuffList[i].m_BuffType)
            {
                equipInfo.m_BaseBuffList[i].m_Data = (int)equipInfo.m_BaseBuffList[i].m_BuffType % 30;

                equipInfo.m_BaseBuffList[i].m_BuffType = GlobalDefine.eBuffType.SkillDurationRate;
            }
            equipInfo.m_UpgradedBuffList[i] = upgradedBuff;
        }
    }

    /// <summary>
    /// Picks a random table ID by weighted chance, skipping the four ignored IDs. The first pass
    /// sums the rates of allowed IDs 1 to Count; the second lays them out as back-to-back ranges
    /// starting at 1 and returns the ID whose range holds the roll. With rates 10, 20, 30 and ID 1
    /// ignored, the sum is 50, ID 2 owns rolls 1 to 20 and ID 3 owns 21 to 50. If no range matches,
    /// 1 is returned. The dictionary is indexed by 1 to Count, so its keys must be exactly that
    /// range.
    /// </summary>
    private int _GenerateBuffTypes(int[] buffTypes, int ignoreBuff1, int ignoreBuff2, int ignoreBuff3, int ignoreBuff4)
    {
        Dictionary<uint, EquipmentDeputbuffTable> deputbuffTableDict = SingletonMonoBehaviour<TablesManager>.Instance.GetEquipmentDeputbuffTableDictionary();
        int deputbuffTableLength = deputbuffTableDict.Count;
        int rateSum = 0;
        int rateTemp = 0;
        for (int i = 1; i < (deputbuffTableLength + 1); ++i)
        {
            if (ignoreBuff1 != i && ignoreBuff2 != i && ignoreBuff3 != i && ignoreBuff4 != i)
            {
                rateTemp = deputbuffTableDict[(uint)i].m_Rate;
                rateSum += rateTemp;
                // A rate of -1 stops the first pass early, after the -1 has already been added to
                // the sum.
                if (-1 == rateTemp)
                {
                    break;
                }
            }
        }

        // Random.Range with int arguments excludes the upper bound, so the roll runs from 1 to
        // rateSum inclusive.
        int randomRate = Random.Range(1, rateSum + 1);
        int leftPoint = 1;
        int rightPoint = 1;
        int buffType = 1;
        for (int i = 1; i < (deputbuffTableLength + 1); i++)
        //can't be 0.SkillDurationRate
        {
            if (ignoreBuff1 != i && ignoreBuff2 != i && ignoreBuff3 != i && ignoreBuff4 != i)
            {
                leftPoint = rightPoint;
                rightPoint = leftPoint + SingletonMonoBehaviour<TablesManager>.Instance.GetTableByID<EquipmentDeputbuffTable>((uint)i).m_Rate;
                if (randomRate >= leftPoint && randomRate < rightPoint)
                {
                    buffType = i;
                    break;
                }
            }
        
        }
        return buffType;
    }

    /// <summary>
    /// Both getters hand out the live lists, so changes made by callers act directly on this
    /// object's state.
    /// </summary>
    public List<EquipInfo> GetOwnEquips()
    {
        return m_EquipmentList;
    }

    public List<EquipInfo> GetBagEquipmentList()
    {
        return m_BagEquipmentList;
    }

	//update or add an item by ID
	public bool UpdateByID(EquipInfo equipInfo, bool isAdd = true)
	{
		int idx = m_EquipmentList.FindIndex(delegate (EquipInfo x){return x.m_ID == equipInfo.m_ID;});
		if(0 <= idx)
		{
			m_EquipmentList[idx] = equipInfo;
		}
		else if(isAdd && m_EquipmentList.Count < MAX_SLOT)
		{
			m_EquipmentList.Add(equipInfo);
		}
		return true;
	}


    //delete in pool by equip id
    public bool DelEquipItem(int equipID)
    {
        //currently equip id is the config ID
        EquipInfo equipInfo = m_EquipmentList.Find(delegate(EquipInfo x) { return x.m_ID == equipID; });
        // Find gives null when nothing matches, so Contains is false and nothing is removed.
        bool ifSuccess = m_EquipmentList.Contains(equipInfo);
        if (ifSuccess)
        {
            m_EquipmentList.Remove(equipInfo);
        }
        return ifSuccess;
    }

    /// <summary>
    /// A selected slot of MAX_SLOT or more means a bag item is being equipped into its body slot; a
    /// slot below MAX_SLOT means the body item is moved to the first free bag slot. The body item
    /// is looked up by curSelectedItem.m_BodyID, not by selectedSlotNum.
    /// </summary>
    public void SwitchItemsFromPool(EquipInfo curSelectedItem, int selectedSlotNum)
    {
        if (curSelectedItem == null)
        {
            ZMDebug.Log("Nothing to Switch!");
            return;
        }

        int bodyId = curSelectedItem.m_BodyID;
        EquipInfo itemInTargetSlot = m_EquipmentList.Find(delegate(EquipInfo x) { return x.m_BodyID == bodyId; });

        EquipInfo toBeSwitchedItem = null;
        int firstEmptySlot = GetFirstBackPackEmptySlot();

        // Bag slot. If the body slot is taken, the two items trade places and the old body item
        // lands in the same bag slot the new one came from.
        if (MAX_SLOT -1 < selectedSlotNum)
        {
            toBeSwitchedItem = curSelectedItem;
            //check if the target body slot is empty or not
            if (itemInTargetSlot != null)
            {
                // Set buffs come off while the list still holds the old pieces, then the old
                // item's own buffs come off, and only then does the list change, followed by the
                // new item's buffs and the new set buffs.
                ResetSetBuffs(false);
                ItemRemoveBuff(itemInTargetSlot);
                m_EquipmentList.Remove(itemInTargetSlot);
                m_EquipmentList.Add(toBeSwitchedItem);
                m_BagEquipmentList[selectedSlotNum - MAX_SLOT] = itemInTargetSlot;
                //For Server to switch
                m_ServerSwitchingItem = toBeSwitchedItem;
                m_ToWhichSlot = itemInTargetSlot.m_BodyID;
                ++m_SwitchedTimes;
                GamePlayUI.Instance.switchCountDown = Time.time;
                ItemAddBuff(toBeSwitchedItem);

                ResetSetBuffs(true);
            }
            else
            {
                ResetSetBuffs(false);
                m_EquipmentList.Add(toBeSwitchedItem);
                ItemAddBuff(toBeSwitchedItem);
                m_BagEquipmentList[selectedSlotNum - MAX_SLOT] = null;
                // Filling an empty body slot is posted at once, with the body ID as the target.
                RequestServerSwitchItem(toBeSwitchedItem, toBeSwitchedItem.m_BodyID);

                ResetSetBuffs(true);
            }
        }
        else if (-1 < selectedSlotNum && MAX_SLOT > selectedSlotNum)
        {
            if (itemInTargetSlot != null && -1 < firstEmptySlot)
            {
                //点击切换 
                GamePlayUI.Instance.epScript.currentEquip.selected = false;

                ResetSetBuffs(false);
                ItemRemoveBuff(itemInTargetSlot);
                m_EquipmentList.Remove(itemInTargetSlot);
                m_BagEquipmentList[firstEmptySlot - MAX_SLOT] = itemInTargetSlot;
                // Here m_ToWhichSlot is a bag slot number of 6 or more, unlike the swap above,
                // where it is a body ID; the unequipped item is the one recorded for the server.
                m_ToWhichSlot = firstEmptySlot;
                m_ServerSwitchingItem = itemInTargetSlot;
                ++m_SwitchedTimes;
                GamePlayUI.Instance.switchCountDown = Time.time;

                ResetSetBuffs(true);
            }
            else
            {
                ZMDebug.Log("Warning: Nothing in new item slot nor being selected!");
            }
        }
        else
        {
            ZMDebug.Log("Warning: Nothing in new item slot nor being selected!");
        }
    }

    public string GetSpriteNewItemName(EquipInfo currentItemInfo)
    {
        string spriteName = null;
        if (currentItemInfo != null)
        {
            spriteName = currentItemInfo.m_SpriteName;
        }
        return spriteName;
    }

    /// <summary>
    /// Builds the text for one buff of an item. Stored values are in tenths of a percent: with
    /// value 250 and factor 1.2, the base-only mode gives "25%", the add-on mode gives the gain
    /// (1.2 - 1) times 25 = "5%", and showBaseNAddon gives 1.2 times 25 = "30%". Buffs whose index
    /// is above the item's quality read "???". The result is prefixed "-" for the three reducing
    /// types and "+" otherwise.
    /// </summary>
    public string GetUpgradeBuffDescription(EquipInfo equipInfo, int buffID, float factor, bool onlyFigure, bool showMaxnMin, bool onlyShowBaseBuff, bool showBaseNAddon)
    {
        string buffDescription = null;
        string valueString = null;
        float buffValue = equipInfo.m_BaseBuffList[buffID].m_Value;

        if (onlyShowBaseBuff && !showBaseNAddon)
        {
            valueString = System.Math.Round(buffValue / 10, 2) + "%";
        }
        else if (!onlyShowBaseBuff && !showBaseNAddon)
        {
            valueString = System.Math.Round((factor - 1) * (buffValue / 10), 2) + "%";
        }
        else if (!onlyShowBaseBuff && showBaseNAddon)
        {
            valueString = System.Math.Round((factor) * (buffValue / 10), 2) + "%";
        }

        if (buffID > equipInfo.m_Quality)
        {
            valueString = "???";
        }

        if (onlyFigure)
        {
            buffDescription += "" + valueString;
            // At level 0 the possible roll range is appended: the value without the random swing,
            // times 0.8 and times 1.2. Base 50, drop level 10, modifier 0.002 and discount 50 give
            // 35, shown as "(2.8%-4.2%)". Entry 0 uses no discount, as at drop time.
            if (showMaxnMin && 0 == equipInfo.m_Level)
            {
                // GetBuffType turns type 16 back into 30 plus the base entry's m_Data, so the
                // lookup uses the unfolded row.
                int buffType = GetBuffType((int)equipInfo.m_UpgradedBuffList[buffID].m_BuffType, equipInfo, buffID);
                ItemBuffTable itemBuffTable = SingletonMonoBehaviour<TablesManager>.Instance.GetTableByID<ItemBuffTable>((uint)buffType);
                float buffBaseValue = itemBuffTable.m_BuffBaseValue;
                float levelModify = itemBuffTable.m_LevelModifiy * 1000;
                float discount = 1;
                if (0 != buffID)
                    discount = itemBuffTable.m_Discount / 100f;
                float value = (int)((buffBaseValue + equipInfo.m_DropLevel * levelModify) * discount);
                if (buffID <= equipInfo.m_Quality)
                {
                    valueString = System.Math.Round((value * 0.8f / 10), 1) + "%";
                    buffDescription += "(" + valueString;
                    valueString = System.Math.Round((value * 1.2f / 10), 1) + "%";
                    buffDescription += "-" + valueString + ")";
                }
            }
        }
        else
        {
            buffDescription = equipInfo.m_BaseBuffList[buffID].m_Description + " " + valueString;
        }

        if (equipInfo.m_BaseBuffList[buffID].m_BuffType == GlobalDefine.eBuffType.SkillCDRate ||
            equipInfo.m_BaseBuffList[buffID].m_BuffType == GlobalDefine.eBuffType.DmgReduceRate ||
            equipInfo.m_BaseBuffList[buffID].m_BuffType == GlobalDefine.eBuffType.LevelUpCostDownRate)
        {
            buffDescription = "-" + buffDescription;
        }
        else
        {
            buffDescription = "+" + buffDescription;
        }

        return buffDescription;
    }

    /// <summary>
    /// Scales a buff value by m_BuffAdd from the upgrade template row for itemLevel and truncates,
    /// so 200 with an m_BuffAdd of 1.5 gives 300.
    /// </summary>
    public int UpgradeAlgorithm(int buffType, int buffValue, int itemLevel)
    {
        return (int)(buffValue * SingletonMonoBehaviour<TablesManager>.Instance.GetTableByID<EquipmentUpgradeTemplateTable>((uint)itemLevel).m_BuffAdd);
    }
    
    /// <summary>
    /// Quality 2 is blue, 3 violet, 4 or more golden; 1, 0 and negative values are green.
    /// </summary>
    public Color GetNameColor(int quality)
    {
        Color color = m_ItemColorGreen;
        if (4 <= quality)
        {
            color = m_ItemColorGolden;
        }
        else if (3 == quality)
        {
            color = m_ItemColorViolet;
        }
        else if (2 == quality)
        {
            color = m_ItemColorBlue;
        }
        else
        {
            color = m_ItemColorGreen;
        }
        return color;
    }

    //operation functions, used for connect server
    private void _RequestServerEquipNewItem(EquipInfo equipInfo, int dropLevel, int slotNum, int isbuy, int luckType)
    {
        int id = _GenerateItemServerID();
        equipInfo.m_ServerID = id;
        JsonData baseBuffArray = ServerManager.Hash( "bufType", GetBuffType((int)equipInfo.m_BaseBuffList[0].m_BuffType, equipInfo, 0), "bufValue", equipInfo.m_BaseBuffList[0].m_Value);

        baseBuffArray["bufType"] = GetBuffType((int)equipInfo.m_BaseBuffList[0].m_BuffType, equipInfo, 0);
        baseBuffArray["bufValue"] = equipInfo.m_BaseBuffList[0].m_Value;

        JsonData baseBuffArray1 = new JsonData();
        baseBuffArray1["bufType"] = GetBuffType((int)equipInfo.m_BaseBuffList[1].m_BuffType, equipInfo, 1);
        baseBuffArray1["bufValue"] = equipInfo.m_BaseBuffList[1].m_Value;

        JsonData baseBuffArray2 = new JsonData();
        baseBuffArray2["bufType"] = GetBuffType((int)equipInfo.m_BaseBuffList[2].m_BuffType, equipInfo, 2);
        baseBuffArray2["bufValue"] = equipInfo.m_BaseBuffList[2].m_Value;

        JsonData baseBuffArray3 = new JsonData();
        baseBuffArray3["bufType"] = GetBuffType((int)equipInfo.m_BaseBuffList[3].m_BuffType, equipInfo, 3);
        baseBuffArray3["bufValue"] = equipInfo.m_BaseBuffList[3].m_Value;

        JsonData baseBuffArray4 = new JsonData();
        baseBuffArray4["bufType"] = GetBuffType((int)equipInfo.m_BaseBuffList[4].m_BuffType, equipInfo, 4);
        baseBuffArray4["bufValue"] = equipInfo.m_BaseBuffList[4].m_Value;

        // Base and upgraded buffs go out as arrays in index order 0 to 4, which is the order
        // _JsonToEquipItems reads them back in.
        JsonData baseBuff = new JsonData();
        baseBuff.SetJsonType(JsonType.Array);
        baseBuff.Add(baseBuffArray);
        baseBuff.Add(baseBuffArray1);
        baseBuff.Add(baseBuffArray2);
        baseBuff.Add(baseBuffArray3);
        baseBuff.Add(baseBuffArray4);

        JsonData buffArray = new JsonData();
        buffArray["bufType"] = GetBuffType((int)equipInfo.m_UpgradedBuffList[0].m_BuffType, equipInfo, 0);
        buffArray["bufValue"] = equipInfo.m_UpgradedBuffList[0].m_Value;

        JsonData buffArray1 = new JsonData();
        buffArray1["bufType"] = GetBuffType((int)equipInfo.m_UpgradedBuffList[1].m_BuffType, equipInfo, 1);
        buffArray1["bufValue"] = equipInfo.m_UpgradedBuffList[1].m_Value;

        JsonData buffArray2 = new JsonData();
        buffArray2["bufType"] = GetBuffType((int)equipInfo.m_UpgradedBuffList[2].m_BuffType, equipInfo, 2);
        buffArray2["bufValue"] = equipInfo.m_UpgradedBuffList[2].m_Value;

        JsonData buffArray3 = new JsonData();
        buffArray3["bufType"] = GetBuffType((int)equipInfo.m_UpgradedBuffList[3].m_BuffType, equipInfo, 3);
        buffArray3["bufValue"] = equipInfo.m_UpgradedBuffList[3].m_Value;

        JsonData buffArray4 = new JsonData();
        buffArray4["bufType"] = GetBuffType((int)equipInfo.m_UpgradedBuffList[4].m_BuffType, equipInfo, 4);
        buffArray4["bufValue"] = equipInfo.m_UpgradedBuffList[4].m_Value;

        JsonData upgradeBuff = new JsonData();
        upgradeBuff.SetJsonType(JsonType.Array);
        upgradeBuff.Add(buffArray);
        upgradeBuff.Add(buffArray1);
        upgradeBuff.Add(buffArray2);
        upgradeBuff.Add(buffArray3);
        upgradeBuff.Add(buffArray4);

        JsonData jsonEquip = new JsonData();
        jsonEquip["id"] = id;
        jsonEquip["pos"] = slotNum;
        jsonEquip["equipmentid"] = equipInfo.m_ID;
        jsonEquip["equipment_quality"] = equipInfo.m_Quality;
        jsonEquip["equipment_level"] = equipInfo.m_Level;
        jsonEquip["bufList"] = upgradeBuff;
        jsonEquip["bufBaseList"] = baseBuff;
        // Besides the item, the request carries the drop level, the purchase flag, the luck type
        // and the player's relive count.
        JsonData request = new JsonData();
        request["level"] = dropLevel;
        request["equipment"] = jsonEquip;
        request["isbuy"] = isbuy;
        request["luck_type"] = luckType;
        request["reveial_num"] = SingletonMonoBehaviour<PlayerData>.Instance.reliveCount;
        ZMDebug.Log(request.ToJson());
        // Every server post here shares _ResponseValidateEquip, which only logs a non-zero result;
        // local state has already changed and is not rolled back.
        SingletonMonoBehaviour<ServerManager>.Instance.Post("/equip/loot_equipment/", _ResponseValidateEquip, request);
    }


    /// <summary>
    /// Moves an already-posted item, identified by its m_ServerID, to toWhichSlot.
    /// </summary>
    public void RequestServerSwitchItem(EquipInfo equipInfo, int toWhichSlot)
    {
        JsonData request = new JsonData();
        request["id"] = equipInfo.m_ServerID;
        request["pos"] = toWhichSlot;
        ZMDebug.Log(request.ToJson());
        SingletonMonoBehaviour<ServerManager>.Instance.Post("/equip/equip_equipment/", _ResponseValidateEquip, request);
    }

    /// <summary>
    /// Sends only the upgraded buff list; the base list fixed at drop time is not part of this
    /// request.
    /// </summary>
    public void RequestServerUpgradeItem(EquipInfo equipInfo, int slotNum, int toQuality, int toLevel, int costValue)
    {
        int id = equipInfo.m_ServerID;

        JsonData buffArray = new JsonData();
        buffArray["bufType"] = GetBuffType((int)equipInfo.m_UpgradedBuffList[0].m_BuffType, equipInfo, 0);
        buffArray["bufValue"] = equipInfo.m_UpgradedBuffList[0].m_Value;

        JsonData buffArray1 = new JsonData();
        buffArray1["bufType"] = GetBuffType((int)equipInfo.m_UpgradedBuffList[1].m_BuffType, equipInfo, 1);
        buffArray1["bufValue"] = equipInfo.m_UpgradedBuffList[1].m_Value;

        JsonData buffArray2 = new JsonData();
        buffArray2["bufType"] = GetBuffType((int)equipInfo.m_UpgradedBuffList[2].m_BuffType, equipInfo, 2);
        buffArray2["bufValue"] = equipInfo.m_UpgradedBuffList[2].m_Value;

        JsonData buffArray3 = new JsonData();
        buffArray3["bufType"] = GetBuffType((int)equipInfo.m_UpgradedBuffList[3].m_BuffType, equipInfo, 3);
        buffArray3["bufValue"] = equipInfo.m_UpgradedBuffList[3].m_Value;

        JsonData buffArray4 = new JsonData();
        buffArray4["bufType"] = GetBuffType((int)equipInfo.m_UpgradedBuffList[4].m_BuffType, equipInfo, 4);
        buffArray4["bufValue"] = equipInfo.m_UpgradedBuffList[4].m_Value;

        JsonData bufList = new JsonData();
        bufList.SetJsonType(JsonType.Array);
        bufList.Add(buffArray);
        bufList.Add(buffArray1);
        bufList.Add(buffArray2);
        bufList.Add(buffArray3);
        bufList.Add(buffArray4);

        JsonData request = new JsonData();
        request["pos"] = slotNum;
        request["id"] = id;
        request["to_quality"] = toQuality;
        request["to_level"] = toLevel;
        request["bufList"] = bufList;
        request["costValue"] = costValue;

        SingletonMonoBehaviour<ServerManager>.Instance.Post("/upgrade/equipment/", _ResponseValidateEquip, request);
    }

    /// <summary>
    /// Null data ends the handler, and any result other than "0" is only logged.
    /// </summary>
    private void _ResponseValidateEquip(JsonData data)
    {
        if (null == data)
        {
            return;
        }

        if (!data["result"].ToString().Equals("0"))
        {
            ZMDebug.Log("result = " + data["result"]);
        }
    }

    /// <summary>
    /// The item's body ID is sent as the slot it leaves; the local lists are not changed here.
    /// </summary>
    public void RequestServerTakeoffItem(EquipInfo equipInfo)
    {
        JsonData request = new JsonData();
        request["id"] = equipInfo.m_ServerID;
        request["from_pos"] = equipInfo.m_BodyID;
        ZMDebug.Log(request.ToJson());
        SingletonMonoBehaviour<ServerManager>.Instance.Post("/equip/takeoff_equipment/",_ResponseValidateEquip ,request);
    }

    /// <summary>
    /// The sale amount is computed here by GetItemSalvagingRevial and truncated to int.
    /// </summary>
    public void RequestServerSellItem(EquipInfo equipInfo, int useGem)
    {
        JsonData request = new JsonData();
        request["id"] = equipInfo.m_ServerID;
        request["use_gem"] = useGem;
        request["saleNum"] = (int)GetItemSalvagingRevial(equipInfo, useGem);
        ZMDebug.Log(request.ToJson());
        SingletonMonoBehaviour<ServerManager>.Instance.Post("/equip/sale_equipment/", _ResponseValidateEquip, request);
    }

    /// <summary>
    /// Rebuilds both lists from the server snapshot, which is keyed by slot number as a string: "0"
    /// to "5" for body items, "6" upward for bag items. Each loaded ID is marked taken in
    /// m_ItemServerIDArray, equipped items get their buffs applied, and set bonuses are then added
    /// for up to three distinct sets. Null data leaves everything untouched, including the ID
    /// table.
    /// </summary>
    private void _JsonToEquipItems(JsonData equipData)
    {
        if (null == equipData)
            return;

        m_EquipmentList.Clear();
        // All IDs 1 to 18 are freed first; only IDs present in the snapshot are marked taken again
        // below.
        for (int serverID = 1; serverID < 19; ++serverID)
        {
            m_ItemServerIDArray[serverID] = -1;
        }
        //be equipped
        for (int i = 0; i < MAX_SLOT; i++)
        {
            string index = i.ToString();

            if (equipData.Keys.Contains(index))
            {
                int equipmentid = int.Parse(equipData[index]["equipmentid"].ToString());
                EquipInfo equipInfo = SingletonMonoBehaviour<TablesManager>.Instance.GetEquipInfoByID((uint)equipmentid);
                // A body entry whose equipment ID has no table row is skipped, leaving that body
                // slot empty.
                if (null == equipInfo)
                {
                    ZMDebug.Log("No valid item found when loading EquipInfos from server!");
                    continue;
                }
                equipInfo.m_ServerID = int.Parse(equipData[index]["id"].ToString());
                // The server's id doubles as the array index, so it must lie in 1 to 18.
                m_ItemServerIDArray[equipInfo.m_ServerID] = 1;
                equipInfo.m_Level = int.Parse(equipData[index]["equipment_level"].ToString());
                equipInfo.m_Quality = int.Parse(equipData[index]["equipment_quality"].ToString());
                equipInfo.m_DropLevel = int.Parse(equipData[index]["game_level"].ToString());
                equipInfo.m_RevialTotalCost = ulong.Parse(equipData[index]["upgradeCost"].ToString());

                JsonData bufJsonData = equipData[index]["bufList"];
                JsonData buffBaseJsonData = equipData[index]["bufBaseList"];

                // Base and upgraded entries are read in step by index; when the base type is 0 the
                // whole index is skipped, so the upgraded entry there is not read either.
                for (int j = 0; j < buffBaseJsonData.Count; j++)
                {
                    GlobalDefine.eBuffType base_buf_type = (GlobalDefine.eBuffType)int.Parse(buffBaseJsonData[j]["bufType"].ToString());
                    //equip no base buff
                    if(0 == (int)base_buf_type)
                    {
                        continue;
                    }
                    equipInfo.m_BaseBuffList[j].m_Description = SingletonMonoBehaviour<TablesManager>.Instance.GetTableByID<ItemBuffTable>((uint)base_buf_type).m_Description;
                    int baseBufValue = int.Parse(buffBaseJsonData[j]["bufValue"].ToString());
                    // Same fold as at drop time: 31 to 39 become SkillDurationRate with the last
                    // digit in m_Data, so 33 gives 3.
                    if ((int)base_buf_type > 30 && (int)base_buf_type < 40)
                    {
                        equipInfo.m_BaseBuffList[j].m_Data = (int)base_buf_type % 30;
                        base_buf_type = GlobalDefine.eBuffType.SkillDurationRate;
                    }
                    //type equal 16, need to change its value
                    equipInfo.m_BaseBuffList[j].m_BuffType = base_buf_type;
                    equipInfo.m_BaseBuffList[j].m_Value = baseBufValue;

                    GlobalDefine.eBuffType upgraded_buf_type = (GlobalDefine.eBuffType)int.Parse(bufJsonData[j]["bufType"].ToString());
                    int upgradedBufValue = int.Parse(bufJsonData[j]["bufValue"].ToString());

                    equipInfo.m_UpgradedBuffList[j].m_Description = SingletonMonoBehaviour<TablesManager>.Instance.GetTableByID<ItemBuffTable>((uint)upgraded_buf_type).m_Description;

                    if (30 < (int)upgraded_buf_type && 40 > (int)upgraded_buf_type)
                    {
                        equipInfo.m_UpgradedBuffList[j].m_Data = (int)upgraded_buf_type % 30;
                        upgraded_buf_type = GlobalDefine.eBuffType.SkillDurationRate;
                    }

                    equipInfo.m_UpgradedBuffList[j].m_BuffType = upgraded_buf_type;
                    equipInfo.m_UpgradedBuffList[j].m_Value = upgradedBufValue;
                }
                m_EquipmentList.Add(equipInfo);

                // Equipped items get their own buffs as they load; bag items never do.
                ItemAddBuff(equipInfo);
            }
        }

        m_BagEquipmentList.Clear();
        // The list is padded to 18 nulls so bag indexes can be assigned directly and
        // GetFirstBackPackEmptySlot sees the nulls as free.
        for (int i = 0; i < 18; ++i)
        {
            m_BagEquipmentList.Add(null);
        }
        // Only the first m_BackPackCapacity bag slots are read; snapshot keys beyond them are
        // ignored.
        for (int i = 0; i < SingletonMonoBehaviour<PlayerData>.Instance.m_BackPackCapacity; ++i)
        {
            string index = (i + MAX_SLOT).ToString();
            if (equipData.Keys.Contains(index))
            {
                m_BagEquipmentList[i] = null;
                int equipmentid = int.Parse(equipData[index]["equipmentid"].ToString());
                EquipInfo equipInfo = SingletonMonoBehaviour<TablesManager>.Instance.GetEquipInfoByID((uint)equipmentid);
                equipInfo.m_ServerID = int.Parse(equipData[index]["id"].ToString());
                m_ItemServerIDArray[equipInfo.m_ServerID] = 1;
                equipInfo.m_Level = int.Parse(equipData[index]["equipment_level"].ToString());
                equipInfo.m_Quality = int.Parse(equipData[index]["equipment_quality"].ToString());
                equipInfo.m_DropLevel = int.Parse(equipData[index]["game_level"].ToString());
                equipInfo.m_RevialTotalCost = ulong.Parse(equipData[index]["upgradeCost"].ToString());
                JsonData bufJsonData = equipData[index]["bufList"];
                JsonData buffBaseJsonData = equipData[index]["bufBaseList"];
                for (int j = 0; j < buffBaseJsonData.Count; j++)
                {
                    GlobalDefine.eBuffType base_buf_type = (GlobalDefine.eBuffType)int.Parse(buffBaseJsonData[j]["bufType"].ToString());
                    int baseBufValue = int.Parse(buffBaseJsonData[j]["bufValue"].ToString());
                    if (0 == (int)base_buf_type)
                    {
                        continue;
                    }
                    equipInfo.m_BaseBuffList[j].m_Description = SingletonMonoBehaviour<TablesManager>.Instance.GetTableByID<ItemBuffTable>((uint)base_buf_type).m_Description;

                    if (30 < (int)base_buf_type && 40 > (int)base_buf_type)
                    {
                        equipInfo.m_BaseBuffList[j].m_Data = (int)base_buf_type % 30;
                        base_buf_type = GlobalDefine.eBuffType.SkillDurationRate;
                    }
                    equipInfo.m_BaseBuffList[j].m_BuffType = base_buf_type;
                    equipInfo.m_BaseBuffList[j].m_Value = baseBufValue;
                    GlobalDefine.eBuffType upgraded_buf_type = (GlobalDefine.eBuffType)int.Parse(bufJsonData[j]["bufType"].ToString());
                    equipInfo.m_UpgradedBuffList[j].m_Description = SingletonMonoBehaviour<TablesManager>.Instance.GetTableByID<ItemBuffTable>((uint)upgraded_buf_type).m_Description;
                    int upgradedBufValue = int.Parse(bufJsonData[j]["bufValue"].ToString());

                    if (30 < (int)upgraded_buf_type && 40 > (int)upgraded_buf_type)
                    {
                        equipInfo.m_UpgradedBuffList[j].m_Data = (int)upgraded_buf_type % 30;
                        upgraded_buf_type = GlobalDefine.eBuffType.SkillDurationRate;
                    }
                    equipInfo.m_UpgradedBuffList[j].m_BuffType = upgraded_buf_type;
                    equipInfo.m_UpgradedBuffList[j].m_Value = upgradedBufValue;
                }
                m_BagEquipmentList[i] = equipInfo;
            }
        }

        // Same pass as ResetSetBuffs(true): each set ID takes one of three places in setIDsLoaded
        // on its first appearance, its set buffs are scaled by the lowest quality among its
        // equipped pieces, and they are added once it has two or more pieces. Items from a fourth
        // distinct set are ignored.
        int setItemCountNQuality, setItemCount, Quality;
        SetsInfo setsInfoTemp;
        List<int> setIDsLoaded = new List<int>();
        for (int i = 0; i < 3; i++)
        {
            setIDsLoaded.Add(-1);
        }
        for (int i = 0; i < m_EquipmentList.Count; i++)
        {
            EquipInfo equipInfo = m_EquipmentList[i];
            setItemCountNQuality = GetEquipedSetItemNumbersNQuality(equipInfo.m_SetID);
            setItemCount = setItemCountNQuality / 100;
            // For a set with fewer than two pieces the packed value is -1, so setItemCount is 0
            // and Quality is -1, and SetupSetBuffs then keeps a rate of 1.
            Quality = setItemCountNQuality % 100;

            for (int j = 0; j < 3; j++)
            {
                // Once the item's set ID is written into one place, the remaining places fail this
                // test, so each item claims at most one.
                if (-1 == setIDsLoaded[j] && equipInfo.m_SetID != setIDsLoaded[0]
                    && equipInfo.m_SetID != setIDsLoaded[1]
                    && equipInfo.m_SetID != setIDsLoaded[2])
                {
                    setIDsLoaded[j] = equipInfo.m_SetID;

                    setsInfoTemp = SingletonMonoBehaviour<TablesManager>.Instance.GetSetsInfoByID((uint)equipInfo.m_SetID);
                    SetupSetBuffs(setsInfoTemp, Quality);
                    if (-1 != setItemCountNQuality)
                    {
                        SetAddBuff(setsInfoTemp, setItemCount);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the first equipped item with this body ID, or null.
    /// </summary>
    private EquipInfo _GetItemOfCertainBodyID(int bodyID)
    {
        for (int i = 0; i < m_EquipmentList.Count; ++i)
        {
            if (m_EquipmentList[i].m_BodyID == bodyID)
            {
                return m_EquipmentList[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Hands out the lowest free ID from 1 to 18 and marks it taken. Returns 0 when none is free,
    /// which is also the result before _JsonToEquipItems has marked the range free, since the array
    /// then holds zeros.
    /// </summary>
    private int _GenerateItemServerID()
    {
        for (int serverID = 1; serverID < 19; ++serverID)
        {
            if (-1 == m_ItemServerIDArray[serverID])
            {
                m_ItemServerIDArray[serverID] = 1;
                return serverID;
            }
        }

        return 0;
    }


    /// <summary>
    /// Combines quality and level into one step, level + (quality - 1) times 10, then looks up the
    /// next step's row. Quality 2 and level 3 give 13 and row 14, and the cost is that row's
    /// m_CostBase times the drop level's m_EqmUpgradeAddCost, truncated. Steps of 0, or of 40 and
    /// above, skip the lookups and cost 1.
    /// </summary>
    public ulong UpgradeCostCalculate(EquipInfo equipInfo)
    {
        int level = equipInfo.m_Level + (equipInfo.m_Quality - 1) * 10;
        float upgradeAddCost = 1;
        float upgradeBaseCost = 1;
        if (0 < level && 40 > level)
        {
            level += 1;
            upgradeAddCost = SingletonMonoBehaviour<TablesManager>.Instance.GetTableByID<LevelTable>((uint)equipInfo.m_DropLevel).m_EqmUpgradeAddCost;
            upgradeBaseCost = SingletonMonoBehaviour<TablesManager>.Instance.GetTableByID<EquipmentUpgradeTemplateTable>((uint)level).m_CostBase;
        }
        return (ulong)(upgradeBaseCost * upgradeAddCost);
    }
    /// <summary>
    /// The refund is the drop level's m_Recycle plus everything spent upgrading the item. Selling
    /// for money (useGem 0) keeps 65% when m_card_level is 3 or 2 and the matching card count is
    /// above zero, 63% for level 1, and half otherwise, so 1000 becomes 650, 630 or 500. Any other
    /// useGem returns the full amount.
    /// </summary>
    public ulong GetItemSalvagingRevial(EquipInfo equipInfo, int useGem)
    {
        ulong salvagingRevial = SingletonMonoBehaviour<TablesManager>.Instance.GetTableByID<LevelTable>((uint)equipInfo.m_DropLevel).m_Recycle;
        salvagingRevial = salvagingRevial + equipInfo.m_RevialTotalCost;

        //extra multiply
        //0 money 1 diamond
        if (0 == useGem)
        {
            if (3 == SingletonMonoBehaviour<PlayerData>.Instance.m_card_level && 0 < SingletonMonoBehaviour<PlayerData>.Instance.card3_count)
            {
                // Multiplying before dividing keeps the integer result exact to the unit; dividing
                // first would drop everything below 100.
                salvagingRevial *= 65;
                salvagingRevial /= 100;
            }
            else if (2 == SingletonMonoBehaviour<PlayerData>.Instance.m_card_level && 0 < SingletonMonoBehaviour<PlayerData>.Instance.card2_count)
            {
                salvagingRevial *= 65;
                salvagingRevial /= 100;
            }
            else if (1 == SingletonMonoBehaviour<PlayerData>.Instance.m_card_level && 0 < SingletonMonoBehaviour<PlayerData>.Instance.card1_count)
            {
                salvagingRevial *= 63;
                salvagingRevial /= 100;
            }
            else
            {
                salvagingRevial /= 2;
            }
        }

        return salvagingRevial;
    }
    /// <summary>
    /// Converts a refund figure into a diamond cost: revialFigure times (1 - ratio), with ratio
    /// taken from config row 10 divided by 100, then cut by the card level to 80%, 85% or 88%. A
    /// figure of 2000 with ratio 0.9 gives 200, or 160 with a level 3 card.
    /// </summary>
    public int GetItemSalvagingDiamondCost(ulong revialFigure)
    {
        //牺牲比例
        float ratio = (float)SingletonMonoBehaviour<TablesManager>.Instance.GetTableByID<GlobaConfTable>(10).m_Value/100;
        int cost = (int)(revialFigure * (1 - ratio));

        if (3 == SingletonMonoBehaviour<PlayerData>.Instance.m_card_level && 0 < SingletonMonoBehaviour<PlayerData>.Instance.card3_count)
        {
            cost *= 80;
            cost /= 100;
        }
        else if (2 == SingletonMonoBehaviour<PlayerData>.Instance.m_card_level && 0 < SingletonMonoBehaviour<PlayerData>.Instance.card2_count)
        {
            cost *= 85;
            cost /= 100;
        }
        else if (1 == SingletonMonoBehaviour<PlayerData>.Instance.m_card_level && 0 < SingletonMonoBehaviour<PlayerData>.Instance.card1_count)
        {
            cost *= 88;
            cost /= 100;
        }

        // Clamping comes after the card discount, so a large figure still costs at most 500 and a
        // tiny one at least 1.
        cost = Mathf.Min(500, cost);
        cost = Mathf.Max(1, cost);

        return cost;
    }

    /// <summary>
    /// Applies entries 0 through m_Quality of the upgraded list, so an item of quality q grants q +
    /// 1 buffs; the quality must stay below the list length of five.
    /// </summary>
    public void ItemAddBuff(EquipInfo equipInfo)
    {
        string log = "Add buff: Item " + equipInfo.m_ID + ": ";
        for (int i = 0; i <= equipInfo.m_Quality; i++)
        {
            SingletonMonoBehaviour<PlayerData>.Instance.m_BuffLogic.AddBuff(equipInfo.m_UpgradedBuffList[i]);
            log += (int)equipInfo.m_UpgradedBuffList[i].m_BuffType + ":" + equipInfo.m_UpgradedBuffList[i].m_Value + "; ";
        }
    }

    /// <summary>
    /// Walks the same index range as ItemAddBuff, so an item's quality or upgraded list must not
    /// change between adding and removing, or different entries would be removed than were added.
    /// </summary>
    public void ItemRemoveBuff(EquipInfo equipInfo)
    {
        string log = "Remove buff: Item " + equipInfo.m_ID + ": ";
        for (int i = 0; i <= equipInfo.m_Quality; i++)
        {
            SingletonMonoBehaviour<PlayerData>.Instance.m_BuffLogic.RemoveBuff(equipInfo.m_UpgradedBuffList[i]);
            log += (int)equipInfo.m_UpgradedBuffList[i].m_BuffType + ":" + equipInfo.m_UpgradedBuffList[i].m_Value + "; ";
        }
    }

    /// <summary>
    /// Grants set bonuses by piece count: entry 1 at two or more pieces, entry 2 only at exactly
    /// three pieces of a three-part set, entry 3 at four or more, and entry 5 at six; entries 0 and
    /// 4 are never granted here. The granted buffs are also recorded in packed form, so type 7 with
    /// value 120 becomes 700120, in the first free record among the three.
    /// </summary>
    public void SetAddBuff(SetsInfo setsInfo, int setItemCount)
    {
        string log = "Set Add buff: Set " + setsInfo.m_ID + ": ";
        int[] buffTypeValueArray = new int[7];
        int partCount =  SingletonMonoBehaviour<TablesManager>.Instance.GetTableByID<SetTable>((uint)setsInfo.m_ID).m_PartCount;

        if (2 <= setItemCount)
        {
            // The set ID goes into index 6 only when at least the first bonus applies.
            buffTypeValueArray[6] = setsInfo.m_ID;

            SingletonMonoBehaviour<PlayerData>.Instance.m_BuffLogic.AddBuff(setsInfo.m_SetUpgradedBuffList[1]);
            buffTypeValueArray[1] = (int)setsInfo.m_SetUpgradedBuffList[1].m_BuffType * 100000 + setsInfo.m_SetUpgradedBuffList[1].m_Value;
            log += (int)setsInfo.m_SetUpgradedBuffList[1].m_BuffType + ":" + setsInfo.m_SetUpgradedBuffList[1].m_Value + "; ";
        }
        if (3 == setItemCount && 3 == partCount)
        {
            SingletonMonoBehaviour<PlayerData>.Instance.m_BuffLogic.AddBuff(setsInfo.m_SetUpgradedBuffList[2]);
            buffTypeValueArray[2] = (int)setsInfo.m_SetUpgradedBuffList[2].m_BuffType * 100000 + setsInfo.m_SetUpgradedBuffList[2].m_Value;
            log += (int)setsInfo.m_SetUpgradedBuffList[2].m_BuffType + ":" + setsInfo.m_SetUpgradedBuffList[2].m_Value + ", partCount = " + partCount + "; ";
        }
        if (4 <= setItemCount)
        {
            SingletonMonoBehaviour<PlayerData>.Instance.m_BuffLogic.AddBuff(setsInfo.m_SetUpgradedBuffList[3]);
            buffTypeValueArray[3] = (int)setsInfo.m_SetUpgradedBuffList[3].m_BuffType * 100000 + setsInfo.m_SetUpgradedBuffList[3].m_Value;
            log += (int)setsInfo.m_SetUpgradedBuffList[3].m_BuffType + ":" + setsInfo.m_SetUpgradedBuffList[3].m_Value + "; ";
        }
        if (6 == setItemCount)
        {
            SingletonMonoBehaviour<PlayerData>.Instance.m_BuffLogic.AddBuff(setsInfo.m_SetUpgradedBuffList[5]);
            buffTypeValueArray[5] = (int)setsInfo.m_SetUpgradedBuffList[5].m_BuffType * 100000 + setsInfo.m_SetUpgradedBuffList[5].m_Value;
            log += (int)setsInfo.m_SetUpgradedBuffList[5].m_BuffType + ":" + setsInfo.m_SetUpgradedBuffList[5].m_Value;
        }
        // A record is claimed by replacing the field with the new array, so from then on it
        // carries that array's index 6.
        if (-1 == m_Set0BuffTypeValueArray[6])
        {
            m_Set0BuffTypeValueArray[6] = setsInfo.m_ID;
            m_Set0BuffTypeValueArray = buffTypeValueArray;
        }
        if (-1 == m_Set1BuffTypeValueArray[6] && setsInfo.m_ID != m_Set0BuffTypeValueArray[6])
        {
            m_Set1BuffTypeValueArray[6] = setsInfo.m_ID;
            m_Set1BuffTypeValueArray = buffTypeValueArray;
        }
        if (-1 == m_Set2BuffTypeValueArray[6] && setsInfo.m_ID != m_Set0BuffTypeValueArray[6] && setsInfo.m_ID != m_Set1BuffTypeValueArray[6])
        {
            m_Set2BuffTypeValueArray[6] = setsInfo.m_ID;
            m_Set2BuffTypeValueArray = buffTypeValueArray;
        }

        ZMDebug.Log(log + ". END! ");
    }

    /// <summary>
    /// Removes the same bonuses SetAddBuff granted for this piece count, with the table types read
    /// only for the log. Every call clears all three records, not just this set's, so a
    /// ResetSetBuffs(true) has to follow to rebuild them.
    /// </summary>
    public void SetRemoveBuff(SetsInfo setsInfo, int setItemCount)
    {
        int setID = setsInfo.m_ID;
        string log = "Set Remove buff: Item " + setID + ": ";
        int buffType;
        SetTable setTable = SingletonMonoBehaviour<TablesManager>.Instance.GetTableByID<SetTable>((uint)setID);
        int partCount = setTable.m_PartCount;

        if (2 <= setItemCount)
        {
            buffType =  setTable.m_EffInfoArray[1].m_Type;
            SingletonMonoBehaviour<PlayerData>.Instance.m_BuffLogic.RemoveBuff(setsInfo.m_SetUpgradedBuffList[1]);
            log += buffType + " removed; ";
        }
        if (3 == setItemCount && 3 == partCount)
        {
            buffType = setTable.m_EffInfoArray[2].m_Type;
            SingletonMonoBehaviour<PlayerData>.Instance.m_BuffLogic.RemoveBuff(setsInfo.m_SetUpgradedBuffList[2]);
            log += buffType + " removed; ";
        }
        if (4 <= setItemCount)
        {
            buffType = setTable.m_EffInfoArray[3].m_Type;
            SingletonMonoBehaviour<PlayerData>.Instance.m_BuffLogic.RemoveBuff(setsInfo.m_SetUpgradedBuffList[3]);
            log += buffType + " removed; ";
        }
        if (6 == setItemCount)
        {
            buffType = setTable.m_EffInfoArray[5].m_Type;
            SingletonMonoBehaviour<PlayerData>.Instance.m_BuffLogic.RemoveBuff(setsInfo.m_SetUpgradedBuffList[5]);
            log += buffType + " removed";
        }
        for (int i = 0; i < 6; i++)
        {
            m_Set0BuffTypeValueArray[i] = 0;
            m_Set1BuffTypeValueArray[i] = 0;
            m_Set2BuffTypeValueArray[i] = 0;
        }
        m_Set0BuffTypeValueArray[6] = -1;
        m_Set1BuffTypeValueArray[6] = -1;
        m_Set2BuffTypeValueArray[6] = -1;

        ZMDebug.Log(log + ". END!");
    }


    //Returns a hex string of a displayed color:默认10进制 10to16
    public string Color10To16(Color col)
    {
        // Channels are truncated, not rounded: the blue name colour's 0.7 gives 178.5 and then
        // 178, so m_ItemColorBlue becomes "00B2FF".
        int r = (int)(col.r * 255f);
        int g = (int)(col.g * 255f);
        int b = (int)(col.b * 255f);
        string R = r.ToString("X2");
        string G = g.ToString("X2");
        string B = b.ToString("X2");
        string hex = R + G + B;
        return hex;
    }

    /// <summary>
    /// Writes the name in its quality colour, followed by "Lv." and the drop level in white, using
    /// [RRGGBB] colour tags closed by [-].
    /// </summary>
    public void SetItemNameLabel(UILabel nameLabel, EquipInfo equipInfo)
    {
        nameLabel.text = null;
        string color = Color10To16(GetNameColor(equipInfo.m_Quality));
        string strLv = "[FFFFFF]Lv." + equipInfo.m_DropLevel + "[-]";
        nameLabel.text += "[" + color + "]" + equipInfo.m_Name + "[-]  " + strLv;
    }

    /// <summary>
    /// Counts equipped pieces of the set whose body ID is within 0 to MAX_SLOT - 1 and finds their
    /// lowest quality, capped at 4. Returns count times 100 plus quality, so three pieces of
    /// quality 2, 3 and 4 give 302, which callers split with / 100 and % 100. Fewer than two pieces
    /// give -1.
    /// </summary>
    public int GetEquipedSetItemNumbersNQuality(int setID)
    {
        int setItemCount = 0;
        int Quality = 4;

        for (int i = 0; i < m_EquipmentList.Count; i++)
        {
            // The inner loop only checks that the body ID is within range; each item can match at
            // most one j.
            for (int j = 0; j < MAX_SLOT; j++)
            {
                if (m_EquipmentList[i].m_BodyID == j && m_EquipmentList[i].m_SetID == setID)
                {
                    setItemCount++;
                    if (Quality > m_EquipmentList[i].m_Quality)
                    {
                        Quality = m_EquipmentList[i].m_Quality;
                    }
                }
            }
        }
        int setItemCountNQuality = -1;
        if (2 <= setItemCount)
        {
            setItemCountNQuality = setItemCount * 100 + Quality;
        }
        return setItemCountNQuality;
    }

    /// <summary>
    /// Scales the set's six table effects by a rate picked from the set's row by quality: 1 green,
    /// 2 blue, 3 violet, 4 golden, while any other quality keeps 1. An effect of 100 with a rate of
    /// 0.8 becomes 80, truncated to an int.
    /// </summary>
    public void SetupSetBuffs(SetsInfo setsInfo, int quality)
    {
        int setID = setsInfo.m_ID;
        SetTable setTable = SingletonMonoBehaviour<TablesManager>.Instance.GetTableByID<SetTable>((uint)setsInfo.m_ID);
        float discountRate = 1;
        for (int last_quality = 0; last_quality <= quality; last_quality++)
        {
            if (1 == quality)
            {
                discountRate = setTable.m_GreenRate;
            }
            else if (2 == quality)
            {
                discountRate = setTable.m_BlueRate;
            }
            else if (3 == quality)
            {
                discountRate = setTable.m_VioletRate;
            }
            else if (4 == quality)
            {
                discountRate = setTable.m_GoldenRate;
            }
        }
        for (int i = 0; i < 6; i++)
        {
            setsInfo.m_SetUpgradedBuffList[i].m_BuffType = (GlobalDefine.eBuffType)setTable.m_EffInfoArray[i].m_Type;
            setsInfo.m_SetUpgradedBuffList[i].m_Value = (int)(setTable.m_EffInfoArray[i].m_Value * discountRate);
        }
    }
    /// <summary>
    /// Call with false before m_EquipmentList changes and with true after it: both compute piece
    /// counts from the list at call time, so removing first uses the old counts and adding later
    /// uses the new ones. Sets are visited in order of first appearance, at most three of them.
    /// </summary>
    public void ResetSetBuffs(bool ifAddBuff)
    {
        int setItemCountNQuality, setItemCount, Quality;
        SetsInfo setsInfoTemp;
        List<int> setIDsLoaded = new List<int>();
        for (int i = 0; i < 3; i++)
        {
            setIDsLoaded.Add(-1);
        }
        for (int i = 0; i < m_EquipmentList.Count; i++)
        {
            EquipInfo equipInfo = m_EquipmentList[i];
            setItemCountNQuality = GetEquipedSetItemNumbersNQuality(equipInfo.m_SetID);
            setItemCount = setItemCountNQuality / 100;
            Quality = setItemCountNQuality % 100;

            for (int j = 0; j < 3; j++)
            {
                if(-1 == setIDsLoaded[j] && equipInfo.m_SetID != setIDsLoaded[0]
                    && equipInfo.m_SetID != setIDsLoaded[1] && equipInfo.m_SetID != setIDsLoaded[2] )
                {
                    setIDsLoaded[j] = equipInfo.m_SetID;

                    setsInfoTemp = SingletonMonoBehaviour<TablesManager>.Instance.GetSetsInfoByID((uint)equipInfo.m_SetID);
                    SetupSetBuffs(setsInfoTemp, Quality);
                    if (-1 != setItemCountNQuality)
                    {
                        if (ifAddBuff)
                        {
                            SetAddBuff(setsInfoTemp, setItemCount);
                        }
                        else
                        {
                            SetRemoveBuff(setsInfoTemp, setItemCount);
                        }
                    }
                }
            }
        }
    }

    //因为上衣有16，多了一个技能buff16带参数
    public int GetBuffType(int buffType, EquipInfo equipInfo, int buffID)
    {
        // Reverses the 31 to 39 fold for sending to the server: type 16 becomes 30 plus m_Data of
        // the base entry at buffID, so m_Data 4 gives 34. Other types pass through unchanged.
        if (16 == buffType)
        {
            buffType = equipInfo.m_BaseBuffList[buffID].m_Data + 30;
        }
        return buffType;
    }

    /// <summary>
    /// Same fold the loaders use: 31 to 39 become SkillDurationRate with the last digit written to
    /// data, so 35 sets data to 5; other types are returned as given and data is left alone.
    /// </summary>
    public int SetBuffType(int preType, ref int data)
    {
        int nextType = preType;
        if (30 < preType && 40 > preType)
        {
            data = preType % 30;
            nextType = (int)GlobalDefine.eBuffType.SkillDurationRate;
        }
        return nextType;
    }

    /// <summary>
    /// Returns the slot number of the first null bag entry, which is its index plus MAX_SLOT (index
    /// 0 gives 6), or -1 when the first m_BackPackCapacity entries are all filled.
    /// </summary>
    public int GetFirstBackPackEmptySlot()
    {
        int emptySlotNum = -1;

        for (int i = 0; i < SingletonMonoBehaviour<PlayerData>.Instance.m_BackPackCapacity; i++)
        {
            if (m_BagEquipmentList[i] == null)
            {
                emptySlotNum = i;
                break;
            }
        }
        if (emptySlotNum != -1)
        {
            emptySlotNum += MAX_SLOT;
        }

        return emptySlotNum;
    }
}
