/*
 * Instantiates the Irises prefab under a parent and initialises its IrisesGame with the game name.
 */
using UnityEngine;

public class IrisesGame : AlmondGame
{
    public static new IrisesGame Create(string gameName, RectTransform parent)
    {
        IrisesGame game = null;
        GameObject obj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/UI/Irises/IrisesGame"), parent);
        game = obj.GetComponent<IrisesGame>();
        game.Init(gameName);
        return game;
    }
}
