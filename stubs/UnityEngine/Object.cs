// Stands in for the Unity engine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string _name;
		public virtual string name { get { return _name; } set { _name = value; } }

		static bool alive(Object o) { return (object)o != null && !o.destroyed; }
		public static implicit operator bool(Object o) { return alive(o); }
		public static bool operator ==(Object a, Object b) { return alive(a) || alive(b) ? ReferenceEquals(a, b) : true; }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object ob && this == ob; }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static void Destroy(Object o, float t = 0f) { if (o) Engine.destroyLater(o, t); }
		public static void DestroyImmediate(Object o) { if (o) Engine.kill(o); }
		public static void DontDestroyOnLoad(Object o)
		{
			GameObject g = o is Component c ? c.gameObject : o as GameObject;
			if (g) g.keep = true;
		}
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		static Object Instantiate(Object original)
		{
			GameObject g = original is Component c ? c.gameObject : original as GameObject;
			if (g == null) return (Object)original.MemberwiseClone();
			var map = new Dictionary<Object, Object>();
			GameObject copy = Engine.cloneTree(g, null, map);
			copy.name = g.name + "(Clone)";
			copy.transform.localPosition = g.transform.position;
			copy.transform.localRotation = g.transform.rotation;
			foreach (var kv in map)
				if (kv.Key is Component from && !(from is Transform))
					for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
						foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
							if ((f.IsPublic || t.Assembly == typeof(Object).Assembly) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
								f.SetValue(kv.Value, remap(f.GetValue(from), map));
			Engine.sync(copy);
			return map[original];
		}

		static object remap(object v, Dictionary<Object, Object> map)
		{
			if (v is Object o) return map.TryGetValue(o, out Object m) ? m : v;
			if (v is Array a)
			{
				Array r = (Array)a.Clone();
				for (int i = 0; i < r.Length; i++) r.SetValue(remap(r.GetValue(i), map), i);
				return r;
			}
			if (v is IList l && v.GetType().IsGenericType)
			{
				IList r = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in l) r.Add(remap(e, map));
				return r;
			}
			return v;
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> comps = new List<Component>();
		internal bool active = true, keep;
		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }

		public GameObject(string name = "New Game Object")
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			comps.Add(transform);
			Engine.objects.Add(this);
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			Engine.sync(this);
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type t)
		{
			foreach (Component c in comps) if (t.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>() { return comps.FindAll(c => c is T).ConvertAll(c => (T)(object)c).ToArray(); }
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type t)
		{
			foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type rt in r.types) if (GetComponent(rt) == null) AddComponent(rt);
			Component c = (Component)Activator.CreateInstance(t, true);
			c.gameObject = this;
			comps.Add(c);
			c.sync(activeInHierarchy);
			return c;
		}

		public void SendMessage(string method, object value = null)
		{
			foreach (Component c in comps.ToArray()) Engine.send(c, method, value, true);
		}

		public static GameObject Find(string name)
		{
			// The name is compared whole, so a path such as "Parent/Child" finds only an object
			// literally named that, whereas Unity's GameObject.Find treats a name containing '/'
			// as a path through the hierarchy.
			foreach (GameObject g in Engine.objects) if (g.name == name && g.activeInHierarchy) return g;
			return null;
		}
	}

	public class Component : Object
	{
		internal bool awoken, isOn, started;
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public Component GetComponent(Type t) { return gameObject.GetComponent(t); }
		public void SendMessage(string method, object value = null) { gameObject.SendMessage(method, value); }

		// Awake when first active, then OnEnable / OnDisable as it turns on or off.
		internal void sync(bool act)
		{
			if (destroyed || !(this is Behaviour b) || Engine.building) return;
			if (act && !awoken)
			{
				awoken = true;
				Engine.send(this, "Awake");
			}
			bool on = !destroyed && b.enabled && gameObject.activeInHierarchy;
			if (on == isOn) return;
			isOn = on;
			if (on || awoken) Engine.send(this, on ? "OnEnable" : "OnDisable");
		}
	}

	public class Behaviour : Component
	{
		bool _enabled = true;
		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (gameObject != null) sync(gameObject.activeInHierarchy);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.startCoroutine(this, routine); }
	}

	public class Transform : Component
	{
		internal Transform _parent;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;

		public Transform parent { get { return _parent; } set { SetParent(value); } }
		public void SetParent(Transform p, bool worldPositionStays = true)
		{
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			if (_parent != null) _parent.children.Remove(this);
			_parent = p;
			if (p != null) p.children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
			}
			Engine.sync(gameObject);
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int i) { return children[i]; }
		public Transform root { get { return _parent == null ? this : _parent.root; } }
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t.children.Find(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		Vector3 lossyScale
		{
			get
			{
				Vector3 p = _parent == null ? Vector3.one : _parent.lossyScale;
				return new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
			}
		}
		public Vector3 position
		{
			get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
			set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			// Rotations are composed by adding Euler components, which agrees with Unity's
			// quaternion product only when both turn about the same single axis, such as z alone.
			get { return _parent == null ? localRotation : Quaternion.Euler(_parent.rotation.e + localRotation.e); }
			set { localRotation = _parent == null ? value : Quaternion.Euler(value.e - _parent.rotation.e); }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public void Rotate(float x, float y, float z) { localRotation = Quaternion.Euler(localRotation.e + new Vector3(x, y, z)); }

		// Through each level's scale, rotation about z and position.
		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = turn(new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z), localRotation.e.z) + localPosition;
			return _parent == null ? v : _parent.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = turn((_parent == null ? p : _parent.InverseTransformPoint(p)) - localPosition, -localRotation.e.z);
			return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
		}
		static Vector3 turn(Vector3 v, float deg)
		{
			double a = deg * Math.PI / 180, c = Math.Cos(a), s = Math.Sin(a);
			return new Vector3((float)(v.x * c - v.y * s), (float)(v.x * s + v.y * c), v.z);
		}
	}
}
