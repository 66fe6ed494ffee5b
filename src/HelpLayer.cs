/*
 * Instantiates the help prefab under the given parent and wires its close button to destroy the
 * whole layer, so each Create makes a new, independent layer.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelpLayer : MonoBehaviour
{
    [SerializeField]
    Button m_CloseBtn;

    public static HelpLayer Create(RectTransform parent)
    {
        HelpLayer helpLayer = null;
        var obj = Instantiate(Resources.Load<GameObject>("Prefabs/UI/HelpLayer"), parent);
        helpLayer = obj.GetComponent<HelpLayer>();
        helpLayer.Init();
        return helpLayer;
    }

    private void Init()
    {
        m_CloseBtn.onClick.AddListener(OnClose);
    }

    private void OnClose()
    {
        Destroy(gameObject);
    }
}
