/*
 * Creates a model object under a parent at zero local pose and, when the model is tapped, reports
 * which renderer on the Model layer was hit. The callback is stored before Init runs. A tap runs
 * the base handling first, then raycasts from the main camera out to its far clip plane. It passes
 * on the hit object's Renderer only when that object has one and a callback exists.
 */
using UnityEngine;
using System;

public class DetailTouchModel : Model
{
    public static DetailTouchModel Create(int modelId, Action<Renderer> touchDetailEvent, Transform parent)
    {
        DetailTouchModel model = null;
        var obj = new GameObject("DetailTouchModel");
        obj.transform.SetParent(parent);
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localEulerAngles = Vector3.zero;
        model = obj.AddComponent<DetailTouchModel>();
        model.m_TouchDetailEvent = touchDetailEvent;
        model.Init(modelId);
        return model;
    }

    private Action<Renderer> m_TouchDetailEvent;

    protected override void OnClickModel(Vector3 pos)
    {
        base.OnClickModel(pos);
        var ray = Camera.main.ScreenPointToRay(pos);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, Camera.main.farClipPlane, LayerMask.GetMask("Model")))
        {
            var detailRenderer = hit.collider.gameObject.GetComponent<Renderer>();
            if (detailRenderer != null && m_TouchDetailEvent != null)
            {
                m_TouchDetailEvent(detailRenderer);
            }
        }
    }
}
