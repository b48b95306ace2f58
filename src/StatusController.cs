/*
 * Keeps the pet's needs ticking over real time and turns them into a current mood and into phone
 * notifications. One persistent instance sets a time baseline in Awake, then every 15 frames
 * refreshes the mood and, once enough seconds have passed, ages all statuses by the elapsed
 * minutes. On pause it flushes status, marks the game inactive and schedules notifications for the
 * next need; on resume it cancels them and marks the game active. Quitting also flushes status.
 */
using Assets.SimpleAndroidNotifications;
using DAL;
using I2.Loc;
using System;
using UnityEngine;



public class StatusController : MonoBehaviour {
    private static StatusController s_singleton = null;
    /// <summary>
    /// Time up to which statuses have been aged; each update advances them by now minus this value
    /// and then moves it to now.
    /// </summary>
    DateTime s_now;

    public string dbgLastTime;
    public string dbgCurrentTime;
    public string dbgNextTime;
    public string dbgSleep;

    DALPetStatus S_happy;
    DALPetStatus S_hunger;
    DALPetStatus S_clean;
    DALPetStatus S_sleep;
    
    public enum EnumStatus { DEFAULT, WANTEAT, WANTSLEEP, NOTHAPPY };
    public EnumStatus _CurrentStatus = EnumStatus.DEFAULT;
    void Awake() {       
        if (s_singleton != null) {
            Destroy(this);
            return;
        }
        DontDestroyOnLoad(this.gameObject);
        s_singleton = this;
        this.enabled = true;

        DAL.DALPetInfo.Load();

        DateTime now = DateTime.Now;
        if (DALPetInfo.IsFirstTimePlay()) {
            s_now = now;
            print("StatusController: IsFirstTimePlay, s_now is now " + s_now);
        } else if (DALPetInfo.LastGameQuitTime > now) {
            s_now = now;
            print("StatusController: LastGameQuitTime > now, s_now is now " + s_now);
        } else {
            s_now = DALPetInfo.LastGameQuitTime;
            print("StatusController: s_now is LastGameQuitTime " + s_now);
        }

        if (S_sleep == null) {
            S_sleep = DALPetStatus.GetStatusObj_Sleep();
        }
        if (S_hunger == null) {
            S_hunger = DALPetStatus.GetStatusObj_Hunger();
        }   
        if (S_happy == null) {
            S_happy = DALPetStatus.GetStatusObj_Happy();
        }
    }

    public static StatusController GetSingleton() {
        return s_singleton;
    }

    void Start() {
    }

	void Update () {
        if (Time.frameCount % 15 != 0) return;

        CalculateCurrentStatus();       

        UpdateAndSaveAllStatus();       
    }

    private void CalculateCurrentStatus() {
        // Returns before the status objects are read, leaving the previous mood in place.
        if (!DALPetStatus.IsLoaded()) {
            return;
        }

        // Checks run in priority order: hunger, then sleepiness only while awake, then
        // unhappiness; the first need at its alert value sets the mood.
        if (S_hunger.IsAlertValue()) {
            _CurrentStatus = EnumStatus.WANTEAT;
        } else if (!(DALPetInfo.IsSleeping()) && (S_sleep.IsAlertValue())) { 
            _CurrentStatus = EnumStatus.WANTSLEEP;
        } else if (S_happy.IsAlertValue()) {
            _CurrentStatus = EnumStatus.NOTHAPPY;
        } else {
            _CurrentStatus = EnumStatus.DEFAULT;
        }
    }

