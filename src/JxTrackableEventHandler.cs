/*
 * Extends the default trackable handler so each image target reports found and lost to callbacks
 * set by SetFoundLostEvent. A status field starting at Lost drops repeated found events until a
 * lost event arrives. Lost events fire their callback every time.
 */
using UnityEngine;
using Vuforia;
using System;

public class JxTrackableEventHandler : DefaultTrackableEventHandler
{

    private enum Status
    {
        Found,//发现
        Lost,//丢失
    }
    private Status m_CurStatus = Status.Lost;

    private Action<JxTrackableEventHandler> m_OnTrackingFound;

    private Action<JxTrackableEventHandler> m_OnTrackingLost;

    public void SetFoundLostEvent(Action<JxTrackableEventHandler> onTrackingFound, Action<JxTrackableEventHandler> onTrackingLost)
    {
        this.m_OnTrackingFound = onTrackingFound;
        this.m_OnTrackingLost = onTrackingLost;
    }

    protected override void OnTrackingFound()
    {
        // A second found event with no lost event between them skips both the base handling and
        // the callback.
        if (m_CurStatus == Status.Found)
        {
            return;
        }
        base.OnTrackingFound();
        if(m_OnTrackingFound != null)
        {
            m_OnTrackingFound(this);
        }
        // The status is set after the callback runs, so a found event raised inside that callback
        // would still get through.
        m_CurStatus = Status.Found;
    }

    protected override void OnTrackingLost()
    {
        base.OnTrackingLost();
        if(m_OnTrackingLost != null)
        {
            m_OnTrackingLost(this);
        }
        m_CurStatus = Status.Lost;
    }
}
