/*
 * Runs a colouring game. Init loads a touch-detail model in front of the camera, builds one
 * PaletteSelector per colour in the model's config string, and wires the show/hide and cancel
 * buttons. It sets the title and tip text by whether the game name contains "Sunflower". Picking a
 * swatch deselects the others and sets the current colour; touching a model part then paints its
 * material. Each painted part and its colour before the first paint are recorded so cancel can
 * restore them. The tip node is destroyed after three seconds, and destroying the game also
 * destroys the model and cancels that pending call.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PaletteGame : GameBase
{

    [SerializeField]
    GameObject m_TipsNode;
    [SerializeField]
    Text m_TipsText;

    //调色板按钮
    [SerializeField]
    Button m_ShowHidePaletteBoardBtn1;
    [SerializeField]
    Button m_ShowHidePaletteBoardBtn2;

    [SerializeField]
    GameObject m_PaletteBoard;

    [SerializeField]
    Text m_TitleTxt;

    [SerializeField]
    RectTransform m_PaletteSelectNode;

    Model m_Model;

    List<PaletteSelector> m_PaletteSelectorList = new List<PaletteSelector>();

    Color m_CurSelectColor;

    bool m_IsSelectColor = false;


    private List<Renderer> m_RendererList = new List<Renderer>();


    // Each painted part's colour before its first paint, at the part's index in m_RendererList.
    List<Color> m_OriginColList = new List<Color>();

    public static PaletteGame Create(string gameName, RectTransform parent)
    {
        PaletteGame paletteGame = null;
        var obj = Instantiate(Resources.Load<GameObject>("Prefabs/UI/Palette/PaletteGame"), parent);
        paletteGame = obj.GetComponent<PaletteGame>();
        paletteGame.Init(gameName);
        return paletteGame;
    }

    protected override void Init(string gameName)
    {
        base.Init(gameName);
        LoadModel();
        LoadPaletteSelector();
        m_ShowHidePaletteBoardBtn1.onClick.AddListener(OnShowHidePaletteBoard);
        m_ShowHidePaletteBoardBtn2.onClick.AddListener(OnCanclePalette);
        // This flips the board from its prefab state. Because no colour is chosen yet, it selects
        // the first swatch, so the config must give at least one colour.
        OnShowHidePaletteBoard();
        if (m_GameName.Contains("Sunflower"))
        {
            m_TitleTxt.text = "灵魂的火焰";
            m_TipsText.text = "选择喜欢的颜色\n点击向日葵进行创作吧";
        }
        else
        {
            m_TitleTxt.text = "文森特在阿尔勒的卧室";
            m_TipsText.text = "选择喜欢的颜色\n点击卧室进行创作吧";
        }

        Invoke("DelayHideTips", 3f);
    }


    void OnCanclePalette()
    {
        // Colours are restored but the lists are kept, so later paints and cancels still return to
        // the same first colours.
        var n = m_RendererList.Count;
        for (int i = 0; i < n; i++)
        {
            // Every renderer painted so far returns to the colour it had before its first paint.
            m_RendererList[i].material.color = m_OriginColList[i];
        }
    }

    //显示隐藏调色板
    void OnShowHidePaletteBoard()
    {
        var isShow = !m_PaletteBoard.activeSelf;
        m_PaletteBoard.SetActive(isShow);

        // Each toggle selects the first swatch until any colour has been chosen; OnSelectColor
        // then sets the flag for good.
        if (!m_IsSelectColor)
        {
            //未选择颜色 默认选中第一个颜色
            m_PaletteSelectorList[0].OnClickItem();
        }
    }

    private void LoadModel()
    {
        var config = Singleton<ConfigTableManager>.Single.GameData;

        m_Model = DetailTouchModel.Create(config.ModelId[m_GameName], OnTouchModelDetail, null);
        // The camera's matrix places the model 0.2 in front of the camera and 0.05 below it, in
        // world space.
        var modelPos = Camera.main.transform.localToWorldMatrix.MultiplyPoint(new Vector3(0, -0.05f, 0.2f));
        m_Model.transform.position = modelPos;
    }

    void OnTouchModelDetail(Renderer renderer)
    {
        if (m_IsSelectColor)
        {
            // A part painted several times is recorded once, with its colour before the first paint.
            if (!m_RendererList.Contains(renderer))
            {
                m_OriginColList.Add(renderer.material.color);
                m_RendererList.Add(renderer);
            }
            renderer.material.color = m_CurSelectColor;
        }
    }

    void LoadPaletteSelector()
    {
        var config = Singleton<ConfigTableManager>.Single.GameData;
        var colors = Singleton<ConfigTableManager>.Single.ModelData.ColorArr[config.ModelId[m_GameName]];
        // Groups are parsed as "(r,g,b)" written back to back: "(255,0,0)(0,128,255)" splits into
        // "(255,0,0", "(0,128,255" and a trailing empty piece that is skipped, and the "(" is
        // stripped.
        var colArr = colors.Split(')');
        var arrLen = colArr.Length;
        for (int i = 0; i < arrLen; i++)
        {
            if (colArr[i].Length > 0)
            {
                var col = colArr[i].Replace("(", string.Empty);
                var rgb = col.Split(',');
                // 0.00392 is about 1/255, mapping 0 to 255 onto about 0 to 1; 255 gives 0.9996.
                var nColor = new Color(float.Parse(rgb[0]) * 0.0039200f, float.Parse(rgb[1]) * 0.0039200f, float.Parse(rgb[2]) * 0.0039200f);
                var paletteSelector = PaletteSelector.Create(nColor, OnSelectColor, m_PaletteSelectNode);
                m_PaletteSelectorList.Add(paletteSelector);
            }

        }

    }

    void OnSelectColor(PaletteSelector paletteSelector)
    {
        var arrLen = m_PaletteSelectorList.Count;
        for (int i = 0; i < arrLen; i++)
        {
            var nextPaletteSelector = m_PaletteSelectorList[i];
            // The clicked swatch is left alone here because it marks itself selected after this
            // callback returns.
            if (paletteSelector != nextPaletteSelector)
            {
                m_PaletteSelectorList[i].SetIsSelected(false);
            }
        }

        m_CurSelectColor = paletteSelector.GetPaletteColor();
        m_IsSelectColor = true;
    }



    protected override void OnDestroy()
    {
        if (m_Model != null)
        {
            Destroy(m_Model.gameObject);
        }

        if (IsInvoking("DelayHideTips"))
        {
            CancelInvoke("DelayHideTips");
        }
        base.OnDestroy();
    }

    private void DelayHideTips()
    {
        // The tip node is destroyed, not hidden, which is why OnDestroy cancels this call if it is
        // still pending.
        Destroy(m_TipsNode.gameObject);
    }


}
