using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// The game's scene, built as Unity loads it: every object and field first, then Awake, object by object.
/// Prefabs (the background tile and the card) stay inactive, so they are never awoken themselves.
/// </summary>
public class Scene
{
    public readonly Game game;
    public readonly CardGrid cardGrid;
    public readonly ObjectPooler cardPool;
    public readonly ScreenCapture screenCapture;
    readonly GUIText scoreText, splashText;
    readonly List<GameObject> objects = new List<GameObject>();

    public Scene(bool recording = true)
    {
        PlayerLoop.NewScene();
        Screen.width = 1024;
        Screen.height = 768;

        GameObject gameController = Inactive("GameController");
        gameController.tag = "GameController";
        game = gameController.AddComponent<Game>();
        scoreText = Inactive("ScoreText").AddComponent<GUIText>();
        splashText = Inactive("SplashText").AddComponent<GUIText>();
        cardGrid = Inactive("CardGrid").AddComponent<CardGrid>();
        cardPool = Inactive("CardPool").AddComponent<ObjectPooler>();
        GameObject topLeft = Inactive("TopLeft");
        topLeft.transform.position = new Vector3(-2.1f, 3, 0);

        GameObject tile = Inactive("GridTile"), card = Inactive("Card");
        card.AddComponent<Card>();
        new GameObject("Light").AddComponent<Light>().transform.parent = card.transform;
        cardPool.pooledObject = card;

        GameObject camera = Inactive("Main Camera");
        camera.AddComponent<Camera>();
        screenCapture = camera.AddComponent<ScreenCapture>();
        screenCapture.recording = recording;

        Set(game, "cardGrid", cardGrid);
        Set(game, "scoreText", scoreText);
        Set(game, "splashText", splashText);
        Set(cardGrid, "debugText", Inactive("DebugText").AddComponent<GUIText>());
        Set(cardGrid, "debugText2", Inactive("DebugText2").AddComponent<GUIText>());
        Set(cardGrid, "game", game);
        Set(cardGrid, "topLeftPosObject", topLeft);
        Set(cardGrid, "gridObject", tile);
        Set(cardGrid, "cardPool", cardPool);

        foreach (GameObject gameObject in objects.Except(new[] { tile, card }))
            gameObject.SetActive(true);
    }

    GameObject Inactive(string name)
    {
        GameObject gameObject = new GameObject(name);
        gameObject.SetActive(false);
        objects.Add(gameObject);
        return gameObject;
    }

    /// <summary>Sets a serialized field, private ones included, as Unity's scene loader does.</summary>
    static void Set(object script, string field, object value)
    {
        script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(script, value);
    }

    /// <summary>
    /// The score, the splash when there is one, the board (row 0 on top) with each tile named by the colour of the card
    /// resting on it or "." for none, then each card on its way between tiles.
    /// </summary>
    public string Show()
    {
        StringBuilder screen = new StringBuilder(scoreText.text + "\n");
        if (splashText.text != string.Empty)
            screen.Append(splashText.text + "\n");
        List<GameObject> moving = cardPool.GetActiveObjects();
        Dictionary<string, Transform> tiles = Enumerable.Range(0, cardGrid.transform.childCount)
            .Select(cardGrid.transform.GetChild).ToDictionary(tile => tile.name);
        for (int y = 0; y < 4; y++)
        {
            for (int x = 0; x < 4; x++)
            {
                Vector3 tile = tiles["Grid[" + x + "," + y + "]"].position;
                GameObject card = moving.FirstOrDefault(c => (c.transform.position - tile).ToVector2().sqrMagnitude < 1e-6f);
                moving.Remove(card);
                screen.Append((card == null ? "." : ColourOf(card)).PadRight(9));
            }
            screen.Append("\n");
        }
        foreach (GameObject card in moving)
            screen.AppendFormat("{0} at ({1:0.00}, {2:0.00})\n", ColourOf(card), card.transform.position.x, card.transform.position.y);
        return screen.ToString();
    }

    static string ColourOf(GameObject card)
    {
        Color light = card.transform.GetComponentInChildren<Light>().color;
        return Enum.GetValues<CardColour>().First(colour => CardColours.Get(colour).Equals(light)).ToString();
    }
}
