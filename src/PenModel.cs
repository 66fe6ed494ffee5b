/*
 * Turns a model that the Model base class builds from an id into a pen whose stroke is drawn by a
 * child TrailRenderer. Create parents a new GameObject at the parent's origin and runs Init, which
 * finds the renderer; Init must run before Update or UpdateTexture, because both use that
 * renderer.
 */
using DragonU3DSDK;
using Vuforia;
using UnityEngine;

/// <summary>
/// 画笔模型
/// </summary>
public class PenModel : Model
{
    private TrailRenderer m_TrailRendere;

    /// <summary>
    /// 创建一个画笔模型
    /// </summary>
    public static PenModel Create(int modelId, Transform parent)
    {
        PenModel model = null;
        GameObject gobj = new GameObject("PenModel");
        gobj.transform.SetParent(parent);
        gobj.transform.localPosition = Vector3.zero;
        gobj.transform.localEulerAngles = Vector3.zero;
        model = gobj.AddComponent<PenModel>();
        model.Init(modelId);
        return model;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    protected override void Init(int id)
    {
        base.Init(id);

        m_TrailRendere = m_ModelNode.GetComponentInChildren<TrailRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        int length = m_TrailRendere.positionCount;
        // Tiling grows with the trail's point count. For example, 40 points gives an x scale of 40
        // * 0.05 + 1 = 3, so the texture repeats along the stroke instead of stretching.
        m_TrailRendere.material.SetTextureScale("_MainTex", new Vector2(length * 0.05f + 1, 1));
    }

    public void UpdateTexture(Texture texture)
    {
        m_TrailRendere.material.SetTexture("_MainTex", texture);
        m_TrailRendere.material.SetTexture("_DetailAlbedoMap", texture);
    }
}
