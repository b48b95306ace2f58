/*
 * Shows a paged panel of promoted games. current_tag selects one of the sprite_bg pages; Left and
 * Right step it with wraparound, raise the selected page above the others, replay its
 * TweenPosition from an offset on the side it enters from, and mark the matching dot in
 * sprite_down_point. Show and Show1 open the panel on the current page, Show also hiding the ad
 * banner; Close shows the banner again, and DownLoad opens the store page for the package mapped
 * to the current page.
 */
using UnityEngine;
using System;

public class UIGameShow : MonoBehaviour {

    public static UIGameShow instance;

    public Sprite[] down_point;

    public GameObject obj;

    public bool IsShow;

    public UI2DSprite[] sprite_bg;

    /// <summary>
    /// Index of the shown page, kept across opens, so the panel reopens on the last page viewed.
    /// </summary>
    int current_tag = 0;

    public UISprite[] sprite_down_point;

 

    string package_name1 = "toy.funny.panda.bubble";

    string package_name2 = "talking.toy.pet.match";

    string package_name3 = "game.funny.match.candy";

    string package_name4 = "com.lily.talking.puppy";



    string package_name5 = "com.forestfruit.crush";

    string package_name6 = "com.talkingpet.pop";

	// Use this for initialization
	void Awake () {
        instance = this;
	
	}
	

	void Start () {

        IsShow = false;

    }

    void WaitToShowGame() {

        Commondata.is_game_show = false;

        // Random.Range with int bounds excludes 3, so the panel opens on one call in three.
        int i =UnityEngine.Random.Range(0, 3);

        if (i == 0) {

            Show1();
        
        }

    }

    public void Show1() {
        
        IsShow = true;

        obj.SetActive(true);

        ChangePanel();
    }

    public void Show() {

        // A pointer over a UGUI element cancels the open.
        if (Commondata.IsMouseOveUGUI)
        {
            return;
        }

        IsShow = true;

        obj.SetActive(true);

        AdsControl.instace.HideBanner();

        ChangePanel();
    
    }

    public void Close() {

        IsShow = false;

        obj.SetActive(false);

        AdsControl.instace.ShowBanner();

    }

    public void Left() {

        current_tag--;

        if (current_tag < 0) {

            // Wraps from the first page to the last; with six pages, 0 goes to 5.
            current_tag = sprite_bg.Length - 1;
        }

        for (int i = 0; i < sprite_bg.Length; i++)
        {
            if (i == current_tag)
            {
                // The selected page draws above the others at depth 60 against 59.
                sprite_bg[i].depth = 60;

                sprite_bg[i].gameObject.GetComponent<TweenPosition>().enabled = true;

                sprite_bg[i].gameObject.GetComponent<TweenPosition>().ResetToBeginning();

                // Pages at index 3 and above start 960 units off, the others 800; the negative
                // offset makes the page enter from the left.
                if (current_tag >= 3)
                {
                    sprite_bg[i].gameObject.GetComponent<TweenPosition>().from.Set(-960, 0, 0);
                }
                else {
                    sprite_bg[i].gameObject.GetComponent<TweenPosition>().from.Set(-800, 0, 0);
                }


                sprite_bg[i].gameObject.GetComponent<TweenPosition>().PlayForward();

            }
            else {
                sprite_bg[i].depth = 59;
            }
        }


        for (int i = 0; i < sprite_down_point.Length; i++)
        {

            if (i == current_tag)
            {
                // down_point[1] names the selected dot's sprite and down_point[0] the rest, so
                // both entries must exist.
                sprite_down_point[i].spriteName = down_point[1].name;
            }
            else {

                sprite_down_point[i].spriteName = down_point[0].name;
            }
        }




    }

    public void Right() {

        current_tag ++;

        // Wraps past the last page back to 0.
        if (current_tag >= sprite_bg.Length) {

            current_tag = 0;
        }



        for (int i = 0; i < sprite_bg.Length; i++)
        {
            if (i == current_tag)
            {
                sprite_bg[i].depth = 60;

                sprite_bg[i].gameObject.GetComponent<TweenPosition>().enabled = true;

                sprite_bg[i].gameObject.GetComponent<TweenPosition>().ResetToBeginning();


                if (current_tag >= 3)
                {
                    // Positive offsets bring the page in from the right.
                    sprite_bg[i].gameObject.GetComponent<TweenPosition>().from.Set(960, 0, 0);
                }
                else {
                    sprite_bg[i].gameObject.GetComponent<TweenPosition>().from.Set(800, 0, 0);

                }


                sprite_bg[i].gameObject.GetComponent<TweenPosition>().PlayForward();

            }
            else
            {
                sprite_bg[i].depth = 59;
            }
        }
        for (int i = 0; i < sprite_down_point.Length; i++)
        {

            if (i == current_tag)
            {
                sprite_down_point[i].spriteName = down_point[1].name;
            }
            else
            {

                sprite_down_point[i].spriteName = down_point[0].name;
            }
        }


    }

    void ChangePanel()
    {

        for (int i = 0; i < sprite_bg.Length; i++)
        {
            if (i == current_tag)
            {
                // Opening uses depths 40 and 39 instead of the 60 and 59 used when paging.
                sprite_bg[i].depth = 40;

                sprite_bg[i].gameObject.GetComponent<TweenPosition>().enabled = true;

                sprite_bg[i].gameObject.GetComponent<TweenPosition>().ResetToBeginning();


                if (current_tag >= 3)
                {
                    sprite_bg[i].gameObject.GetComponent<TweenPosition>().from.Set(960, 0, 0);
                }
                else {
                    sprite_bg[i].gameObject.GetComponent<TweenPosition>().from.Set(800, 0, 0);

                }


                sprite_bg[i].gameObject.GetComponent<TweenPosition>().PlayForward();

            }
            else
            {
                sprite_bg[i].depth = 39;
            }
        }
        for (int i = 0; i < sprite_down_point.Length; i++)
        {

            if (i == current_tag)
            {
                sprite_down_point[i].spriteName = down_point[1].name;
            }
            else
            {

                sprite_down_point[i].spriteName = down_point[0].name;
            }
        }


    }

    public void DownLoad() { 
    
        // Pages 0 to 5 map to the six package names in order; any other index opens nothing.
        switch (current_tag)
        {
            case 0:

                OpenGooglePlay(package_name1);
                break;

            case 1:

                OpenGooglePlay(package_name2);

                break;

            case 2:

                OpenGooglePlay(package_name3);

                break;

            case 3:
                OpenGooglePlay(package_name4);

                break;

            case 4:
                OpenGooglePlay(package_name5);

                break;

            case 5:
                OpenGooglePlay(package_name6);

                break;

        }


    }

    void OpenGooglePlay(string packagename)
    {
        try
        {
            AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");

            AndroidJavaObject uriInstance = uriClass.CallStatic<AndroidJavaObject>("parse", "market://details?id=" + packagename);

            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");

            AndroidJavaObject intentInstance = new AndroidJavaObject("android.content.Intent", intentClass.GetStatic<string>("ACTION_VIEW"), uriInstance);



            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");

            currentActivity.Call("startActivity", intentInstance);



        }
        catch (Exception)
        {

            // Any failure in the Java calls is caught and only logged.
            print("==========Error============");
        }


    }





}