    private void CaluateAndScheduleNotification() {
        print("SendNotifier");

        CalculateCurrentStatus();

        string tKey = null;
        int seconds = 1;

        if (_CurrentStatus == EnumStatus.WANTSLEEP) {
            tKey = "Wantsleep";
        } else if (_CurrentStatus == EnumStatus.WANTEAT) {
            tKey = "Wanteat";
        } else if (_CurrentStatus == EnumStatus.NOTHAPPY) {
            tKey = "Nothappy";
        } else {
            // No need is at alert yet, so the one closest to alert is chosen; the large value
            // stands in for sleep while the pet sleeps so it never wins, and the strict comparison
            // keeps the lower index on ties, so equal hunger and happiness pick hunger.
            float[] minutes2Alert = new float[] { 100000000.1f, 0.0f, 0.0f };
            minutes2Alert[0] = S_hunger.CalMinutesToAlertValue();
            minutes2Alert[1] = DALPetInfo.IsSleeping() ? 100000000.1f : S_sleep.CalMinutesToAlertValue();
            minutes2Alert[2] = S_happy.CalMinutesToAlertValue();

            print("minutes2wanteat:" + minutes2Alert[0] + " minutes2wantsleep:" + minutes2Alert[1] + " minutes2nothappy:" + minutes2Alert[2]);

            int min = 0;
            for (int i = 1; i < minutes2Alert.Length; i++) {
                if (minutes2Alert[i] < minutes2Alert[min]) {
                    min = i;
                }
            }
            print("min is " + min + " v:" + minutes2Alert[min]);
            switch (min) {
                case 0:
                    tKey = "Wanteat";
                    break;
                case 1:
                    tKey = "Wantsleep";
                    break;
                case 2:
                    tKey = "Nothappy";
                    break;
            }
            // Minutes become seconds with one second added and rounded up: 30 minutes gives 1801
            // seconds.
            seconds = Mathf.CeilToInt(minutes2Alert[min] * 60 + 1);
        }

        // The status notification is delayed at least ten minutes: a need already at alert (1
        // second) or one 2.5 minutes away (151 seconds) both fire after 600.
        if (seconds < 600) {
            seconds = 600;
        }
        String title = DALPetInfo.PetName;

        String content = LocalizationManager.GetTermTranslation(tKey);
        print(String.Format("notify {0} after {1} seconds, [{2}]", "<" + tKey + ">" + content, seconds, title));
        // A missing translation stops here, so neither the status notification nor the upgrade
        // ones are sent.
        if (content == null) return;

        Assets.SimpleAndroidNotifications.NotificationManager.SendWithAppIcon(System.TimeSpan.FromSeconds(seconds), title, content, new Color(0f, 0.6f, 1f), NotificationIcon.Message);

        if(ItemUpgradeController.UpgradingCount > 0) {
            var kvs = ItemUpgradeController.CalALlUpdateingData();
            foreach (var kv in kvs) {                
                var pItem = DALPetItem.GetObjById(kv.itemId);
                // Upgrades whose item id is not in DALPetItem are skipped; each of the rest gets
                // its own notification at that upgrade's seconds, without the 600-second minimum.
                if (pItem == null) continue;
                content = pItem.GetItemName() + " " + LocalizationManager.GetTermTranslation("Upgraded");
                seconds = kv.seconds;
                Assets.SimpleAndroidNotifications.NotificationManager.SendWithAppIcon(System.TimeSpan.FromSeconds(seconds), title, content, new Color(0f, 0.6f, 1f), NotificationIcon.Message);
            }
        }
    }

    private void ClearNotification() {
        print("ClearNotifier");        
        Assets.SimpleAndroidNotifications.NotificationManager.CancelAll();
    }

    private void UpdateAndSaveAllStatus(bool immediate = false) {
        DateTime now = DateTime.Now;
        float seconds = (float)(now - s_now).TotalSeconds;
        // Immediate calls from pause and quit skip the StatusCheckDurationSecond threshold so no
        // elapsed time is lost; 90 elapsed seconds are passed on as 1.5 minutes.
        if (!immediate && seconds < DALPetInfo.StatusCheckDurationSecond) {
            return;
        }
        s_now = now;

        DALPetStatus.UpdateStatusByMinutes(seconds/60.0f, DALPetInfo.IsSleeping(), "S_sleep");

        // A full sleep status while sleeping wakes the pet automatically.
        if (S_sleep.IsFullValue() && DALPetInfo.IsSleeping()) {
            DALPetInfo.SetSleeping(false);
        }        

        CalculateCurrentStatus();
    }
    


    void OnApplicationPause(bool pauseStatus) {
        // Only the kept instance reacts; a duplicate's component is destroyed in Awake.
        if (this != s_singleton) return;
        UpdateAndSaveAllStatus(true);

        if (Debug.isDebugBuild) {
            print(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " OnApplicationPause " + pauseStatus);
        }


        if (pauseStatus == false) {
            DALPetInfo.GameActive();
            ClearNotification();
            var iptController = GameObject.FindObjectOfType<GLIptController>();
            if (iptController != null) {
                iptController.ResetCharaterAction();
            }
        } else {
            DALPetInfo.GameInactive();
            CaluateAndScheduleNotification();
        }
    }

    void OnApplicationQuit() {
        if (this != s_singleton) return;
        UpdateAndSaveAllStatus(true);
    }
}
