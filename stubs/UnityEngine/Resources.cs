// Stand-in for UnityEngine.Resources and UnityEngine.TextAsset (engine): assets from the Resources folder beside the program.
// Load<T>(path), path relative to <output>/Resources without extension:
// - TextAsset: the file path.<any extension> (text, bytes, name); null when missing.
// - ScriptableObject: path.json read with JsonUtility.FromJsonOverwrite into CreateInstance<T>(); a field that
//   references another asset holds that asset's Resources path and is loaded through Load; null when missing
//   (a font asset without a file is a blank placeholder like other art).
// - GameObject or Component: what the host registered under the path, else a blank placeholder prefab: an asset
//   root named by the path's last part holding the component asked for.
// - Sprite, Texture, Material, Shader, fonts and other art: a blank placeholder named by the path's last part.
// Each asset is loaded once per path and type (kept until Host.Reset), as the engine returns the same object.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<(string, Type), Object> s_Loaded = new Dictionary<(string, Type), Object>();
		static readonly ConditionalWeakTable<Object, string> s_Paths = new ConditionalWeakTable<Object, string>();

		static Resources()
		{
			Host.Resetting += () => { s_Loaded.Clear(); s_Paths.Clear(); };
		}

		internal static string folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static T Load<T>(string path) where T : Object
		{
			return LoadAsset(path, typeof(T)) as T;
		}

		// Done in a later frame than the request (the frame loop steps it before coroutines).
		public static ResourceRequest LoadAsync<T>(string path) where T : Object
		{
			var request = new ResourceRequest();
			int frame = Time.frameCount;
			request.step = () => {
				if (Time.frameCount == frame)
					return false;
				request.asset = LoadAsset(path, typeof(T));
				return true;
			};
			return request;
		}

		// The Resources path an asset was loaded from (JsonUtility writes asset references as this), else null.
		internal static string PathOf(Object asset)
		{
			return s_Paths.TryGetValue(asset, out var path) ? path : null;
		}

		internal static Object LoadAsset(string path, Type type)
		{
			if (typeof(GameObject).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type))
				return Prefab(path, type);
			if (s_Loaded.TryGetValue((path, type), out var cached) && cached != null)
				return cached;
			var asset = Create(path, type);
			if (asset == null)
				return null;
			s_Loaded[(path, type)] = asset;
			s_Paths.AddOrUpdate(asset, path);
			return asset;
		}

		static Object Create(string path, Type type)
		{
			var name = Path.GetFileName(path);
			if (typeof(TextAsset).IsAssignableFrom(type))
			{
				var file = Find(path, null);
				return file == null ? null : new TextAsset(File.ReadAllBytes(file)) { name = name };
			}
			if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.Name.EndsWith("FontAsset", StringComparison.Ordinal))
			{
				var file = Find(path, ".json");
				if (file == null)
					return null;
				// As the engine loads an asset: data first, then Awake and OnEnable.
				var so = (ScriptableObject)Activator.CreateInstance(type, true);
				Serializer.Fill(so);
				so.name = name;
				JsonUtility.FromJsonOverwrite(File.ReadAllText(file), so);
				Lifecycle.Send(so, "Awake");
				Lifecycle.Send(so, "OnEnable");
				return so;
			}
			var placeholder = typeof(ScriptableObject).IsAssignableFrom(type)
				? ScriptableObject.CreateInstance(type)
				: (Object)Activator.CreateInstance(type, true);
			placeholder.name = name;
			return placeholder;
		}

		static Object Prefab(string path, Type type)
		{
			GameObject root;
			if (Host.TryGetPrefab(path, out var registered))
			{
				root = registered as GameObject ?? ((Component)registered).gameObject;
				s_Paths.AddOrUpdate(root, path);
			}
			else if (s_Loaded.TryGetValue((path, typeof(GameObject)), out var placeholder) && placeholder != null)
				root = (GameObject)placeholder;
			else
			{
				root = Host.NewPrefab(Path.GetFileName(path));
				s_Loaded[(path, typeof(GameObject))] = root;
				s_Paths.AddOrUpdate(root, path);
			}
			if (type == typeof(GameObject))
				return root;
			var component = root.GetComponent(type);
			if (component == null && registered == null)
				component = root.AddComponent(type);
			if (component != null)
				s_Paths.AddOrUpdate(component, path);
			return component;
		}

		// The file at path with that extension (any extension when null); the file name is matched ignoring case.
		static string Find(string path, string extension)
		{
			var dir = Path.Combine(folder, Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir))
				return null;
			var name = Path.GetFileName(path);
			foreach (var file in Directory.GetFiles(dir))
				if (string.Equals(Path.GetFileNameWithoutExtension(file), name, StringComparison.OrdinalIgnoreCase)
					&& (extension == null || string.Equals(Path.GetExtension(file), extension, StringComparison.OrdinalIgnoreCase)))
					return file;
			return null;
		}
	}

	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;

		internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

		public string text { get { return new StreamReader(new MemoryStream(m_Bytes)).ReadToEnd(); } }

		public override string ToString() { return text; }
	}
}
