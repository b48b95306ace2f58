/*
 * Loads and displays the item chosen for an item type on the GameObject this component is attached
 * to. The type id is set in the inspector or defaults to the object's name. Load picks either the
 * type's active item or its default item, which is the first in the type's list. LoadByItem clears
 * the object's children, instantiates the item's prefab under it, and forwards each lower item to
 * the first matching loader found in the scene. The material subclass instead swaps one slot of
 * the Renderer's materials. Each path ends by recording the loaded item, which IsLoaded and
 * NotLoadWhenLoaded consult.
 */
using UnityEngine;
using System.Collections.Generic;
using DAL;

/// <summary>
/// Variant that puts the item's resource into one material slot of this object's Renderer instead
/// of instantiating a prefab as children; lower items are not forwarded.
/// </summary>
public class ActivedItemMaterialLoader:ActivedItemPrefabLoader {
	public Material LoadedMaterial;
	public string LoadedResouceId = string.Empty;
	/// <summary>
	/// Index into Renderer.materials to replace; it must be smaller than the renderer's material
	/// count or the assignment throws.
	/// </summary>
	public int MatIndex = 2;

	public new void Start() {
		base.Start();
	}

	/// <summary>
	/// A null item skips the material swap but still clears the recorded item, so the old material
	/// stays visible while IsLoaded becomes false.
	/// </summary>
	public override void LoadByItem(DALPetItem itemObj) {
		if (itemObj != null) {
			Load(itemObj.GetResourceId());
		}
		this.SetLoadedItem(itemObj);
	}

	private void Load(string resoureId)
	{
		// Releases the resource id held from the previous load before it is overwritten, so each
		// swap frees the old material.
		Free();
		this.LoadedResouceId = resoureId;
		LoadedMaterial = ResourceMgr.GetMaterialById(resoureId);
		// Renderer.materials returns a copy of the array, so the slot is changed on the copy and
		// the whole array is assigned back.
		Material[] mats = GetComponent<Renderer>().materials;
		mats[MatIndex] = LoadedMaterial;
		GetComponent<Renderer>().materials = mats;
	}

	private void Free()
	{
		ResourceMgr.FreeMaterialById(LoadedResouceId);
	}
}

public class ActivedItemPrefabLoader : MonoBehaviour {

	/// <summary>
	/// Left empty, GetItemTypeId fills it with the GameObject's name on first use.
	/// </summary>
	public string ItemTypeId = string.Empty;
	public bool LoadDefaultWhenNoActived = true;
	/// <summary>
	/// When true, Load does nothing while an item id is recorded; Unload clears the id so the next
	/// Load runs again.
	/// </summary>
	public bool NotLoadWhenLoaded = true;
	public bool LoadDefaultAlways = false;
	private string m_LoadedItemId;
	private DALPetItem m_loadedItemObj;

	public string LoadedItemId
	{
		get
		{
			return m_LoadedItemId;
		}
	}

	public DALPetItem LoadedItem
	{
		get
		{
			return m_loadedItemObj;
		}
	}

	public void Start() {
		Load ();
	}
	
	/// <summary>
	/// 加载
	/// </summary>
	public void Load() {
		// Called first so ItemTypeId is resolved from the object name before any lookup.
		GetItemTypeId ();
		if (IsLoaded && NotLoadWhenLoaded) {
			return;
		}
		if (LoadDefaultAlways) {
			LoadDefault();
		} else {
			LoadActived();
		}
	}
	public void Unload()
	{
		this.m_LoadedItemId = null;
	}
	
	/// <summary>
	/// find item type id
	/// </summary>
	/// <returns>The item type identifier.</returns>
	public string GetItemTypeId() {
		if (string.IsNullOrEmpty (ItemTypeId)) {
			ItemTypeId = this.name;
		}
		return ItemTypeId;
	}

