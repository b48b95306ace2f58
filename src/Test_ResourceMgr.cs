/*
 * Drives a resource-loading test. On the first Update it finds every ActivedItemPrefabLoader,
 * orders them by item type id and starts any that are not yet loaded. ChangeSceneUI draws buttons
 * that cycle which child of ScenesFbxHolder is active. For each furniture loader in that child, it
 * also draws buttons that step to another item of the same type or switch the loaded item on or
 * off. Item changes unload every loader and reload the others, so DAL's active-item state is shown
 * in the scene.
 */
using UnityEngine;
using DAL;
using System;
using System.Collections.Generic;

public class Test_ResourceMgr : MonoBehaviour
{
    public int LoadedResourcesCount;
    public ActivedItemPrefabLoader[] Loaders;
    public GLIptController iptCtl;

    public bool ReStart = true;

    public bool ShowClothUI = true;
    public bool ShowSceneUI = true;

    public string currentSceneName = string.Empty;
    public ActivedItemPrefabLoader[] FurnitureLoaders = new ActivedItemPrefabLoader[0];

    public void LoadAll()
    {
        Loaders = FindObjectsOfType<ActivedItemPrefabLoader>();
        for(int i=0;i<Loaders.Length;i++)
        {
            // This is a bubble sort: each inner pass carries the smallest remaining type id down
            // to index i, which gives ascending order by string CompareTo.
            for (int j = Loaders.Length - 1; j > i; j--)
            {
                if (Loaders[j].GetItemTypeId().CompareTo(Loaders[j-1].GetItemTypeId()) < 0)
                {
                    ActivedItemPrefabLoader temp = Loaders[j];
                    Loaders[j] = Loaders[j - 1];
                    Loaders[j - 1] = temp;
                }
            }
        }

        foreach (ActivedItemPrefabLoader load in Loaders)
        {
            if (!load.IsLoaded)
            {
                load.Start();
            }
        }
    }

    void Start()
    {
        DAL.DALPetExp.Load();
        DAL.DALEvent.TestData();
    }

    void Update()
    {
        LoadedResourcesCount = DAL.ResourceMgr.LoadedResourcesCount();
        if (ReStart)
        {
            ReStart = false;
            LoadAll();
        }
    }

    void ChangeSceneUI()
    {
        if (currentSceneName == string.Empty)
        {
            // The first call selects the first scene child. If ScenesFbxHolder is missing or has
            // no children, the exception is caught and the name becomes notFound, so the attempt
            // is not repeated.
            try
            {
                ChangeScene(0);
            }
            catch
            {
                currentSceneName = "notFound";
            }
        }
        GUILayout.BeginHorizontal();
        GUILayout.Label("场景资源测试：");
        if (GUILayout.Button("<"))
        {
            ChangeScene(-1);
        }
        GUILayout.Label(currentSceneName);
        if (GUILayout.Button(">"))
        {
            ChangeScene();
        }
        GUILayout.EndHorizontal();
        foreach (ActivedItemPrefabLoader loader in FurnitureLoaders)
        {
            this.GUIChangeItem(loader);
        }
    }

    void ChangeScene(int dir = 1)
    {

        Transform t_scenesPar = GameObject.Find("/ScenesFbxHolder").transform;
        int count = t_scenesPar.childCount;
        int i = 0;
        foreach (Transform t_child in t_scenesPar)
        {
            if (t_child.name == currentSceneName)
            {
                t_child.gameObject.SetActive(false);
                break;
            }
            i++;
        }

        //loop select
        i = (i + dir + count) % count;

        Transform t_current = t_scenesPar.GetChild(i);
        currentSceneName = t_current.name;
        t_current.gameObject.SetActive(true);
        FurnitureLoaders = t_current.GetComponentsInChildren<ActivedItemPrefabLoader>();
    }

    void GUIChangeItem(ActivedItemPrefabLoader loader)
    {
        GUILayout.BeginHorizontal();
        GUILayout.Label(loader.GetItemTypeId());
        if (GUILayout.Button("<"))
        {
            ChangeItem(loader, -1);
        }
        GUILayout.Label(loader.LoadedItemId + (loader.LoadedItem == null ? string.Empty : " " + loader.LoadedItem.GetResourceId() + " " + loader.LoadedItem.ItemAboutSID));

        if (GUILayout.Button(">"))
        {
            ChangeItem(loader, 1);
        }
        if (loader.LoadedItem != null && loader.LoadedItem.IsActive())
        {
            if (GUILayout.Button("Off"))
            {
                // Turning an item off reloads the active items of the other types first, then this
                // loader's own.
                DAL.DALPetItem.GetObjById(loader.LoadedItemId).UnActive();

                foreach (ActivedItemPrefabLoader temp in Loaders)
                {
                    if (loader.GetItemTypeId() != temp.GetItemTypeId())
                    {
                        temp.LoadActived();
                    }
                }

                loader.LoadActived();
            }
        }
        else
        {
            if (GUILayout.Button("On"))
            {
                DAL.DALPetItem.GetObjById(loader.LoadedItemId).Active();
            }
        }
        GUILayout.EndHorizontal();

    }
    public void ChangeItem(ActivedItemPrefabLoader loader, int dir = 1)
    {
        DAL.DALItemType itemType = DAL.DALItemType.GetObjById(loader.GetItemTypeId());
        if (itemType == null)
        {
            return;
        }
        List<DAL.DALPetItem> itemList = itemType.GetItemList();
        if (itemList.Count == 0)
        {
            return;
        }
        int currentIdx = 0;
        // If the loaded id is not in the list, currentIdx ends at Count.
        for (currentIdx = 0; currentIdx < itemList.Count; currentIdx++)
        {
            if (itemList[currentIdx].ItemId == loader.LoadedItemId)
            {
                break;
            }
        }
        // Choosing a top or pants activates the first dress item.
        if (loader.ItemTypeId == "T_top" || loader.ItemTypeId == "T_pants")
        {
            DAL.DALItemType t_dress = DAL.DALItemType.GetObjById("T_dress");
            t_dress.GetItemList()[0].Active();
        }


        // Every loader is unloaded, then loaders of the other types reload. This loader instead
        // loads the item that FindNextIndex picks from currentIdx in direction dir.
        foreach (ActivedItemPrefabLoader temp in Loaders)
        {
            temp.Unload();
        }

        //reload
        foreach (ActivedItemPrefabLoader temp in Loaders)
        {
            if (loader.GetItemTypeId() != temp.GetItemTypeId())
            {
                temp.Load();
            }
        }

        int next = DAL.DALPetItem.FindNextIndex(itemList, currentIdx, dir, false);
        loader.LoadByItem(itemList[next]);
    }



}
