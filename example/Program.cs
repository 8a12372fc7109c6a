// The host's part of the engine: sets the stand-in up, registers the three scenes, loads the
// first one and turns typed commands into frames, touches, keys and taps.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using StandIn;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	public static void Main(string[] args)
	{
		string data = "save", country = "US";
		int? seed = null;
		// Each option with a value consumes the next argument through ++i, so a trailing "--data"
		// with nothing after it throws IndexOutOfRangeException, and a non-numeric seed makes
		// int.Parse throw.
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--data") data = args[++i];
			else if (args[i] == "--seed") seed = int.Parse(args[++i]);
			else if (args[i] == "--debug") UnityEngine.Debug.isDebugBuild = true;
			else if (args[i] == "--country") country = args[++i];
			else throw new ArgumentException("Unknown option " + args[i]);
		}
		// Every HttpClient that uses the default proxy now sends its requests to the GeoServer
		// port, and this is set before Host.Start so it is already in place when the first scene
		// loads.
		HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + GeoServer.Start(country));
		Host.Start(data, seed);

		string line;
		// ReadLine gives null at end of input; the loop then falls through to the quit at the end,
		// so OnApplicationQuit still runs.
		while ((line = Console.ReadLine()) != null)
		{
			var output = Host.Execute(line);
			// Null means a typed "quit" already broadcast quit and reset the engine, so Main
			// returns without sending a second quit.
			if (output == null)
				return;
			if (output.Length > 0)
				Console.Write(output);
		}
		Host.Execute("quit");
	}
}

/// <summary>Runs the game as Unity would, and the typed commands of the start program.</summary>
public static class Host
{
	/// <summary>
	/// Set by "press" and cleared by "release"; "move" refuses to run while it is null.
	/// </summary>
	private static Shape heldShape;

	public static void Start(string dataFolder, int? seed)
	{
		// A relative folder is resolved against the current directory, e.g. "save" becomes
		// "<cwd>/save".
		Application.persistentDataPath = Path.GetFullPath(dataFolder);
		Directory.CreateDirectory(Application.persistentDataPath);
		if (seed.HasValue)
			UnityEngine.Random.InitState(seed.Value);
		// Scenes are registered only on a fresh engine with no active scene and no objects.
		if (Engine.ActiveScene < 0 && !Engine.Objects.Any())
		{
			foreach (var scene in new[] { "Loading", "MainScreen", "Gameplay" })
				Engine.RegisterScene(scene, Path.Combine(AppContext.BaseDirectory, "Scenes", scene + ".json"));
		}
		Engine.LoadScene(0);
	}

	/// <summary>Runs one command; returns what it prints, or null for quit.</summary>
	public static string Execute(string line)
	{
		// Runs of spaces give no empty words, so "  tap   X " is ["tap", "X"]; a blank line
		// returns "" without running a frame.
		var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return "";
		switch (words[0])
		{
			case "click":
				// Among several active objects with that name, the last one that has a Button
				// wins; a missing argument makes words[1] throw.
				var button = Engine.Objects.Where(o => o.name == words[1] && o.activeInHierarchy).Select(o => o.GetComponent<Button>()).LastOrDefault(b => b != null);
				if (button == null)
					return "No active button " + words[1] + "\n";
				button.onClick.Invoke();
				break;
			case "tap":
				var target = Engine.Objects.LastOrDefault(o => o.name == words[1] && o.activeInHierarchy);
				if (target == null)
					return "No active object " + words[1] + "\n";
				Engine.Broadcast("OnMouseDown", target);
				break;
			// "drag 0 3 4" runs press 0, move 3 4, release, each with its own frames; a press
			// error is returned before anything moves, while move's message is dropped.
			case "drag":
				var pressed = Execute("press " + words[1]);
				if (pressed != "")
					return pressed;
				Execute("move " + words[2] + " " + words[3]);
				return Execute("release");
			case "press":
				var shapes = Find<ShapeTray>().CurrentShapes;
				if (int.Parse(words[1]) >= shapes.Count)
					return "No tray shape " + words[1] + "\n";
				heldShape = shapes[int.Parse(words[1])];
				Input.SetTouch(Camera.main.WorldToScreenPoint(heldShape.transform.position));
				break;
			case "move":
				if (heldShape == null)
					return "No shape held\n";
				var tile = Find<Board>().Tiles[int.Parse(words[1]), int.Parse(words[2])].transform.position;
				// The touch goes to the tile position plus the shape's Center, lowered by 1.5
				// units.
				var pointer = tile + heldShape.Center - new Vector3(0, 1.5f);
				Input.SetTouch(Camera.main.WorldToScreenPoint(pointer));
				// Runs at most 600 frames and stops early once the shape is released or its x/y
				// position is within 0.001 of the tile by summed distance; z is ignored through
				// the Vector2 cast.
				for (int i = 0; i < 600 && heldShape != null && (Vector2)(heldShape.transform.position - tile) is var d && Math.Abs(d.x) + Math.Abs(d.y) > 0.001f; i++)
					Engine.Frame();
				break;
			case "release":
				Input.SetTouch(null);
				heldShape = null;
				break;
			case "key":
				Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
				break;
			case "wait":
				// The invariant culture makes "0.5" parse the same under any locale; wait returns
				// before the shared frame below because Run already advanced time.
				Engine.Run(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
				return "";
			case "pause":
			case "resume":
				// The same message serves both commands, with true for pause and false for resume.
				Engine.Broadcast("OnApplicationPause", null, words[0] == "pause");
				break;
			case "quit":
				Engine.Broadcast("OnApplicationQuit");
				// Engine.Reset runs after OnApplicationQuit so quit handlers still see the live
				// objects; the null return ends Main.
				Engine.Reset();
				return null;
			case "show":
				return Show();
			default:
				return "Unknown command " + words[0] + "\n";
		}
		// Every command that reaches the break gets exactly one frame here so its effect shows in
		// the next "show".
		Engine.Frame();
		return "";
	}

	public static T Find<T>() where T : Component
	{
		// Takes the first matching component in Engine.Objects, inactive objects included; null
		// when none has one.
		return Engine.Objects.Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
	}

	private static string Show()
	{
		var text = new StringBuilder("Scene: " + Engine.ActiveSceneName + "\n");
		// Only active Text components with non-empty text are listed, and their newlines become
		// spaces so each stays on one line.
		foreach (var t in Engine.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Text>()).Where(t => t != null && t.text != ""))
			text.Append(t.name + ": " + t.text.Replace("\n", " ") + "\n");
		var board = Find<Board>();
		if (board == null)
			return text.ToString();
		text.Append("Board:\n");
		// Rows are the outer loop, so the top row (y 0) prints first.
		for (int y = 0; y < board.Rows; y++)
		{
			for (int x = 0; x < board.Columns; x++)
				text.Append(board.Tiles[x, y].IsVacant ? '.' : "MEPZCKDUHB"[(int)board.Tiles[x, y].Content.type]);
			text.Append('\n');
		}
		text.Append("Tray:\n");
		var shapes = Find<ShapeTray>().CurrentShapes;
		for (int i = 0; i < shapes.Count; i++)
		{
			var renderer = shapes[i].GetComponentsInChildren<TileContent>()[0].GetComponent<SpriteRenderer>();
			// A shape is marked greyed when the red channel of its first TileContent's sprite
			// colour is below 0.75.
			text.Append(i + " " + shapes[i].name + " " + string.Join(" ", shapes[i].Coordinates) + (renderer.color.r < .75f ? " greyed" : "") + "\n");
		}
		return text.ToString();
	}
}
