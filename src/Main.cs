/*
 * Runs the AR scene. Start sets up the buttons and the photography and launch layers, then hooks
 * each tracker handler under the image target node. A found target's name is looked up in the
 * config's game-type table to pick a game. SwitchGame destroys the running game, builds the new
 * one under the game layer, and loads or removes the space prefab. The tracker's first child is
 * passed to the current game as a tracked node on found and removed on lost. m_CurGame and
 * m_CurGameType hold the single active game.
 */
using UnityEngine;
using Vuforia;
using UnityEngine.UI;

public class Main : MonoBehaviour
{
    [SerializeField]
    GameObject m_TipsNode;
    [SerializeField]
    Button m_InstructionBtn;
    [SerializeField]
    RectTransform m_GameLayer;
    [SerializeField]
    GameObject m_ImageTargetNode;
    [SerializeField]
    Button m_HelpBtn;


    JxTrackableEventHandler[] m_TrackableEventHandlerArr;

    public enum GameType
    {
        NUll,
        Palette,//调试板
        DrawInStarrySky,//星空中画
        SoundControl,//声音控制
        Almond,//杏花
        Irises,//鸢尾花
        Tshirt,//T恤
    }

    private GameType m_CurGameType = GameType.NUll;

    GameBase m_CurGame;

    Photography m_Photography;

    private void Start()
    {
        Application.targetFrameRate = 30;
        m_InstructionBtn.onClick.AddListener(OnInstruction);
        m_HelpBtn.onClick.AddListener(OnClikHelp);
        m_Photography = Photography.Create(transform as RectTransform);

        // The launch image is instantiated after the photography layer, so it becomes the later
        // sibling under this transform.
        LaunchImage.Create(transform as RectTransform, OnLaunchImageDestroy);

        InitImageTargetList();
    }

    void OnLaunchImageDestroy(LaunchImage launchImage)
    {
        
    }

    void OnClikHelp()
    {
        HelpLayer.Create(transform as RectTransform);
    }

    GameObject m_SpaceNode;

    private void InitImageTargetList()
    {
        // Without the includeInactive flag, only handlers on objects active at Start are found and
        // wired; targets enabled later get no callbacks.
        m_TrackableEventHandlerArr = m_ImageTargetNode.GetComponentsInChildren<JxTrackableEventHandler>();
        var arrLen = m_TrackableEventHandlerArr.Length;
        Debug.Log("数量" + arrLen);
        for (var i = 0; i < arrLen; i++)
        {
            Debug.Log("添加事件");
            m_TrackableEventHandlerArr[i].SetFoundLostEvent(OnTrackingFound, OnTrackingLost);
        }
    }

    private void OnTrackingFound(JxTrackableEventHandler tracker)
    {
        Debug.Log("发现" + tracker.name);
        // Tracker object names are the keys of the config table; a name missing from it only logs
        // a message.
        if (Singleton<ConfigTableManager>.Single.GameData.GameType.ContainsKey(tracker.name))
        {
            var id = tracker.name;
            // The config value is cast straight to the enum, so a value matching no case leaves
            // needSwitchGame false.
            GameType gameType = (GameType)Singleton<ConfigTableManager>.Single.GameData.GameType[id];
            //需要更换游戏
            bool needSwitchGame = false;
            // Palette, starry sky, sound, almond and irises targets always rebuild the game, even if the
            // same game is running. A T-shirt target rebuilds only when another game type is
            // active; otherwise its model node is added to the running game.
            switch (gameType)
            {
                case GameType.Palette:
                    needSwitchGame = true;
                    break;
                case GameType.DrawInStarrySky:
                    needSwitchGame = true;
                    break;
                case GameType.SoundControl:
                    needSwitchGame = true;
                    break;
                case GameType.Almond:
                    needSwitchGame = true;
                    break;
                case GameType.Irises:
                    {
                        needSwitchGame = true;
                        break;
                    }
                case GameType.Tshirt:
                    if (m_CurGameType != gameType)
                    {
                        needSwitchGame = true;
                    }
                    break;
            }

            if (needSwitchGame)
            {
                SwitchGame(tracker);
            }
            else
            {
                // With no switch, the tracker's first child is added to the running game; if no
                // game exists yet the event does nothing.
                if (m_CurGame != null)
                {
                    if (tracker.transform.childCount > 0)
                    {
                        var child = tracker.transform.GetChild(0);
                        if (child != null)
                        {
                            m_CurGame.AddTrackNode(child);
                        }
                    }

                }
            }
        }
        else
        {
            Debug.Log("配置表中不存在该识别图，请检查");
        }
    }

