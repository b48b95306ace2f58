/*
 * Counts CountTotal down once a second after StartCount, writing hours, minutes and seconds to a
 * label and the elapsed fraction to a progress bar; at zero it plays the effect and hides the
 * parent object.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestUpgradeFur : MonoBehaviour
{

    public int CountTotal = 1800;


    public UILabel L_TimeCountShow;

    public UIProgressBar P_TimeProgressBar;

    public ParticleSystem UpgradeEffect;

    float StartTime;

    float NowTime;

    int Total;

    bool start;
    // Use this for initialization
    void Start()
    {
        // Total keeps the starting count, which is the denominator for the progress value.
        Total = CountTotal;
    }

    public void StartCount()
    {
        StartTime = Time.time;
        // This toggles the flag, so a second call pauses the countdown.
        start = !start;
    }


    void CountDown()
    {
        CountTotal--;

        if (0 < CountTotal)
        {
            string temp = string.Empty;

            int hrs = CountTotal / 3600;
            int min = (CountTotal % 3600) / 60;
            // For example, 3725 gives 1, 2 and 5; hours and minutes are left out when they are
            // zero.
            int sec = (CountTotal % 3600) % 60;


            if (hrs > 0)
            {
                temp += hrs.ToString() + "小时";
            }

            if (min > 0)
            {
                temp += min.ToString() + "分";
            }

            temp += sec.ToString() + "秒";

            L_TimeCountShow.text = temp;

            // With Total 1800 and 1799 left, the bar reads about 0.0006.
            P_TimeProgressBar.value = 1.0f - (float)CountTotal / (float)Total;

            print(P_TimeProgressBar.value);

        }

        else if (CountTotal == 0)
        {
            UpgradeEffect.Play(true);
            transform.parent.gameObject.SetActive(false);
        }

    }
    // Update is called once per frame
    void Update()
    {
        NowTime = Time.time;

        if (NowTime - StartTime >= 1 && start && CountTotal >= 0)
        {
            StartTime = NowTime;

            CountDown();
        }
    }
}
