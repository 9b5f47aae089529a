// The start's commands: a user's touches, keys and looks, delivered as the engine and its input
// plug-ins would deliver them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

namespace GameStart
{
	public static class Commands
	{
		// Loads the first scene after registering the start's scenes; when another is named, it is
		// loaded once the first scene's objects that stay across scenes have started.
		public static void Boot(string scene = null)
		{
			Engine.Reset();
			Wiring.Reset();
			Place = null;
			Scenes.Register();
			Engine.LoadScene(Scenes.First);
			if (!string.IsNullOrEmpty(scene) && scene != Scenes.First) { Engine.Frame(); Engine.LoadScene(scene); }
			Engine.Run(1f);
		}

		// Runs one command line; returns what it prints.
		public static string Run(string line)
		{
			var parts = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0) return "";
			// A name with spaces is given in quotes: drag "RopeArrow / 1" selectionSlot.
			if (line.Contains('"') && parts[0] != "type") parts = Regex.Matches(line, "\"([^\"]*)\"|\\S+").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToArray();
			string result = "";
			switch (parts[0])
			{
				case "tap": result = Tap(Arg(parts, 1)); break;
				case "hold": result = Hold(Arg(parts, 1)); break;
				case "drag": result = Drag(Arg(parts, 1), Arg(parts, 2)); break;
				case "type": result = Type(Arg(parts, 1), parts.Length > 2 ? parts[2] : ""); break;
				case "back": Engine.PressKey(KeyCode.Escape); break;
				case "wait": Engine.Run(float.Parse(Arg(parts, 1), CultureInfo.InvariantCulture)); break;
				case "show": return Show();
				case "quit": return "";
				default: return "unknown command: " + parts[0] + " (tap, hold, drag, type, back, wait, show, quit)";
			}
			Engine.Run(1f);
			return result;
		}

		static string Arg(string[] parts, int i) => parts.Length > i ? parts[i] : "";

		static string PathOf(GameObject go)
		{
			var names = new List<string>();
			for (var t = go.transform; t != null; t = t.parent) names.Insert(0, t.gameObject.name);
			return string.Join("/", names);
		}

		static IEnumerable<GameObject> Live() => Engine.AllObjects().Where(g => g && g.activeInHierarchy);

		public static GameObject Find(string name)
		{
			return Live().LastOrDefault(g => g.name == name || PathOf(g) == name || PathOf(g).EndsWith("/" + name));
		}

		static Vector3 WorldPoint(GameObject go)
		{
			var box = go.GetComponent<BoxCollider>();
			var p = go.transform.position;
			if (box != null) p += Vector3.Scale(box.center, go.transform.lossyScale);
			return p;
		}

		// What a raycast at that point gives: the front-most active collider; of equals, the newest.
		static GameObject Hit(Vector3 point)
		{
			GameObject best = null;
			float bestZ = float.MaxValue;
			foreach (var go in Live())
			{
				var box = go.GetComponent<BoxCollider>();
				if (box == null || !box.enabled) continue;
				var s = go.transform.lossyScale;
				var c = go.transform.position + Vector3.Scale(box.center, s);
				float hx = Math.Abs(box.size.x * s.x) / 2, hy = Math.Abs(box.size.y * s.y) / 2;
				if (Math.Abs(point.x - c.x) > hx || Math.Abs(point.y - c.y) > hy) continue;
				if (c.z <= bestZ) { bestZ = c.z; best = go; }
			}
			return best;
		}

		static Vector2 Screen(Vector3 world)
		{
			var cam = Camera.main;
			return cam != null ? (Vector2)cam.WorldToScreenPoint(world) : new Vector2(world.x, world.y);
		}

		// Sends an input message to every object that listens for it, as the gesture recognizers do.
		static void Gesture(string message, object e)
		{
			foreach (var go in Live().ToList())
				if (go && go.activeInHierarchy && go.GetComponents<MonoBehaviour>().Any(m => m != null && m.enabled && Handles(m.GetType(), message)))
					go.SendMessage(message, e, SendMessageOptions.DontRequireReceiver);
		}

