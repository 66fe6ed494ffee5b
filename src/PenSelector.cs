/*
 * Builds a UI button for choosing a pen style. Create instantiates the prefab, and Init loads the
 * icon sprite and trail texture for the given index and tints the background. A click toggles the
 * selected flag, shows or hides the background to match, and then passes this selector to the
 * click callback. SetIsSelected lets the owner change the flag without raising the callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PenSelector : MonoBehaviour
{
    [SerializeField]
    private Image m_Img = null;
    [SerializeField]
    private Button m_Btn = null;
    [SerializeField]
    private Image m_BgImg = null;

    private Sprite m_NormalSp;
    private Sprite m_SelectedSp;
    private Texture2D m_PenTex;

    private int m_Index;
    private bool m_IsSelected = false;
    private Action<PenSelector> m_ClickEvent = null;

    /// <summary>
    /// Both arrays use the same index, so Init only accepts 0 to 4; any other index throws when the
    /// arrays are read.
    /// </summary>
    private readonly string[] penImgPathArr = { "Image/Vincent_15", "Image/Vincent_16", "Image/Vincent_17", "Image/Vincent_18", "Image/Vincent_19" };
    private readonly string[] penTexPathArr = { "Image/bichu_01", "Image/bichu_02", "Image/bichu_03", "Image/bichu_04", "Image/bichu_05" };

    public Texture2D PenTex
    {
        get { return m_PenTex; }
    }

    public static PenSelector Create(int index, Color col, Action<PenSelector> clickEvent, RectTransform parent)
    {
        PenSelector pen = null;
        GameObject gobj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/UI/DrawInStarrySky/PenSelector"), parent);
        pen = gobj.GetComponent<PenSelector>();
        pen.Init(index, col, clickEvent);
        return pen;
    }

    private void Init(int index, Color col, Action<PenSelector> clickEvent)
    {
        m_Index = index;
        m_ClickEvent = clickEvent;
        m_Btn.onClick.AddListener(OnClickItem);
        m_NormalSp = Resources.Load<Sprite>(penImgPathArr[index]);
        m_Img.sprite = m_NormalSp;
        m_Img.SetNativeSize();
        m_PenTex = Resources.Load<Texture2D>(penTexPathArr[index]);
        m_BgImg.color = col;
        UpdateBtn();
    }

    public void OnClickItem()
    {
        // The flag is toggled, not set, so a second click deselects the item; the callback runs
        // after the change and sees the new state.
        m_IsSelected = !m_IsSelected;
        UpdateBtn();

        if (m_ClickEvent != null)
        {
            m_ClickEvent(this);
        }
    }

    private void UpdateBtn()
    {
        // Selection is shown only by whether the tinted background is visible.
        m_BgImg.gameObject.SetActive(m_IsSelected);
    }

    public void SetIsSelected(bool isSelected)
    {
        m_IsSelected = isSelected;
        UpdateBtn();
    }
}
