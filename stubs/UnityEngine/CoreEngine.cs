// Stand-in for the Unity player loop: script lifecycle, coroutines, Invoke, Destroy, Instantiate and scene loading,
// driven frame by frame by the host through EngineHost.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>The frame loop that the host (the example or a test) drives in place of the engine.</summary>
	public static class EngineHost
	{
		/// <summary>Every address given to Application.OpenURL.</summary>
		public static readonly List<string> OpenedURLs = new List<string>();
		/// <summary>Exceptions thrown by scripts; the engine logs them and goes on, as Unity does.</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();
		/// <summary>Scene names by build index; a scene loaded by name is appended if missing.</summary>
		public static readonly List<string> BuildList = new List<string>();

		/// <summary>Destroys every object, clears time, coroutines and scene builders, and points PlayerPrefs at a folder.</summary>
		public static void Reset(string prefsFolder = null)
		{
			foreach (GameObject go in Engine.objects.ToArray()) if (go.transform.parent == null) Engine.DestroyNow(go);
			Engine.objects.Clear();
			Engine.coroutines.Clear();
			Engine.invokes.Clear();
			Engine.timedDestroys.Clear();
			Engine.pendingLevel = null;
			Engine.builders.Clear();
			Engine.deferDepth = 0;
			BuildList.Clear();
			OpenedURLs.Clear();
			Exceptions.Clear();
			Time.Reset();
			Application.level = 0;
			Application.levelName = "";
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			Physics.ResetState();
			AudioListener.volume = 1f;
			AudioListener.pause = false;
			Input.Reset();
			PlayerPrefs.Folder = prefsFolder ?? System.IO.Path.Combine(System.IO.Path.GetTempPath(), "unity-prefs-" + Guid.NewGuid().ToString("N"));
		}

		/// <summary>Creates a scene's objects: Awake and OnEnable wait until the builder has made them all.</summary>
		public static void Build(Action builder)
		{
			Engine.deferDepth++;
			try { builder(); }
			finally { Engine.deferDepth--; }
			if (Engine.deferDepth == 0) Engine.WakeAll();
		}

		/// <summary>A builder that Application.LoadLevel runs for the scene of that name.</summary>
		public static void RegisterScene(string name, Action builder)
		{
			Engine.builders[name] = builder;
			if (!BuildList.Contains(name)) BuildList.Add(name);
		}

		/// <summary>Loads a scene at once, as if the game had called Application.LoadLevel and the frame had ended.</summary>
		public static void LoadScene(string name)
		{
			Application.LoadLevel(name);
			Engine.ProcessLevelLoad();
		}

		/// <summary>One frame of dt seconds of real time.</summary>
		public static void Step(float dt = 1f / 60f) { Engine.Frame(dt); }

		public static void Run(float seconds, float dt = 1f / 60f)
		{
			int frames = Mathf.Max(1, Mathf.CeilToInt(seconds / dt - 0.0001f));
			for (int i = 0; i < frames; i++) Step(dt);
		}

		/// <summary>Runs frames until the condition holds or the time is up; answers whether it held.</summary>
		public static bool RunUntil(Func<bool> condition, float maxSeconds, float dt = 1f / 60f)
		{
			for (float t = 0f; t < maxSeconds; t += dt)
			{
				if (condition()) return true;
				Step(dt);
			}
			return condition();
		}

		/// <summary>The message the engine sends when the application is paused or resumed.</summary>
		public static void SendApplicationPause(bool paused) { Engine.Broadcast("OnApplicationPause", paused, true); }
	}

	internal static class Engine
	{
		internal struct PendingInvoke { public MonoBehaviour owner; public string method; public float at; }
		internal struct TimedDestroy { public Object target; public float at; }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
		internal static readonly List<TimedDestroy> timedDestroys = new List<TimedDestroy>();
		internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		internal static string pendingLevel;
		internal static int deferDepth;
		static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
		static readonly List<Object> pendingDestroys = new List<Object>();
		static float fixedAccumulator;

		// ---- lookup ----

		internal static IEnumerable<GameObject> Tree(GameObject root, bool includeInactive)
		{
			if (root.destroyed || (!includeInactive && !root.activeInHierarchy)) yield break;
			yield return root;
			foreach (Transform c in root.transform.children.ToArray())
				foreach (GameObject g in Tree(c.gameObject, includeInactive)) yield return g;
		}

		internal static IEnumerable<Object> FindAll(Type type)
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) yield return go;
				foreach (Component c in go.components.ToArray())
					if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}

		internal static IEnumerable<Type> RequiredTypes(Type type)
		{
			foreach (object a in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (FieldInfo f in a.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
					if (f.FieldType == typeof(Type) && f.GetValue(a) != null) yield return (Type)f.GetValue(a);
		}

		static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.AssemblyQualifiedName + ":" + name;
			MethodInfo found;
			if (methodCache.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && t != typeof(Behaviour); t = t.BaseType)
			{
				found = t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod);
				if (found != null) break;
			}
			methodCache[key] = found;
			return found;
		}

		/// <summary>Calls a message on a script whatever its visibility; an IEnumerator result runs as a coroutine
		/// (unless startRoutine is false, when it is returned).</summary>
		internal static object Call(Behaviour target, string method, object arg, bool hasArg, bool startRoutine = true)
		{
			MethodInfo m = FindMethod(target.GetType(), method);
			if (m == null) return null;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new object[] { hasArg ? arg : (ps[0].HasDefaultValue ? ps[0].DefaultValue : null) };
			if (ps.Length == 1 && !hasArg && !ps[0].HasDefaultValue && ps[0].ParameterType.IsValueType) args[0] = Activator.CreateInstance(ps[0].ParameterType);
			object result;
			try { result = m.Invoke(target, args); }
			catch (TargetInvocationException e) { Report(e.InnerException ?? e); return null; }
			catch (ArgumentException e) { Report(e); return null; }
			IEnumerator routine = result as IEnumerator;
			if (routine != null && startRoutine && target is MonoBehaviour)
			{
				StartCoroutine((MonoBehaviour)target, routine, method);
				return null;
			}
			return result;
		}

		internal static void Report(Exception e)
		{
			EngineHost.Exceptions.Add(e);
			Console.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		static List<Behaviour> Behaviours(Func<Behaviour, bool> which)
		{
			List<Behaviour> list = new List<Behaviour>();
			foreach (GameObject go in objects.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
				{
					Behaviour b = c as Behaviour;
					if (b != null && !b.destroyed && which(b)) list.Add(b);
				}
			}
			return list;
		}

		internal static void Broadcast(string method, object arg, bool hasArg)
		{
			foreach (Behaviour b in Behaviours(b => b.awoken && b.enabledState))
				if (!b.destroyed && b.enabledState) Call(b, method, arg, hasArg);
		}

		// ---- lifecycle ----

		static void Awaken(Behaviour b)
		{
			if (b.awoken || b.destroyed) return;
			b.awoken = true;
			Call(b, "Awake", null, false);
			if (!b.destroyed && b.enabled && b.gameObject.activeInHierarchy && !b.enabledState)
			{
				b.enabledState = true;
				Call(b, "OnEnable", null, false);
			}
		}

		internal static void WakeAll()
		{
			foreach (Behaviour b in Behaviours(b => !b.awoken)) if (b.gameObject.activeInHierarchy) Awaken(b);
		}

		internal static void ComponentAdded(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b != null && deferDepth == 0 && c.gameObject.activeInHierarchy) Awaken(b);
		}

		internal static void ActiveChanged(GameObject go, bool nowActive)
		{
			if (deferDepth > 0 && nowActive) return;
			foreach (GameObject g in Tree(go, true).ToList())
			{
				foreach (Component c in g.components.ToArray())
				{
					Behaviour b = c as Behaviour;
					if (b == null || b.destroyed) continue;
					if (nowActive && g.activeInHierarchy)
					{
						if (!b.awoken) Awaken(b);
						else if (b.enabled && !b.enabledState) { b.enabledState = true; Call(b, "OnEnable", null, false); }
					}
					else if (!nowActive && b.enabledState)
					{
						b.enabledState = false;
						Call(b, "OnDisable", null, false);
					}
					if (!nowActive && b is MonoBehaviour) StopCoroutines((MonoBehaviour)b, r => true);
				}
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (b.destroyed || !b.awoken || !b.gameObject.activeInHierarchy) return;
			if (b.enabled && !b.enabledState) { b.enabledState = true; Call(b, "OnEnable", null, false); }
			else if (!b.enabled && b.enabledState) { b.enabledState = false; Call(b, "OnDisable", null, false); }
		}

		static void RunStarts()
		{
			// Start runs in at most eight passes here, so components made during Start get theirs
			// in a later pass, and any still waiting after the eighth pass wait for the next call;
			// Unity has no such cap.
			for (int pass = 0; pass < 8; pass++)
			{
				List<Behaviour> pending = Behaviours(b => b.awoken && b.enabledState && !b.started);
				if (pending.Count == 0) return;
				foreach (Behaviour b in pending)
				{
					if (b.destroyed || b.started || !b.enabledState) continue;
					b.started = true;
					Call(b, "Start", null, false);
				}
			}
		}

		static void CallAll(string method)
		{
			foreach (Behaviour b in Behaviours(b => b.started && b.enabledState && FindMethod(b.GetType(), method) != null))
				if (!b.destroyed && b.enabledState && b.gameObject.activeInHierarchy) Call(b, method, null, false);
		}

		// ---- frame ----

		internal static void Frame(float dt)
		{
			Time.frameCount++;
			Time.unscaledDelta = dt;
			Time.unscaled += dt;
			Time.frameDelta = Mathf.Min(dt, Time.maximumDeltaTime) * Time.timeScale;
			Time.frameTime += Time.frameDelta;
			Input.BeginFrame();

			RunStarts();
			fixedAccumulator += Time.frameDelta;
			while (Time.fixedDeltaTime > 0f && fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.fixedTime += Time.fixedDeltaTime;
				Time.inFixedStep = true;
				try
				{
					CallAll("FixedUpdate");
					Physics.Simulate(Time.fixedDeltaTime);
					ResumeCoroutines(Coroutine.Wait.FixedUpdate);
				}
				finally { Time.inFixedStep = false; }
			}
			if (Time.fixedTime > Time.frameTime) Time.fixedTime = Time.frameTime;

			Physics.SendMouseMessages();
			RunStarts();
			CallAll("Update");
			RunInvokes();
			ResumeCoroutines(Coroutine.Wait.NextFrame);
			CallAll("LateUpdate");
			// OnGUI runs once per frame here, while Unity calls it once for each GUI event, so
			// usually several times a frame.
			CallAll("OnGUI");
			ResumeCoroutines(Coroutine.Wait.EndOfFrame);

			foreach (TimedDestroy d in timedDestroys.ToArray())
				if (Time.time >= d.at) { timedDestroys.Remove(d); pendingDestroys.Add(d.target); }
			foreach (Object o in pendingDestroys.ToArray()) DestroyNow(o);
			pendingDestroys.Clear();
			ProcessLevelLoad();
		}

		static void RunInvokes()
		{
			foreach (PendingInvoke inv in invokes.ToArray())
			{
				if (Time.time < inv.at) continue;
				invokes.Remove(inv);
				if (!inv.owner) continue;
				MethodInfo m = FindMethod(inv.owner.GetType(), inv.method);
				if (m == null || m.GetParameters().Length != 0)
				{
					Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
					continue;
				}
				Call(inv.owner, inv.method, null, false);
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			co.stack.Push(routine);
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (Coroutine c in coroutines.ToArray())
				if (c.owner == (object)owner && which(c)) { c.done = true; coroutines.Remove(c); }
		}

		static void Advance(Coroutine co)
		{
			while (!co.done)
			{
				IEnumerator top = co.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Report(e); Finish(co); return; }
				if (!moved)
				{
					co.stack.Pop();
					if (co.stack.Count == 0) { Finish(co); return; }
					continue;
				}
				object y = top.Current;
				co.frame = Time.frameCount;
				co.waitingOn = null;
				IEnumerator nested = y as IEnumerator;
				if (nested != null) { co.stack.Push(nested); continue; }
				if (y is WaitForSeconds) { co.wait = Coroutine.Wait.Seconds; co.until = Time.time + ((WaitForSeconds)y).seconds; }
				else if (y is WaitForFixedUpdate) co.wait = Coroutine.Wait.FixedUpdate;
				else if (y is WaitForEndOfFrame) co.wait = Coroutine.Wait.EndOfFrame;
				else if (y is WWW) { co.wait = Coroutine.Wait.Request; co.waitingOn = y; }
				else if (y is Coroutine) { co.wait = Coroutine.Wait.OtherCoroutine; co.waitingOn = y; }
				else co.wait = Coroutine.Wait.NextFrame;
				return;
			}
		}

		static void Finish(Coroutine co)
		{
			co.done = true;
			coroutines.Remove(co);
		}

		static void ResumeCoroutines(Coroutine.Wait phase)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done) continue;
				if (!co.owner || !co.owner.gameObject.activeInHierarchy) { Finish(co); continue; }
				bool ready;
				switch (co.wait)
				{
					case Coroutine.Wait.FixedUpdate: ready = phase == Coroutine.Wait.FixedUpdate; break;
					case Coroutine.Wait.EndOfFrame: ready = phase == Coroutine.Wait.EndOfFrame; break;
					case Coroutine.Wait.Seconds: ready = phase == Coroutine.Wait.NextFrame && co.frame < Time.frameCount && Time.time >= co.until; break;
					case Coroutine.Wait.Request: ready = phase == Coroutine.Wait.NextFrame && ((WWW)co.waitingOn).isDone; break;
					case Coroutine.Wait.OtherCoroutine: ready = phase == Coroutine.Wait.NextFrame && ((Coroutine)co.waitingOn).done; break;
					default: ready = phase == Coroutine.Wait.NextFrame && co.frame < Time.frameCount; break;
				}
				if (ready) Advance(co);
			}
		}

		// ---- destroy ----

		internal static void ScheduleDestroy(Object obj, float t)
		{
			if ((object)obj == null) return;
			if (t > 0f) timedDestroys.Add(new TimedDestroy { target = obj, at = Time.time + t });
			else if (!pendingDestroys.Contains(obj)) pendingDestroys.Add(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.destroyed) return;
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if (go != null)
			{
				foreach (Transform c in go.transform.children.ToArray()) DestroyNow(c.gameObject);
				foreach (Component c in go.components.ToArray()) if (!(c is Transform)) DestroyNow(c);
				go.destroyed = true;
				go.transform.destroyed = true;
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				objects.Remove(go);
			}
			else if (comp != null)
			{
				if (comp is Transform) { DestroyNow(comp.gameObject); return; }
				Behaviour b = comp as Behaviour;
				if (b != null)
				{
					if (b.enabledState) { b.enabledState = false; Call(b, "OnDisable", null, false); }
					if (b.awoken) Call(b, "OnDestroy", null, false);
					if (b is MonoBehaviour) { StopCoroutines((MonoBehaviour)b, r => true); invokes.RemoveAll(i => i.owner == (object)b); }
				}
				comp.destroyed = true;
				comp.gameObject.components.Remove(comp);
			}
			else obj.destroyed = true;
		}

		// ---- scenes ----

		internal static void ProcessLevelLoad()
		{
			if (pendingLevel == null) return;
			string name = pendingLevel;
			pendingLevel = null;
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
			foreach (Object o in pendingDestroys.ToArray()) DestroyNow(o);
			pendingDestroys.Clear();
			// Here a name that is not in the build list is added and the scene still loads; Unity
			// logs an error and does not load a scene that is missing from the build settings.
			if (!EngineHost.BuildList.Contains(name)) EngineHost.BuildList.Add(name);
			Application.level = EngineHost.BuildList.IndexOf(name);
			Application.levelName = name;
			Time.levelLoadTime = Time.time;
			Debug.Log("Loaded scene " + name);
			Action builder;
			if (builders.TryGetValue(name, out builder)) EngineHost.Build(builder);
			Broadcast("OnLevelWasLoaded", Application.level, true);
		}

		// ---- instantiate ----

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject sourceRoot = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (sourceRoot == null) return original.CloneStandalone();

			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			deferDepth++;
			GameObject clone;
			try
			{
				clone = CloneTree(sourceRoot, null, map, pairs);
				clone.name = sourceRoot.name + "(Clone)";
				if (position.HasValue) clone.transform.position = position.Value;
				if (rotation.HasValue) clone.transform.rotation = rotation.Value;
				foreach (KeyValuePair<Component, Component> p in pairs) CopyFields(p.Key, p.Value, map);
				foreach (KeyValuePair<Component, Component> p in pairs) if (!(p.Value is MonoBehaviour)) p.Value.OnCloned();
			}
			finally { deferDepth--; }
			if (deferDepth == 0 && clone.activeInHierarchy)
				foreach (GameObject g in Tree(clone, false).ToList())
					foreach (Component c in g.components.ToArray())
						if (c is Behaviour && g.activeInHierarchy) Awaken((Behaviour)c);
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject go = new GameObject(source.name);
			go.layer = source.layer;
			go.tag = source.tag;
			go.activeSelfValue = source.activeSelfValue;
			map[source] = go;
			map[source.transform] = go.transform;
			if (parent != null) { go.transform.parentTransform = parent; parent.children.Add(go.transform); }
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component copy = c is MonoBehaviour
					? (Component)Activator.CreateInstance(c.GetType(), true)
					: (Component)RuntimeHelpers.GetUninitializedObject(c.GetType());
				copy.owner = go;
				copy.NewInstanceId();
				go.components.Add(copy);
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (Transform child in source.transform.children.ToArray()) CloneTree(child.gameObject, go.transform, map, pairs);
			return go;
		}

		static IEnumerable<FieldInfo> CopiedFields(Type type, bool script)
		{
			for (Type t = type; t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
					if (!script || IsSerialized(f)) yield return f;
		}

		static bool IsSerialized(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) return false;
			return SerializableType(f.FieldType);
		}

		static bool Marked(Type t) { return t.IsDefined(typeof(SerializableAttribute), false); }

		static bool SerializableType(Type t)
		{
			// Arrays or lists whose elements are themselves arrays or lists count as serialized
			// here, while Unity's serializer skips such nested containers and jagged arrays.
			if (t.IsArray) return t.GetArrayRank() == 1 && SerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsValueType) return t.Namespace == "UnityEngine" || Marked(t);
			return Marked(t) && !t.IsAbstract && !t.IsGenericType;
		}

		/// <summary>As the engine's serializer does, a script's serialized fields are never null: strings are
		/// empty, arrays and lists empty, serializable classes made.</summary>
		internal static void FillSerializedDefaults(object target)
		{
			foreach (FieldInfo f in CopiedFields(target.GetType(), true))
			{
				if (f.GetValue(target) != null || typeof(Object).IsAssignableFrom(f.FieldType)) continue;
				Type t = f.FieldType;
				if (t == typeof(string)) f.SetValue(target, "");
				else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
				else if (t.IsClass && t.GetConstructor(Type.EmptyTypes) != null) f.SetValue(target, Activator.CreateInstance(t));
			}
		}

		static void CopyFields(Component source, Component copy, Dictionary<object, object> map)
		{
			Behaviour sb = source as Behaviour;
			if (sb != null) SetEnabledSilently((Behaviour)copy, sb.enabled);
			foreach (FieldInfo f in CopiedFields(source.GetType(), source is MonoBehaviour))
				f.SetValue(copy, Remap(f.GetValue(source), map, source is MonoBehaviour));
		}

		static void SetEnabledSilently(Behaviour b, bool value)
		{
			typeof(Behaviour).GetField("enabledValue", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(b, value);
		}

		static object Remap(object value, Dictionary<object, object> map, bool deep)
		{
			if (value == null) return null;
			object mapped;
			if (map.TryGetValue(value, out mapped)) return mapped;
			if (value is Object || !deep) return value;
			Type t = value.GetType();
			if (t.IsArray)
			{
				Array source = (Array)value;
				Array copy = Array.CreateInstance(t.GetElementType(), source.Length);
				for (int i = 0; i < source.Length; i++) copy.SetValue(Remap(source.GetValue(i), map, true), i);
				return copy;
			}
			if (value is IList && t.IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object o in (IList)value) copy.Add(Remap(o, map, true));
				return copy;
			}
			if (t.IsClass && Marked(t) && t != typeof(string))
			{
				object copy = RuntimeHelpers.GetUninitializedObject(t);
				// Every instance field of the nested class is copied here, non-serialized and
				// private ones included, while Unity carries over only the serialized fields of a
				// nested serializable class.
				foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
					f.SetValue(copy, Remap(f.GetValue(value), map, true));
				return copy;
			}
			return value;
		}
	}
}
