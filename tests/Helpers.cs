using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection.Emit;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as a fresh install, the way the start program does, and plays it through the
/// program's own commands.
/// </summary>
public static class Game
{
	public static readonly List<string> Logs = new List<string>();
	public static string DataFolder;

	static Game()
	{
		System.Net.Http.HttpClient.DefaultProxy = new System.Net.WebProxy("http://127.0.0.1:" + GeoServer.Start("CC"));
	}

	public static void Start(bool debug = false, int seed = 7)
	{
		End();
		Engine.Exceptions.Clear();
		Logs.Clear();
		Engine.Log = Logs.Add;
		DataFolder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Application.persistentDataPath = DataFolder;
		Directory.CreateDirectory(DataFolder);
		PlayerPrefs.DeleteAll();
		Restart(debug, seed);
	}

	/// <summary>Ends the app and deletes its data folder.</summary>
	public static void End()
	{
		Engine.Reset();
		if (DataFolder != null && Directory.Exists(DataFolder))
			Directory.Delete(DataFolder, true);
	}

	/// <summary>
	/// A new start of the app on the same data: statics are read again from the files, and the mixer
	/// holds no volumes until the game sets them.
	/// </summary>
	public static void Restart(bool debug = false, int seed = 7)
	{
		Engine.Reset();
		var mixer = Resources.Load<UnityEngine.Audio.AudioMixer>("MainMixer");
		((System.Collections.IDictionary)mixer.GetType().GetField("parameters", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(mixer)).Clear();
		foreach (var name in new[] { "OnCoinChanged", "OnRankUp" })
			typeof(PlayerDataManager).GetField(name, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
		RerunProfileLoad();
		UnityEngine.Debug.isDebugBuild = debug;
		Host.Start(DataFolder, seed);
	}

	/// <summary>PlayerDataManager loads the profile in its static constructor, which a new process would run again on default statics.</summary>
	private static void RerunProfileLoad()
	{
		typeof(PlayerDataManager).GetField("data", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, default(PlayerData));
		var method = new DynamicMethod("RerunProfileLoad", null, Type.EmptyTypes, typeof(PlayerDataManager), true);
		var il = method.GetILGenerator();
		il.Emit(OpCodes.Call, typeof(PlayerDataManager).TypeInitializer);
		il.Emit(OpCodes.Ret);
		((Action)method.CreateDelegate(typeof(Action)))();
	}

	public static string Run(params string[] commands)
	{
		var output = string.Concat(commands.Select(Host.Execute));
		Assert.Empty(Engine.Exceptions);
		return output;
	}

	public static void ToMenu() { Run("wait 2.5"); }

	public static void ToGameplay()
	{
		ToMenu();
		Run("click PlayButton");
	}

	public static string Text(string name)
	{
		var text = Engine.Objects.Where(o => o.name == name && o.activeInHierarchy).Select(o => o.GetComponent<Text>()).LastOrDefault(t => t != null);
		return text == null ? null : text.text;
	}

	public static bool Active(string name)
	{
		return Engine.Objects.Any(o => o.name == name && o.activeInHierarchy);
	}

	public static int Count(string log)
	{
		return Logs.Count(l => l.Contains(log));
	}

	public static int Number(string name) { return int.Parse(Text(name).TrimStart('x')); }

	public static Board Board { get { return Host.Find<Board>(); } }

	public static IEnumerable<BoardTile> Tiles { get { return Board.Tiles.Cast<BoardTile>(); } }

	/// <summary>Unlocks a pet with charges and picks it for the next run.</summary>
	public static void UsePet(BoosterType type, int charges)
	{
		PlayerDataManager.UnlockBooster(type);
		PlayerDataManager.AddBooster(type, charges);
		PlayerDataManager.CurrentBooster = type;
	}

	/// <summary>A shape built from its data as the factory builds one, for setting up the board.</summary>
	public static Shape Make(string data, TileContent.ContentType food = TileContent.ContentType.Meat, int rightTurns = 0)
	{
		var shape = new GameObject(data).AddComponent<Shape>();
		shape.Init(Resources.Load<ShapeData>("Shapes/" + data), TileContentManager.GetPrefab(food), 1f);
		for (int i = 0; i < rightTurns; i++)
			shape.Rotate(TurnDirection.Right);
		return shape;
	}

	/// <summary>Places shapes straight on the board tiles, as a drop on a tile does.</summary>
	public static void Put(string data, int x, int y, int rightTurns = 0, TileContent.ContentType food = TileContent.ContentType.Meat)
	{
		var shape = Make(data, food, rightTurns);
		Board.Tiles[x, y].PlaceShape(shape);
		Assert.True(shape.isPlaced);
		UnityEngine.Object.Destroy(shape.gameObject);
	}

	public static void Fill(int fromX, int toX, int fromY, int toY, TileContent.ContentType food = TileContent.ContentType.Meat)
	{
		for (int x = fromX; x <= toX; x++)
			for (int y = fromY; y <= toY; y++)
				Put("Single", x, y, 0, food);
	}

	public static List<Shape> Tray { get { return Host.Find<ShapeTray>().CurrentShapes; } }

	/// <summary>
	/// Drags a tray shape to a free spot: lowest first when lines should clear, else the spot that
	/// completes no line and leaves the most holes, so the board fills up.
	/// </summary>
	public static bool Place(bool clearLines)
	{
		var board = Board;
		var best = (shape: -1, anchor: new Vector2Int(), score: int.MinValue);
		for (int i = 0; i < Tray.Count; i++)
		{
			for (int x = 0; x < board.Columns; x++)
			{
				for (int y = 0; y < board.Rows; y++)
				{
					var anchor = new Vector2Int(x, y);
					if (!board.CanPlaceShapeAt(Tray[i], anchor))
						continue;
					var cells = Tray[i].Coordinates.Select(c => anchor + c).ToList();
					int score = clearLines ? cells.Sum(c => c.y * 10 - c.x) : (CompletesLine(board, cells) ? -1000 : (x * 5 + y * 3) % 7);
					if (score > best.score)
						best = (i, anchor, score);
				}
			}
		}
		if (best.shape < 0)
			return false;
		Run("drag " + best.shape + " " + best.anchor.x + " " + best.anchor.y);
		return true;
	}

	private static bool CompletesLine(Board board, List<Vector2Int> cells)
	{
		Func<Vector2Int, bool> filled = p => !board.Tiles[p.x, p.y].IsVacant || cells.Contains(p);
		return cells.Any(c => Enumerable.Range(0, board.Columns).All(x => filled(new Vector2Int(x, c.y)))
			|| Enumerable.Range(0, board.Rows).All(y => filled(new Vector2Int(c.x, y))));
	}

	/// <summary>Places shapes until the condition holds or no shape fits; false if it never held.</summary>
	public static bool PlayUntil(Func<bool> condition, bool clearLines = true, int maxPlacements = 80)
	{
		for (int i = 0; i < maxPlacements && !condition(); i++)
		{
			if (!Place(clearLines))
				break;
			Run("wait 0.1");
		}
		return condition();
	}

	/// <summary>Fills the board without clearing lines until the pet's continue popup asks.</summary>
	public static bool PlayUntilNoMoves()
	{
		return PlayUntil(() => Active("ContinuePopup(Clone)"), clearLines: false);
	}
}
