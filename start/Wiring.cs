// The start's part of the engine: it builds the objects a scene or prefab holds and wires their
// inspector fields, as Unity does when it loads a scene from its files.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace GameStart
{
	public static class Wiring
	{
		// Inspector arrays whose length the scene files would give.
		public static readonly Dictionary<string, int> ArraySizes = new Dictionary<string, int>();

		// Fields the scripts set themselves, left empty as the scene files leave them.
		public static readonly HashSet<string> Skip = new HashSet<string> { "ResultItemController.dailyResultMenuController", "TrophyController.mapController", "GameController.resultMenuController", "UIController.pauseMenuController" };

		// Prefab fields: the component types of the prefab they name (besides what its fields need).
		public static readonly Dictionary<string, Type[]> PrefabTypes = new Dictionary<string, Type[]>();

		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

		public static string DataFolder => Path.Combine(AppContext.BaseDirectory, "Data");

		public static void Reset() => prefabs.Clear();

		// A scene object: a root with the given components, its fields wired.
		public static GameObject Root(string name, params Type[] types)
		{
			var go = new GameObject(name);
			foreach (var t in types) go.AddComponent(t);
			foreach (var c in go.GetComponents<Component>()) Wire(c, go);
			return go;
		}

		// A prefab asset, built once and kept for every scene, as Unity keeps its assets.
		public static GameObject Prefab(string name, params Type[] types)
		{
			if (prefabs.TryGetValue(name, out var p)) return p;
			p = Engine.CreatePrefab(name);
			prefabs[name] = p;
			foreach (var t in types) p.AddComponent(t);
			if (types.Any(t => typeof(tk2dUIItem).IsAssignableFrom(t))) Button(p);
			foreach (var c in p.GetComponents<Component>()) Wire(c, p);
			return p;
		}

		public static bool Has(string prefab) => prefabs.ContainsKey(prefab);

		public static TextAsset Data(string file)
		{
			var path = Path.Combine(DataFolder, file);
			return File.Exists(path) ? new TextAsset(File.ReadAllText(path)) : null;
		}

		// Data files are resources too: Resources.Load("Languages/English") finds Data/Languages/English.json.
		public static void RegisterData()
		{
			if (!Directory.Exists(DataFolder)) return;
			foreach (var f in Directory.GetFiles(DataFolder, "*.json", SearchOption.AllDirectories))
			{
				var rel = Path.GetRelativePath(DataFolder, f).Replace('\\', '/');
				Engine.RegisterResource(rel.Substring(0, rel.Length - 5), new TextAsset(File.ReadAllText(f)));
			}
		}

		// Scene buttons are tagged "button" (menus turn them off and on by it); a prefab's are not.
		static void Button(GameObject go, bool scene = false)
		{
			if (scene) go.tag = "button";
			if (go.GetComponent<BoxCollider>() == null) go.AddComponent<BoxCollider>().size = new Vector3(140, 140, 1);
		}

		static IEnumerable<FieldInfo> InspectorFields(Type t)
		{
			for (; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsDefined(typeof(HideInInspector))) || f.IsDefined(typeof(SerializeField)))
						yield return f;
		}

		static bool IsGameType(Type t) => t.Assembly == typeof(LoadManager).Assembly;

		// Gives every empty inspector field of a game component what the scene files would: a child
		// object named after the field with the component it needs, a prefab, a data file, an array.
		public static void Wire(Component c, GameObject root)
		{
			if (c == null || !IsGameType(c.GetType())) return;
			int n = 0;
			foreach (var f in InspectorFields(c.GetType()))
			{
				var ft = f.FieldType;
				var cur = f.GetValue(c);
				if (ft == typeof(string)) { if (cur == null) f.SetValue(c, ""); continue; }
				if (cur is UnityEngine.Object o && o) continue;
				if (Skip.Contains(c.GetType().Name + "." + f.Name)) continue;
				if (cur is Array given && given.Rank == 1 && typeof(Component).IsAssignableFrom(ft.GetElementType()))
				{
					// An array the script sizes itself gets its elements.
					for (int i = 0; i < given.Length; i++)
						if (given.GetValue(i) == null) given.SetValue(Make(c, f.Name + i, ft.GetElementType(), root, ref n, false), i);
					continue;
				}
				if (cur != null && !(cur is UnityEngine.Object)) { continue; }
				if (ft == typeof(TextAsset)) { f.SetValue(c, Data(JsonName(f.Name))); continue; }
				if (ft.IsArray && ft.GetArrayRank() != 1) continue; // Unity does not serialize these
				if (ft.IsArray)
				{
					var et = ft.GetElementType();
					ArraySizes.TryGetValue(c.GetType().Name + "." + f.Name, out var size);
					var arr = Array.CreateInstance(et, size);
					for (int i = 0; i < size; i++) arr.SetValue(Make(c, f.Name + i, et, root, ref n, false), i);
					f.SetValue(c, arr);
					continue;
				}
				if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) { f.SetValue(c, Activator.CreateInstance(ft)); continue; }
				if (ft == typeof(GameObject) && f.Name.EndsWith("Prefab", StringComparison.OrdinalIgnoreCase))
				{
					PrefabTypes.TryGetValue(f.Name, out var types);
					f.SetValue(c, Prefab(f.Name, types ?? Type.EmptyTypes));
					continue;
				}
				if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))
					f.SetValue(c, Make(c, f.Name, ft, root, ref n));
			}
			// A button's own texts and icons ("mapText" of "mapButton") lie on the button.
			var fields = InspectorFields(c.GetType()).ToList();
			foreach (var b in fields.Where(f => f.FieldType == typeof(tk2dUIItem) && f.Name.EndsWith("Button") && f.Name.Length > 6))
			{
				var prefix = b.Name.Substring(0, b.Name.Length - 6);
				var button = (Component)b.GetValue(c);
				foreach (var f in fields)
					if (f != b && f.Name.StartsWith(prefix) && f.GetValue(c) is Component part && part && part.transform.parent == c.transform && !(part is tk2dUIItem))
					{
						part.transform.parent = button.transform;
						part.transform.localPosition = new Vector3(0, 0, -0.1f);
					}
			}
		}

		// Lays the objects of some fields under the object of another, as the scene files nest them.
		public static void Nest(Component c, string parentField, params string[] fields)
		{
			var t = c.GetType();
			Transform Of(string f) => t.GetField(f).GetValue(c) is GameObject g ? g.transform : ((Component)t.GetField(f).GetValue(c)).transform;
			foreach (var f in fields) Of(f).parent = Of(parentField);
		}

		static string JsonName(string field) => (field.EndsWith("Json") ? field.Substring(0, field.Length - 4) : field) + ".json";

		static object Make(Component owner, string name, Type t, GameObject root, ref int n, bool shared = true)
		{
			// A game component the scene holds once is found, not made again.
			if (shared && IsGameType(t) && !t.IsAbstract)
			{
				var found = root.GetComponentsInChildren<Component>(true).FirstOrDefault(t.IsInstanceOfType);
				if (found != null) return found;
			}
			if (t == typeof(Camera) && Camera.main != null) return Camera.main;
			if (t.IsAbstract || t.IsInterface) return null;
			var go = new GameObject(name);
			go.transform.parent = owner.transform;
			// Laid out apart so that each can be touched on its own.
			go.transform.localPosition = new Vector3(((n % 6) - 2.5f) * 160f, -((n / 6) + 1) * 160f, -1f);
			n++;
			if (t == typeof(GameObject)) return go;
			if (t == typeof(Transform)) return go.transform;
			var comp = go.AddComponent(t);
			if (comp is tk2dUIItem) Button(go, !prefabs.ContainsValue(root));
			// A scroll area's touch surface lies behind what it scrolls, across the screen.
			if (comp is tk2dUIScrollableArea)
			{
				go.AddComponent<BoxCollider>().size = new Vector3(1080, 1920, 1);
				go.transform.position = new Vector3(0, 0, 10);
			}
			Wire(comp, root);
			return comp;
		}
	}
}
