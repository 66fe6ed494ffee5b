/*
 * Creates one shared instance of T the first time Single is read and returns that same instance on
 * every later read, with no locking.
 */
using UnityEngine;

public class Singleton<T> where T : class, new()
{
    static T instance;
    public static T Single
    {
        get
        {
            if (Singleton<T>.instance == null)
            {
                Singleton<T>.instance = new T();
            }
            return Singleton<T>.instance;
        }
    }
}
