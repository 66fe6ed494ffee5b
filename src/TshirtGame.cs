/*
 * Instantiates the Tshirt prefab under a parent and initialises its TshirtGame with the game name.
 */
using UnityEngine;

public class TshirtGame : AlmondGame
{
    public static new TshirtGame Create(string gameName, RectTransform parent)
    {
        TshirtGame game = null;
        GameObject obj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/UI/Tshirt/TshirtGame"), parent);
        game = obj.GetComponent<TshirtGame>();
        game.Init(gameName);
        return game;
    }
}
