/*
 * Drives a capture panel that switches between photo and video mode with a ScrollSelectBar and
 * uses one start button for both. OnChangeTool stores the mode in m_ToolType (0 photo, 1 video)
 * and swaps the button images. OnPhotography acts on that mode and, in video mode, on VideoMaker's
 * recording flag. A logo attached to the camera is shown only while a photo is taken or a video
 * records. Update counts recording time, refreshes the timer and progress bar, and stops after 15
 * seconds.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class Photography : MonoBehaviour 
{
    [SerializeField]
    private Text m_PhotoTxt = null;
    [SerializeField]
    private Text m_VideoTxt = null;
    [SerializeField]
    private RectTransform m_ChangeToolBarNode = null;

    [SerializeField]
    private Button m_StartBtn = null;
    [SerializeField]
    private Image m_StartBtnImage = null;

    [SerializeField]
    private Image m_PhotoImg = null; ///拍照按钮图片
    [SerializeField]
    private Image m_VideoImg1 = null; ///录像按钮图片
    [SerializeField]
    private Image m_VideoImg2 = null; ///停止录像按钮图片

    [SerializeField]
    private AudioSource microphoneSource = null; ///麦克风音频

    [SerializeField]
    private Text m_TimeTxt = null; ///计时文本
    [SerializeField]
    private Image m_TimeProgress = null; ///进度条
    [SerializeField]
    private GameObject m_LogoNode = null; ///logo节点

    private float m_RecordTime; ///录制视频时间

    /// <summary>
    /// Stays at 0 (photo) until the bar first reports a selection.
    /// </summary>
    private int m_ToolType; ///拍照or录像
    private ScrollSelectBar bar;

    public static Photography Create(RectTransform parent)
    {
        Photography photo = null;
        GameObject gobj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/UI/Photography"), parent);
        photo = gobj.GetComponent<Photography>();
        photo.Init();
        return photo;
    }

    private void Init()
    {
        m_StartBtn.onClick.AddListener(OnPhotography);

        // 217 is the horizontal spacing between bar items. The photo label is added first, so it
        // is index 0 and video is index 1.
        bar = ScrollSelectBar.Create(217, m_ChangeToolBarNode);
        bar.AddItem(m_PhotoTxt.gameObject);
        bar.AddItem(m_VideoTxt.gameObject);
        bar.SetSelectEvent(OnChangeTool);

        // The logo sits just past the near clip plane, 15% from the left and 95% up the viewport,
        // and is parented to the camera so it follows the view; it is scaled down to suit that
        // short distance.
        Vector3 logoPos = Camera.main.ViewportToWorldPoint(new Vector3(0.15f, 0.95f, Camera.main.nearClipPlane + 0.001f));
        m_LogoNode.transform.SetParent(Camera.main.transform);
        m_LogoNode.SetActive(false);
        m_LogoNode.transform.position = logoPos;
        m_LogoNode.transform.localScale = Vector3.one * 0.0005f;
    }

    private void OnChangeTool(GameObject gobj)
    {
        // Any item other than the photo label selects video mode.
        if (gobj == m_PhotoTxt.gameObject)
        {
            m_ToolType = 0;
            m_PhotoTxt.color = new Color(1, 1, 1, 1);
            m_VideoTxt.color = new Color(1, 1, 1, 0.5f);
            m_PhotoImg.gameObject.SetActive(true);
            m_VideoImg1.gameObject.SetActive(false);
            m_VideoImg2.gameObject.SetActive(false);
        }
        else
        {
            m_ToolType = 1;
            m_PhotoTxt.color = new Color(1, 1, 1, 0.5f);
            m_VideoTxt.color = new Color(1, 1, 1, 1);
            m_PhotoImg.gameObject.SetActive(false);
            m_VideoImg1.gameObject.SetActive(true);
            m_VideoImg2.gameObject.SetActive(false);
        }
    }

    private void OnPhotography()
    {
        if (m_ToolType == 0)
        {
            OnPhoto();
        }
        else
        {
            if (!VideoMaker.Single.IsRecording)
            {
                OnStartVideo();
            }
            else
            {
                OnStopVideo();
            }
        }
    }

    //打开相册
    private void OnOpenAlbum()
    {
        Debug.Log("打开相册");
    }

    //拍照
    private void OnPhoto()
    {
        Debug.Log("开始拍照");
        // The logo is shown only around the synchronous capture, so it is in the saved image but
        // is hidden again straight after.
        m_LogoNode.SetActive(true);

        StringBuilder sb = new StringBuilder();
        sb.Append("FangaoImg");
        sb.Append(DateTime.Now.ToString("yyyyMMddHHmmss"));
        sb.Append(".png");
        PhotoMaker.Single.Play(sb.ToString());

        m_LogoNode.SetActive(false);
    }

    //开始录屏
    private void OnStartVideo()
    {
        Debug.Log("开始录屏 ");
        m_LogoNode.SetActive(true);

        //设置麦克风音频
        if (VideoMaker.Single.MicrophoneSource == null)
        {
            // Only set when empty, so a source already given to VideoMaker is kept.
            VideoMaker.Single.MicrophoneSource = microphoneSource;
        }

        VideoMaker.Single.Play();
        // The mode bar is hidden while recording so the mode cannot change mid-recording; only the
        // stop image stays visible.
        bar.gameObject.SetActive(false);
        m_PhotoImg.gameObject.SetActive(false);
        m_VideoImg1.gameObject.SetActive(false);
        m_VideoImg2.gameObject.SetActive(true);
    }

    private void OnStopVideo()
    {
        Debug.Log("结束录屏 ");
        VideoMaker.Single.Stop();
        bar.gameObject.SetActive(true);
        m_PhotoImg.gameObject.SetActive(false);
        m_VideoImg1.gameObject.SetActive(true);
        m_VideoImg2.gameObject.SetActive(false);

        m_TimeTxt.text = string.Empty;
        m_RecordTime = 0;
        m_TimeProgress.fillAmount = 0;

        m_LogoNode.SetActive(false);
    }

	private void Update()
	{
        if (VideoMaker.Single.IsRecording)
        {
            m_RecordTime += Time.deltaTime;
            // Worked example: 12.7 s gives "0:12" and a fill of 12.7 / 15 ≈ 0.85.
            m_TimeTxt.text = string.Format("{0}:{1:D2}", (int)m_RecordTime / 60, (int)m_RecordTime % 60);
            m_TimeProgress.fillAmount = m_RecordTime / 15f;

            // Recording stops on the first frame past 15 s; OnStopVideo also resets the timer
            // text, elapsed time and bar.
            if (m_RecordTime > 15)
            {
                OnStopVideo();
            }
        }
	}
}
