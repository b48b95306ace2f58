/*
 * Holds process-wide static flags, counters and a song table, plus a check for UI under the
 * pointer. That check returns false when no EventSystem exists; otherwise it reports whether the
 * pointer is over an event-system object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Commondata {
	public static bool isFirstLoadGame = true;
	public static bool is_game_show = true;
	public static int vedio_count = 0;
	public static int downbuttonAds_count = 0;
	public static int downbuttonAdsShow_count = 1;
	
	public static string[,] music_list = new string[3,3]{ {"Hey Now","160","2.10"},{"Drinks On The Bar","180","2.55"},{"Beat Your Competition","190","2.53"}};
	public static bool IsMouseOveUGUI {
		get {
			if(EventSystem.current == null )
				return false;
			if (EventSystem.current.IsPointerOverGameObject())
			{
				return true;
			}
			
			return false;
		}
	}
	
};
