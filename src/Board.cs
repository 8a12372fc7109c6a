using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The grid shapes are placed on. Row 0 is the top row and y grows downward, as in Shape's
/// coordinates; tiles are centred on the board's transform.
/// </summary>
public class Board : MonoBehaviour
{
	[SerializeField] private int columns = 8;
	[SerializeField] private int rows = 8;
	[SerializeField] private float tileSize = 1f;
	[SerializeField] private Sprite tileSprite;

	private BoardTile[,] tiles;
	private Vector2Int? previewAnchor;
	private List<Vector2Int> previewCoordinates = new List<Vector2Int>();
	private List<BoardTile> previewedTiles = new List<BoardTile>();

	public event Action<Shape> OnShapePlaced;
	public event Action<List<BoardTile>> OnLineCleared;

	public int Columns
	{
		get { return columns; }
	}

	public int Rows
	{
		get { return rows; }
	}

	public float TileSize
	{
		get { return tileSize; }
	}

	public BoardTile[,] Tiles
	{
		get { return tiles; }
	}

	public void Init()
	{
		tiles = new BoardTile[columns, rows];
		for (int x = 0; x < columns; x++)
		{
			for (int y = 0; y < rows; y++)
			{
				var tileObject = new GameObject("Tile " + x + "x" + y);
				tileObject.transform.SetParent(transform, false);
				tileObject.transform.localPosition = new Vector3((x - (columns - 1) / 2f) * tileSize, ((rows - 1) / 2f - y) * tileSize, 0);
				tileObject.AddComponent<SpriteRenderer>().sprite = tileSprite;
				tileObject.AddComponent<BoxCollider2D>().size = new Vector2(tileSize, tileSize);
				var tile = tileObject.AddComponent<BoardTile>();
				tile.Init(this, x, y);
				tiles[x, y] = tile;
			}
		}
	}

	public void SetColors(Color color1, Color color2)
	{
		foreach (var tile in tiles)
		{
			tile.GetComponent<SpriteRenderer>().color = (tile.xPos + tile.yPos) % 2 == 0 ? color1 : color2;
		}
	}

	/// <summary>
	/// True when every coordinate of the shape, offset by the anchor, is on the board and vacant.
	/// </summary>
	public bool CanPlaceShapeAt(Shape shape, Vector2Int anchor)
	{
		foreach (var coord in shape.Coordinates)
		{
			var pos = anchor + coord;
			if (pos.x < 0 || pos.y < 0 || pos.x >= columns || pos.y >= rows || !tiles[pos.x, pos.y].IsVacant)
			{
				return false;
			}
		}
		return true;
	}

	public void ResetPreviewedTiles()
	{
		foreach (var tile in previewedTiles)
		{
			tile.SetPreview(null);
		}
		previewedTiles.Clear();
		previewAnchor = null;
	}

	/// <summary>
	/// Shows the shape's sprite where it would land and makes the lines it would complete glow;
	/// nothing is redone while the anchor stays the same.
	/// </summary>
	public void ShowShapePreview(Shape shape, Vector2Int anchor)
	{
		if (previewAnchor == anchor && previewCoordinates.SequenceEqual(shape.Coordinates))
		{
			return;
		}
		ResetPreviewedTiles();
		previewAnchor = anchor;
		previewCoordinates = new List<Vector2Int>(shape.Coordinates);
		if (!CanPlaceShapeAt(shape, anchor))
		{
			return;
		}

		var filled = new HashSet<Vector2Int>();
		foreach (var coord in shape.Coordinates)
		{
			var pos = anchor + coord;
			filled.Add(pos);
			tiles[pos.x, pos.y].SetPreview(shape.ContentSprite);
			previewedTiles.Add(tiles[pos.x, pos.y]);
		}
		foreach (var line in FindFullLines(filled))
		{
			foreach (var tile in line)
			{
				if (!tile.IsVacant)
				{
					tile.Content.PlayBorderGlow();
				}
			}
		}
	}

	public void PlaceShape(Shape shape, Vector2Int anchor)
	{
		if (!CanPlaceShapeAt(shape, anchor))
		{
			return;
		}
		ResetPreviewedTiles();
		foreach (var coord in shape.Coordinates)
		{
			var pos = anchor + coord;
			tiles[pos.x, pos.y].SetContent(shape.GetTileAt(coord.x, coord.y));
		}
		shape.isPlaced = true;

		if (OnShapePlaced != null)
		{
			OnShapePlaced(shape);
		}

		// Every full line is cleared before any is reported, so a tile shared by a row and a
		// column is cleared once and both lines still count.
		var lines = FindFullLines(new HashSet<Vector2Int>());
		foreach (var line in lines)
		{
			foreach (var tile in line)
			{
				tile.Clear();
			}
		}
		foreach (var line in lines)
		{
			if (OnLineCleared != null)
			{
				OnLineCleared(line);
			}
		}
	}

	/// <summary>
	/// Rows, then columns, whose tiles are all filled or in extraFilled, each in order along it.
	/// </summary>
	private List<List<BoardTile>> FindFullLines(HashSet<Vector2Int> extraFilled)
	{
		var lines = new List<List<BoardTile>>();
		for (int y = 0; y < rows; y++)
		{
			var row = new List<BoardTile>();
			for (int x = 0; x < columns; x++)
			{
				row.Add(tiles[x, y]);
			}
			lines.Add(row);
		}
		for (int x = 0; x < columns; x++)
		{
			var column = new List<BoardTile>();
			for (int y = 0; y < rows; y++)
			{
				column.Add(tiles[x, y]);
			}
			lines.Add(column);
		}
		return lines.FindAll(line => line.TrueForAll(t => !t.IsVacant || extraFilled.Contains(new Vector2Int(t.xPos, t.yPos))));
	}
}
