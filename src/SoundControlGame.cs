/*
 * Runs a microphone-driven game. Init starts recording from the first microphone, places the
 * configured model under the main camera and starts a volume check that repeats every 0.2 seconds.
 * Whenever the loudest recent sample exceeds 0.08, the check spawns a bird. The bird flies to a
 * random point ahead of the camera and, on each arrival, to another random world point;
 * DestoryBird is registered as its die event. Bird colliders are shared with the main model's
 * DynamicBones, and OnDestroy removes every model and stops the microphone.
 */
using System;
using System.Collections.Generic;
using DragonU3DSDK;
using UnityEngine;
using UnityEngine.UI;

public class SoundControlGame : GameBase
{
    [SerializeField]
    private GameObject m_TipsNode = null;

    private AudioClip m_MicRecord;

    private string m_DeviceName = string.Empty;
    private bool m_HasDevice = false;

    private Model m_Model;

    private Transform m_ModelRootNode;

    /// <summary>
    /// Holds the main model and every spawned bird so OnDestroy can destroy them all.
    /// </summary>
    private List<Model> m_ModelList = new List<Model>();

    /// <summary>
    /// Colliders of the birds currently alive; an entry is added at spawn and removed in
    /// DestoryBird.
    /// </summary>
    private List<DynamicBoneCollider> m_BirdColliderList = new List<DynamicBoneCollider>();
	public static SoundControlGame Create(string gameName, RectTransform parent)
    {
        SoundControlGame game = null;
        GameObject gobj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/UI/SoundControl/SoundControlGame"), parent);
        game = gobj.GetComponent<SoundControlGame>();
        game.Init(gameName);
        return game;
    }
    protected override void Init(string gameName)
    {
        base.Init(gameName);

        InitMicrophone();
        LoadModel();

        FixedTimeCheckVolume();
        Invoke("DelayHideTips", 3);
    }

    private void LoadModel()
    {
        GameObject gobj = new GameObject("ModelRootNode");
        m_ModelRootNode = gobj.transform;
        m_ModelRootNode.SetParent(Camera.main.transform);
        // The root sits 3.2 units below and 5.5 in front of the camera and moves with it.
        m_ModelRootNode.localPosition = new Vector3(0, -3.2f, 5.5f);
        m_ModelRootNode.localEulerAngles = Vector3.zero;

        GameData info = ConfigTableManager.Single.GameData;
        m_Model = Model.Create(info.ModelId[m_GameName], m_ModelRootNode);
        m_ModelList.Add(m_Model);

        DynamicBone[] boneArr = m_Model.GetComponentsInChildren<DynamicBone>();
        int length = boneArr.Length;
        for(int i = 0;i < length;i++)
        {
            // Each bone is given m_BirdColliderList, the list that later spawns and deaths keep
            // updated.
            boneArr[i].m_Colliders = m_BirdColliderList;
        }
    }

    private void InitMicrophone()
    {
        if (Microphone.devices.Length > 0)
        {
            m_DeviceName = Microphone.devices[0];
            // Records into a looping clip 1000 seconds long at 44100 Hz; GetMaxVolume reads the
            // samples just behind the current write position.
            m_MicRecord = Microphone.Start(m_DeviceName, true, 1000, 44100);
            m_HasDevice = true;
        }
        else
        {
            Debug.Log("未发现麦克风设备");
        }
    }

