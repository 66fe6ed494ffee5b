/*
 * On start, creates the help layer under the serialized canvas.
 */
using UnityEngine;
using Vuforia;

public class TestScene : MonoBehaviour {
    [SerializeField]
    private RectTransform m_Canvas;
    [SerializeField]
    private RectTransform m_VideoLayer;


	void Start () {    
        HelpLayer.Create(m_Canvas );
    }
}
