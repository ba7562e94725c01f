/*
 * Declares the item type codes and the request that uses an item. WebUseItem sends the item
 * identifier with the session fields. Its Recive copies the reply's potion counts and BP values
 * into M2Web_User statics before calling _EventSuccess.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class M2Web_Item
{
    /// <summary>
    /// The codes fall into separate numeric ranges by kind: potions from 1, coin pockets from 100,
    /// and card experience items from 10000.
    /// </summary>
    public enum eItemType : int
    {
        POTION_SOUL = 1,
        POTION_HP = 2, // hp 회복 포션
        POTION_CT = 3, // 스킬 쿨타임 회복 포션
        POTION_BP = 4,
        POTION_BUFF = 5,
        COIN_POCKET_1 = 100, // 코인
        COIN_POCKET_2 = 101, // 코인
        COIN_POCKET_3 = 102, // 코인
        COIN_POCKET_4 = 103, // 코인
        COIN_POCKET_5 = 104, // 코인

        KAKAO_BOX = 1000,

        EXP_CARD_1 = 10000, // 카드 경험치
        EXP_CARD_2 = 10001,
        EXP_CARD_3 = 10002,
        EXP_CARD_4 = 10003,
        EXP_CARD_5 = 10004,

        STAR_CARD = 20000,

        TICKET = 30000,
    }

    public class WebUseItem : M2Web.IWebData
    {
        public static Action _EventSuccess;
        Dictionary<string, object> data = new Dictionary<string, object>();
        /// <summary>
        /// itemid is a string sent unchanged as ItemType, so a caller holding an eItemType converts
        /// it to a string first.
        /// </summary>
        public WebUseItem(string itemid)
        {
            data.Add("MemberNo", M2Web._MemberNo);
            data.Add("SessionTicket", M2Web._SessionTicket);
            data.Add("s_Ver", M2Web.s_Ver);
            data.Add("s_Time", M2Web.s_Time);

            data.Add("ItemType", itemid);
        }
        public string URL()
        {
            return "Item/UseItem.php";
        }
        public void Recive(JSONDictionary val)
        {
            // Every field is overwritten with the reply's value rather than incremented.
            M2Web_User._Potion_SP = val.GetValue<long>("Potion_SP");
            M2Web_User._Potion_HP = val.GetValue<long>("Potion_HP");
            M2Web_User._Potion_CoolTime = val.GetValue<long>("Potion_CoolTime");
            M2Web_User._Potion_BpMax = val.GetValue<long>("Potion_BpMax");
            M2Web_User._MaxBP = val.GetValue<long>("UserBp_Max");
            M2Web_User._RemainBp = val.GetValue<long>("UserBp_MaxTime");
            M2Web_User.BP_CHARGE_TIME = val.GetValue<long>("BPAutoChargeTime");

            if (_EventSuccess != null)
            {
                _EventSuccess();
            }
        }
        public Dictionary<string, object> Send()
        {
            return data;
        }
    }
}
