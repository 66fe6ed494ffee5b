/*
 * Runs a horizontal selector whose items sit in a row, m_ItemOffsetX apart, under m_ItemNode.
 * Pointer down stores the press position. On pointer up, a swipe steps to the neighbouring item
 * and a tap is hit-tested against each item; both paths end in ScrollToIndex. That method raises
 * the select callback at once and sets a target that FixedUpdate eases m_ItemNode toward, which
 * brings the chosen item to the node's origin.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ScrollSelectBar : MonoBehaviour, IPointerDownHandler,IPointerUpHandler
{
    [SerializeField]
    private RectTransform m_ItemNode = null;

    private float m_ItemOffsetX;
    private Vector2 m_PointerDownPos;
    private int m_CurSelectIndex = 0;
    private List<GameObject> m_GobjList = new List<GameObject>();

    private Action<GameObject> m_SelectEvent;

    private bool m_IsScrolling = false;
    private Vector2 m_ScrollTargetPos;

    private Camera m_Cam;

    public static ScrollSelectBar Create(float offsetX, RectTransform parent)
    {
        ScrollSelectBar bar = null;
        GameObject gobj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/UI/ScrollSelectBar"), parent);
        bar = gobj.GetComponent<ScrollSelectBar>();
        bar.Init(offsetX);
        return bar;
    }

    /// <summary>
    /// 设置选中事件
    /// </summary>
    public void SetSelectEvent(Action<GameObject> selectEvent)
    {
        m_SelectEvent = selectEvent;
    }

    private void Init(float offsetX)
    {
        m_ItemOffsetX = offsetX;

        Canvas cav = GetComponentInParent<Canvas>();
        // The tap hit test projects through the canvas's world camera, or through the main camera
        // when the canvas has none.
        m_Cam = cav.worldCamera;
        if (m_Cam == null)
        {
            m_Cam = Camera.main;
        }
    }

    private void FixedUpdate()
    {
        if(m_IsScrolling)
        {
            // Each fixed step halves the remaining distance. From 217 units away it takes 10 steps
            // to get within the stop threshold of about 0.316 (0.1 squared distance).
            Vector2 pos = Vector2.Lerp(m_ItemNode.anchoredPosition, m_ScrollTargetPos, 0.5f);
            m_ItemNode.anchoredPosition = pos;
            float xOff = pos.x - m_ScrollTargetPos.x;
            float yOff = pos.y - m_ScrollTargetPos.y;
            if (xOff * xOff + yOff * yOff < 0.1f)
            {
                m_IsScrolling = false;
            }
        }
    }

    /// <summary>
    /// 添加item
    /// </summary>
    public void AddItem(GameObject gobj)
    {
        int index = m_GobjList.Count;
        gobj.transform.SetParent(m_ItemNode);
        (gobj.transform as RectTransform).anchoredPosition = new Vector2(index * m_ItemOffsetX, 0);
        m_GobjList.Add(gobj);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        m_PointerDownPos = eventData.position;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // Moves of more than 10 px either way count as swipes and step the selection; only
        // near-stationary releases are treated as clicks.
        if (eventData.position.x - m_PointerDownPos.x > 10)
        {
            ToRight();
        }
        else if(eventData.position.x - m_PointerDownPos.x < -10)
        {
            ToLeft();
        }
        else
        {
            Debug.Log("点击屏幕坐标:" + eventData.position);
            int leng = m_GobjList.Count;
            for (int i = 0; i < leng; i++)
            {
                // The hit box is centred on the item in the item's local space, one offset wide
                // and as tall as the bar; both corners are projected to screen space.
                float height = (transform as RectTransform).rect.height;
                Vector3 leftBottom = m_GobjList[i].transform.localToWorldMatrix.MultiplyPoint(new Vector3(-m_ItemOffsetX * 0.5f, -height * 0.5f));
                Vector3 leftBottomScreen = m_Cam.WorldToScreenPoint(leftBottom);

                Vector3 rightTop = m_GobjList[i].transform.localToWorldMatrix.MultiplyPoint(new Vector3(m_ItemOffsetX * 0.5f, height * 0.5f));
                Vector3 rightTopScreen = m_Cam.WorldToScreenPoint(rightTop);

                if (eventData.position.x > leftBottomScreen.x && eventData.position.x < rightTopScreen.x
                    && eventData.position.y > leftBottomScreen.y && eventData.position.y < rightTopScreen.y)
                {
                    Debug.Log("点击到item" + i);
                    ScrollToIndex(i);
                }
            }
        }
    }

    private void ToRight()
    {
        Debug.Log("向右");
        // A swipe to the right moves to the previous item, clamped at 0; the callback still fires
        // even when the index does not change.
        if (m_CurSelectIndex > 0)
        {
            m_CurSelectIndex--;
        }
        ScrollToIndex(m_CurSelectIndex);
    }

    private void ToLeft()
    {
        Debug.Log("向左");
        // A swipe to the left moves to the next item, clamped at the last index.
        if (m_CurSelectIndex < m_GobjList.Count - 1)
        {
            m_CurSelectIndex++;
        }
        ScrollToIndex(m_CurSelectIndex);
    }

    //滚动到某ID
    private void ScrollToIndex(int index)
    {
        m_CurSelectIndex = index;
        if(m_SelectEvent != null)
        {
            // The callback fires before scrolling starts. With no items, a swipe still arrives
            // here with index 0, and reading the list throws.
            m_SelectEvent(m_GobjList[index]);
        }

        m_IsScrolling = true;
        m_ScrollTargetPos = new Vector2(-index * m_ItemOffsetX, 0);
    }
}
