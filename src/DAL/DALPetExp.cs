/*
 * Keeps the pet's coins, diamonds, experience, level, grade and experience accelerator in static
 * fields, and writes them to a JSON file under the persistent data path after each change. ReLoad
 * reads the file, resolves the stored grade id against the MRGrade list and clamps the level to
 * the MRLevelExp table. Experience goes into a level pool and a grade pool at once. UpLevel and
 * UpGrade each spend one step's requirement from their own pool and carry the rest forward.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DAL
{
	static public class DALPetExp
	{
		public static string GetString() 
		{ 
			Load();
			return 
				"l:"+GetCurrentLevel()+" "+ GetEXPofLevel()+"/"+GetEXPForUplevel()+" isLevelUp:"+IsLevelUp()+" hasNextLevel:"+HasNextLevel()+" ExpAcc:"+GetEXPAccelerator()+"\n "+
				"g:"+GetCurrentGradeID()+" "+ GetEXPofGrade()+"/"+GetEXPForUpgrade()+" isGradeUp:"+IsGradeUp()+" HasNextGrade:"+HasNextGrade()+" HasPrevGrade:"+HasPrevGrade()+"\n "+
				"coin:"+GetCoinCount()+"|"+GetTotalCoin()+" diamond:"+GetDiamondCount()+"|"+GetTotalDiamond()+" rid:"+GetPetResourceId()
				; 
		}

		//
		// coin
		//
		static int s_m_coinCount = 0;
		/// <summary>
		/// SubCoin leaves the total untouched, so spending shows only in the current count.
		/// </summary>
		static int s_m_coinCountTotal = 0;
		static public int GetCoinCount() { return s_m_coinCount; }
		static public int GetTotalCoin() { return s_m_coinCountTotal; }
		static public int AddCoin( int dn )
		{
			s_m_coinCount += dn;
			s_m_coinCountTotal += dn;
			Save();
			return dn;
		}
		static public int SubCoin( int dn )
		{
			// A non-positive amount, or one above the balance, returns 0 with nothing changed or
			// saved.
			if( dn<=0 || dn > s_m_coinCount ) { return 0; }
			s_m_coinCount -= dn;
			Save();
			return dn;
		}

		//
		// diamond
		//
		static int s_m_diamondCount = 0;
		static int s_m_diamondCountTotal = 0;
		static public int GetDiamondCount() { return s_m_diamondCount; }
		static public int GetTotalDiamond() { return s_m_diamondCountTotal; }
		static public int AddDiamond( int dn )
		{
			if( dn <= 0 ) { return 0; }
			s_m_diamondCount += dn;
			s_m_diamondCountTotal += dn;
			Save();
			return dn;
		}
		static public int SubDiamond( int dn )
		{
			if( dn<=0 || dn > s_m_diamondCount ) { return 0; }
			s_m_diamondCount-= dn;
			Save();
			return dn;
		}

		//
		// double coin
		//
		static bool s_m_isDoubleCoin = false;
		static public bool IsDoubleCoin(){ return s_m_isDoubleCoin; }
		/// <summary>
		/// Saves only on the switch from off to on; nothing in this class turns it off again.
		/// </summary>
		static public void SetDoubleCoinOn()
		{
			if ( ! s_m_isDoubleCoin )
			{
				s_m_isDoubleCoin = true;
				Save();
			}
		}
		
		//
		// exp / level / grade
		//
		static float s_m_expOfLevel = 0;
		static float s_m_expOfGrade = 0;

		static public float GetEXPofLevel() { return s_m_expOfLevel; }
		static public float GetEXPofGrade() { return s_m_expOfGrade; }

		static int s_m_currentLevel = 0;
		static public int GetCurrentLevel() { return s_m_currentLevel; }
		
		static string s_m_currentGradeId = string.Empty;
		static public string GetCurrentGradeID() { return s_m_currentGradeId; }
		
		static Model.MRGrade _s_m_currentGradeObj = null;
		static int _s_m_currentGradeIndex = 0;
		/// <summary>
		/// These cached lists and the current grade object are set only in ReLoad. The getters that
		/// read them do not call Load, so Load must have run before any of them is used.
		/// </summary>
		static List< Model.MRGrade > _s_m_GradeObjList = null;

		static public string GetCurrentGradeName() { return Localization.Get(_s_m_currentGradeObj.GradeNameSID); }
		static public string GetCurrentGradeAbout() { return Localization.Get(_s_m_currentGradeObj.GradeAboutSID); }

		static List<Model.MRLevelExp> _s_m_LevelExpList = null;
		/// <summary>
		/// The level doubles as the row index, so row n holds the experience needed to leave level
		/// n.
		/// </summary>
		static public int GetEXPForUplevel() { return _s_m_LevelExpList[s_m_currentLevel].Exp; }
		static public int GetEXPForUpgrade() { return _s_m_currentGradeObj.Exp; }

		static public void AddEXP( float deltaExp )
		{ 
			if ( deltaExp <= 0) { return; }
			
			// The accelerator works as a percentage bonus. With accelerator 50, DebugGameExpFactor
			// 1 and deltaExp 10, acc is 1.5 and both pools grow by 15.
			float acc = GetEXPAccelerator() / 100.0f +1;
			
			s_m_expOfLevel += deltaExp*acc*DALPetInfo.DebugGameExpFactor;
			s_m_expOfGrade += deltaExp*acc*DALPetInfo.DebugGameExpFactor;
			Save();
		}

		static public bool IsLevelUp() { return GetEXPofLevel() >= GetEXPForUplevel(); }
		static public bool HasNextLevel() { return s_m_currentLevel+1 < _s_m_LevelExpList.Count; }
		static public DALEvent UpLevel()
		{ 
			if ( ! IsLevelUp() ) { return null; }
			if ( ! HasNextLevel() ) { return null; }
			// Only the requirement is removed, so surplus experience carries into the new level.
			// Each call climbs at most one level, and at the last row nothing changes even while
			// IsLevelUp is true.
			s_m_expOfLevel -= GetEXPForUplevel();
			s_m_currentLevel ++;
			Save();
			return DALEvent.E_UpLevel( s_m_currentLevel );
		}

		static public bool IsGradeUp() { return GetEXPofGrade() >= GetEXPForUpgrade(); }
		static public bool HasNextGrade() { return _s_m_currentGradeIndex + 1 < _s_m_GradeObjList.Count; }
		static public DALEvent UpGrade()
		{ 
			if ( ! IsGradeUp() ) { return null; }
			if ( ! HasNextGrade() ) { return null; }
			s_m_expOfGrade -= GetEXPForUpgrade();
			
			_s_m_currentGradeIndex ++;
			_s_m_currentGradeObj = _s_m_GradeObjList[ _s_m_currentGradeIndex ];
			s_m_currentGradeId = _s_m_currentGradeObj.GradeId;
			Save();
			return DALEvent.E_UpGrade( s_m_currentGradeId );
		}

		static public bool HasPrevGrade() { return _s_m_currentGradeIndex - 1 >= 0; }
		static public bool DownGrade()
		{ 
			if ( ! HasPrevGrade() ) { return false; }
			
			// Rescales grade experience to the lower grade's requirement so progress keeps its
			// fraction: 50 of 200 becomes 25 of 100 when the lower grade needs 100.
			s_m_expOfGrade = s_m_expOfGrade * _s_m_GradeObjList[ _s_m_currentGradeIndex - 1 ].Exp / GetEXPForUpgrade();
			
			_s_m_currentGradeIndex --;
			_s_m_currentGradeObj = _s_m_GradeObjList[ _s_m_currentGradeIndex ];
			s_m_currentGradeId = _s_m_currentGradeObj.GradeId;
			Save();
			return true;
		}

		static public float CalculateTotalEXP()
		{
			float totalexp = s_m_expOfLevel;
			// Adds the requirement of every level already passed to the current level's
			// experience. At level 2, with rows 100 and 200 and 30 in hand, the result is 330.
			for( int i=0; i<s_m_currentLevel; i++ ) { totalexp += _s_m_LevelExpList[i].Exp; }
			return totalexp;
		}
		
		//
		// EXP accelerator
		//
		static int s_m_expAccelerator = 0;

		static public int GetEXPAccelerator() { return s_m_expAccelerator; }
		static public int AddExpAccelerator( int acceleratorDeltVal )
		{
			if ( acceleratorDeltVal <= 0 ) { return 0; }
			int oldAcc = s_m_expAccelerator;
			s_m_expAccelerator += acceleratorDeltVal;
			// Past 100 the value wraps by subtracting 100. From 90, adding 30 gives 20, and the
			// returned delta is the actual change, here -70.
			if ( s_m_expAccelerator > 100 ) { s_m_expAccelerator-= 100; }
			if ( s_m_expAccelerator != oldAcc )
			{
				acceleratorDeltVal = s_m_expAccelerator - oldAcc;
				Save();
			}
			return acceleratorDeltVal;
		}

		//
		// PetResource
		//

		static public string GetPetResourceId() { return _s_m_currentGradeObj.ResourceId; }
		static public object GetPetResource() 
		{ 
			return ResourceMgr.GetResourceById( GetPetResourceId() ); 
		}

		static private bool s_m_isloaded = false;
		static string FILE_PATH =  DB.PlatformHelper.PersistenceDataPath() + "/pe";
		
		static void Save()
		{ 
			// Load runs first so the stored file is read in before it is rewritten. During ReLoad
			// the loaded flag is already set, so this does not recurse.
			Load(); 

			LitJson.JsonData jo = new LitJson.JsonData();
			
			jo["coinCount"] = s_m_coinCount;
			jo["coinCountTotal"] = s_m_coinCountTotal;
			jo["diamondCount"] = s_m_diamondCount;
			jo["diamondCountTotal"] = s_m_diamondCountTotal;
			jo["isDoubleCoin"] = s_m_isDoubleCoin;
			
			jo["expOfLevel"] = s_m_expOfLevel;
			jo["expOfGrade"] = s_m_expOfGrade;
			
			jo["currentLevel"] = s_m_currentLevel;
			jo["currentGradeId"] = s_m_currentGradeId;
			
			jo["expAccelerator"] = s_m_expAccelerator;
			
			DB.DBJsonStorage.SaveConfig( FILE_PATH, jo );
		}
		
		static public void Load()
		{
			if ( s_m_isloaded == false )
			{
				ReLoad();
			}
		}
		
		static public void ReLoad()
		{
			s_m_isloaded = true;
			
			LitJson.JsonData jo = DB.DBJsonStorage.LoadConfig( FILE_PATH );
			if ( (object)jo == (object)null)
			{
				// With no file yet, the current defaults are written to create it.
				Save();
			}
			else
			{
                try
                {
					// Keys are read in order inside one try. If a read fails, the exception is
					// logged, and that field and every later one keep their current values.
					s_m_coinCount = (int)jo["coinCount"];
					s_m_coinCountTotal = (int)jo["coinCountTotal"];
					s_m_diamondCount = (int)jo["diamondCount"];
					s_m_diamondCountTotal = (int)jo["diamondCountTotal"];
					s_m_isDoubleCoin = (bool)jo["isDoubleCoin"];

					s_m_expOfLevel = (float)((double)jo["expOfLevel"]);
					s_m_expOfGrade = (float)((double)jo["expOfGrade"]);
					
					s_m_currentLevel = (int)jo["currentLevel"];
					s_m_currentGradeId = (string)jo["currentGradeId"];
					
					s_m_expAccelerator = (int)jo["expAccelerator"];

				}
				catch ( Exception e )
				{
					GLConsole.Log(e);
				}
			}
			
			// grade
			_s_m_GradeObjList = Model.MRGrade.GetList();
			
			_s_m_currentGradeObj = null; 
			_s_m_currentGradeIndex = 0; 
			
			// Searches the list for the stored grade id. An id that matches no grade falls back to
			// the first grade, and that grade's id replaces the stored one.
			while( _s_m_currentGradeIndex < _s_m_GradeObjList.Count )
			{
				if ( _s_m_GradeObjList[ _s_m_currentGradeIndex ].GradeId == s_m_currentGradeId )
				{
					_s_m_currentGradeObj = _s_m_GradeObjList[ _s_m_currentGradeIndex ];
					break;
				}
				_s_m_currentGradeIndex ++;
			}
			
			if ( _s_m_currentGradeObj == null )
			{
				_s_m_currentGradeIndex = 0;
				_s_m_currentGradeObj = _s_m_GradeObjList[ _s_m_currentGradeIndex ];
				s_m_currentGradeId = _s_m_currentGradeObj.GradeId;
			}
			
			// level
			
			_s_m_LevelExpList = Model.MRLevelExp.GetList();
			// Clamps the level into the table. With an empty table the level would become -1, so
			// it is reset to 0 and an exception is then thrown.
			if ( s_m_currentLevel >= _s_m_LevelExpList.Count )
			{
				s_m_currentLevel = _s_m_LevelExpList.Count-1;
			}
			if ( s_m_currentLevel < 0)
			{
				s_m_currentLevel = 0;
				throw new System.Exception("level < 0");
			}
		}
	}
}
