/*
 * Turns touch input into moves of a pet model. One finger drags the pet when the press lands on a
 * TouchSpot, which is also clicked, or spins it about Y when the press lands on any other
 * collider. Two or more fingers zoom by pinching. Update reads input and sets state, and
 * LateUpdate applies the queued pinch scale and restarts the idle animation when nothing plays.
 * TouchBegin must come before TouchMove and TouchEnd, because it stores the press point and the
 * pet's starting position and rotation that they offset from.
 */
using UnityEngine;

public class PetTouchControl : MonoBehaviour {
	public GameObject Obj_pet;
	public GLAniController _anictl;
	public static PetTouchControl instance;
	/// <summary>
	/// Set when the press hits a TouchSpot. TouchMove then drags the pet, and TouchEnd skips its
	/// second click.
	/// </summary>
	private bool is_move = false;

	/// <summary>
	/// Set when the press hits a collider with no TouchSpot. If the ray hits nothing, neither flag
	/// is set and the drag does nothing.
	/// </summary>
	private bool is_roation = false;

	private Vector3 begin_position = Vector3.zero;

	private Vector3 begin_pet_positon = Vector3.zero;

	private Vector3 begin_pet_roation = Vector3.zero;

	/// <summary>
	/// 移动的位置
	/// </summary>
	private Vector3 snap_position = Vector3.zero;

	/// <summary>
	/// 播放动画
	/// </summary>
	public bool is_animation = true;

	public UIButton button_pause;

	#region 缩放

	/// <summary>
	/// 缩放的速度
	/// </summary>
	public float moveSpeed = 1f;

	/// <summary>
	/// Zoom counter that moves by 0.1 per pinch frame; scaling is queued only while it is below 10
	/// (zoom in) or above 1 (zoom out).
	/// </summary>
	private float distance = 5f;
	/// <summary>
	/// Touch positions from the previous pinch frame. They start at zero, so the first pinch frame
	/// compares against the distance between two origin points.
	/// </summary>
	private Vector2 oldPosition1;
	private Vector2 oldPosition2;
	/// <summary>
	/// Set by MultipleMove and cleared by LateUpdate, so each pinch frame scales the pet at most
	/// once.
	/// </summary>
	private bool flag;

	#endregion

	private void Awake()
	{
		_anictl = GameObject.FindObjectOfType<GLAniController>();
		instance = this;
	}

	void Start () {
	
	}



	void Update()
	{
		if(Input.touchCount==1)
		{
			Touch touch = Input.GetTouch(0);
			switch(touch.phase)
			{
			case TouchPhase.Began:
				TouchBegin(touch.position);
				break;
			case TouchPhase.Moved:
				TouchMove(touch.position);
				break;
			case TouchPhase.Ended:
				TouchEnd(touch.position);
				break;
			}
		}else if(Input.touchCount>1)
		{
			MultipleMove();
		}
	}
   


	void LateUpdate()
	{
		if(is_animation)
		{
			if(_anictl==null)
			{
				return;
			}if(!_anictl.IsAnimationPlaying())
			{
				// While is_animation is true, idle restarts whenever no animation is playing;
				// PauseAnimation clears the flag to stop this.
				_anictl.MStartIdleAr();
			}
		}

		if(flag)
		{
			Vector3 ss = Obj_pet.transform.localScale;
			// Each axis grows by itself times deltaTime times moveSpeed. At 60 fps a zoom-in frame
			// multiplies the scale by about 1.0167, and a zoom-out frame (moveSpeed -1) multiplies
			// it by about 0.9833.
			Obj_pet.transform.localScale += new Vector3(ss.x*Time.deltaTime*moveSpeed,ss.y*Time.deltaTime*moveSpeed,ss.z*Time.deltaTime*moveSpeed);
			flag = false;
		}

	}

	void TouchBegin(Vector3 position)
	{
		begin_position = position;
		begin_pet_positon = Obj_pet.transform.position;
		begin_pet_roation = Obj_pet.transform.rotation.eulerAngles;


		// The ray is cast from Input.mousePosition.
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit rcHit;
		if( Physics.Raycast(ray, out rcHit))
		{
			TouchSpot pat = rcHit.collider.GetComponent<TouchSpot>();
			if(pat!=null)
			{
				pat.Click(_anictl);
				is_move = true;
			}else{
				is_roation = true;
			}
		}
	}

