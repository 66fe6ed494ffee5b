/*
 * Spawns a clickable 3D model on each tracked anchor that the base game reports, and removes that
 * model when the anchor goes away. Create instantiates the prefab under a UI parent and calls
 * Init, which also schedules the tips node to be destroyed after three seconds. The model id is
 * read from the config table by game name. Clicking a model restarts its Dummy001 object.
 * OnDestroy destroys every remaining model and cancels any pending tips hide.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class AlmondGame : GameBase {

    [SerializeField]
    private GameObject m_TipsNode;
    private Model m_Model;
    private List<TrackModel> m_TrackModelList = new List<TrackModel>();

    public static  AlmondGame Create(string  gameName ,RectTransform parent)
    {
        AlmondGame game = null;
        GameObject obj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/UI/Almond/AlmondGame") , parent);
        game = obj.GetComponent<AlmondGame>();
        game.Init(gameName);
        return game;
    }

    protected override void Init(string gameName)
    {
        base.Init(gameName);
        // The method is found by its name string. OnDestroy cancels this call if the game is
        // destroyed before it runs.
        Invoke("DelayHideTips",3f);
    }

    //设置 找到锚点后，设置物体
    public override void AddTrackNode(Transform  trackNode)
    {
        base.AddTrackNode(trackNode);
        int modelId = Singleton<ConfigTableManager>.Single.GameData.ModelId[m_GameName];

        // An id of zero or below spawns nothing, so the anchor is still tracked by the base but
        // has no clickable model.
        if (modelId > 0) {
            TrackModel model =TrackModel.Create( modelId, trackNode, null);
            model.SetClickEvent(OnClickAlmond);
            model.transform.localScale = trackNode.localScale;
            m_TrackModelList.Add( model );
        }
    }


    public override void RemoveTrackNode(Transform trackNode) {
        // The loop breaks right after removing, so the cached length never indexes past the
        // shortened list. Only the first model bound to this node is removed.
        for (int i = 0, length = m_TrackModelList.Count; i < length; i++) {
            TrackModel model = m_TrackModelList[i];
            if (model.TrackTarget == trackNode) {
                m_TrackModelList.Remove(model);
                Destroy(model.gameObject);
                break;
            }
        }
        base.RemoveTrackNode(trackNode);
    }

 

	protected override void OnDestroy () {
        for (int i = 0, length = m_TrackModelList.Count; i < length; i++) {
            Destroy(m_TrackModelList[i].gameObject);
        }
        m_TrackModelList.Clear();
        if (IsInvoking("DelayHideTips")) {
            CancelInvoke("DelayHideTips");
        }
        base.OnDestroy();
	}

    private void DelayHideTips()
    {
        Destroy( m_TipsNode.gameObject );
    }

    /// <summary>
    /// 点击杏子
    /// </summary>
    /// <param name="almond">模型挂载组件</param>
    private void OnClickAlmond(Model almond)
    {
        Debug.Log("点击到");
        
        // Only the first child is searched, and Find without a path matches just a direct child of
        // it named Dummy001.
        Transform  result = almond.transform.GetChild(0).Find("Dummy001");
        if (result != null) {
            // Turning the object off and then on makes its components go through disable and
            // enable again.
            result.gameObject.SetActive(false);
            result.gameObject.SetActive(true);
        }
    }

}
