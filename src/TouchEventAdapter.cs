/*
 * Turns touch input, or mouse input when Helper.IsIphonePlatform returns false, into single- and
 * two-point began, moved and ended callbacks. Owners set these callbacks with SetSingleTouchEvent
 * and SetDoubleTouchEvent. Each frame Update reads input and calls protected virtual handlers that
 * subclasses may override. The handlers raise the matching callback and keep m_IsSingleTouching
 * and m_IsDoubleTouching, which gate moves so they are reported only between a began and an end.
 * With the mouse, the left button acts as the single touch and the right button as the two-point
 * touch.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 触摸事件适配器 手机又不是MouseEvent
/// </summary>
public class TouchEventAdapter : MonoBehaviour
{
    /// <summary>
    /// 手机上是否有单次的触摸 
    /// 电脑上相当于按住左键滑动
    /// </summary>
    private bool m_IsSingleTouching = false;

    /// <summary>
    /// 手机上是否有两次的触摸 
    /// 电脑上相当于按住右键滑动
    /// </summary>
    private bool m_IsDoubleTouching = false;

    /// <summary>
    /// 单次点击开始
    /// </summary>
    protected Action<Vector3> m_SingleTouchBeganEvent;
    /// <summary>
    /// 单次点击移动
    /// </summary>
    protected Action<Vector3> m_SingleTouchMovedEvent;
    /// <summary>
    /// 单次点击结束
    /// </summary>
    protected Action<Vector3> m_SingleTouchEndedEvent;


    /// <summary>
    /// 两次点击开始
    /// </summary>
    protected Action<Vector3, Vector3> m_DoubleTouchBeganEvent;
    /// <summary>
    /// 两次点击移动
    /// </summary>
    protected Action<Vector3, Vector3> m_DoubleTouchMovedEvent;
    /// <summary>
    /// 两次点击结束
    /// </summary>
    protected Action<Vector3, Vector3> m_DoubleTouchEndedEvent;

    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// 设置单点触碰事件
    /// </summary>
    public void SetSingleTouchEvent
              (Action<Vector3> touchBeganEvent, Action<Vector3> touchMovedEvent, Action<Vector3> touchEndedEvent)
    {
        // Any callback may be null; every handler checks for null before invoking it.
        m_SingleTouchBeganEvent = touchBeganEvent;
        m_SingleTouchMovedEvent = touchMovedEvent;
        m_SingleTouchEndedEvent = touchEndedEvent;
    }

    /// <summary>
    /// 设置两点触碰事件
    /// </summary>
    public void SetDoubleTouchEvent
              (Action<Vector3, Vector3> touchBeganEvent, Action<Vector3, Vector3> touchMovedEvent, Action<Vector3, Vector3> touchEndedEvent)
    {
        m_DoubleTouchBeganEvent = touchBeganEvent;
        m_DoubleTouchMovedEvent = touchMovedEvent;
        m_DoubleTouchEndedEvent = touchEndedEvent;
    }

    // Update is called once per frame
    void Update()
    {
        if (Helper.IsIphonePlatform())
        {
            // Exactly one touch takes the single path; two or more take the two-point path and use
            // only the first two touches.
            if (Input.touchCount == 1)
            {
                Touch touch = Input.GetTouch(0);

                switch (touch.phase)
                {
                    case TouchPhase.Began:

                        // A touch that starts over UI is ignored; as with the mouse, moves are reported
                        // only while a touch that started outside UI is held.
                        if (!EventSystem.current.IsPointerOverGameObject(touch.fingerId))
                        {
                            SingleTouchBegan(touch.position);
                        }

                        break;
                    // A finger held still reports nothing.
                    case TouchPhase.Stationary:
                        break;
                    case TouchPhase.Moved:
                        if (m_IsSingleTouching)
                        {
                            SingleTouchMove(touch.position);
                        }
                        break;
                    case TouchPhase.Ended:
                        // The end callback fires for every touch that ends, including one that
                        // began over UI and so raised no began callback.
                        SingleTouchEnd(touch.position);
                        break;
                    case TouchPhase.Canceled:
                        SingleTouchEnd(touch.position);
                        break;
                }
            }
            else if (Input.touchCount >= 2)
            {
                Touch touch1 = Input.touches[0];
                Touch touch2 = Input.touches[1];

                // The two-point gesture follows only the second touch's phase. It begins when the
                // second finger lands, and a move of the first finger alone, while the second is
                // held still, is not reported.
                switch (touch2.phase)
                {
                    case TouchPhase.Began:
                        DoubleTouchBegan(touch1.position, touch2.position);
                        break;
                    case TouchPhase.Moved:
                        if (m_IsDoubleTouching)
                        {
                            DoubleTouchMove(touch1.position, touch2.position);
                        }
                        break;
                    case TouchPhase.Ended:
                        DoubleTouchEnd(touch1.position, touch2.position);
                        break;
                    case TouchPhase.Canceled:
                        DoubleTouchEnd(touch1.position, touch2.position);
                        break;
                }
            }
        }
        else
        {
            if (Input.GetMouseButtonUp(0))
            {
                SingleTouchEnd(Input.mousePosition);
            }
            else if (Input.GetMouseButtonDown(0))
            {

                if (!EventSystem.current.IsPointerOverGameObject())
                {
                    SingleTouchBegan(Input.mousePosition);
                }

            }
            else if (m_IsSingleTouching)
            {
                // While the left button is held after a press that began outside UI, a move is
                // raised every frame, whether or not the mouse moved.
                SingleTouchMove(Input.mousePosition);
            }

            if (Input.GetMouseButtonUp(1))
            {
                // The right button stands in for two fingers: the first point is fixed at
                // Vector3.zero and the second follows the mouse. Unlike the left button, its press
                // is not filtered against UI.
                DoubleTouchEnd(Vector3.zero, Input.mousePosition);
            }
            else if (Input.GetMouseButtonDown(1))
            {
                DoubleTouchBegan(Vector3.zero, Input.mousePosition);
            }
            else if (m_IsDoubleTouching)
            {
                DoubleTouchMove(Vector3.zero, Input.mousePosition);
            }
        }
    }

    /// <summary>
    /// 单次点击，触碰开始
    /// </summary>
    protected virtual void SingleTouchBegan(Vector3 touchPos)
    {
        m_IsSingleTouching = true;

        if (m_SingleTouchBeganEvent != null)
        {
            m_SingleTouchBeganEvent(touchPos);
        }
    }

    /// <summary>
    /// 单次点击，触碰移动
    /// </summary>
    protected virtual void SingleTouchMove(Vector3 touchPos)
    {
        if (m_SingleTouchMovedEvent != null)
        {
            m_SingleTouchMovedEvent(touchPos);
        }
    }

    /// <summary>
    /// 单次点击，触碰结束
    /// </summary>
    protected virtual void SingleTouchEnd(Vector3 touchPos)
    {
        if (m_SingleTouchEndedEvent != null)
        {
            m_SingleTouchEndedEvent(touchPos);
        }

        // Cleared after the callback, so no moves are reported until the next began.
        m_IsSingleTouching = false;
    }

    /// <summary>
    /// 两次点击，触碰开始
    /// </summary>
    protected virtual void DoubleTouchBegan(Vector3 touchPos1,Vector3 touchPos2)
    {
        m_IsDoubleTouching = true;

        if (m_DoubleTouchBeganEvent != null)
        {
            m_DoubleTouchBeganEvent(touchPos1, touchPos2);
        }
    }

    /// <summary>
    /// 两次点击，触碰移动
    /// </summary>
    protected virtual void DoubleTouchMove(Vector3 touchPos1, Vector3 touchPos2)
    {
        if (m_DoubleTouchMovedEvent != null)
        {
            m_DoubleTouchMovedEvent(touchPos1, touchPos2);
        }
    }

    /// <summary>
    /// 两次点击，触碰结束
    /// </summary>
    protected virtual void DoubleTouchEnd(Vector3 touchPos1, Vector3 touchPos2)
    {
        if (m_DoubleTouchEndedEvent != null)
        {
            m_DoubleTouchEndedEvent(touchPos1, touchPos2);
        }

        // Cleared after the callback; both a lifted second finger and a released right button end
        // the gesture here.
        m_IsDoubleTouching = false;
    }
}