    private void OnTrackingLost(JxTrackableEventHandler tracker)
    {

        Debug.Log("丢失" + tracker.name);
        // The first child is removed from whatever game is running, even one that a different
        // tracker started.
        if (m_CurGame != null)
        {
            if (tracker.transform.childCount > 0)
            {
                var child = tracker.transform.GetChild(0);
                if (child != null)
                {
                    m_CurGame.RemoveTrackNode(child);
                }
            }
        }
    }

    private void SwitchGame(JxTrackableEventHandler tracker)
    {
        Resources.UnloadUnusedAssets();
        // Any game start hides the tips node; nothing shown here turns it back on.
        m_TipsNode.SetActive(false);
        if (m_CurGame != null)
        {
            // Destroy takes effect at the end of the frame, so m_CurGame is cleared at once and
            // the null check below sees only the new game.
            Destroy(m_CurGame.gameObject);
            m_CurGame = null;
        }
        var id = tracker.name;
        GameType gameType = (GameType)Singleton<ConfigTableManager>.Single.GameData.GameType[id];
        // The palette, starry sky, sound and irises games keep or create the single space node;
        // the almond and T-shirt games destroy it. An unmatched type leaves m_CurGame null but
        // still records the type.
        switch (gameType)
        {
            case GameType.Palette:
                LoadOrRemoveSpaceNode(true);
                m_CurGame = PaletteGame.Create(id, m_GameLayer);
                break;
            case GameType.DrawInStarrySky:
                LoadOrRemoveSpaceNode(true);
                m_CurGame = DrawInStarrySkyGame.Create(id, m_GameLayer);
                break;
            case GameType.SoundControl:
                LoadOrRemoveSpaceNode(true);
                m_CurGame = SoundControlGame.Create(id, m_GameLayer);
                break;
            case GameType.Almond:
                LoadOrRemoveSpaceNode(false);
                m_CurGame = AlmondGame.Create(id, m_GameLayer);
                break;
            case GameType.Irises:
                LoadOrRemoveSpaceNode(true);
                m_CurGame = IrisesGame.Create(id, m_GameLayer);
                break;
            case GameType.Tshirt:
                LoadOrRemoveSpaceNode(false);
                m_CurGame = TshirtGame.Create(id, m_GameLayer);
                break;
            default:
                break;
        }
        if (m_CurGame != null)
        {
            if (tracker.transform.childCount > 0)
            {
                var child = tracker.transform.GetChild(0);
                if (child != null)
                {
                    m_CurGame.AddTrackNode(child);
                }
            }
        }
        // The type is recorded last; OnTrackingFound compares it to decide whether a T-shirt
        // target needs a rebuild.
        m_CurGameType = gameType;
    }

    /// <summary>
    /// 未更换游戏，把跟踪点添加到游戏中
    /// </summary>
    /// <param name="tracker"></param>
    private void AddTrackInGame(JxTrackableEventHandler tracker)
    {
        if (tracker.transform.childCount > 0)
        {
            var child = tracker.transform.GetChild(0);
            if (child != null)
            {
                m_CurGame.AddTrackNode(child);
            }
        }
    }

    //加载或者移除太空节点
    private void LoadOrRemoveSpaceNode(bool isLoad)
    {
        if (isLoad)
        {
            // The prefab is created only if none exists, so switching between space games reuses
            // one instance; it is placed at the scene root, not under this UI.
            if (m_SpaceNode == null)
            {
                m_SpaceNode = Instantiate(Resources.Load<GameObject>("Prefabs/SpaceNode"));

            }
        }
        else
        {
            Destroy(m_SpaceNode);
            m_SpaceNode = null;
        }

    }
    void OnInstruction()
    {
        Debug.Log("介绍界面");
    }
}
