/*
 * Represents each shop item from the MRItem rows together with its per-player state: unlocked,
 * newly unlocked, active and bought count. ReLoad builds the items, links each one to the items
 * named in its LowItemIdList and back again, and applies the saved state rows. It also deletes
 * saved rows whose item no longer exists. Each state change writes that item's row at once through
 * MWPetItem. FindNextIndex steps through an item list for browsing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DAL
{
	public class DALPetItem
	{
		public string ItemId;
		public string ItemTypeId;
		public string ItemNameSID;
		public string ItemAboutSID;
		public string ResourceId;
		public int UnlockLevel;
        public int UnlockCoins;
        public int UnlockDiamonds;
		public int ExpAcceloratorPoint;
		public int UpgradeSeconds;
		
		public int Flag;	// isHidden
		
		public List< string > LowItemIdList = new List< string >();

		/// <summary>
		/// Filled by ReLoad from LowItemIdList. When this item lists another as lower, that item
		/// gains this one in its upper list, so the two lists mirror each other.
		/// </summary>
		private List< DALPetItem > m_upperItemList = new List< DALPetItem >();
		private List< DALPetItem > m_lowerItemList = new List< DALPetItem >();
		
		
        private bool m_isUnlock;
        private bool m_isNewUnlock;
        private bool m_isActive;
        private int m_bought_count;

		override public string ToString() { return base.ToString() + " " + ItemId + " " + ItemTypeId + " " + m_isUnlock + " " + m_isNewUnlock + " " + m_isActive + " " + m_bought_count; }

		//attrs

		public string GetItemName() { return Localization.Get(ItemNameSID); }
		public string GetItemAbout() { return Localization.Get(ItemAboutSID); }
		public string GetResourceId() { return ResourceId; }
		public object GetResourceObj() 
		{ 
			GameObject go = ResourceMgr.GetResourceById( ResourceId ) as GameObject;
			if ( go == null ) { GLConsole.Log( "Item : " + ItemId + " Not Found Resource Id : " + ResourceId ); }
			return go; 
		}
		/// <summary>
		/// Only bit 0 of Flag is read here; when set, the item is hidden.
		/// </summary>
		public bool IsHiddenItem() { return ((Flag & 0x1) != 0);}
		

		public DALItemType GetItemType() { return DALItemType.GetObjById( ItemTypeId ); }
		public List< DALPetItem > GetUpperItemList() { return m_upperItemList; }
		public List< DALPetItem > GetLowerItemList() { return m_lowerItemList; }
		

		public bool IsUnlock() { return m_isUnlock; }
		public bool Unlock()
		{
			if ( IsUnlock() ) { return false; }
			m_isUnlock = true;
            // Unlock also raises the new-unlock mark, which stays until SetNewUnlockFalse and is
            // what DALItemType counts.
            m_isNewUnlock = true;  // first time
			Save();
			return true;
		}

		public bool IsNewUnlock() { return m_isNewUnlock; }
		public bool SetNewUnlockFalse()
		{
			if ( ! IsNewUnlock() ) { return false; }
			m_isNewUnlock = false;  // has seen
			Save();
			return true;
		}

		public bool IsActive() { return m_isActive; }
		public DALEvent Active()
		{
			if ( IsActive() ) { return null; }
			
			// unactive other
			
			List< DALPetItem > l = GetItemType().GetItemList();
			foreach( DALPetItem i in l ) 
			{ 
				if ( i.ItemId != ItemId ) { i.UnActive(); } 
			}
			
			// active self
			m_isActive = true;
			Save();
			return DALEvent.E_ActiveItem( ItemId );
		}
		public bool UnActive()
		{
			if ( ! IsActive() ) { return false; }
			m_isActive = false;
			Save();
			return true;
		}
		
		public bool IsBought() { return m_bought_count > 0; }
		public int GetBoughtCount() { return m_bought_count; }
		public DALEvent Buy() 
		{
			// Each purchase adds one to the count and adds the item's accelerator points to
			// DALPetExp, where the wrap at 100 applies.
			m_bought_count ++;
			Save();
			
			DALPetExp.AddExpAccelerator( ExpAcceloratorPoint );
			
			return DALEvent.E_BuyItem( ItemId );
        }
		public DALEvent Eat()
		{
			// Eating spends one bought unit; with none held it returns null and changes nothing.
			if ( ! IsBought() ) { return null; }
			m_bought_count --;
			Save();
			return DALEvent.E_EatItem( ItemId );
		}
		
		
		private void Save() 
		{
			Model.MWPetItem.Save( ItemId, m_isUnlock, m_isNewUnlock, m_isActive, m_bought_count );
		}

		
		static private bool s_m_isloaded = false;
		static private Dictionary< string, DALPetItem > s_m_all_dict = new Dictionary< string, DALPetItem >();
		static private List< DALPetItem > s_m_all_list = new List< DALPetItem >();

        static public void Load()
        {
            if (s_m_isloaded == false)
            {
                ReLoad();
            }
        }

        static public void ReLoad()
        {
            s_m_isloaded = true;
			
			s_m_all_dict.Clear();
			s_m_all_list.Clear();
			
			List<Model.MRItem> modelList = Model.MRItem.GetList();
			foreach( Model.MRItem model in modelList )
			{
				DALPetItem d = new DALPetItem();
				d.ItemId = model.ItemId;
				d.ItemTypeId = model.ItemTypeId;
				d.ItemNameSID = model.ItemNameSID;
				d.ItemAboutSID = model.ItemAboutSID;
				d.ResourceId	= model.ResourceId;
				d.UnlockLevel = model.UnlockLevel;
				d.UnlockCoins = model.UnlockCoins;
				d.UnlockDiamonds = model.UnlockDiamonds;
				d.ExpAcceloratorPoint = model.ExpAcceloratorPoint;
				d.UpgradeSeconds = model.UpgradeSeconds;
				d.Flag = model.Flag;
				
				d.LowItemIdList = model.LowItemIdList;
				
				s_m_all_list.Add(d);
				// A repeated ItemId keeps both objects in the list, but the dictionary holds the
				// later one.
				s_m_all_dict[d.ItemId] = d;
			}


			
			// init upper item and lower item list
			foreach( DALPetItem i in s_m_all_list )
			{

				foreach( string loiid in i.LowItemIdList )
				{
					// A missing lower id is logged and skipped, so that link is left out.
					DALPetItem loi = GetObjById( loiid );
					if ( loi == null )
					{
						GLConsole.Log( i.ItemId+" : Not Found Lower Item Obj Id : " + loiid );
						continue;
					}
					i.m_lowerItemList.Add( loi );
					loi.m_upperItemList.Add( i );
				}
			}

			// state in file
			List<Model.MWPetItem> petitemStateList = Model.MWPetItem.GetList();
			
			int rmcnt= 0;
			foreach( Model.MWPetItem ms in petitemStateList )
			{
				// A saved row for an unknown item is deleted from storage and counted for the log
				// line below.
				DALPetItem d = GetObjById( ms.ItemId);
				if ( d == null )
				{
					rmcnt++;
					Model.MWPetItem.Delete( ms.ItemId );
					continue;
				}
				
				d.m_isUnlock = ms.IsUnlocked;
				d.m_isNewUnlock = ms.IsNewUnlocked;
				d.m_isActive = ms.IsActive;
				d.m_bought_count = ms.BoughtCount;
			}
			
			if ( rmcnt > 0 ) { GLConsole.Log( "DALPetItem:Reload:清除不存在的PetItem记录数："+rmcnt); }
        }

		
		static public List<DALPetItem> AllList() 
		{
			Load();
			return s_m_all_list;
		}
		static public DALPetItem GetObjById(string id)
		{
			Load();
			if ( s_m_all_dict.ContainsKey(id) ) { return s_m_all_dict[id]; }
			return null;
		}
		
		
		// returns currentIndex when no item can be found
		static public int FindNextIndex( List< DALPetItem > itemList, int currentIndex=-1, int offset=1, bool showHiddenItem=false )
		{
			// Walks offset steps; each step moves to the next visible item in the direction of
			// offset's sign, wrapping around the list. In a list of 5 with currentIndex -1 and
			// offset 1, the first try is (-1+1+5)%5 = 0. If item 0 is hidden and showHiddenItem is
			// false, the step moves on to 1. From 0 with offset -2 it visits 4, then 3.
			int findIndex = currentIndex;
			int dir = offset<0? -1 : 1;
			int cnt = dir*offset;
			int index = 0;
			
			for( int i=0; i < cnt; i++ )
			{
				for( index =0 ;  index < itemList.Count ; index ++ )
				{
					findIndex = (findIndex + dir + itemList.Count) % itemList.Count;
					if ( showHiddenItem || itemList[findIndex].IsHiddenItem() == false ) { break; }
				}
					
				// An empty list also ends here at once, since the inner loop never runs. Offset 0
				// skips the walk and likewise returns currentIndex.
				if ( index >= itemList.Count ) { findIndex = currentIndex; break; }
			}
			
			return findIndex;
		}
	}
}
