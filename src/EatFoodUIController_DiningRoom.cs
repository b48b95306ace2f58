/*
 * Builds the dining room's row of bought foods and handles eating one. ShowFoodItems refreshes
 * BoughtFoodsDictionary (item id to bought count) from the DAL. For no foods it shows a NoFood
 * placeholder, for 3 or fewer a centred static grid, and above that a wrapping grid with arrow
 * buttons. Each food gets one child row named by its item id. Eat is called by
 * FoodSpriteButton_DiningRoom: it checks hunger, lowers the count on the row label and in the
 * dictionary, removes the row when the last one goes, and applies the DAL eat event to the pet's
 * statuses. Update rebuilds the row when it empties.
 */
using UnityEngine;
using System.Collections.Generic;
using DAL;

public class EatFoodUIController_DiningRoom : MonoBehaviour {

	public GameObject NoFoodUI;
	public GameObject FoodUI;
	public GameObject FoodMoveButtons;
	
	public float ItemDistance;
	public GameObject EatOne;
	public GameObject EatMoveTO;
	public GameObject LeftFood;
	public GLAniController _anictl;
	public GameObject middle;

	Vector3 ItemPosition = new Vector3 (0, -180, 0);

	public string FoodTypeID = "T_food";
	public string _StatusId_Hunger = "S_hunger";
	public string[] _anifull = new string[] {"eat-refuse_001"};
	public string[] _sndfull = new string[] {"c/eat-refuse_001"};
	public string[] _anichew = new string[] {"eat-chew_001","eat-chew_002","eat_end"};
	public string[] _sndchew = new string[] {"c/eat-chew_001","c/eat-chew_002","c/eat_end"};

	/// <summary>
	/// Scratch list refilled from the DAL on each rebuild.
	/// </summary>
	List< DAL.DALPetItem> BoughtAllFood =  new List< DAL.DALPetItem>();
	
	/// <summary>
	/// Maps item id to count; a key stays until Eat removes it, because a refresh only adds and
	/// overwrites keys.
	/// </summary>
	Dictionary<string, int> BoughtFoodsDictionary = new Dictionary<string, int> ();
	
	

	void GetBoughtFoodsTypeAndCount()
	{
		BoughtAllFood.Clear();
		DAL.DALItemType.GetObjById (FoodTypeID).FillBoughtItemList(BoughtAllFood, 20);

		foreach (DAL.DALPetItem item in BoughtAllFood)
		{
			// New ids are added and existing ids get the fresh count; ids missing from the DAL
			// list keep their old entry.
			if (!BoughtFoodsDictionary.ContainsKey(item.ItemId))
			{
				BoughtFoodsDictionary.Add(item.ItemId,item.GetBoughtCount());
			}
			else
			{
				BoughtFoodsDictionary[item.ItemId] = item.GetBoughtCount();
			}
		}
	}