	void TouchMove(Vector3 position)
	{
		if(is_move)
		{
			MovePet(position);
		}
		if(is_roation)
		{
			RoationPet(position);
		}
	}

	void TouchEnd(Vector3 position)
	{
		bool clicked = is_move;
		is_move = false;
		is_roation = false;
		// A release within 0.1 pixels of the press counts as a tap on a spot, unless the press was
		// on a spot and TouchBegin has already clicked it.
		if(!clicked && Vector3.Distance(begin_position,position)<0.1f)
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit rcHit;
			if( Physics.Raycast(ray, out rcHit))
			{
				TouchSpot pat = rcHit.collider.GetComponent<TouchSpot>();
				if(pat!=null)
				{
					pat.Click(_anictl);
				}
			}
		}
	}





	#region 移动


	/// <summary>
	/// 移动
	/// </summary>
	/// <param name="position">当前点击位置.</param>
	void MovePet(Vector3 position)
	{

		// Moves 0.005 world units per pixel from the starting position, so a 200-pixel drag right
		// moves the pet 1 unit in x. The current z is kept.
		snap_position.Set((position.x - begin_position.x) * 0.005f + begin_pet_positon.x, (position.y - begin_position.y) * 0.005f + begin_pet_positon.y,Obj_pet.transform.position.z);
		Obj_pet.transform.position = snap_position;
	}

	void RoationPet(Vector3 position)
	{
		float k = 0f;
		// Yaw changes by 0.5 degrees per pixel of horizontal drag. Moving 100 pixels right takes
		// 50 degrees off the starting Y angle; x and z angles stay as they were at the press.
		k = begin_pet_roation.y - (position.x - begin_position.x) * 0.5f;
		Obj_pet.transform.rotation = Quaternion.Euler(begin_pet_roation.x,k,begin_pet_roation.z);
	}

	public void ResetPOsition()
	{
		// Does nothing while CamerControl reports its info panel visible.
		if(CamerControl.instance.info_is_visible)
		{
			return;
		}
		// Restores the default pose: position (0,-3,-5), facing 180 degrees about Y, scale 4.
		Obj_pet.transform.position = new Vector3(0f,-3f,-5f);
		Obj_pet.transform.rotation = Quaternion.Euler(new Vector3(0f,180f,0f));
		Obj_pet.transform.localScale = new Vector3(4f,4f,4f);
	}
	#endregion

	public void PauseAnimation()
	{
		if(CamerControl.instance.info_is_visible)
		{
			return;
		}
		// Pausing stops all animations and shows the "bofang" sprite. Resuming only sets the flag
		// and the "zanting" sprite, and LateUpdate then starts idle again.
		if(is_animation)
		{
			is_animation = false;
			_anictl.MStopAll();
			button_pause.normalSprite = "bofang";
		}else{
			is_animation = true;
			button_pause.normalSprite ="zanting";
		}
	}


	#region 缩放

	void MultipleMove()
	{
		Vector2 newposition1 = Input.GetTouch(0).position;
		Vector2 newPosition2 = Input.GetTouch(1).position;
		// Only the first two touches count. A pinch that holds the same distance counts as
		// shrinking.
		if(IsEnlarge(oldPosition1,oldPosition2,newposition1,newPosition2))
		{
			if(distance<10f)
			{
				distance +=0.1f;
				moveSpeed = 1f;
				flag = true;
			}

		}else{

			if(distance>1f)
			{
				distance -=0.1f;
				moveSpeed = -1f;
				flag = true;
			}
		}

		// Stored for the next frame's comparison.
		oldPosition1 = newposition1;
		oldPosition2 = newPosition2;
	}

	bool IsEnlarge(Vector2 oP1,Vector2 oP2,Vector2 nP1,Vector2 nP2)
	{
		// Plain Euclidean distance between the two touches.
		float oldDistance = Mathf.Sqrt((oP1.x-oP2.x)*(oP1.x - oP2.x)+(oP1.y-oP2.y)*(oP1.y-oP2.y));
		float newDistance = Mathf.Sqrt((nP1.x-nP2.x)*(nP1.x - nP2.x)+(nP1.y-nP2.y)*(nP1.y-nP2.y));
		if(oldDistance < newDistance)
		{
			return true;
		}else{
			return false;
		}
	}


	#endregion
}
