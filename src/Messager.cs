/*
 * Shows queued messages one at a time in a GUIText, with the font growing and then shrinking over
 * ShowDuration seconds, and turns earned coins into such messages. Update takes at most one
 * message every MinDelayTime seconds, polls CoinsEarnerController and credits coins through
 * DAL.DALPetExp.AddCoin, then animates the font. StartEffect restarts the animation, plays a
 * particle effect and a coin sound, and StopEffect hides the text when time runs out. The queue is
 * static, so every instance shares it.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class Messager : MonoBehaviour
{
	public float        MinDelayTime = 1.0f;
	public float        ShowDuration = 3.0f;
	public int          MaxGUIFontSize = 34;
	public string       CurrentMessage;
	public float        LastTime = 0.0f;
    private int          coin_count;

    public float m_dt;
	public float m_dv;
	public float r = 0.4f;
	public float v;

	private static Queue<string> MessageQueue = new Queue<string>();

    public ParticleSystem one_effect;
    public ParticleSystem overone_effect;
    public AudioSource coin_sound;

	private void Start()
	{
		// The largest font size scales with screen width; a 1080-pixel screen gives 108.
		MaxGUIFontSize = Screen.width / 10;
	}

	private void Update()
	{
		if (LastTime + MinDelayTime <= Time.time)
		{
			
			DisplayNextMessage();
			// LastTime resets even when the queue is empty, so a new message can wait up to
			// MinDelayTime before it shows.
			LastTime = Time.time;
		}

        if (CoinsEarnerController.IsEarned() == true)
        {
            int count = CoinsEarnerController.ExtractCoins();
            coin_count = count;
            // The translated term is used as a format string, with count filling its {0}.
            PutMessage(string.Format(I2.Loc.LocalizationManager.GetTermTranslation("messager_earncoin_{0}") , count));
            DAL.DALPetExp.AddCoin(count);
        }

		if (m_dt >= ShowDuration)
		{
			StopEffect();
		}
		else
		{
			m_dt += Time.deltaTime;
			// The font size curve over normalized time m_dv: it rises linearly to 1 (the full
			// MaxGUIFontSize) at r, then falls linearly to 0 at 1. With r=0.4, e.g.
			// m_dv=0.7 gives v=0.5.
			m_dv = Mathf.Clamp01(m_dt / ShowDuration);
			if (m_dv < r)
			{
				v = m_dv / r;
			}
			else
			{
				v = 1.0f - ((m_dv - r) / (1.0f - r));
			}
			// The +1 keeps the size at least 1 when v is 0. With a maximum of 108 and v at 0.5,
			// the size is 55.
			GetComponent<GUIText>().fontSize = (int)(MaxGUIFontSize * v) + 1;	
		}
	}

	private void DisplayNextMessage()
	{
        
        if (MessageQueue.Count <= 0)
        {
            return;
        }

        CurrentMessage = MessageQueue.Dequeue();

        GetComponent<GUIText>().text = CurrentMessage;

        StartEffect(coin_count);
	}

	private void StartEffect(int count)
	{
		m_dt = 0.0f;
		GetComponent<GUIText>().enabled = true;
		GetComponent<GUIText>().fontSize = MaxGUIFontSize;

        // count is coin_count from the latest extraction. Three coins or fewer play one_effect,
        // and more play overone_effect.
        if (count <= 3)
        {
            one_effect.Play();
        }
        else
        {
            overone_effect.Play();
        }
        coin_sound.Play();
	}

	private void StopEffect()
	{
		GetComponent<GUIText>().enabled = false;
    }

	public static void PutMessage(string msg)
	{
        MessageQueue.Enqueue(msg);
    }
}
