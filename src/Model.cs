/*
 * A 3D model the user can turn, pinch-scale and click. Create makes an empty object under the
 * parent. Init loads, as its child, the prefab at the path the model config gives for the id, and
 * adds a TouchEventAdapter whose callbacks drive it. A single touch that starts on this model
 * turns it about Y by horizontal drag, and counts as a click if it ends within 5 units of where it
 * began. A two-finger touch that starts on it scales it by the change in finger spread, clamped to
 * 0.2 to 5. Die fires the die callback and then destroys the object.
 */
using UnityEngine;
using System;
public class Model : MonoBehaviour
{
    public static Model Create(int modelId, Transform parent)
    {
        Model model = null;
        var obj = new GameObject("Model");
        obj.transform.SetParent(parent);
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localEulerAngles = Vector3.zero;
        model = obj.AddComponent<Model>();
        model.Init(modelId);
        return model;
    }

    public void SetClickEvent(Action<Model> clickEvent)
    {
        m_ClickEvent = clickEvent;
    }
    protected int m_ModelId;

    protected Transform m_ModelNode;

    protected Vector3 m_SingleTouchBeganPos;
    protected Vector3 m_SingleTouchPos;
    protected float m_DoubleTouchDis;
    /// <summary>
    /// This is set only when a touch begins on this model and cleared by every touch end, so moves
    /// from touches that began elsewhere are ignored.
    /// </summary>
    protected bool m_IsAllowTouch;
    protected TouchEventAdapter m_TouchEventAdapter;
    protected Transform m_SelfTr;

    protected Action<Model> m_DieEvent;

    protected Action<Model> m_ClickEvent;


    protected readonly float m_MaxScale = 5.0f;
    protected readonly float m_MinScale = 0.2f;

    protected virtual void Init(int id)
    {
        Debug.Log("Model初始化");
        m_SelfTr = transform;
        m_ModelId = id;
        ModelData config = Singleton<ConfigTableManager>.Single.ModelData;
        var modelPath = config.ResPath[m_ModelId];
        m_ModelNode = Instantiate(Resources.Load<GameObject>(modelPath), m_SelfTr).transform;
        m_TouchEventAdapter = gameObject.AddComponent<TouchEventAdapter>();
        m_TouchEventAdapter.SetSingleTouchEvent(OnSingleTouchBegan, OnSingleTouchMoved, OnSingleTouchEnded);
        m_TouchEventAdapter.SetDoubleTouchEvent(OnDoubleTouchBegan, OnDoubleTouchMoved, OnDoubleTouchEnded);
    }

    protected virtual void Update()
    {

    }

    protected virtual void OnSingleTouchBegan(Vector3 pos)
    {
        //点击了该物体
        m_IsAllowTouch = IsTouchThisModel();
        // The last position gives each move's delta, while the start position is kept for the
        // click test at the end.
        m_SingleTouchPos = pos;
        m_SingleTouchBeganPos = pos;
    }

    protected virtual void OnSingleTouchMoved(Vector3 pos)
    {
        if (m_IsAllowTouch)
        {
            //计算偏移量
            float offset = pos.x - m_SingleTouchPos.x;

            // Each move turns by the x change since the last event, so a full drag turns by its
            // total horizontal distance times 0.5 degrees.
            RotateY(offset);
            m_SingleTouchPos = pos;
        }
    }

    protected virtual void OnSingleTouchEnded(Vector3 pos)
    {
        if (m_IsAllowTouch)
        {
            //计算偏移量
            float offset = pos.x - m_SingleTouchPos.x;
            RotateY(offset);
            m_SingleTouchPos = pos;
            //这里判断一下是不是点击，很小范围内不让旋转则为点击
            var distanceX = m_SingleTouchBeganPos.x - pos.x;
            var distanceY = m_SingleTouchBeganPos.y - pos.y;
            var dis = distanceX * distanceX + distanceY * distanceY;
            // Squared distance is compared with 25, a 5-unit radius: offsets (3,4) give 25, not a
            // click; (3,3) give 18, a click.
            if (dis < 25)
            {
                OnClickModel(pos);
            }
        }
        //不论怎么失去了焦点都不能改变旋转了 
        m_IsAllowTouch = false;
    }

