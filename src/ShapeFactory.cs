/*
 * Creates Shape objects for the tray. When the debug list has entries, a shape is picked from it
 * at random. Otherwise a difficulty is drawn, weighted by the configured percentages or uniform
 * when none are set, and then a random shape of that difficulty is taken from the Shapes
 * resources, which are loaded on first use. CreateShape adds one randomly chosen tile content, a
 * border glow, a collider three tiles wide, and optionally a random quarter rotation.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ShapeFactory : MonoBehaviour
{
    [SerializeField]
    private Board board;
    [SerializeField]
    private List<TileContent.ContentType> contentList;
    [SerializeField]
    private bool addRandomRotation;
    [SerializeField]
    private Animator borderGlowPrefab;
    [SerializeField]
    private ShapeData[] debugShapes;

    private ShapeData[] shapeData;
    private Dictionary<ShapeDifficulty, List<ShapeData>> shapeByDifficulty;
    private List<StageData.DifficultyChance> difficultyConfig;
    private bool isInit = false;
    private int maxPercentage;

    public void SetDifficultyConfig(List<StageData.DifficultyChance> difficultyConfig)
    {
        this.difficultyConfig = difficultyConfig;
        // The sum of all weights is the exclusive upper bound of the draw, so weights need not add
        // up to 100.
        maxPercentage = 0;
        foreach (var item in difficultyConfig)
        {
            maxPercentage += item.percentage;
        }
    }

    public Shape GetShape()
    {
        ShapeData data = null;
        if (debugShapes.Length > 0)
        {
            int debugIndex = Random.Range(0, debugShapes.Length);
            data = debugShapes[debugIndex];
        }
        else
        {
            if (!isInit)
            {
                InitDictionary();
            }
            ShapeDifficulty difficulty = ChooseRandomDifficulty();
            // A drawn difficulty with no loaded shapes yields null instead of a shape.
            if (!shapeByDifficulty.ContainsKey(difficulty))
            {
                Debug.LogError("Cannot find any ShapeData of difficulty " + difficulty);
                return null;
            }
            int index = Random.Range(0, shapeByDifficulty[difficulty].Count);
            data = shapeByDifficulty[difficulty][index];
        }
        
        return CreateShape(data);
    }

    private Shape CreateShape(ShapeData data)
    {
        int contentId = Random.Range(0, contentList.Count);
        GameObject shapeObject = new GameObject(data.name);
        Shape shape = shapeObject.AddComponent<Shape>();
        // One template content is cloned into every tile by Shape.Init and then destroyed, so all
        // tiles of a shape share one content type.
        var contentInstance = Instantiate(TileContentManager.GetPrefab(contentList[contentId]));
        contentInstance.name = contentInstance.type.ToString();
        var borderGlow = Instantiate(borderGlowPrefab);
        contentInstance.AddBorderGlow(borderGlow);
        shape.Init(data, contentInstance, board.TileSize);
        DestroyImmediate(contentInstance.gameObject);
        var box2d = shapeObject.AddComponent<BoxCollider2D>();
        // The collider spans three tiles each way around the shape object, and the tray's pointer
        // raycast hits this collider.
        box2d.size = new Vector2(3 * board.TileSize, 3 * board.TileSize);
        if (addRandomRotation)
        {
            // contentId is reused as a draw from 0 to 3: 0 keeps the shape, 1 turns it right, 2
            // turns it left and 3 turns it right twice.
            contentId = Random.Range(0, 4);
            if (contentId == 1)
            {
                shape.Rotate(TurnDirection.Right);
            }
            else if (contentId == 2)
            {
                shape.Rotate(TurnDirection.Left);
            }
            else if (contentId == 3)
            {
                shape.Rotate(TurnDirection.Right);
                shape.Rotate(TurnDirection.Right);
            }

        }
        return shape;
    }

    private ShapeDifficulty ChooseRandomDifficulty()
    {
        if (difficultyConfig == null)
        {
            Debug.Log("No difficulty config setting found. Returning random difficulty.");
            int index = Random.Range(0, shapeByDifficulty.Keys.Count);
            return shapeByDifficulty.Keys.ToArray()[index];
        }
        // The draw walks the weights in order; e.g. with weights 50, 30, 20 and a draw of 65, the
        // first leaves 15 and the second drops it to -15, so the second is chosen.
        int rnd = Random.Range(0, maxPercentage);
        foreach (var item in difficultyConfig)
        {
            // Zero or negative weights are skipped, so they are never chosen.
            if (item.percentage <= 0)
            {
                continue;
            }
            rnd -= item.percentage;
            if (rnd < 0)
            {
                return item.difficulty;
            }
        }
        Debug.LogError("Error: Couldn't find a difficulty in config. This shouldn't happen");
        // This is reached when no weight brings the draw below zero, e.g. all weights zero, and
        // then Medium is returned.
        return ShapeDifficulty.Medium;
    }


    private void InitDictionary()
    {
        shapeData = Resources.LoadAll<ShapeData>("Shapes");
        Resources.UnloadUnusedAssets();
        shapeByDifficulty = new Dictionary<ShapeDifficulty, List<ShapeData>>();

        // Grouping by difficulty lets GetShape pick uniformly among the shapes of the drawn
        // difficulty.
        foreach (var item in shapeData)
        {
            if (!shapeByDifficulty.ContainsKey(item.difficulty))
            {
                shapeByDifficulty[item.difficulty] = new List<ShapeData>();
            }
            shapeByDifficulty[item.difficulty].Add(item);
        }
        isInit = true;
    }
}
