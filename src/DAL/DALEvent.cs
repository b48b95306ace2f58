/*
 * Builds an in-memory table of event rewards from MREvent records and answers lookups by an event
 * key of the form type:value. Every static accessor calls Load first, so the table is filled on
 * first use and refilled only through ReLoad. Each typed helper builds its key from a fixed slot
 * in EVENT_TYPES plus the colon, then looks it up; the buy and activate helpers also push the
 * event's status effects into DALPetStatus. TestData walks all loaded events and checks their
 * item, item type and status ids against the other DAL tables.
 */
using System.Collections.Generic;
using Model;
using UnityEngine;

namespace DAL {
    public class DALEvent {
        /// <summary>
        /// Position matters: each typed helper below reads a fixed index, 0 for level-ups through 5
        /// for touches, so reordering this array changes which key each helper builds.
        /// </summary>
        public static string[] EVENT_TYPES = new string[] { "E_UpLevel", "E_UpGrade", "E_BuyItem", "E_ActiveItem", "E_EatItem", "E_Touch" };
        public const char CONJUNCTION_CHAR = ':';

        /// <summary>
        /// Set at the start of ReLoad, so Load fills the tables only once unless ReLoad is called
        /// directly.
        /// </summary>
        private static bool s_m_isloaded = false;
        private static Dictionary<string, DALEvent> s_m_all_dict = new Dictionary<string, DALEvent>();
        private static List<DALEvent> s_m_all_list = new List<DALEvent>();

        public int GiveCoins = 0;
        public int GiveDiamonds = 0;
        public int AddExpAccelorator = 0;
        /// <summary>
        /// Lookup key such as "E_UpLevel:3"; this default only holds until ReLoad copies the real
        /// key from the record.
        /// </summary>
        public string EventStr = "E_Type:val";
        public List<string> OpenItem = new List<string>();
        public List<string> OpenItemType = new List<string>();
        public Dictionary<string, double> StatusEffectDict = new Dictionary<string, double>();

        public override string ToString() {
            return EventStr + " " + GiveCoins + " " + GiveDiamonds + " " + AddExpAccelorator + " ";
        }

        public static void Load() {
            if (!s_m_isloaded) {
                ReLoad();
            }
        }

        public static void ReLoad() {
            s_m_isloaded = true;

            // Clearing both tables first lets ReLoad be called again to replace the data instead
            // of appending to it.
            s_m_all_dict.Clear();
            s_m_all_list.Clear();

            List<MREvent> mrDatas = MREvent.GetList();
            foreach (MREvent mrData in mrDatas) {
                DALEvent dalData = new DALEvent();
                dalData.EventStr = mrData.EventStr;
                dalData.GiveCoins = mrData.GiveCoins;
                dalData.GiveDiamonds = mrData.GiveDiamonds;
                dalData.AddExpAccelorator = mrData.AddExpAccelorator;
                dalData.OpenItem = mrData.OpenItem;
                dalData.OpenItemType = mrData.OpenItemType;
                dalData.StatusEffectDict = mrData.StatusEffectDict;
                s_m_all_list.Add(dalData);
                // If two records share an EventStr, the list keeps both but the dictionary keeps
                // the later one, so FindEvent returns the last.
                s_m_all_dict[dalData.EventStr] = dalData;
            }
        }

        public static DALEvent FindEvent(string eventStr) {
            Load();
            // Returns null for an unknown key rather than throwing, so every caller must handle a
            // missing event.
            if (s_m_all_dict.ContainsKey(eventStr)) {
                return s_m_all_dict[eventStr];
            }
            return null;
        }

        public static List<DALEvent> AllList() {
            Load();
            return s_m_all_list;
        }

        public static DALEvent E_UpLevel(int level) {
            Load();
            // For level 3 this yields "E_UpLevel:3"; the int is appended by plain string
            // concatenation, with no padding.
            string ev = DALEvent.EVENT_TYPES[0] + DALEvent.CONJUNCTION_CHAR + level;
            return FindEvent(ev);
        }

        public static DALEvent E_UpGrade(string gradeId) {
            Load();
            string ev = DALEvent.EVENT_TYPES[1] + DALEvent.CONJUNCTION_CHAR + gradeId;
            return FindEvent(ev);
        }

        public static DALEvent E_BuyItem(string itemId) {
            Load();
            string ev = DALEvent.EVENT_TYPES[2] + DALEvent.CONJUNCTION_CHAR + itemId;
            DALEvent dEvent = FindEvent(ev);

            // Only buying and activating apply the event's status effects here; the other helpers
            // just return the event and leave any effect to the caller.
            if (dEvent != null) {
                DALPetStatus.UpdateStatusByEffectDict(dEvent.StatusEffectDict);
            }

            return dEvent;
        }

        public static DALEvent E_ActiveItem(string itemId) {
            Load();
            string ev = DALEvent.EVENT_TYPES[3] + DALEvent.CONJUNCTION_CHAR + itemId;
            DALEvent dEvent = FindEvent(ev);
            if (dEvent != null) {
                DALPetStatus.UpdateStatusByEffectDict(dEvent.StatusEffectDict);
            }
            return dEvent;
        }

        public static DALEvent E_EatItem(string itemId) {
            Load();
            string ev = DALEvent.EVENT_TYPES[4] + DALEvent.CONJUNCTION_CHAR + itemId;
            return FindEvent(ev);
        }

        public static DALEvent E_Touch(string id) {
            Load();
            string ev = DALEvent.EVENT_TYPES[5] + DALEvent.CONJUNCTION_CHAR + id;
            return FindEvent(ev);
        }

        public static bool TestData() {
            Load();
            bool res = true;
            // Every missing reference is logged and the scan goes on, so one pass reports all
            // broken ids; the result is false if any was found.
            foreach (DALEvent evt in s_m_all_list) {
                foreach (string tItemId in evt.OpenItem) {
                    if (DALPetItem.GetObjById(tItemId) == null) {
                        GLConsole.Log(evt.EventStr + " : Not found Item Id: " + tItemId);
                        res = false;
                    }
                }
                foreach (string tItemTypeId in evt.OpenItemType) {
                    if (DALItemType.GetObjById(tItemTypeId) == null) {
                        GLConsole.Log(evt.EventStr + " : Not found ItemType Id: " + tItemTypeId);
                        res = false;
                    }
                }
                foreach (string tStatusId in evt.StatusEffectDict.Keys) {
                    if (DALPetStatus.GetObjById(tStatusId) == null) {
                        GLConsole.Log(evt.EventStr + " : Not found Status Id : " + tStatusId);
                        res = false;
                    }
                }
            }
            return res;
        }

    }
}