	void ShowFoodItems()
	{
		GetBoughtFoodsTypeAndCount();
		//check if food is null
		if (BoughtFoodsDictionary.Count==0)
		{
			
			// With no food, the placeholder goes at z 80 under this grid and the method returns
			// before any row is built.
			FoodMoveButtons.SetActive(false);
			GameObject NoFood = (GameObject) Instantiate(NoFoodUI);
			NoFood.transform.parent = this.transform;
			NoFood.transform.localPosition = new Vector3(0,0,80);
			NoFood.transform.localRotation = Quaternion.identity;
			NoFood.transform.localScale = new Vector3(1,1,1);
			this.GetComponent<UIGrid>().pivot = UIWidget.Pivot.Center;
			this.transform.localPosition = ItemPosition;
			
			return;
			
		}
		
		
		// Up to three rows fit without scrolling, so wrapping and the arrows are off. A fourth
		// food switches to a top-left grid at x -190 with the arrows on.
		if (BoughtFoodsDictionary.Count<=3)
		{
			this.GetComponent<UIWrapContent>().enabled = false;
			FoodMoveButtons.SetActive(false);
			this.GetComponent<UIGrid>().pivot = UIWidget.Pivot.Center;
			this.transform.localPosition = ItemPosition;
		}
		else
		{
			this.GetComponent<UIWrapContent>().enabled = true;

			FoodMoveButtons.SetActive(true);
			this.GetComponent<UIGrid>().pivot = UIWidget.Pivot.TopLeft;
			this.transform.localPosition = new Vector3(-190,-180,0);
		}
		
		foreach (KeyValuePair<string,int> item_type in BoughtFoodsDictionary)
		{
			// Skips a food whose item already exists, so a rebuild adds no duplicates.
			if (this.transform.Find(item_type.Key) != null)
			{
				continue;
			}
			
			// Row for one food. Its name is set to the item id, so Eat's Find(bta_itemid) and the
			// duplicate check above can locate it.
			GameObject modlePrefab= (GameObject)Instantiate(FoodUI);
			modlePrefab.transform.parent = this.transform;
			modlePrefab.transform.localPosition = ItemPosition;
			modlePrefab.transform.localRotation = Quaternion.identity;
			modlePrefab.transform.localScale = new Vector3(1,1,1);
			// The resource id, not the item id, names the picture's sprites.
			string itemResId = DAL.DALPetItem.GetObjById(item_type.Key).GetResourceId();
			modlePrefab.transform.GetComponentInChildren<FoodSpriteButton_DiningRoom>().ItemId = item_type.Key;
			
			UIButton foodPicSpName = modlePrefab.transform.Find("Control - Colored Button - FoodPic").GetComponent<UIButton>();
			modlePrefab.name = item_type.Key;
			modlePrefab.transform.Find("Control - Colored Button - FoodPic").GetComponent<UISprite>().spriteName = itemResId;
			foodPicSpName.normalSprite = itemResId;
			foodPicSpName.hoverSprite = itemResId;
			foodPicSpName.pressedSprite = itemResId;
			foodPicSpName.pressedSprite = itemResId;
			// The label holds the count as plain digits; Eat reads it back with int.Parse.
			modlePrefab.transform.Find("UISlicedSprite - Dish/Sprite - FoodNumber - Background/FoodNumber_Label").
				GetComponent<UILabel>().text = item_type.Value.ToString();
			
		}
		this.GetComponent<UIGrid>().Reposition();

		// Moves the scroll view by minus its own local position plus 10 on z, returning x and y to
		// 0. For example, (120, 0, 0) is moved by (-120, 0, 10).
		GameObject.Find("Scroll View").transform.GetComponent<UIScrollView>().MoveRelative(GameObject.Find("Scroll View").transform.localPosition * (-1)+ new Vector3(0,0,10));
		
		this.GetComponent<UIGrid>().repositionNow = true;
		
	}
	
