/*
 * Shows a launch splash under the given parent. It keeps whichever of its two background images
 * has the aspect ratio nearest the screen's and destroys the other. Three seconds later it fades
 * the kept image out, calls the disappear callback and destroys itself. Create must be used so
 * Init runs and sets m_Bg.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class LaunchImage : MonoBehaviour
{

    public static LaunchImage Create(RectTransform parent, Action<LaunchImage> dispearEvent)
    {
        LaunchImage launchImage = null;
        GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/UI/LaunchImage"), parent);
        launchImage = obj.GetComponent<LaunchImage>();
        launchImage.Init(dispearEvent);
        return launchImage;
    }


    [SerializeField]
    private Image m_LongBg;
    [SerializeField]
    private Image m_ShotBg;
    private bool m_IsDestory = false;
    private Image m_Bg;
    private Action<LaunchImage> m_DispearEvent;

    private void Init(Action<LaunchImage> dispearEvent)
    {
        m_DispearEvent = dispearEvent;
        var screenWidth = Screen.width;
        var screenHeight = Screen.height;
        //长版图的比例
        float longBgScale = 2436.0f / 1125.0f;
        //短版图比例
        float shortBgScale = 16.0f / 9.0f;
        // The two sides are swapped so height is always the longer side, which makes the ratio the
        // same in either orientation; a 1920x1080 landscape screen becomes 1080x1920, ratio about
        // 1.78.
        if (screenHeight < screenWidth)
        {
            screenWidth = Screen.height;
            screenHeight = Screen.width;
        }
        float curScale = (float)screenHeight / screenWidth;
        var distanceToLong = Mathf.Abs(longBgScale - curScale);
        var distanceToShort = Mathf.Abs(shortBgScale - curScale);
        // A 2436x1125 screen gives about 2.165, distance 0 to the long ratio, so the long image is
        // kept; a 1.78 screen keeps the short one; a tie keeps the long one.
        if (distanceToLong > distanceToShort)
        {
            Destroy(m_LongBg.gameObject);
            m_Bg = m_ShotBg;
        }
        else
        {
            Destroy(m_ShotBg.gameObject);
            m_Bg = m_LongBg;
        }
        // The method is called by name three seconds after Init; it only raises the flag that
        // Update's fade checks.
        Invoke("DelaySwitchMain", 3f);

    }

    private void DelaySwitchMain()
    {
        m_IsDestory = true;
    }

    private void Update()
    {
        if (m_IsDestory)
        {
            //慢慢快灰
            var nextA = Mathf.Lerp(m_Bg.color.a, 0, 0.1f);
            // Each frame alpha moves 10% of the way to zero, so from 1 it falls below 0.1 after 22
            // frames (0.9^22 is about 0.098); RGB is forced to white.
            m_Bg.color = new Color(1, 1, 1, nextA);
            if (nextA < 0.1f)
            {
                if (m_DispearEvent != null)
                {
                    m_DispearEvent(this);
                }
                Destroy(gameObject);
            }
        }
    }
}