    protected virtual void OnDoubleTouchBegan(Vector3 pos1, Vector3 pos2)
    {
        m_IsAllowTouch = IsTouchThisModel();
        float distanceX = pos1.x - pos2.x;
        float distanceY = pos1.y - pos2.y;
        // The starting finger spread is stored so each move scales by the change from the previous
        // spread.
        float dis = Mathf.Sqrt(distanceX * distanceX + distanceY * distanceY);
        m_DoubleTouchDis = dis;

    }

    protected virtual void OnDoubleTouchMoved(Vector3 pos1, Vector3 pos2)
    {
        if (m_IsAllowTouch)
        {
            float distanceX = pos1.x - pos2.x;
            float distanceY = pos1.y - pos2.y;
            var distance = Mathf.Sqrt(distanceX * distanceX + distanceY * distanceY);
            ChangeScale(distance - m_DoubleTouchDis);
            m_DoubleTouchDis = distance;

        }

    }

    protected virtual void OnDoubleTouchEnded(Vector3 pos1, Vector3 pos2)
    {
        if (m_IsAllowTouch)
        {
            float distanceX = pos1.x - pos2.x;
            float distanceY = pos1.y - pos2.y;
            var distance = Mathf.Sqrt(distanceX * distanceX + distanceY * distanceY);
            ChangeScale(distance - m_DoubleTouchDis);
            // The spread is reset to 0 here, while Began sets it again for the next pinch.
            m_DoubleTouchDis = 0;
        }
        m_IsAllowTouch = false;
    }


    protected virtual void ChangeScale(float offset)
    {
        Debug.Log("更改缩放" + offset * 0.0001f);
        var orignalScale = transform.localScale.x;
        // The x scale stands for the current uniform scale; each unit of spread adds 0.002, so
        // widening by 100 units from scale 1 gives 1.2, clamped to [0.2, 5] on all axes.
        var nextScale = orignalScale + (offset * 0.002f);
        if (nextScale > m_MaxScale)
        {
            nextScale = m_MaxScale;
        }
        else if (nextScale < m_MinScale)
        {
            nextScale = m_MinScale;
        }
        transform.localScale = Vector3.one * nextScale;
    }

    protected virtual void OnClickModel(Vector3 pos)
    {
        Debug.Log("点击该模型");
        if(m_ClickEvent != null)
        {
            m_ClickEvent(this);
        }
    }


    protected virtual void RotateY(float v)
    {
        var originAngle = transform.localEulerAngles.y;
        // x and z rotation are set to 0, so any tilt is dropped; dragging right 10 units subtracts
        // 5 degrees from y.
        var angle = originAngle - v * 0.5f;
        transform.localEulerAngles = new Vector3(0, angle, 0);

    }

    protected bool IsTouchThisModel()
    {

        // The ray uses Input.mousePosition rather than the touch position passed in. It counts as
        // a hit only if the nearest Model above the first collider on the Model layer is this one.
        var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        Physics.Raycast(ray, out hit, Camera.main.farClipPlane, LayerMask.GetMask("Model"));
        if (hit.collider != null)
        {

            var model = hit.collider.gameObject.GetComponentInParent<Model>();
            if (model == this)
            {
                //击中
                return true;
            }
        }
        return false;
    }

    public void SetDieEvent(Action<Model> evt)
    {
        m_DieEvent = evt;
    }

    public void DelayDie(float time)
    {
        // Die is invoked by name after the given seconds; destroying the object before then
        // cancels it.
        Invoke("Die", time);
    }

    public void Die()
    {
        // The callback runs before Destroy, so the object is still valid inside it.
        if (m_DieEvent != null)
        {
            m_DieEvent(this);
        }
        Destroy(gameObject);
    }
}
