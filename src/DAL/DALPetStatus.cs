/*
 * Keeps the pet's statuses as one in-memory object each, built from the Model.MRStatus table and
 * then overlaid with values saved on disk. Every static entry point calls Load first, and Load
 * runs ReLoad only once. ReLoad fills a list and an ID-keyed dictionary that hold the same
 * objects. Effect dictionaries and elapsed minutes change values through AddValue and SubValue,
 * which clamp to the status range; a rise also feeds pet experience. When a batch changes
 * anything, SaveValues writes every value back as JSON through DBJsonStorage.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System;

namespace DAL
{
	public class DALPetStatus
	{
		
		//////////////////////////////////////////////////////////////////////////
		private static string FILE_PATH = DB.PlatformHelper.PersistenceDataPath()+"/ps";
		private static bool s_m_isloaded = false;
		/// <summary>
		/// The list keeps table order for iteration and saving, while the dictionary serves lookups
		/// by StatusID. A duplicate StatusID in the table adds two list entries, but the dictionary
		/// keeps only the later one.
		/// </summary>
		private static Dictionary<string, DALPetStatus> s_m_all_dict = new Dictionary<string, DALPetStatus>();
		private static List<DALPetStatus> s_m_all_list = new List<DALPetStatus>();
		
		public string StatusID="s_";
		public string StatusNameSID;
		public string StatusAboutSID;
		private float MinValue=0;
		private float MaxValue=100; 
		public float AlertValue=20;
		
		/// <summary>
		/// Loaded from disk without clamping, so it can lie outside MinValue..MaxValue; GetValue
		/// clamps only on read.
		/// </summary>
		private float m_value=0;
		private float ExpEffectRatio=1.0f;
		private float DecreaseRatio=1.0f;
		public float IncreaseRatio=1.0f;
		
		public List<string> StatusIDEffectList=new List<string>();
		
		public DALPetStatus(){
			
		}
		
		//================================================
		public override string ToString ()
		{
			return base.ToString ()+" "+StatusID+" "+StatusNameSID+" "+m_value;
		}
		
		public string GetStatusName()
		{
			return Localization.Get(StatusNameSID);
		}
		public string GetStatusAbout()
		{
			return Localization.Get(StatusAboutSID);
		}
		
		public float GetMaxValue()
		{
			return MaxValue;
		}
		public float GetValue()
		{
			if(m_value < MinValue)
			{
				return MinValue;
			}
			else if(m_value > MaxValue)
			{
				return MaxValue;
			}
			else
			{
				return m_value;
			}
		}
		
		public float GetNormalizedValue()
		{
			// Measured from zero, not from MinValue: a value of 30 with MaxValue 100 gives 0.3,
			// and any negative value gives 0.
			float nv = m_value/MaxValue;
			if(nv<0)
			{
				return 0;
			}
			else if (nv>1)
			{
				return 1;
			}
			else{
				return nv;
			}
		}
		
		public void DebugSetNormalizedValue(float nv)
		{
			if(nv<0)
			{
				nv=0;
			}
			else if(nv>1)
			{
				nv=1;
			}
			// Changes the value in memory only; it is saved only when a later update changes
			// something and calls SaveValues.
			m_value = nv*MaxValue;
		}
		
		
		public float AddValue(float deltaVal)
		{
			// A non-positive delta or an already full status changes nothing and returns 0, which
			// callers treat as no change.
			if(deltaVal<=0 || m_value>=MaxValue)
			{
				return 0;
			}
			
			float oldValue = m_value;
			
			m_value+=deltaVal;
			if(m_value<MinValue)
			{
				m_value=MinValue;
			}
			else if(m_value>MaxValue)
			{
				m_value=MaxValue;
			}
			
			// Only the amount that actually landed counts. With MaxValue 100, value 95 and delta
			// 10, the value becomes 100, 5 is returned, and 5 times ExpEffectRatio goes to
			// DALPetExp.AddEXP.
			if(m_value!=oldValue)
			{
				deltaVal = m_value-oldValue;
				DALPetExp.AddEXP(deltaVal*ExpEffectRatio);
			}
			
			return deltaVal;
		}
		
		public float SubValue(float deltaVal)
		{
			// Takes a positive amount and returns the signed change. A drop from 50 by 10 returns
			// -10, and a drop from 5 by 10 with MinValue 0 returns -5. Unlike AddValue, it gives
			// no experience.
			if(deltaVal<=0 || m_value<=MinValue)
			{
				return 0;
			}
			
			float oldValue = m_value;
			
			m_value-=deltaVal;
			if(m_value<MinValue)
			{
				m_value=MinValue;
			}
			else if(m_value>MaxValue)
			{
				m_value=MaxValue;
			}
			
			
			
			if(m_value!= oldValue)
			{
				deltaVal = m_value-oldValue;
			}
			
			
			return deltaVal;
		}
		
		
		
		
		
		
		//==============================================
		public bool IsAlertValue()
		{
			// Compares the raw value, so a value below MinValue still counts as alert.
			return m_value<AlertValue;
		}
		public bool IsFullValue()
		{
			// The tolerances are absolute. With MaxValue 100, 99.96 counts as full and 99.3 as
			// almost full. Values above MaxValue by the same distance count too.
			return  Math.Abs( m_value-MaxValue)<0.05f;
		}
		public bool IsAlmostFull()
		{
			return  Math.Abs( m_value-MaxValue)<0.8f;
		}
		
		/// <summary>
		/// The status is the effect listed or not? never mind which number is comed.
		/// </summary>
		/// <returns><c>true</c>, if the status in the list.</returns>
		/// <param name="statusId">Status identifier.</param>
		public bool IsEffectStatus(string statusId)
		{
			// A linear scan using ordinal string equality; an empty list matches nothing.
			foreach(string s in StatusIDEffectList)
			{
				if(s==statusId)
				{
					return true;
				}
			}
			return false;
		}
		
	
		
		//======================================================================
		//======================================================================
		//======================================================================
		//======================================================================
		//======================================================================
		
		public float CalMinutesToFullValue()
		{
			// Uses the same rate as IncreaseByMiutes. MaxValue 100, value 40, IncreaseRatio 2 and
			// DebugGameTimeFactor 1 give 30 minutes. At or above the maximum, it returns 0.
			float minutes = (MaxValue-m_value)/(IncreaseRatio*DALPetInfo.DebugGameTimeFactor);
			if(minutes<=0)
			{
				return 0;
			}
			return minutes;
		}
		
		public float CalMinutesToAlertValue()
		{
			// Not floored at zero, so once the value is below AlertValue the result is negative.
			float minutes = (m_value-AlertValue)/(DecreaseRatio*DALPetInfo.DebugGameTimeFactor);
			return minutes;
		}
		
		
		/// <summary>
		/// Increases the by miutes.
		/// </summary>
		/// <returns>The by miutes.</returns>
		/// <param name="minutes">Minutes.</param>
		public float IncreaseByMiutes(float minutes)
		{
			return AddValue(IncreaseRatio*minutes*DALPetInfo.DebugGameTimeFactor);
		}
		/// <summary>
		/// Decreses the by minutes.
		/// </summary>
		/// <returns>The by minutes.</returns>
		/// <param name="minutes">Minutes.</param>
		public float DecreseByMinutes(float minutes)
		{
			return SubValue(DecreaseRatio *minutes *DALPetInfo.DebugGameTimeFactor);
		}
		
		/// <summary>
		/// Updates the status by debug dictionary.
		/// </summary>
		/// <param name="status_effect_dict">Status_effect_dict.</param>
		public static void UpdateStatusByEffectDict(Dictionary<string,double> status_effect_dict)
		{
			Load();
			int updatedCount = 0;
			bool hasUpdated = false;
			// A positive entry raises its status, and a negative one lowers it by its magnitude.
			// Unknown IDs are skipped. The file is written once, at the end, and only when at
			// least one status changed.
			foreach(var kv in status_effect_dict)
			{
				DALPetStatus status = GetObjById(kv.Key);
				if(status == null)
					continue;
				
				float addV = (float)kv.Value;
				if(addV>0)
				{
					hasUpdated = status.AddValue(addV)!=0?true:false;
				}else if(addV<0)
				{
					hasUpdated = status.SubValue(-addV)!=0?true:false;
				}
				if(hasUpdated)
				{
					updatedCount++;
				}
			}
			
			if(updatedCount>0)
			{
				SaveValues();
			}
		}
		
		/// <summary>
		/// Updates the status by minutes.
		/// </summary>
		/// <param name="minutes">Minutes.</param>
		/// <param name="isSleeping">If set to <c>true</c> is sleeping.</param>
		/// <param name="S_sleep">S_sleep.</param>
		public static void UpdateStatusByMinutes(float minutes,bool isSleeping=false,string S_sleep="S_sleep")
		{
			Load();
			bool hasUpdated = false;
			// While sleeping, only the status whose ID equals S_sleep rises, by IncreaseRatio per
			// scaled minute and with experience. Every other status, and that one too when awake,
			// falls by its DecreaseRatio: 30 minutes at factor 1 with DecreaseRatio 0.5 lowers a
			// status by 15.
			foreach(var status in s_m_all_list)
			{
				if(isSleeping && status.StatusID==S_sleep)
				{
					if(status.AddValue(status.IncreaseRatio*minutes*DALPetInfo.DebugGameTimeFactor)!=0)
						hasUpdated=true;
				}else
				{
					if(status.SubValue(status.DecreaseRatio*minutes*DALPetInfo.DebugGameTimeFactor)!=0)
						hasUpdated=true;
				}
			}
			// Saves at most once per call, and not at all when no status moved.
			if(hasUpdated)
			{
				SaveValues();
			}
		}

		
		//======================================================================
		//======================================================================
		//======================================================================
		//======================================================================
		//======================================================================
		/// <summary>
		/// Gets the string.
		/// </summary>
		/// <returns>The string.</returns>
		public static string GetString()
		{
			Load();
			string msg=string.Empty;
			// One ToString line per status, in table order, each ending with a newline.
			foreach(var status in s_m_all_list)
			{
				msg+=status.ToString()+"\n";
			}
			return msg;
		}
		
		/// <summary>
		/// Determines whether this instance is loaded.
		/// </summary>
		/// <returns><c>true</c> if this instance is loaded; otherwise, <c>false</c>.</returns>
		public static bool IsLoaded()
		{
			return s_m_isloaded;
		}
		
		
		/// <summary>
		/// Load if not loaded 
		/// </summary>
		public static void Load()
		{
			if(s_m_isloaded==false)
			{
				ReLoad();
			}
		}
		
		
		//================================================================================	
		//================================================================================	
		//================================================================================	
		/// <summary>
		/// Save All to Disk as Json
		/// </summary>
		private static void SaveValues()
		{
			Load();
			JsonData jsonDat = new JsonData();
			foreach(var status in s_m_all_list)
			{
				// Writes a flat JSON object mapping each StatusID to its raw value as a double.
				// All other fields come from the table again on the next ReLoad.
				jsonDat[status.StatusID] = (double)status.m_value;
			}
            DB.DBJsonStorage.SaveConfig(FILE_PATH, jsonDat);
		}
		
		
		public static void ReLoad()
		{
			// The flag is set before anything else so that the Load calls made inside ReLoad,
			// through GetObjById and SaveValues, do not start ReLoad again.
			s_m_isloaded = true;
			s_m_all_dict.Clear();
			s_m_all_list.Clear();
			
			
			/////////////////////////////////////////////////////////////////////
			/////////////////////////////////////////////////////////////////////
			List<Model.MRStatus> all = Model.MRStatus.GetList();
			// Every field, including the starting value from DefaultValue, comes from the table
			// rows, in their order.
			foreach(Model.MRStatus mitem in all)
			{
				DALPetStatus status = new DALPetStatus();
				
				status.StatusID =mitem.StatusID;
				status.StatusNameSID = mitem.StatusNameSID;
				status.StatusAboutSID = mitem.StatusAboutSID;
				status.MinValue = mitem.MinValue;
				status.MaxValue = mitem.MaxValue;
				status.AlertValue = mitem.AlertValue;
				status.ExpEffectRatio = mitem.ExpEffectRatio;
				status.DecreaseRatio = mitem.DecreaseRatio;
				status.IncreaseRatio = mitem.IncreaseRatio;
				status.StatusIDEffectList = mitem.StatusIDEffectList;
				status.m_value = mitem.DefaultValue;
				
				s_m_all_list.Add(status);
				s_m_all_dict[status.StatusID] = status;
			}
			
			JsonData jsonRet = DB.DBJsonStorage.LoadConfig(FILE_PATH);
			// LoadConfig returns null when the file is missing or cannot be read or parsed, so in
			// that case the table defaults are written straight away.
			if(jsonRet== null)
			{
				SaveValues();
				return ;
			}
			
			try
			{
				// Saved values overwrite the defaults only for IDs still in the table; a saved ID
				// with no table row is ignored. On a bad entry the error is logged, and the values
				// applied before it stay.
				foreach(string k in jsonRet.Keys)
				{
					DALPetStatus status = GetObjById(k);
					if(status==null)
						continue;
					
					status.m_value=(float)((double)jsonRet[k]);	
				}
			}catch(System.Exception e)
			{
				GLConsole.Log(e);
			}
			
		
		}
		
		
		public static List<DALPetStatus> AllList()
		{
			Load();
			return s_m_all_list;
		}
		
		/// <summary>
		/// Gets the object by identifier.
		/// </summary>
		/// <returns>The object.</returns>
		/// <param name="id">Identifier.</param>
		public static DALPetStatus GetObjById(string id)
		{
			// An unknown ID gives null rather than an exception, and callers here skip such IDs. A
			// null id makes ContainsKey throw.
			Load();
			if(s_m_all_dict.ContainsKey(id))
			{
				return s_m_all_dict[id];
			}
			return null;
		}
		
		
		/// <summary>
		/// Gets the status object_ sleep.
		/// </summary>
		/// <returns>The status object_ sleep.</returns>
		public static DALPetStatus GetStatusObj_Sleep()
		{
			// Lookup by a fixed ID, as in the getters below; each returns null when the table has
			// no such row.
			return GetObjById("S_sleep");
		}
		/// <summary>
		/// Gets the status object_ hunger.
		/// </summary>
		/// <returns>The status object_ hunger.</returns>
		public static DALPetStatus GetStatusObj_Hunger()
		{
			return GetObjById("S_hunger");
		}
		/// <summary>
		/// Gets the status object_ happy.
		/// </summary>
		/// <returns>The status object_ happy.</returns>
		public static DALPetStatus GetStatusObj_Happy()
		{
			return GetObjById("S_happy");
		}
		/// <summary>
		/// Gets the status object_ clean.
		/// </summary>
		/// <returns>The status object_ clean.</returns>
		public static DALPetStatus GetStatusObj_Clean()
		{
			return GetObjById("S_clean");
		}
		/// <summary>
		/// Gets the status object_ beauty.
		/// </summary>
		/// <returns>The status object_ beauty.</returns>
		public static DALPetStatus GetStatusObj_Beauty()
		{
			return GetObjById("S_beauty");
		}
		
	}
}
