/*
 * A model that follows a tracked transform's world position on every frame. Create sets the target
 * before Init. After setting the zero local pose, it moves the object to the target's position, so
 * the model starts there before its first Update. Update replaces the base Update without calling
 * it.
 */
using UnityEngine;

public class TrackModel : Model
{
    public static TrackModel Create(int modelId, Transform trackTarget, Transform parent)
    {
        TrackModel model = null;
        var obj = new GameObject("TrackModel");
        obj.transform.SetParent(parent);
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localEulerAngles = Vector3.zero;
        model = obj.AddComponent<TrackModel>();
        model.m_TrackTarget = trackTarget;
        model.Init(modelId);
        obj.transform.position = trackTarget.position;
        return model;
    }

    private Transform m_TrackTarget;

    public Transform TrackTarget
    {
        get { return m_TrackTarget; }
    }

    // Follows the target's position only; the rotation is left to touch dragging.
    protected override void Update()
    {
        if (m_TrackTarget != null)
        {
            m_SelfTr.position = m_TrackTarget.position;
        }
    }
}