	/// <summary>
	/// Uses the literal id "S_hunger". When the pet is almost full it plays the refuse animation
	/// (if a controller exists) and reports true, so Eat does nothing.
	/// </summary>
	public bool IsFull()
	{
		if (DAL.DALPetStatus.GetObjById ("S_hunger").IsAlmostFull ()) 
		{
			if(_anictl != null)
			{
				_anictl.MStartInteractiveAnimation(_anifull,_sndfull,false);
			}
			return true;
		}
		else
		{
			return false;
		}
	}
	/// <summary>
	/// EatedFood is the clicked picture sprite carrying FoodSpriteButton_DiningRoom. A null sprite
	/// or a full pet returns before any count or UI change.
	/// </summary>
	public void Eat(GameObject EatedFood,bool clickEat)
	{
		if (EatedFood == null) 
			return; 
		if (IsFull ())
			return;

		string bta_itemid = EatedFood.GetComponent<FoodSpriteButton_DiningRoom>().ItemId;
		GameObject EatedFoodItem = this.transform.Find(bta_itemid).gameObject;
		UILabel CountLabel = EatedFoodItem.transform.Find("UISlicedSprite - Dish/Sprite - FoodNumber - Background/FoodNumber_Label").GetComponent<UILabel>();
		// The count comes from the row's label text, not from the dictionary.
		int CurrentFoodCount = int.Parse(CountLabel.text);

		
		// A click spawns a flying copy (EatOne) beside this grid, with the clicked sprite and a
		// tween from middle to the EatedFoodContainer object. DestroyWithTime is added when the
		// prefab lacks it.
		if (clickEat) 
		{
			GameObject EatOneObj = (GameObject) Instantiate(EatOne);
			if (EatOneObj.GetComponent<DestroyWithTime>() == null)
			{
				EatOneObj.AddComponent<DestroyWithTime>();
			}
			EatOneObj.transform.parent = this.transform.parent;
			EatOneObj.transform.localScale = new Vector3(1,1,1);
			EatOneObj.transform.Find("Sprite").GetComponent<UISprite>().spriteName = EatedFood.GetComponent<UISprite>().spriteName;
			EatOneObj.transform.localPosition = EatedFood.transform.localPosition;
			EatOneObj.transform.Find("Sprite").GetComponent<TweenPosition>().from = middle.transform.localPosition;
			EatOneObj.transform.Find("Sprite").GetComponent<TweenPosition>().to = GameObject.Find("EatedFoodContainer").transform.localPosition;
		}
		
		
		
		// On the last one, the row leaves the dictionary and the grid: it is reparented to the
		// drag-drop root when there is one, with z set to 0. The grid's tween and spring are
		// stopped, then the row and the clicked sprite are destroyed and the grid is re-laid out.
		if (CurrentFoodCount == 1) 
		{
			if (BoughtFoodsDictionary.ContainsKey(bta_itemid))
				BoughtFoodsDictionary.Remove (bta_itemid);
			
			Debug.Log(EatedFood.transform.parent.name);
			Transform RemoveFoodItem = this.transform.Find(bta_itemid);
			if (UIDragDropRoot.root != null)
				RemoveFoodItem.parent = UIDragDropRoot.root;
			Vector3 oldPosition = RemoveFoodItem.localPosition;
			oldPosition.z = 0;
			RemoveFoodItem.localPosition = oldPosition;
			
			//avoid no distance
			TweenPosition ShowFoodItemAsTween = this.GetComponent<TweenPosition>();
			if (ShowFoodItemAsTween != null)
			{
				ShowFoodItemAsTween.enabled = false;
			}
			SpringPosition ShowFoodItemAsSpring = this.GetComponent<SpringPosition>();
			if (ShowFoodItemAsSpring != null)
			{
				ShowFoodItemAsSpring.enabled = false;
			}
			NGUITools.MarkParentAsChanged(RemoveFoodItem.gameObject);
			NGUITools.Destroy(RemoveFoodItem.gameObject);
			// A food dropped into DestroyEatedFood's container is not under its row, so it goes too.
			Destroy(EatedFood);
			
			GameObject.Find("Scroll View").transform.GetComponent<UIScrollView>().MoveRelative(
				GameObject.Find("Scroll View").transform.localPosition * (-1)
				+new Vector3(0,0,10));
			//刷新grid
			this.GetComponent<UIGrid>().repositionNow = true;
			this.GetComponent<UIWrapContent>().SortAlphabetically();
			
		}
		else
		{
			// With more left, a fresh LeftFood button replaces the clicked sprite under the same
			// row, so the row stays clickable.
			GameObject new_food = (GameObject) Instantiate(LeftFood);
			new_food.GetComponent<UISprite>().spriteName = bta_itemid;
			new_food.GetComponent<UIButton>().normalSprite = bta_itemid;
			new_food.transform.parent = this.transform.Find(bta_itemid).gameObject.transform;
			new_food.transform.localScale = new Vector3(1,1,1);
			NGUITools.DestroyImmediate(EatedFood);
			
		}
		// For example, a label of 3 becomes 2 here and is written back below; the dictionary entry
		// drops by one only if it still exists.
		CurrentFoodCount -= 1;
		
		if (BoughtFoodsDictionary.ContainsKey(bta_itemid))
		{
			BoughtFoodsDictionary[bta_itemid] = BoughtFoodsDictionary[bta_itemid] -1;
		}
		
		
		CountLabel.text = CurrentFoodCount.ToString();

		// This lookup runs after the UI counts are lowered. A missing item logs and returns
		// without the Eat event or chew animation.
		DAL.DALPetItem itemRow = DAL.DALPetItem.GetObjById(bta_itemid);
		if(itemRow == null)
		{
			GLConsole.Log("PickFoodLoader:Buy:Not Foud Item Id : " + bta_itemid);
			return ;
		}
		
		// Eat on the DAL row returns the event whose StatusEffectDict is applied to the pet
		// statuses; a null event only prints.
		DAL.DALEvent actionRow = itemRow.Eat();

		if(_anictl != null)
		{			
				_anictl.MStartInteractiveAnimation(_anichew,_sndchew,false);
		}

		if (actionRow != null)
		{
			print(actionRow.ToString());
			DAL.DALPetStatus.UpdateStatusByEffectDict(actionRow.StatusEffectDict);
		}
		else
		{
			print("no eat event for " + itemRow.ItemId);
		}
		
	}
		
		

	
	/// <summary>
	/// Falls back to the scene's GLAniController and to Resources prefabs when fields are
	/// unassigned. The prefab loads come after ShowFoodItems, which does not use them.
	/// </summary>
	void Start () {
		if (_anictl == null) {
			_anictl = GameObject.FindObjectOfType<GLAniController>();
		}
		ShowFoodItems ();
		if (EatOne == null) {
			EatOne = (GameObject)Resources.Load("EatOne");
		}
		if (LeftFood == null) {
			LeftFood = (GameObject)Resources.Load("Control - Colored Button - FoodPic");
		}
	}