    private void FixedTimeCheckVolume()
    {
        if(m_HasDevice)
        {
            float volume = GetMaxVolume();
            // The check runs every 0.2 s, so a sustained loud sound can spawn up to five birds per
            // second.
            if (volume > 0.08f)
            {
                MotionModel bird = MotionModel.Create(1008, null);
                // The spawn offset is a random value scaled by 0.1 (for example 13 gives 1.3),
                // placed one unit below the model root.
                float xOff = Helper.GetRandom(-25, 26) * 0.1f;
                Vector3 birdPos = m_ModelRootNode.localToWorldMatrix.MultiplyPoint(new Vector3(xOff, -1, 0));
                bird.transform.position = birdPos;
                bird.MoveTo(GetRandomPosInScreen(), 0.1f);
                bird.SetMoveEndEvent(BirdChangeTarget);
                bird.SetDieEvent(DestoryBird);
                bird.DelayDie(20);
                m_ModelList.Add(bird);

                DynamicBoneCollider dbc = bird.GetComponentInChildren<DynamicBoneCollider>();
                if (dbc != null)
                {
                    m_BirdColliderList.Add(dbc);
                }
            }
        }
        // Reschedules itself, so the check keeps repeating after its first call from Init.
        Invoke("FixedTimeCheckVolume", 0.2f);
    }

    private void BirdChangeTarget(Model bird)
    {
        (bird as MotionModel).MoveTo(GetRandomPosInWorld(), 0.1f);
    }

    private void DestoryBird(Model bird)
    {
        DynamicBoneCollider dbc = bird.GetComponentInChildren<DynamicBoneCollider>();
        if (dbc != null)
        {
            m_BirdColliderList.Remove(dbc);
        }

        m_ModelList.Remove(bird);
        Destroy(bird.gameObject);
    }

    /// <summary>
    /// 取以摄像机为中心的屏幕上的一个位置
    /// </summary>
    private Vector3 GetRandomPosInScreen()
    {
        //极坐标
        float r = Helper.GetRandom(10, 100);
        float angle = Helper.GetRandom(30, 70);
        // Works in camera space, where cameraToWorldMatrix has the camera looking down -z:
        // negative z is in front, positive x is to the right, and y of 5 to 30 is above. Example:
        // r = 50 and angle = 30 give x ≈ 43.3 and z = -25.
        float x = r * Mathf.Cos(Mathf.Deg2Rad * angle);
        float z = -r * Mathf.Sin(Mathf.Deg2Rad * angle);
        float y = Helper.GetRandom(5, 30);

        Vector3 posInCamera = new Vector3(x, y, z);
        Vector3 posInWorld = Camera.main.cameraToWorldMatrix.MultiplyPoint(posInCamera);

        return posInWorld;
    }

    private Vector3 GetRandomPosInWorld()
    {
        float x = Helper.GetRandom(-70, 70);
        float y = Helper.GetRandom(-70, 70);
        float z = Helper.GetRandom(-70, 70);

        return new Vector3(x, y, z);
    }

    /// <summary>
    /// 获取麦克风音量
    /// </summary>
    private float GetMaxVolume()
    {
        float maxVolume = 0;
        float[] volumeData = new float[128];
        // Reads the 128 samples that end at the current record position; for example, position
        // 1000 gives offset 873, covering 873 to 1000. Before position 127 no full window exists,
        // so 0 is returned.
        int offset = Microphone.GetPosition(m_DeviceName) - 128 + 1;
        if (offset < 0)
        {
            return 0;
        }
        m_MicRecord.GetData(volumeData, offset);

        for (int i = 0; i < 128; i++)
        {
            // Keeps the largest signed sample value, not the largest magnitude.
            float tempMax = volumeData[i];
            if (maxVolume < tempMax)
            {
                maxVolume = tempMax;
            }
        }
        return maxVolume;
    }

    protected override void OnDestroy()
    {
        int length = m_ModelList.Count;
        for(int i = 0;i < length;i++)
        {
            if(m_ModelList[i] != null)
            {
                Destroy(m_ModelList[i].gameObject);
            }
        }

        if (m_MicRecord != null)
        {
            Microphone.End(m_DeviceName);
            Destroy(m_MicRecord);
            m_MicRecord = null;
        }
        m_ModelList.Clear();
        m_BirdColliderList.Clear();

        // Cancels the pending tips removal if the game closes within its first 3 seconds.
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
