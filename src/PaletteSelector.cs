/*
 * A single palette swatch. Create instantiates the prefab under the parent, and Init tints both
 * images with the colour and hooks the button. A click notifies the owner first and then shows
 * this swatch's highlight. An owner that deselects all the other swatches therefore leaves this
 * one selected.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PaletteSelector : MonoBehaviour
{
    public static PaletteSelector Create(Color col, Action<PaletteSelector> clickEvent, RectTransform parent)
    {
        PaletteSelector paletteSelector = null;
        var obj = Instantiate(Resources.Load<GameObject>("Prefabs/UI/Palette/PaletteSelector"), parent);
        paletteSelector = obj.GetComponent<PaletteSelector>();
        paletteSelector.Init(col, clickEvent);
        return paletteSelector;
    }

    [SerializeField]
    Button m_Btn;

    [SerializeField]
    Image m_Img;

    [SerializeField]
    Image m_SelectImg;

    Color m_Col;

    Action<PaletteSelector> m_ClickEvent;


    private void Init(Color col, Action<PaletteSelector> clickEvent)
    {
        m_Btn.onClick.AddListener(OnClickItem);
        m_ClickEvent = clickEvent;
        m_Col = col;
        m_Img.color = m_Col;
        m_SelectImg.color = m_Col;
    }

    public void OnClickItem()
    {
        if (m_ClickEvent != null)
        {
            m_ClickEvent(this);
        }
        this.SetIsSelected(true);
    }

    public Color GetPaletteColor()
    {
        return m_Col;
    }

    public void SetIsSelected(bool isSelected)
    {
        // Selection is shown only by toggling the highlight image's object, which already has the
        // swatch colour.
        m_SelectImg.gameObject.SetActive(isSelected);
    }

}