	public void Left_Click() {
		Click_Direction (-1);
	}

	public void Right_Click() {
		Click_Direction (1);
	}

	/// <summary>
	/// i must be 1 or -1; any other value becomes 0, which springs the panel to its current x.
	/// </summary>
	void Click_Direction(int i) {
		if (i != 1 && i!= -1) {
			print ("argument must be 1 or -1");
			i = 0;
		}
		var panel = this.transform.parent.GetComponent<UIPanel>();
		int size = this.GetComponent<UIWrapContent>().itemSize;
		
		// Figure out the difference between the panel's position and the scrolled area's position.
		Vector3 pos = -panel.cachedTransform.InverseTransformPoint(this.transform.position);
		pos.z = panel.cachedTransform.localPosition.z;
		// Target x is the panel's x plus one item width per step. For example, x 0 with itemSize
		// 150 on Right_Click gives 150.
		pos.x = panel.cachedTransform.localPosition.x + i*size;
		pos.y = panel.cachedTransform.localPosition.y;
		
		// Springs the parent panel to the target at strength 6, then re-sorts the wrap content
		// once.
		SpringPanel.Begin(this.transform.parent.GetComponent<UIPanel>().cachedGameObject, pos, 6f);
		//WrapContent will continue sorting continuously, if not set this to false
		this.GetComponent<UIWrapContent>().cullContent = false;
		this.GetComponent<UIWrapContent>().SortAlphabetically();
	}

	
	void Update () {
		
		// Hides the arrows when eating leaves three or fewer rows.
		if (transform.childCount <= 3 && FoodMoveButtons.activeSelf) {
			FoodMoveButtons.SetActive(false);
		}

		// An empty grid (after the last food is eaten) triggers a rebuild. Once the placeholder is
		// added there is one child, so this doesn't repeat every frame.
		if (transform.childCount == 0 || 
		    ( transform.Find("Item 0_NoFood") != null && transform.childCount > 1)) {
			ShowFoodItems ();
		}

	}

}
