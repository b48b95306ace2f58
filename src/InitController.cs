/*
 * Sets up the game once per process through a persistent singleton. It loads data tables and
 * resources, then starts the game session. It also handles the Escape key in the room scenes.
 */
using UnityEngine;
using System.Collections;

using DAL;
using UnityEngine.SceneManagement;

public class InitController : MonoBehaviour {

	private static bool s_inited = false;
	private static InitController s_singleton = null;
	private bool is_escape = false;

	/// <summary>
	/// The first instance survives scene loads; any later one removes only this component, since
	/// Destroy receives the component and not its GameObject.
	/// </summary>
	void Awake() {
		// If we already have an InitController and this is not it,
		// then destroy ourself.
		if (s_inited) {
			Destroy(this);
			return;
		}
		
		DontDestroyOnLoad(gameObject);
		s_singleton = this;
		
		enabled = true;

		Init ();
	}

	/// <summary>
	/// Touch spots, animations and scene changes are initialised first. The DAL tables load next,
	/// then resources and test events, and GameStart runs last, after everything else is loaded.
	/// </summary>
	private static void Init() {
		if (s_inited) {
			return;
		}
		s_inited = true;
		
		TouchSpot.Init ();
		GLAniController.Init();
		SceneChangerBehaviourScript.Init();
		
		DALPetInfo.Load ();
		DALPetExp.Load();
		DALPetStatus.Load();
		DALPetItem.Load();
		DALItemType.Load ();
		DALEvent.Load ();

		ResourceMgr.Load();
		DALEvent.TestData();

		DALPetInfo.GameStart ();
	}
	public static InitController GetSingleton () {
		return s_singleton;
	}

	// Use this for initialization
	void Start () {
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}
	
	// Update is called once per frame
	void Update () {
		// GetKey stays true while the key is held, so is_escape blocks repeats until WaitToTrue
		// clears it one second later.
		if (!is_escape && Input.GetKey (KeyCode.Escape)) {
			is_escape = true;

			if (SceneManager.GetActiveScene ().name == "LivingRoom_Scene"
				   ||(SceneManager.GetActiveScene ().name == "DiningRoom_Scene")
				   ||(SceneManager.GetActiveScene ().name == "BedRoom_Scene")
				   ||(SceneManager.GetActiveScene ().name == "MakeUpRoom_Scene")
				   ||(SceneManager.GetActiveScene ().name == "CloakRoom_Scene")) {
					// Escape first closes the open more-apps panel, then an open game-show panel,
					// and only when neither is showing quits and records the quit.
					if (MoreApp.instance && MoreApp.instance.IsShow) {
						MoreApp.instance.closeMoreAppPanel ();
					} else if (UIGameShow.instance && UIGameShow.instance.IsShow) {
						UIGameShow.instance.Close ();
					} else {
						Application.Quit ();
						DALPetInfo.GameQuit ();
					}
			}

			StartCoroutine (WaitToTrue ());
		}
	}

	IEnumerator WaitToTrue() {
		yield return new WaitForSeconds(1f);
		is_escape = false;
	}
	
	void OnDestoy() {
		if (this != s_singleton) {
			return;
		}
	}
}
