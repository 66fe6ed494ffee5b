/*
 * A drawing game in which one finger draws a thin ribbon in front of the camera. Init hangs a pen
 * model under the main camera 0.5 units ahead, builds a MeshMaker and five pen selectors, and taps
 * the first selector. It then hooks single-touch events and schedules the tips to go after 3
 * seconds. Each touch moves the pen under the finger and feeds a pair of edge points to the
 * MeshMaker: a begin opens a mesh, moves extend it and an end closes it. OnDestroy removes the pen
 * model and the MeshMaker and cancels the pending tip removal.
 */
using System.Collections.Generic;
using UnityEngine;

public class DrawInStarrySkyGame : GameBase
{
    [SerializeField]
    GameObject m_TipsNode;
    [SerializeField]
    RectTransform m_PenNode;

    PenModel m_PenModel;

    MeshMaker m_MeshMaker;

    List<PenSelector> m_PenSelectorList = new List<PenSelector>();

    PenSelector m_CurPen;

    bool m_IsDrawing = false;

    Color m_PenSelectColor = new Color(1, 0.8f, 0.2f);

    readonly float m_PenDistance = 0.5f;

    readonly float m_StrokeWidth = 0.01f;

    public static DrawInStarrySkyGame Create(string gameName, RectTransform parent)
    {
        DrawInStarrySkyGame game = null;
        var obj = Instantiate(Resources.Load<GameObject>("Prefabs/UI/DrawInStarrySky/DrawInStarrySkyGame"), parent);
        game = obj.GetComponent<DrawInStarrySkyGame>();
        game.Init(gameName);
        return game;
    }

    protected override void Init(string gameName)
    {
        base.Init(gameName);
        // base.Init must run first because it sets m_GameName, the key that picks the pen's model
        // id.
        m_PenModel = PenModel.Create(Singleton<ConfigTableManager>.Single.GameData.ModelId[m_GameName], Camera.main.transform);
        m_PenModel.transform.localPosition = new Vector3(0, 0, m_PenDistance);
        m_MeshMaker = MeshMaker.Create();
        for (int i = 0; i < 5; i++)
        {
            var pen = PenSelector.Create(i, m_PenSelectColor, OnSelectPen, m_PenNode);
            m_PenSelectorList.Add(pen);
        }
        m_PenSelectorList[0].OnClickItem();
        var touchEventAdapter = gameObject.AddComponent<TouchEventAdapter>();
        touchEventAdapter.SetSingleTouchEvent(OnTouchBegan, OnTouchMoved, OnTouchEnded);
        // Invoke finds DelayHideTips by name, and OnDestroy checks and cancels it by the same
        // string.
        Invoke("DelayHideTips", 3f);
    }

    // The pen has already toggled itself, so clicking the current pen means it is now off.
    void OnSelectPen(PenSelector pen)
    {
        // Tapping the current pen again leaves no current pen and keeps the last texture on the
        // pen model.
        if (pen == m_CurPen)
        {
            m_CurPen = null;
        }
        else
        {
            var arrLen = m_PenSelectorList.Count;
            for (int i = 0; i < arrLen; i++)
            {
                if (m_PenSelectorList[i] != pen)
                {
                    m_PenSelectorList[i].SetIsSelected(false);
                }
            }
            m_CurPen = pen;
            m_PenModel.UpdateTexture(pen.PenTex);
        }
    }

    void OnTouchBegan(Vector3 pos)
    {
        Vector3 point1, point2;
        MovePen(pos, out point1, out point2);
        m_MeshMaker.CreateMeshBegan(point1, point2);
        m_IsDrawing = true;
    }

    void OnTouchMoved(Vector3 pos)
    {
        // Moves and ends count only after a begin, so a stray move or end adds nothing to the
        // mesh.
        if (m_IsDrawing)
        {
            Vector3 point1, point2;
            MovePen(pos, out point1, out point2);
            m_MeshMaker.AddPointInMesh(point1, point2);
        }
    }

    void OnTouchEnded(Vector3 pos)
    {
        if (m_IsDrawing)
        {
            Vector3 point1, point2;
            MovePen(pos, out point1, out point2);
            m_MeshMaker.CreateMeshEnded(point1, point2);
            m_IsDrawing = false;
        }
    }

    // Puts the pen under the finger and gives the stroke's edge points above and below it.
    private void MovePen(Vector3 screenPos, out Vector3 point1, out Vector3 point2)
    {
        // The pen stays 0.5 units from the camera along the ray through the finger.
        var penPos = Camera.main.ScreenPointToRay(screenPos).GetPoint(m_PenDistance);
        m_PenModel.transform.position = penPos;
        // The edges lie half the 0.01 stroke width above and below the pen, along the camera's up:
        // for an unrotated camera at the origin and a tap at the screen centre, the pen at (0, 0,
        // 0.5) gives (0, 0.005, 0.5) and (0, -0.005, 0.5).
        var halfWidth = Camera.main.transform.up * m_StrokeWidth * 0.5f;
        point1 = penPos + halfWidth;
        point2 = penPos - halfWidth;
    }

    protected override void OnDestroy()
    {
        if (m_PenModel != null)
        {
            Destroy(m_PenModel.gameObject);
        }
        if (m_MeshMaker != null)
        {
            Destroy(m_MeshMaker.gameObject);
        }
        if (IsInvoking("DelayHideTips"))
        {
            CancelInvoke("DelayHideTips");
        }
        base.OnDestroy();
    }

    private void DelayHideTips()
    {
        Destroy(m_TipsNode);
    }
}
