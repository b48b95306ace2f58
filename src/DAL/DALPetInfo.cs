/*
 * Holds the player's settings, play-time records and the pet's name and scene state as public
 * static fields, and persists most of them to a JSON file under the persistent data path.
 * GameStart and GameQuit stamp the session start and end times, and GameQuit adds the session
 * length to the running total. The active and inactive hooks route to those same two methods.
 * ReLoad also resolves the default scene through SceneChangerBehaviourScript each time it runs.
 */
using System;
using DB;
using UnityEngine;

namespace DAL
{
	static public class DALPetInfo
	{
		static public string GetString() 
		{
			Load();
			return 
				PetName+" music:"+UseMusic+" sound:"+UseSound+" msg:"+UseMessage+" hours:"+LastGameHours+"|"+TotalGameHours+" scds:"+StatusCheckDurationSecond+"\n "+
				"sleep:"+IsSleeping()+" currentSene:"+ GetCurrentSence()+ " defaultSence:"+GetDefaultSence()+" firstPlay:"+IsFirstTimePlay()+"\n "+
				"st:"+GameStartTime.ToString("yyyy-MM-dd HH:mm:ss.fff")+" et:"+LastGameQuitTime.ToString("yyyy-MM-dd HH:mm:ss.fff")+" dtf:"+DebugGameTimeFactor+" def:"+DebugGameExpFactor
				;
		}
		
		static public void GameStart()
		{
			Load();
			GameStartTime = DateTime.Now;
			Save();
		}
		static public void GameQuit()
		{
			Load();
			LastGameQuitTime = DateTime.Now;
			// The session length is measured from the start stamp set by GameStart. A quit without
			// a prior start measures from the value restored from the file or set at class
			// initialization.
			LastGameHours = (float)( LastGameQuitTime - GameStartTime ).TotalHours;
			TotalGameHours += LastGameHours;
			Save();
		}
		static public void GameInactive()
		{
			GameQuit();
		}
		static public void GameActive()
		{
			GameStart();
		}
		
		const string DEFAULT_PET_NAME = "pretty girl";
		static public string PetName = string.Empty;
		static public string SetPetName(string name)
		{
			PetName = name;
			Save();
			return PetName;
		}
		static public string GetPetName() 
		{ 
			// The default is filled in only in memory; it reaches the file with the next Save.
			if ( string.IsNullOrEmpty(PetName) ) { PetName = DEFAULT_PET_NAME; }
			return PetName;
		}
		
		static public bool UseMusic = true;
		
		static public bool UseSound = true;

		static public bool UseMessage = false;

		static public DateTime GameStartTime = DateTime.Now;
		static public DateTime LastGameQuitTime = DateTime.Now;
		
		static public float LastGameHours = 0;
		static public float TotalGameHours = 0;
		
		static public float StatusCheckDurationSecond = 10;

		static public float DebugGameTimeFactor = 1;	
		
		static public float DebugGameExpFactor = 1;	
		
		static string s_m_currentScene = string.Empty;
		static string s_m_defaultScene = string.Empty;
		static bool s_m_isSleeping = false;
		/// <summary>
		/// Moving and sofa state, like the default scene, are never written to the file, so they
		/// start false after a restart.
		/// </summary>
		static bool s_m_isMoving = false;
		static bool s_m_isSitSoFa = false;
		
		static public string GetDefaultSence() { return s_m_defaultScene; }
		static public void SetCurrentSence( string sceneName ) { s_m_currentScene = sceneName; }
		static public string GetCurrentSence() { return s_m_currentScene; }
		
		static public void SetSleeping( bool isSleeping ) { s_m_isSleeping = isSleeping; }
		static public bool IsSleeping( ) { return s_m_isSleeping; }

		static public void SetMoving( bool isMoving ) { s_m_isMoving = isMoving; }
		static public bool IsMoving() { return s_m_isMoving; }
			
		static public void SetSitSoFa( bool issofa ) { s_m_isSitSoFa = issofa; }
		static public bool IsSitSoFa() { return s_m_isSitSoFa; }

		/// <summary>
		/// First play is detected by a zero last-session length, so any recorded session, or the 1
		/// set below, ends it. SetFirstTimePlayFalse does not save.
		/// </summary>
		static public bool IsFirstTimePlay() { return LastGameHours == 0; }
		static public void SetFirstTimePlayFalse() { LastGameHours = 1; }


	 	static bool s_m_isloaded = false;
		static string FILE_PATH =  PlatformHelper.PersistenceDataPath() + "/pi";
		
		static public void Load()
		{
			if ( s_m_isloaded == false )
			{
				ReLoad();
			}
		}
		
		static public void ReLoad()
		{
			// Set before any work, so the Save called below when the file is missing does not
			// start the load again.
			s_m_isloaded = true;
			
			SceneChangerBehaviourScript.Init();
			s_m_defaultScene = SceneChangerBehaviourScript.GetSceneNameByHotSpotName( "default_scene" );

			LitJson.JsonData jo = DB.DBJsonStorage.LoadConfig( FILE_PATH );
			if ( (object)jo == (object)null)
			{
				Save();
			}
			else
			{
                // All keys sit in one try. A failed read is logged and leaves that field and every
                // later one at its current value.
                try
                {
					PetName = (string)jo[ "PetName" ];
					UseMusic = (bool)jo[ "UseMusic" ];
					UseSound = (bool)jo[ "UseSound" ];
					UseMessage = (bool)jo[ "UseMessage" ];

					// Times round-trip through the millisecond text format that Save writes.
					GameStartTime = DateTime.Parse( (string)jo[ "GameStartTime" ] );
					LastGameQuitTime = DateTime.Parse( (string)jo[ "LastGameQuitTime" ] );
					
					TotalGameHours = (float)( (double)jo[ "TotalGameHours" ] );
					LastGameHours = (float)( (double)jo[ "LastGameHours" ] );

					StatusCheckDurationSecond = (float)( (double)jo[ "StatusCheckDurationSecond" ] );
					DebugGameTimeFactor = (float)( (double)jo[ "DebugGameTimeFactor" ] );
					DebugGameExpFactor = (float)( (double)jo[ "DebugGameExpFactor" ] );
					
					s_m_currentScene = (string)jo[ "currentScene" ];
					s_m_isSleeping = (bool)jo[ "isSleeping" ];

				}
				catch ( Exception e )
				{
					GLConsole.Log(e);
				}

			}
		}

		static void Save()
		{ 
			Load();

			LitJson.JsonData jo = new LitJson.JsonData();
			
			jo[ "PetName" ] = PetName;
			jo[ "UseMusic" ] = UseMusic;
			jo[ "UseSound" ] = UseSound;
			jo[ "UseMessage" ] = UseMessage;

			jo[ "GameStartTime" ] = GameStartTime.ToString("yyyy-MM-dd HH:mm:ss.fff");
			jo[ "LastGameQuitTime" ] = LastGameQuitTime.ToString("yyyy-MM-dd HH:mm:ss.fff");

			jo[ "TotalGameHours" ] = TotalGameHours;
			jo[ "LastGameHours" ] = LastGameHours;

			jo[ "StatusCheckDurationSecond" ] = StatusCheckDurationSecond;
			jo[ "DebugGameTimeFactor" ] = DebugGameTimeFactor;
			jo[ "DebugGameExpFactor" ] = DebugGameExpFactor;
			
			jo[ "currentScene" ] = s_m_currentScene;
			jo[ "isSleeping" ]= s_m_isSleeping;

			DBJsonStorage.SaveConfig( FILE_PATH, jo );
		}
	}
}
