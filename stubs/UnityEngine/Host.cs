// Stand-in for the engine's player loop (engine internals, stand-in-only API): the host (example program or tests)
// runs frames, sends input and pointer events, and resets the engine.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public enum PointerKind { Enter, Exit, Down, Up, Click }

	public static class Host
	{
		static readonly Dictionary<string, Object> s_Prefabs = new Dictionary<string, Object>();

		internal static event Action<float, float> Tick;   // (scaledDelta, unscaledDelta) after coroutines
		internal static event Action Resetting;

		public static bool quitRequested { get; internal set; }

		// Application.platform (Android unless set).
		public static RuntimePlatform platform { get { return Application.s_Platform; } set { Application.s_Platform = value; } }

		// One engine frame: time, pending Starts, FixedUpdate once per whole fixed step of scaled time, Update,
		// async operations and coroutines, Tick (UniRx, DOTween), LateUpdate, end-of-frame destroys, then the
		// input down/up flags clear.
		public static void Frame(float deltaTime = 1f / 60f)
		{
			Time.unscaledDeltaTime = deltaTime;
			Time.deltaTime = deltaTime * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.unscaledTime += deltaTime;
			Time.realtimeSinceStartup += deltaTime;
			Time.frameCount++;

			Lifecycle.RunStarts();
			while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
			{
				Time.fixedTime += Time.fixedDeltaTime;
				Lifecycle.Broadcast("FixedUpdate");
			}
			Lifecycle.Broadcast("Update");
			AsyncOperation.StepAll();
			CoroutineRunner.Tick();
			Action<float, float> tick = Tick;
			if (tick != null)
				foreach (Action<float, float> h in tick.GetInvocationList())
				{
					try { ((Action<float, float>)h)(Time.deltaTime, deltaTime); }
					catch (Exception e) { Debug.LogException(e); }
				}
			Lifecycle.Broadcast("LateUpdate");
			Lifecycle.ProcessDestroys();
			Input.ClearFrameFlags();
		}

		public static void Frames(int count, float deltaTime = 1f / 60f)
		{
			for (int i = 0; i < count; i++) Frame(deltaTime);
		}

		// Frames until that much unscaled time has passed.
		public static void Seconds(float seconds, float deltaTime = 1f / 60f)
		{
			float elapsed = 0f;
			while (elapsed < seconds - deltaTime * 0.001f)
			{
				Frame(deltaTime);
				elapsed += deltaTime;
			}
		}

		// A fresh engine: every object destroyed, time, input, coroutines, registered prefabs and settings cleared.
		public static void Reset()
		{
			Lifecycle.Reset();
			CoroutineRunner.Reset();
			AsyncOperation.Reset();
			Time.Reset();
			Input.Reset();
			s_Prefabs.Clear();
			quitRequested = false;
			Application.Reset();
			Screen.Reset();
			SystemInfo.Reset();
			PlayerPrefs.Reset();
			Action handler = Resetting;
			if (handler != null) handler();
		}

		public static void SetKey(KeyCode key, bool down) { Input.SetKey(key, down); }
		public static void SetMouseButton(int button, bool down) { Input.SetMouseButton(button, down); }
		public static Vector3 mousePosition { get { return Input.s_MousePosition; } set { Input.s_MousePosition = value; } }
		public static string[] joystickNames { get { return Input.s_JoystickNames; } set { Input.s_JoystickNames = value ?? new string[0]; } }

		// Every active and enabled component on the target that handles this kind of pointer event gets it.
		public static void Pointer(GameObject target, PointerKind kind)
		{
			if (!Object.IsAlive(target) || !target.activeInHierarchy) return;
			PointerEventData data = new PointerEventData();
			foreach (Component c in target.m_Components.ToArray())
			{
				if (c.m_Destroyed || (c is Behaviour b && !b.isActiveAndEnabled)) continue;
				try
				{
					switch (kind)
					{
						case PointerKind.Enter: if (c is IPointerEnterHandler en) en.OnPointerEnter(data); break;
						case PointerKind.Exit: if (c is IPointerExitHandler ex) ex.OnPointerExit(data); break;
						case PointerKind.Down: if (c is IPointerDownHandler dn) dn.OnPointerDown(data); break;
						case PointerKind.Up: if (c is IPointerUpHandler up) up.OnPointerUp(data); break;
						case PointerKind.Click: if (c is IPointerClickHandler cl) cl.OnPointerClick(data); break;
					}
				}
				catch (Exception e) { Debug.LogException(e, c); }
			}
		}

		public static void Focus(bool focus) { Lifecycle.BroadcastAll("OnApplicationFocus", focus); }

		// OnApplicationQuit on every live script; PlayerPrefs are written as the engine does on quit.
		public static void Quit()
		{
			Lifecycle.BroadcastAll("OnApplicationQuit");
			PlayerPrefs.Save();
		}

		// An asset root: it and everything parented under it get no lifecycle messages; Instantiate makes live copies.
		public static GameObject NewPrefab(string name)
		{
			GameObject go = new GameObject(name);
			go.m_IsAssetRoot = true;
			return go;
		}

		public static void RegisterPrefab(string path, Object prefab) { s_Prefabs[path] = prefab; }

		internal static bool TryGetPrefab(string path, out Object prefab) { return s_Prefabs.TryGetValue(path, out prefab); }
	}
}
