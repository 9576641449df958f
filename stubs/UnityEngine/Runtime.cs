// Stand-in for the engine's player loop: object registry, life cycle, coroutines, messages, destroys and level loads.
// The host drives it: it registers scene builders, loads the first scene and calls Frame().
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Runtime
	{
		internal static readonly List<GameObject> sObjects = new List<GameObject>();
		internal static int sDeferAwake;
		static readonly List<Coroutine> sCoroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> sDestroys = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, MethodInfo> sMethods = new Dictionary<string, MethodInfo>();
		internal static string sPendingLevel;

		// Scene builders by level name; a builder creates the scene's objects.
		public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		public static bool QuitRequested { get; internal set; }

		// Builds a scene the way a level is loaded: objects are created, then each active one is woken in creation order.
		public static void BuildScene(string levelName)
		{
			Application.loadedLevelName = levelName;
			Build(Scenes[levelName]);
		}

		// Runs a builder with Awake held back until all its objects and fields are in place.
		public static void Build(Action builder)
		{
			int first = sObjects.Count;
			sDeferAwake++;
			try { builder(); }
			finally { sDeferAwake--; }
			foreach (GameObject go in sObjects.GetRange(first, sObjects.Count - first).ToArray()) AwakeObject(go);
		}

		// Drops every object and coroutine, resets time and input: a fresh start for the next run.
		public static void Reset()
		{
			foreach (GameObject go in sObjects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
			sObjects.Clear(); sCoroutines.Clear(); sDestroys.Clear();
			sPendingLevel = null; QuitRequested = false;
			Time.Reset(); Input.Release(); Physics.Reset(); Random.Reset();
		}

		public static IEnumerable<GameObject> Objects { get { return sObjects.ToArray(); } }

		/// <summary>
		/// This loop never calls FixedUpdate, which Unity runs on its fixed time step.
		/// </summary>
		public static void Frame()
		{
			Time.Advance();
			Input.BeginFrame();
			foreach (MonoBehaviour b in Behaviours())
				if (!b.mStarted && b.enabled && !b.mDestroyed && b.gameObject.activeInHierarchy)
				{
					b.mStarted = true;
					Call(b, "Start", null);
				}
			Physics.Step();
			Each("Update");
			StepCoroutines();
			Each("LateUpdate");
			Each("OnGUI");
			EndFrame();
		}

		internal static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in sObjects.ToArray())
				if (!go.mDestroyed && go.activeInHierarchy)
					foreach (Component c in go.mComponents.ToArray())
						if (c is MonoBehaviour && c.mAwoken) list.Add((MonoBehaviour)c);
			return list;
		}

		static void Each(string message)
		{
			foreach (MonoBehaviour b in Behaviours())
				if (b.mStarted && b.enabled && !b.mDestroyed && b.gameObject.activeInHierarchy) Call(b, message, null);
		}

		// Sends a message to every live object of the scene.
		public static void Broadcast(string message)
		{
			foreach (MonoBehaviour b in Behaviours()) if (!b.mDestroyed) Call(b, message, null);
		}

		static void EndFrame()
		{
			foreach (KeyValuePair<Object, float> d in sDestroys.ToArray())
				if (d.Value <= Time.time) { sDestroys.Remove(d); DestroyNow(d.Key); }
			if (sPendingLevel != null)
			{
				string level = sPendingLevel;
				sPendingLevel = null;
				foreach (GameObject go in sObjects.ToArray())
					if (go.transform.parent == null && !go.mKeepOnLoad) DestroyNow(go);
				BuildScene(level);
				foreach (GameObject go in sObjects.ToArray())
					if (!go.mDestroyed && go.activeInHierarchy)
						foreach (Component c in go.mComponents.ToArray())
							if (c is MonoBehaviour && c.mAwoken) Call(c, "OnLevelWasLoaded", null);
			}
		}

		internal static void ScheduleDestroy(Object obj, float when) { sDestroys.Add(new KeyValuePair<Object, float>(obj, when)); }

		/// <summary>
		/// Scripts being destroyed get no OnDisable or OnDestroy in this stub, unlike Unity, which
		/// sends both to components that were awake.
		/// </summary>
		static void DestroyNow(Object obj)
		{
			if (obj.mDestroyed) return;
			obj.mDestroyed = true;
			if (obj is GameObject)
			{
				GameObject go = (GameObject)obj;
				foreach (Transform child in go.transform.mChildren.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.mComponents) c.mDestroyed = true;
				if (go.transform.mParent != null) go.transform.mParent.mChildren.Remove(go.transform);
				sObjects.Remove(go);
			}
			else if (obj is Component)
			{
				((Component)obj).gameObject.mComponents.Remove((Component)obj);
			}
			sCoroutines.RemoveAll(co => co.mOwner.mDestroyed);
		}

		// Wakes every component of an object's active tree that has not been woken yet.
		internal static void AwakeTree(GameObject go)
		{
			if (sDeferAwake > 0 || !go.activeInHierarchy) return;
			AwakeObject(go);
			foreach (Transform child in go.transform.mChildren.ToArray()) AwakeTree(child.gameObject);
		}

		static void AwakeObject(GameObject go)
		{
			if (go.mDestroyed || !go.activeInHierarchy) return;
			foreach (Component c in go.mComponents.ToArray()) if (!c.mAwoken) AwakeComponent(c);
		}

		internal static void AwakeComponent(Component c)
		{
			c.mAwoken = true;
			if (c is MonoBehaviour) Call(c, "Awake", null);
		}

		// Calls a method by name, private or inherited, with the argument when it takes one; false when there is none.
		internal static bool Call(Component target, string name, object arg)
		{
			MethodInfo m = Find(target.GetType(), name);
			if (m == null) return false;
			ParameterInfo[] p = m.GetParameters();
			if (p.Length == 1 && arg is IConvertible && !p[0].ParameterType.IsInstanceOfType(arg))
				arg = Convert.ChangeType(arg, p[0].ParameterType, System.Globalization.CultureInfo.InvariantCulture);
			try
			{
				object result = m.Invoke(target, p.Length == 1 ? new[] { arg } : null);
				if (result is IEnumerator) StartCoroutine((MonoBehaviour)target, (IEnumerator)result);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			return true;
		}

		static MethodInfo Find(Type type, string name)
		{
			string key = type.FullName + "::" + name;
			MethodInfo found;
			if (sMethods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1) { found = m; break; }
			sMethods[key] = found;
			return found;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine(owner, routine);
			sCoroutines.Add(co);
			Step(co);
			return co;
		}

		static void StepCoroutines()
		{
			foreach (Coroutine co in sCoroutines.ToArray())
			{
				if (co.mDone || co.mLastFrame == Time.frameCount) continue;
				if (co.mOwner.mDestroyed || !co.mOwner.gameObject.activeInHierarchy) { co.mDone = true; continue; }
				if (co.mWaitFor != null && !co.mWaitFor.mDone) continue;
				if (Time.time < co.mWaitUntil) continue;
				Step(co);
			}
			sCoroutines.RemoveAll(co => co.mDone);
		}

		static void Step(Coroutine co)
		{
			co.mLastFrame = Time.frameCount;
			co.mWaitFor = null;
			while (co.mStack.Count > 0)
			{
				IEnumerator top = co.mStack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); break; }
				if (!more) { co.mStack.Pop(); continue; }
				object current = top.Current;
				if (current is IEnumerator) { co.mStack.Push((IEnumerator)current); continue; }
				if (current is WaitForSeconds) co.mWaitUntil = Time.time + ((WaitForSeconds)current).mSeconds;
				if (current is Coroutine) co.mWaitFor = (Coroutine)current;
				return;
			}
			co.mDone = true;
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour mOwner;
		internal readonly Stack<IEnumerator> mStack = new Stack<IEnumerator>();
		internal bool mDone;
		internal int mLastFrame = -1;
		internal float mWaitUntil;
		internal Coroutine mWaitFor;
		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { mOwner = owner; mStack.Push(routine); }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float mSeconds;
		public WaitForSeconds(float seconds) { mSeconds = seconds; }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
	}

	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }
}
