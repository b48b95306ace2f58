/*
 * Builds the item category tree from the MRItemType rows and attaches each DALPetItem to its
 * category. ReLoad creates one DALItemType per row and indexes it by ItemTypeId. It then links
 * each category to its parent or puts it in the root list, and fills each category's item list
 * from DALPetItem.AllList. The static accessors call Load first, so the first lookup triggers the
 * whole build. The counting methods then walk a category and, when asked, its children down to a
 * chosen depth.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DAL
{
	public class DALItemType
	{
		public string ItemTypeId;
		public string ItemTypeNameSID;
		public string ItemTypeAboutSID;
		public string ParentItemTypeId;
        public int UnlockLevel = -1;
        public int UnlockCoins = 0;
        public int UnlockDiamonds = 0;

		/// <summary>
		/// Set only by ReLoad; stays null for a root category.
		/// </summary>
		private DALItemType m_parentObj = null;
		private List<DALItemType> m_childrenList = new List< DALItemType >();
		private List<DALPetItem> m_itemList = new List< DALPetItem >();

		override public string ToString() { return base.ToString()+" "+ItemTypeId+" "+ParentItemTypeId; }

		//attrs

		public string GetItemTypeName() { return Localization.Get(ItemTypeNameSID); }
		public string GetItemTypeAbout() { return Localization.Get(ItemTypeAboutSID); }

		public bool HasParent() { return m_parentObj != null; }
		public DALItemType GetParent() { return m_parentObj; }
		public List<DALItemType> GetChildrenList() { return m_childrenList; }
		public List<DALPetItem> GetItemList() { return m_itemList; }

		/// <summary>
		/// Counts the items in this category that are marked as newly unlocked. recursiveDepth 0
		/// counts only this category, 1 adds the direct children, 2 adds the grandchildren, and so
		/// on.
		/// </summary>
		public int CalculateNewUnlockItemCount(int recursiveDepth=0)
		{
			int cnt = 0;
			foreach( DALPetItem i in m_itemList)
			{
				if ( i.IsNewUnlock() )
				{
					cnt++;
				}
			}
			if ( recursiveDepth>0 )
			{
				foreach( DALItemType t in m_childrenList)
				{
					cnt += t.CalculateNewUnlockItemCount( recursiveDepth-1 );
				}
			}
			return cnt;
		}
		
		/// <summary>
		/// Appends each item with a nonzero bought count to the caller's list and returns the sum
		/// of the counts, not the number of items. For example, counts A=2, B=0, C=1 append A and C
		/// and return 3. Children are included on the same depth rule as
		/// CalculateNewUnlockItemCount.
		/// </summary>
		public int FillBoughtItemList( List<DALPetItem> boughtPetItemList, int recursiveDepth=0 )
		{
			int boughtCount = 0;
			
			foreach( DALPetItem i in m_itemList )
			{
				int cnt = i.GetBoughtCount();
				if ( cnt == 0 ) { continue; }
				boughtCount += cnt;
				boughtPetItemList.Add( i );
			}
			
			if ( recursiveDepth > 0 )
			{
				foreach( DALItemType t in m_childrenList)
				{
					boughtCount += t.FillBoughtItemList( boughtPetItemList, recursiveDepth-1 );
				}
			}
			return boughtCount;
		}

		static private bool s_m_isloaded = false;
		static private Dictionary<string, DALItemType> s_m_all_dict = new Dictionary<string, DALItemType>();
		static private List<DALItemType> s_m_all_list = new List<DALItemType>();
		static private List<DALItemType> s_m_root_list = new List<DALItemType>();

        static public void Load()
        {
            if (s_m_isloaded == false)
            {
                ReLoad();
            }
        }

        static public void ReLoad()
        {
            // The flag is set before any work, so the GetObjById calls below and DALPetItem's
            // calls back into this class do not start the load again.
            s_m_isloaded = true;
			
			s_m_all_dict.Clear();
			s_m_all_list.Clear();
			
			List<Model.MRItemType> modelList = Model.MRItemType.GetList();
			foreach( Model.MRItemType model in modelList )
			{
				DALItemType d = new DALItemType();
				d.ItemTypeId = model.ItemTypeId;
				d.ItemTypeNameSID = model.ItemTypeNameSID;
				d.ItemTypeAboutSID = model.ItemTypeAboutSID;
				d.ParentItemTypeId = model.ParentItemTypeId;
				d.UnlockLevel = model.UnlockLevel;
				d.UnlockCoins = model.UnlockCoins;
				d.UnlockDiamonds = model.UnlockDiamonds;
				s_m_all_list.Add(d);
				s_m_all_dict[d.ItemTypeId] = d;
			}

			s_m_root_list.Clear();
			// Parents are resolved only after every row is in the dictionary, so row order does
			// not matter. A category whose parent id equals its own id, or names no loaded
			// category, becomes a root.
			foreach( DALItemType i in s_m_all_list )
			{
				DALItemType p = null;
				if ( i.ParentItemTypeId != i.ItemTypeId ){
					p = GetObjById(i.ParentItemTypeId);
				}
				if ( p == null)
				{
					s_m_root_list.Add( i );
				}
				else
				{
					i.m_parentObj = p;
					p.m_childrenList.Add( i );
				}
			}
			
			// This loads DALPetItem, whose GetItemType resolves through this class's dictionary,
			// so that dictionary must already be filled. An item with an unknown ItemTypeId gives
			// a null category here and is left out of every category.
			List<DALPetItem> allItemList = DALPetItem.AllList();
			foreach( DALPetItem i in allItemList )
			{
				DALItemType t = i.GetItemType();
				if ( t != null ) { t.m_itemList.Add( i ); }
			}
        }

		
		static public List<DALItemType> AllList() 
		{
			Load();
			return s_m_all_list;
		}
		static public DALItemType GetObjById(string id)
		{
			Load();
			if ( s_m_all_dict.ContainsKey(id) ) { return s_m_all_dict[id]; }
			return null;
		}
		static public List<DALItemType> RootList() 
		{
			Load();
			return s_m_root_list;
		}
	}
}
