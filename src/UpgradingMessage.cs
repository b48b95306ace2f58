/*
 * Keeps one persistent instance that polls ItemUpgradeController every tenth frame for finished
 * item upgrades and queues their ids in the static FinshedUpgradeItems list. An id is handled only
 * while the current scene has a loader of the item's type. The item is then activated, the upgrade
 * effect may play, the furniture screen refreshes and every loader reloads its active item. Ids
 * without such a loader stay queued and are retried on later polls, for example after a scene
 * change. A countdown ticking once per second limits how often the effect plays.
 */
using System.Collections.Generic;
using DAL;
using UnityEngine;
using UnityEngine.SceneManagement;

public class UpgradingMessage : MonoBehaviour
{
    static bool s_m_inited = false;
    static UpgradingMessage s_m_singleton = null;

    /// <summary>
    /// Finds the scene's UpgradingMessage on first use and runs Init on it.
    /// </summary>
    static UpgradingMessage singleton
    {
        get
        {
            if (s_m_singleton == null)
            {
                s_m_singleton = GameObject.FindObjectOfType<UpgradingMessage>();
                s_m_singleton.Init();
            }

            return s_m_singleton;
        }
    }

    public static List<string> FinshedUpgradeItems = new List<string>();

    string SceneName;
    private ParticleSystem UpgradeEffect;
    bool EffectCanShow = true;

    float NowTime;

    float StartTime;

    List<ActivedItemPrefabLoader> Loaders = new List<ActivedItemPrefabLoader>();

    int EffectShowFre = 50;

    void Init()
    {
        // A second instance removes only this component, not its GameObject.
        if (singleton != this)
        {
            Destroy(this);
            return;
        }

        // s_m_inited makes DontDestroyOnLoad run only once.
        if (UpgradingMessage.s_m_inited)
        {
            return;
        }

        UpgradingMessage.s_m_inited = true;

        DontDestroyOnLoad(gameObject);
    }

    private void EffectCanShowCountDown()
    {
        // Called about once per second from Update. The effect is allowed again one tick after the
        // counter reaches 0. The first cooldown therefore lasts about 51 seconds from the starting
        // 50, and later ones about 11 seconds from the reset value 10.
        if (EffectShowFre > 0)
        {
            EffectShowFre--;
        }
        else
        {
            EffectShowFre = 10;
            EffectCanShow = true;
        }
    }

    public void ItemUpgradeFinshed(string itemID)
    {
        // The id is removed first, so the retry loop does not handle it again.
        FinshedUpgradeItems.Remove(itemID);

        if (EffectCanShow)
        {
            // No effect plays when no object with this name exists in the scene.
            GameObject effect = GameObject.Find("shengjitexiao");
            UpgradeEffect = effect != null ? effect.GetComponent<ParticleSystem>() : null;
            if (UpgradeEffect != null)
            {
                print(UpgradeEffect);
                UpgradeEffect.Play();
                UpgradeEffect.GetComponent<AudioSource>().Play();
            }

            print(itemID + "Upgrade");
            EffectCanShow = false;
        }
        DAL.DALPetItem.GetObjById(itemID).Active();
        print(itemID + "active");
        ChangeFurnitureEffect.IsChanged = true;
        //切换家具显示
        if (FindObjectOfType<UIController_ChangeFurnitureScene>())
            FindObjectOfType<UIController_ChangeFurnitureScene>().ChangeItemOfCurrentLoader(0);

        //Loader加载升级后的家具
        for (int i = 0; i < Loaders.Count; i++)
        {
            Loaders[i].LoadActived();
        }
    }

    void Start()
    {
        Init();
    }

    void Update()
    {
        NowTime = Time.time;

        // StartTime begins at 0, so the first countdown tick comes once Time.time reaches one
        // second.
        if (NowTime - StartTime >= 1 && EffectShowFre >= 0)
        {
            EffectCanShowCountDown();
            StartTime = NowTime;
        }

        // On the first frame and after a scene change the loader list is rebuilt, because the
        // loaders of the previous scene were destroyed with it.
        if (SceneName != SceneManager.GetActiveScene().name)
        {
            SceneName = SceneManager.GetActiveScene().name;
            Loaders.Clear();
            ActivedItemPrefabLoader[] Loaderarray = GameObject.FindObjectsOfType<ActivedItemPrefabLoader>();
            foreach (var item in Loaderarray)
            {
                Loaders.Add(item);
            }
        }

        // Upgrade polling and the retry loop run only on every tenth frame.
        if (Time.frameCount % 10 == 0)
        {
            if (ItemUpgradeController.IsAnyItemUpgradeComplete())
            {
                List<string> itemIdlist = ItemUpgradeController.ExtractUpgradedItemIdList();

                foreach (string itemID in itemIdlist)
                {
                    FinshedUpgradeItems.Add(itemID);

                    for (int i = 0; i < Loaders.Count; i++)
                    {
                        if (DALPetItem.GetObjById(itemID).ItemTypeId == Loaders[i].ItemTypeId)
                        {
                            ItemUpgradeFinshed(itemID);
                            break;
                        }
                    }
                }
            }

            for (int i = 0; i < FinshedUpgradeItems.Count; i++)
            {
                foreach (ActivedItemPrefabLoader _Loader in Loaders)
                {
                    if (DALPetItem.GetObjById(FinshedUpgradeItems[i]).ItemTypeId == _Loader.ItemTypeId)
                    {
                        ItemUpgradeFinshed(FinshedUpgradeItems[i]);
                        break;
                    }
                }
            }
        }
    }
}
