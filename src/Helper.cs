using UnityEngine;

public class Helper
{
    /// <summary>
    /// min is inclusive and max exclusive.
    /// </summary>
    public static int GetRandom(int min, int max)
    {
        return Random.Range(min, max);
    }

    public static bool IsIphonePlatform()
    {
        return Application.platform == RuntimePlatform.IPhonePlayer;
    }
}
