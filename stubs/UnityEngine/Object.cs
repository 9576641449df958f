// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool mDestroyed;
		string mName;

		public virtual string name { get { return mName; } set { mName = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.mDestroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		/// <summary>
		/// A null original reaches CopyAsset and fails there with a NullReferenceException from
		/// GetType; Unity's Instantiate throws ArgumentException for a null original instead.
		/// </summary>
		public static Object Instantiate(Object original) { return Clone.Of(original, null); }
		// The clone is placed before its Awake runs.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Clone.Of(original, t => { t.position = position; t.rotation = rotation; });
		}

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (obj) Runtime.ScheduleDestroy(obj, Time.time + t); }
		public static void DontDestroyOnLoad(Object target)
		{
			// For a child object, or a component on one, this stub marks the whole root tree as
			// kept; Unity only acts on root GameObjects and logs a warning for a child instead.
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			go.transform.root.gameObject.mKeepOnLoad = true;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> mComponents = new List<Component>();
		internal bool mActiveSelf = true;
		internal bool mKeepOnLoad;
		internal bool mIsAsset;
		public int layer;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			Transform t = new Transform();
			t.mGameObject = this;
			mComponents.Add(t);
			Runtime.sObjects.Add(this);
		}

		public Transform transform { get { return (Transform)mComponents[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return mActiveSelf; } }
		public bool activeInHierarchy
		{
			get { return !mIsAsset && mActiveSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (mActiveSelf == value) return;
			mActiveSelf = value;
			if (value) Runtime.AwakeTree(this);
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type needed in new[] { req.m_Type0, req.m_Type1 })
					if (needed != null && GetComponent(needed) == null) AddComponent(needed);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.mGameObject = this;
			mComponents.Add(c);
			if (activeInHierarchy && Runtime.sDeferAwake == 0) Runtime.AwakeComponent(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in mComponents) if (!c.mDestroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() where T : class { return GetComponent(typeof(T)) as T; }
		public Component GetComponent(string type)
		{
			foreach (Component c in mComponents) if (!c.mDestroyed && c.GetType().Name == type) return c;
			return null;
		}
		public T[] GetComponents<T>() where T : class
		{
			List<T> list = new List<T>();
			foreach (Component c in mComponents) if (!c.mDestroyed && c is T) list.Add(c as T);
			return list.ToArray();
		}
		public T GetComponentInChildren<T>() where T : class
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : null;
		}
		public T[] GetComponentsInChildren<T>() where T : class { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : class
		{
			List<T> list = new List<T>();
			Collect(this, list, includeInactive);
			return list.ToArray();
		}
		static void Collect<T>(GameObject go, List<T> list, bool includeInactive) where T : class
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			foreach (Component c in go.mComponents) if (!c.mDestroyed && c is T) list.Add(c as T);
			foreach (Transform child in go.transform.mChildren) Collect(child.gameObject, list, includeInactive);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		// Inactive objects get no messages.
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			if (activeInHierarchy)
				foreach (Component c in mComponents.ToArray())
				if (c is MonoBehaviour && !c.mDestroyed) received |= Runtime.Call(c, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// Unity-4 shortcut properties.
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		// "/A/B" is a path from a root, "A/B" a path ending anywhere; only active objects are found.
		public static GameObject Find(string name)
		{
			string[] parts = name.TrimStart('/').Split('/');
			foreach (GameObject go in Runtime.sObjects.ToArray())
			{
				if (go.mDestroyed || !go.activeInHierarchy) continue;
				Transform t = go.transform;
				int i = parts.Length - 1;
				while (i >= 0 && t != null && t.name == parts[i]) { t = t.parent; i--; }
				if (i < 0 && (!name.StartsWith("/") || t == null)) return go;
			}
			return null;
		}
		/// <summary>
		/// Any string is accepted as a tag here, so a tag that is not defined gives null; Unity
		/// throws UnityException when the tag is not defined.
		/// </summary>
		public static GameObject FindWithTag(string tag)
		{
			foreach (GameObject go in Runtime.sObjects)
				if (!go.mDestroyed && go.activeInHierarchy && go.tag == tag) return go;
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject mGameObject;
		internal bool mAwoken;
		public GameObject gameObject { get { return mGameObject; } }
		public Transform transform { get { return mGameObject.transform; } }
		public override string name { get { return mGameObject.name; } set { mGameObject.name = value; } }
		public string tag { get { return mGameObject.tag; } set { mGameObject.tag = value; } }
		public Component GetComponent(Type type) { return mGameObject.GetComponent(type); }
		public Component GetComponent(string type) { return mGameObject.GetComponent(type); }
		public T GetComponent<T>() where T : class { return mGameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() where T : class { return mGameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() where T : class { return mGameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : class { return mGameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : class { return mGameObject.GetComponentsInChildren<T>(includeInactive); }
		public Collider collider { get { return mGameObject.collider; } }
		public Renderer renderer { get { return mGameObject.renderer; } }
		public Camera camera { get { return mGameObject.camera; } }
		public Animation animation { get { return mGameObject.animation; } }
		public void SendMessage(string methodName) { mGameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { mGameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { mGameObject.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { mGameObject.SendMessage(methodName, value, options); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool mStarted;
		public Coroutine StartCoroutine(IEnumerator routine) { return Runtime.StartCoroutine(this, routine); }
	}

	public enum Space { World, Self }

	public class Transform : Component, IEnumerable
	{
		internal Transform mParent;
		internal readonly List<Transform> mChildren = new List<Transform>();
		Vector3 mLocalPosition;
		Quaternion mLocalRotation = Quaternion.identity;
		Vector3 mLocalScale = Vector3.one;

		public Transform parent
		{
			get { return mParent; }
			set
			{
				// Only world position and rotation are kept across a reparent, and localScale is
				// left as it was; Unity's parent setter also adjusts the local scale so the world
				// scale stays the same.
				Vector3 p = position; Quaternion r = rotation;
				if (mParent != null) mParent.mChildren.Remove(this);
				mParent = value;
				if (value != null) value.mChildren.Add(this);
				position = p; rotation = r;
			}
		}
		public Transform root { get { return mParent == null ? this : mParent.root; } }
		public int childCount { get { return mChildren.Count; } }
		public Transform GetChild(int index) { return mChildren[index]; }
		public IEnumerator GetEnumerator() { return mChildren.ToArray().GetEnumerator(); }
		// A child by name, or by a path of names ("A/B"); inactive children are found too.
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.mChildren) if (!c.mDestroyed && c.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public Vector3 localPosition { get { return mLocalPosition; } set { mLocalPosition = value; } }
		public Quaternion localRotation { get { return mLocalRotation; } set { mLocalRotation = value; } }
		public Vector3 localScale { get { return mLocalScale; } set { mLocalScale = value; } }
		public Vector3 localEulerAngles { get { return mLocalRotation.eulerAngles; } set { mLocalRotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return mParent == null ? mLocalScale : Vector3.Scale(mParent.lossyScale, mLocalScale); } }

		public Vector3 position
		{
			get { return mParent == null ? mLocalPosition : mParent.TransformPoint(mLocalPosition); }
			set { mLocalPosition = mParent == null ? value : mParent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return mParent == null ? mLocalRotation : mParent.rotation * mLocalRotation; }
			set { mLocalRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 s = lossyScale, l = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(s.x == 0 ? 0 : l.x / s.x, s.y == 0 ? 0 : l.y / s.y, s.z == 0 ? 0 : l.z / s.z);
		}
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

		public void Rotate(Vector3 euler) { Rotate(euler, Space.Self); }
		public void Rotate(Vector3 euler, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(euler);
			if (relativeTo == Space.Self) mLocalRotation = mLocalRotation * q;
			else rotation = q * rotation;
		}
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }
		public void Translate(Vector3 v) { Translate(v, Space.Self); }
		public void Translate(Vector3 v, Space relativeTo) { position += relativeTo == Space.Self ? TransformDirection(v) : v; }
		public void LookAt(Transform target) { LookAt(target.position); }
		public void LookAt(Vector3 target) { LookAt(target, Vector3.up); }
		public void LookAt(Vector3 target, Vector3 worldUp) { if (target != position) rotation = Quaternion.LookRotation(target - position, worldUp); }
	}

	// Deep copy of a GameObject tree (or of the tree holding a component) with its components and their fields;
	// references into the copied tree are pointed at the copies, as Unity's Instantiate does.
	static class Clone
	{
		public static Object Of(Object original, Action<Transform> place)
		{
			GameObject source = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (source == null) return CopyAsset(original);
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			Runtime.sDeferAwake++;
			GameObject copy;
			try { copy = CopyTree(source, null, map); }
			finally { Runtime.sDeferAwake--; }
			foreach (KeyValuePair<object, object> pair in map)
				if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
			copy.name = source.name + "(Clone)";
			if (place != null) place(copy.transform);
			Runtime.AwakeTree(copy);
			return original is GameObject ? copy : (Object)map[original];
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(source.name);
			map[source] = copy;
			copy.layer = source.layer;
			copy.tag = source.tag;
			copy.mActiveSelf = source.mActiveSelf;
			Transform t = copy.transform;
			map[source.transform] = t;
			t.mParent = parent;
			if (parent != null) parent.mChildren.Add(t);
			t.localPosition = source.transform.localPosition;
			t.localRotation = source.transform.localRotation;
			t.localScale = source.transform.localScale;
			foreach (Component c in source.mComponents)
			{
				if (c is Transform || c.mDestroyed) continue;
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.mGameObject = copy;
				copy.mComponents.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in source.transform.mChildren) CopyTree(child.gameObject, t, map);
			return copy;
		}

		static Object CopyAsset(Object original)
		{
			Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
			CopyFields(original, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
			copy.name = original.name + "(Clone)";
			return copy;
		}

		// Engine components copy all their fields; scripts copy what Unity serializes: public and [SerializeField] fields.
		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			bool engine = from.GetType().Assembly == typeof(Object).Assembly;
			if (from is Behaviour) ((Behaviour)to).enabled = ((Behaviour)from).enabled;
			for (Type type = from.GetType(); type != null && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
			{
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized || type == typeof(MonoBehaviour)) continue;
					if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					object value;
					if (TryCopy(f.GetValue(from), map, engine, out value)) f.SetValue(to, value);
				}
			}
		}

		static bool TryCopy(object value, Dictionary<object, object> map, bool engine, out object copy)
		{
			copy = value;
			if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum) return true;
			object mapped;
			if (map.TryGetValue(value, out mapped)) { copy = mapped; return true; }
			if (value is Object) return true;
			if (value.GetType().IsValueType) return true;
			if (value is Array)
			{
				Array a = (Array)value, c = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) { object e; if (TryCopy(a.GetValue(i), map, engine, out e)) c.SetValue(e, i); }
				copy = c;
				return true;
			}
			// Dictionary fields are copied entry by entry here, including script fields; Unity
			// does not serialize dictionaries, so its Instantiate leaves such a field as the new
			// component's own initializer set it.
			if (value is IDictionary)
			{
				IDictionary d = (IDictionary)value, c = (IDictionary)Activator.CreateInstance(value.GetType());
				foreach (DictionaryEntry e in d) { object v; c[e.Key] = TryCopy(e.Value, map, engine, out v) ? v : null; }
				copy = c;
				return true;
			}
			if (value is IList && value.GetType().IsGenericType)
			{
				IList l = (IList)value, c = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in l) { object e; c.Add(TryCopy(item, map, engine, out e) ? e : null); }
				copy = c;
				return true;
			}
			if (engine || value.GetType().IsSerializable)
			{
				object c = Activator.CreateInstance(value.GetType(), true);
				map[value] = c;
				CopyFields(value, c, map);
				copy = c;
				return true;
			}
			return false;
		}
	}
}
