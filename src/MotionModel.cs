/*
 * A Model that walks to a target in its parent's space. MoveTo stores the target, a unit direction
 * and a per-step distance, and turns the model to face the target. FixedUpdate then moves one step
 * along that direction each physics tick until it is within one step of the target. It then stops
 * and fires the move-end callback once.
 */
using UnityEngine;
using System;
public class MotionModel : Model
{
    public static MotionModel Create(int modelId, Transform parent)
    {
        MotionModel model = null;
        var obj = new GameObject("MotionModel");
        obj.transform.SetParent(parent);
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localEulerAngles = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        model = obj.AddComponent<MotionModel>();
        model.Init(modelId);
        return model;
    }

    protected Vector3 m_TargetPos;
    protected Vector3 m_TargetVec;

    protected Action<MotionModel> m_MoveEndEvent;

    protected bool m_Moving = false;

    protected float m_FrameMoveDis = 0.001f;

    protected override void Init(int id)
    {
        base.Init(id);
        // m_TargetPos is still zero here, so a new model starts at its parent's origin.
        m_SelfTr.localPosition = m_TargetPos;
    }

    public void MoveTo(Vector3 pos, float moveSpeed)
    {
        Debug.Log(pos);
        m_FrameMoveDis = moveSpeed;
        this.m_TargetPos = pos;
        // The direction is fixed at call time; if the model is already at the target it normalizes
        // to zero and the next tick stops the move.
        m_TargetVec = (m_TargetPos - m_SelfTr.localPosition).normalized;
        var targetWordPos = m_TargetPos;
        if (m_SelfTr.parent != null)
        {
            // LookAt needs a world point, so the local target is converted through the parent's
            // matrix; with no parent, local and world are the same.
            targetWordPos = m_SelfTr.parent.localToWorldMatrix.MultiplyPoint(m_TargetPos);
        }
        m_SelfTr.LookAt(targetWordPos);
        this.m_Moving = true;
    }

    public void SetMoveEndEvent(Action<MotionModel> evt)
    {
        m_MoveEndEvent = evt;
    }

    private void FixedUpdate()
    {
        if (this.m_Moving)
        {
            // moveSpeed is a distance per fixed tick, not per second. There is no final snap, so
            // the model stops up to one step short, for example within 0.001 of the target at the
            // default step.
            if (Vector3.Distance(m_SelfTr.localPosition, this.m_TargetPos) > m_FrameMoveDis)
            {
                var dis = m_TargetVec * m_FrameMoveDis;
                var nextPos = m_SelfTr.localPosition + dis;
                m_SelfTr.localPosition = nextPos;
            }
            else
            {
                this.m_Moving = false;
                if (m_MoveEndEvent != null)
                {
                    Debug.Log("开始循环");
                    this.m_MoveEndEvent(this);
                }
            }
        }
    }
}