		static bool Handles(Type t, string method)
		{
			for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				if (t.GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly) != null) return true;
			return false;
		}

		static string Tap(string name)
		{
			var target = Find(name);
			if (target == null) return "nothing named " + name + " on screen";
			var point = WorldPoint(target);
			var hit = Hit(point);
			var item = hit != null ? hit.GetComponent<tk2dUIItem>() : null;
			if (item != null) { item.SimulateClick(); return ""; }
			var pos = Screen(point);
			Gesture("OnFingerDown", new FingerDownEvent { Selection = hit, Position = pos });
			Gesture("OnTap", new TapGesture { Selection = hit, Position = pos });
			Gesture("OnFingerUp", new FingerUpEvent { Selection = hit, Position = pos });
			Engine.MouseUp(pos);
			return "";
		}

		static string Hold(string name)
		{
			var target = Find(name);
			if (target == null) return "nothing named " + name + " on screen";
			var point = WorldPoint(target);
			var hit = Hit(point);
			var pos = Screen(point);
			var before = new HashSet<string>(Show().Split('\n'));
			Gesture("OnFingerDown", new FingerDownEvent { Selection = hit, Position = pos });
			Engine.Run(1f);
			var held = Show().Split('\n');
			Gesture("OnLongPress", new LongPressGesture { Selection = hit, Position = pos });
			Engine.Frame();
			// What appeared while the finger was down (icons, then bubbles) goes before it lifts.
			var seen = string.Join("\n", held.Concat(Show().Split('\n')).Distinct().Where(l => !before.Contains(l)));
			// The release ends in a tap too, as the game's gesture set-up delivers it (the game drops the tap after a hold).
			Gesture("OnTap", new TapGesture { Selection = hit, Position = pos });
			Gesture("OnFingerUp", new FingerUpEvent { Selection = hit, Position = pos });
			return seen;
		}

		static string Drag(string from, string to)
		{
			var a = Find(from);
			var b = Find(to);
			if (a == null || b == null) return "nothing named " + (a == null ? from : to) + " on screen";
			var pa = WorldPoint(a);
			var pb = WorldPoint(b);
			var hit = Hit(pa);
			Gesture("OnFingerDown", new FingerDownEvent { Selection = hit, Position = Screen(pa) });
			const int steps = 5;
			for (int i = 0; i <= steps; i++)
			{
				var p = Vector3.Lerp(pa, pb, i / (float)steps);
				var phase = i == 0 ? ContinuousGesturePhase.Started : i == steps ? ContinuousGesturePhase.Ended : ContinuousGesturePhase.Updated;
				// Once the drag is under way its selection is what lies under the finger.
				Gesture("OnDrag", new DragGesture { Selection = i == 0 ? hit : Hit(p), Position = Screen(p), Phase = phase });
				Engine.Frame();
			}
			Gesture("OnFingerUp", new FingerUpEvent { Selection = Hit(pb), Position = Screen(pb) });
			return "";
		}

		static string Type(string name, string text)
		{
			var input = Find(name)?.GetComponent<tk2dUITextInput>();
			if (input == null) return "no text input named " + name;
			input.Text = text;
			return "";
		}

		// Where a scene says an object lies, when its path does not tell (e.g. a board slot); set by the scene's builder.
		public static Func<GameObject, string> Place;

		// What a player sees: the scene, its texts and its sprites, by path (and place); what is fully
		// see-through is not seen.
		public static string Show()
		{
			var sb = new StringBuilder();
			sb.AppendLine("scene: " + Engine.ActiveScene);
			foreach (var go in Live())
			{
				var at = Place?.Invoke(go);
				var path = (at != null ? at + ": " : "") + PathOf(go);
				var text = go.GetComponent<tk2dTextMesh>();
				if (text != null && text.enabled && text.color.a > 0 && !string.IsNullOrEmpty(text.text)) sb.AppendLine(path + ": \"" + text.text.Replace("\n", "\\n") + "\"");
				var sprite = go.GetComponent<tk2dBaseSprite>();
				if (sprite != null && sprite.color.a > 0 && !string.IsNullOrEmpty(sprite.SpriteName)) sb.AppendLine(path + ": [" + sprite.SpriteName + "]");
				var button = go.GetComponent<tk2dUIItem>();
				var box = go.GetComponent<BoxCollider>();
				if (button != null && box != null && box.enabled) sb.AppendLine(path + ": (button)");
			}
			return sb.ToString();
		}
	}
}
