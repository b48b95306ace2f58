/*
 * One entry in the more-apps list. It shows the icon and name its owner assigns before Start. On
 * the install button's click it logs an analytics event with the package name and opens that
 * package's store page through an Android view intent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class ListItem : MonoBehaviour
{
    public UI2DSprite icon;
    public UILabel appLabel;
    public GameObject installbutton;

    [HideInInspector]
    public Sprite iconSprite;
    [HideInInspector]
    public string appname;
    [HideInInspector]
    public string packagename;

    // Use this for initialization
    void Start()
    {
        // MoreApp sets the fields right after creating this child, before Start runs, so initItem
        // sees them here.
        UIEventListener.Get(installbutton).onClick = installButtonClick;
        initItem ();
    }

    public void initItem ()
    {

        icon.sprite2D = iconSprite;
        appLabel.text = appname;

    }

    public void installButtonClick(GameObject button)
    {
        Debug.Log("package name:" + packagename);

        Analytics.MonoSingleton<Analytics.Flurry>.Instance.LogEvent ("MoreApp", new System.Collections.Generic.Dictionary<string, string> { { "Packagename", packagename } });
        openMarket (packagename);
    }

    public void openMarket(string package)
    {
        // Builds an ACTION_VIEW intent on a market-scheme URI and starts it from the current Unity
        // activity; this needs the Android player, and nothing catches a failure.
        AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
        AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "market://details?id=" + package);
        AndroidJavaClass intentObject = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent", intentObject.GetStatic<string>("ACTION_VIEW"), uriObject);

        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");

        currentActivity.Call("startActivity", intent);
    }

}