	/// <summary>
	/// 加载激活项
	/// </summary>
	public void LoadActived() {
		string itemTypeId = GetItemTypeId ();
		DALItemType itemTypeObj = DALItemType.GetObjById (itemTypeId);
		if (itemTypeObj == null) {
			GLConsole.Log("ActivedItemPrefabLoader:LoadAcitved:Not Found Item Type Id : " + itemTypeId + " @scene:"+UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
			return;
		}
		DALPetItem itemObj = GetActivedItemByItemType (itemTypeObj);
		if (itemObj != null) {
			LoadByItem(itemObj);
		} else if (LoadDefaultWhenNoActived) {
			LoadDefault();
		}
	}
	
	/// <summary>
	/// 加载缺省项
	/// </summary>
	public void LoadDefault() {
		string itemTypeId = GetItemTypeId ();
		DALItemType itemTypeObj = DALItemType.GetObjById (itemTypeId);
		if (itemTypeObj == null) {
			GLConsole.Log("ActivedItemPrefabLoader:LoadDefault:Not Found Item Type Id : " + itemTypeId + " @scene:"+UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
			return;
		}
		DALPetItem itemObj = GetDefaultItemByItemType (itemTypeObj);
		if (itemObj == null) {
			GLConsole.Log("ActivedItemPrefabLoader:LoadDefault:Not Found Default Item, Item Type Id : " + itemTypeId + " @scene:"+UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
			return;
		}
		LoadByItem (itemObj);
	}

	public virtual void LoadByItem(DALPetItem itemObj) {
		// Children are removed even when itemObj is null, so passing null empties the slot;
		// Object.Destroy defers the removal to the end of the frame.
		TransformDestroyAllChildrenObject (this.transform);
		if (itemObj != null) {
			LoadAndHangItemPrefabResourceToTransform(itemObj, this.transform);
			List<DALPetItem> lowerItems = itemObj.GetLowerItemList();
			if(lowerItems.Count > 0) {
				// Each lower item goes to the first loader in the scene-wide list whose type id
				// equals the lower item's type id; lower items with no matching loader are
				// skipped.
				ActivedItemPrefabLoader[] list = (ActivedItemPrefabLoader[])UnityEngine.Object.FindObjectsOfType(typeof(ActivedItemPrefabLoader));
				foreach(DALPetItem lowerItem in itemObj.GetLowerItemList()) {
					foreach(ActivedItemPrefabLoader loader in list) {
						if(loader.GetItemTypeId() == lowerItem.GetItemType().ItemTypeId) {
							loader.LoadByItem(lowerItem);
							break;
						}
					}
				}
			}
		}
		this.SetLoadedItem(itemObj);
	}

	public bool IsLoaded
	{
		get
		{
			return !string.IsNullOrEmpty(m_LoadedItemId);
		}
	}

	/// <summary>
	/// 激活物品中的指定类型物品
	/// </summary>
	/// <param name="itemTypeObj">Item type object.</param>
	public static DALPetItem GetActivedItemByItemType(DALItemType itemTypeObj) {
		// Returns the first item in list order whose IsActive is true, or null when none is.
		List<DALPetItem> itemList = itemTypeObj.GetItemList ();
		foreach (DALPetItem itemObj in itemList) {
			if (itemObj.IsActive ()) {
				return itemObj;
			}
		}

		return null;
	}
	/// <summary>
	/// 获取指定类型的缺省物品
	/// </summary>
	/// <returns>The default item by item type.</returns>
	/// <param name="itemTypeObj">Item type object.</param>
	public static DALPetItem GetDefaultItemByItemType(DALItemType itemTypeObj) {
		// The default is simply index 0 of the type's item list; an empty list yields null.
		List<DALPetItem> itemList = itemTypeObj.GetItemList ();
		if (itemList.Count > 0) {
			return itemList [0];
		}
		return null;
	}

	public static void LoadAndHangItemPrefabResourceToTransform(DALPetItem itemObj, Transform trans) {
		if (string.IsNullOrEmpty(itemObj.GetResourceId())) {
			return;
		}
		GameObject itemPrefab = itemObj.GetResourceObj() as GameObject;
		if (itemPrefab == null) {
			return;
		}
		InstGameObjectToTransform(itemPrefab, trans);
	}

	/// <summary>
	/// Setting transform.parent keeps world placement, so the prefab's own local position, rotation
	/// and scale are captured first and reapplied under the new parent.
	/// </summary>
	public static void InstGameObjectToTransform(GameObject ago, Transform trans) {
		GameObject itemPrefabInst = (GameObject) GameObject.Instantiate(ago);
		Vector3 pos = itemPrefabInst.transform.localPosition;
		Quaternion rot = itemPrefabInst.transform.localRotation;
		Vector3 scale = itemPrefabInst.transform.localScale;
		itemPrefabInst.transform.parent = trans;
		itemPrefabInst.transform.localPosition = pos;
		itemPrefabInst.transform.localRotation = rot;
		itemPrefabInst.transform.localScale = scale;
	}

	public static void TransformDestroyAllChildrenObject(Transform trans) {
		foreach(Transform childTrans in trans) {
			Object.Destroy(childTrans.gameObject);
		}
	}

	/// <summary>
	/// Item and id are kept together; the id is what IsLoaded tests.
	/// </summary>
	protected void SetLoadedItem(DALPetItem itemObj) {
		m_loadedItemObj = itemObj;
		if (itemObj != null) {
			m_LoadedItemId = itemObj.ItemId;
		} else {
			m_LoadedItemId = null;
		}
	}

	public void Test_LoadByItemId(string itemid)
	{
		DALPetItem itemObj = DALPetItem.GetObjById (itemid);
		this.LoadByItem (itemObj);
		if (itemObj != null) {
			print ("resourceId : " + itemObj.GetResourceId());
		} else {
			Debug.LogError("Not Found Item Id : "+itemid);
		}
		print ("LoadedResourcesCount : " + ResourceMgr.LoadedResourcesCount ());
	}

	public void Test_LoadByResourceId(string resourceid)
	{
		// Only warns for the material variant, since this path instantiates a prefab as children
		// rather than setting a material.
		if(this.GetType() == typeof(ActivedItemMaterialLoader)) {
			Debug.LogWarning("type error : "+this.GetType());
		}

		ActivedItemPrefabLoader.TransformDestroyAllChildrenObject (this.transform);
		GameObject obj = ResourceMgr.GetResourceById(resourceid);
		if (obj != null) {
			ActivedItemPrefabLoader.InstGameObjectToTransform(obj, this.transform);
		} else {
			Debug.LogError("Not Found Resource : "+resourceid);
		}
		print ("LoadedResourcesCount : " + ResourceMgr.LoadedResourcesCount ());
	}
}
