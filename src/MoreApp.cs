/*
 * Builds a panel listing other apps from sprites under a Resources path and slides it in or out,
 * hiding the banner ad while it is shown. Each sprite's name is split at the comma into an app
 * name and package. These fill one ListItem child of the grid.
 */
using System.Collections.Generic;
using UnityEngine;

public class MoreApp : MonoBehaviour {

    public static MoreApp instance;

    public string loadpath;
    public GameObject itemPrefab;
    public UIGrid listview;
    private Sprite[] sprites;
    List<ListItem> items = new List<ListItem>();
    public bool IsShow;

    char[] splitchar = new char[] { ',' };


    Vector3 showPos = new Vector3(0, 0);
    Vector3 closePos = new Vector3(0, -1400);

    void Awake ()
    {
        instance = this;
    }

	void Start () {
        IsShow = false;
        sprites = Resources.LoadAll<Sprite>(loadpath);
        initList();
    }
    void initList()
    {
        for (int i = 0; i < sprites.Length; i++)
        {
            Sprite sprite = sprites[i];
            GameObject item = NGUITools.AddChild(listview.gameObject, itemPrefab);
            string spritename = sprite.name;
            // Names must contain a comma, or res[1] throws: "a,b.c" gives app "a" and package
            // "b.c".
            string[] res = spritename.Split(splitchar);
            string appname = res[0];
            string packagename = res[1];
            ListItem temp = item.GetComponent<ListItem>();
            temp.iconSprite = sprite;
            temp.appname = appname;
            temp.packagename = packagename;
            items.Add(temp);
        }
        listview.Reposition ();
    }

    public void showMoreAppPanel()
    {
        IsShow = true;
        if (AdsControl.instace)
        {
            AdsControl.instace.HideBanner();
        }
        // Tweens the panel to showPos over half a second; closing tweens it to closePos, 1400
        // units lower.
        TweenPosition.Begin(gameObject, 0.5f, showPos);
    }

    public void closeMoreAppPanel()
    {
        IsShow = false;
        if (AdsControl.instace)
        {
            AdsControl.instace.ShowBanner();
        }
        TweenPosition.Begin(gameObject, 0.5f, closePos);
    }
}
