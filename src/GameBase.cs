/*
 * Base for the games: Init records the game name, callers add and remove tracked transforms in a
 * shared list, and OnDestroy empties that list; the overrides shown call these base versions.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameBase : MonoBehaviour
{
    protected string m_GameName;

    protected List<Transform> m_TrackNodeList = new List<Transform>();

    protected virtual void Init(string gameName)
    {
        m_GameName = gameName;
    }

    public virtual void AddTrackNode(Transform trackNode)
    {
        m_TrackNodeList.Add(trackNode);
    }

    public virtual void RemoveTrackNode(Transform trackNode)
    {
        m_TrackNodeList.Remove(trackNode);
    }

    protected virtual void OnDestroy()
    {
        m_TrackNodeList.Clear();
    }
}
