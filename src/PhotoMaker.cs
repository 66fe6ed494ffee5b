/*
 * Renders the main camera at full screen size, writes the frame as a PNG under
 * Application.persistentDataPath and passes the file path to a Java class through Android interop.
 * Callers reach it through the Singleton base, so the folder is read once, when the single
 * instance is first created.
 */
using UnityEngine;
using System.IO;

public class PhotoMaker : Singleton<PhotoMaker>
{
    /// <summary>
    /// 相册路径
    /// </summary>
    private string m_AlbumFolder = null;

    public PhotoMaker()
    {
        m_AlbumFolder = Application.persistentDataPath;
    }

    /// <summary>
    /// 开始拍照
    /// </summary>
    public void Play(string imgName)
    {
        // The returned texture is only needed for encoding, so it is destroyed as soon as the file
        // has been written.
        GameObject.Destroy(CaptureCamera(imgName, Camera.main, new Rect(0, 0, Screen.width, Screen.height)));
    }

    /// <summary>
    /// 拍照并保存到指定的相册
    /// </summary>
    private Texture2D CaptureCamera(string name, Camera camera, Rect rect)
    {
        // The third argument is the depth buffer size in bits.
        RenderTexture rt = new RenderTexture((int)rect.width, (int)rect.height, 8);

        camera.targetTexture = rt;
        camera.Render();
        // ReadPixels copies from the active render texture. The camera target and the active
        // texture are then reset so later frames draw to the screen again.
        RenderTexture.active = rt;

        Texture2D tex2D = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        tex2D.ReadPixels(rect, 0, 0);
        tex2D.Apply();

        camera.targetTexture = null;
        RenderTexture.active = null;
        GameObject.Destroy(rt);

        byte[] bytes = tex2D.EncodeToPNG();
        string filename = m_AlbumFolder + "/" + name;
        FileStream file = new FileStream(filename, FileMode.Create);
        file.Write(bytes, 0, bytes.Length);
        file.Flush();
        file.Close();

        SavePhoto_Android(filename);

        return tex2D;
    }

    private void SavePhoto_Editor(string fileName)
    {
    }

    //将照片插入到系统相册，不在Unity相册里面显示
    private void SavePhoto_Android(string fileName)
    {
        using (AndroidJavaObject javaObject = new AndroidJavaObject("com.jx.photocompressor.PhotoCompressor_Main"))
        {
            javaObject.Call<string>("SavePhoto", fileName);
        }
    }
}
