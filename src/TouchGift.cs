/*
 * Drives a gift button tied to rewarded video ads. Update polls every five seconds until the
 * "rewardedVideo" placement is ready, then enables the button's TweenPosition; Click shows the
 * video, and ResetPosition replays the tween on the instance last set in Awake.
 */
using UnityEngine;

public class TouchGift : MonoBehaviour {

    public static TouchGift instace=null;

    public Animator animator;

    float time_add = 0;

    bool is_load_gift = true;

	// Use this for initialization
	void Awake () {
        instace =this ;
	}
	
    void Start()
    {
    }

    public void Click() {

        AdsVedio.instace.Show();

    }

    public void Touch() {
    
    
    }

    void Update() 
    {

        if (is_load_gift)
        {
            time_add+=Time.deltaTime;
            if (time_add >= 5.0f) {
                time_add = 0;
                // Once ready, is_load_gift turns false and polling stops for good.
                if (UnityEngine.Advertisements.Advertisement.IsReady("rewardedVideo"))
                {
                    gameObject.GetComponent<TweenPosition>().enabled = true;
                    is_load_gift = false;
                }
            
                    
            }
        
        }



    
    }


    public void ResetPosition() {
        if (instace != null)
        {
            instace.gameObject.GetComponent<TweenPosition>().enabled = true;
            instace.gameObject.GetComponent<TweenPosition>().ResetToBeginning();
            instace.gameObject.GetComponent<TweenPosition>().PlayForward();
        }
    
    }

    public void WaitAnimation() {
        AnimtionOther();
    }

    void AnimtionOther() {

        animator.enabled = true;


    }


}
