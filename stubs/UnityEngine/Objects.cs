// Stand-in for the Unity engine's object model: Object (Instantiate, Destroy, null rules), GameObject,
// Component, Behaviour, MonoBehaviour and Transform, only as far as src/ and host/ use them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string assetName;
		internal bool destroyed;

		public virtual string name { get { return assetName; } set { assetName = value; } }

		internal virtual bool IsAlive { get { return !destroyed; } }

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && o.IsAlive; }

		public static bool operator ==(Object a, Object b)
		{
			bool aliveA = a, aliveB = b;
			return aliveA && aliveB ? ReferenceEquals(a, b) : aliveA == aliveB;
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object other) { return other is Object o ? this == o : other == null && !this; }

		public override int GetHashCode() { return base.GetHashCode(); }

		/// Copies the hierarchy of a GameObject with its components into a new live object.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var map = new Dictionary<Object, Object>();
			// Only a GameObject may be passed here; a component fails this cast, where Unity would
			// clone its whole object and return the copied component.
			GameObject root = CloneTree(((GameObject)original).transform, null, map).gameObject;
			root.name = original.name + "(Clone)";
			foreach (var pair in map)
			{
				if (pair.Key is Transform || pair.Key is GameObject)
					continue;
				for (Type t = pair.Key.GetType(); t != typeof(Object); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						// Every field not marked NonSerialized is copied, private ones included,
						// while Unity copies only serialized fields.
						if (!f.IsDefined(typeof(NonSerializedAttribute), false))
							f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
					}
				}
			}
			root.transform.position = position;
			root.transform.rotation = rotation;
			Engine.Awaken(root);
			return root;
		}

		static Transform CloneTree(Transform from, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject src = from.gameObject;
			GameObject copy = new GameObject(src.name);
			copy.active = src.active;
			copy.layer = src.layer;
			copy.isStatic = src.isStatic;
			map[src] = copy;
			map[from] = copy.transform;
			copy.transform.localPosition = from.localPosition;
			copy.transform.localRotation = from.localRotation;
			copy.transform.localScale = from.localScale;
			if (parent != null)
			{
				copy.transform.parentTransform = parent;
				parent.children.Add(copy.transform);
			}
			foreach (Component c in src.components)
			{
				if (c is Transform)
					continue;
				Component cc = (Component)Activator.CreateInstance(c.GetType());
				cc.gameObject = copy;
				copy.components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in from.children)
				CloneTree(child, copy.transform, map);
			return copy.transform;
		}

		/// References inside the copied hierarchy point at the copies; serializable plain classes are copied by value.
		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value == null)
				return null;
			if (value is Object o)
				return map.TryGetValue(o, out Object copy) ? copy : o;
			Type t = value.GetType();
			if (value is Array array)
			{
				Array copyArray = (Array)array.Clone();
				for (int i = 0; i < array.Length; i++)
					copyArray.SetValue(Remap(array.GetValue(i), map), i);
				return copyArray;
			}
			if (value is IList list && t.IsGenericType)
			{
				IList copyList = (IList)Activator.CreateInstance(t);
				foreach (object item in list)
					copyList.Add(Remap(item, map));
				return copyList;
			}
			if (t.IsClass && t != typeof(string) && t.IsDefined(typeof(SerializableAttribute), false))
			{
				object copy = Activator.CreateInstance(t);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					f.SetValue(copy, Remap(f.GetValue(value), map));
				return copy;
			}
			return value;
		}

		public static void Destroy(Object obj)
		{
			// A component passed here makes the cast throw, where Unity removes just that
			// component; and the object is gone at once, where Unity waits until the end of the
			// frame.
			GameObject go = (GameObject)obj;
			go.transform.parent = null;
			go.MarkDestroyed();
		}

		/// Destroy already takes effect at once in this stand-in.
		public static void DestroyImmediate(Object obj) { Destroy(obj); }
	}

	public class GameObject : Object
	{
		string objectName;
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool isPrefab;
		public int layer;
		public bool isStatic;

		public GameObject(string name)
		{
			objectName = name;
			Transform t = new Transform();
			t.gameObject = this;
			components.Add(t);
			Engine.objects.Add(this);
		}

		public override string name { get { return objectName; } set { objectName = value; } }

		public Transform transform { get { return (Transform)components[0]; } }

		public bool activeInHierarchy
		{
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		/// Live: in the scene, not destroyed and not part of a prefab.
		internal bool IsLive
		{
			get
			{
				Transform t = transform;
				while (t.parent != null)
					t = t.parent;
				return !destroyed && !t.gameObject.isPrefab;
			}
		}

		/// <summary>
		/// Only the flag changes here; Unity also sends OnEnable or OnDisable to the object's
		/// behaviours.
		/// </summary>
		public void SetActive(bool value) { active = value; }

		public T GetComponent<T>() where T : Component
		{
			foreach (Component c in components)
			{
				if (c is T found && found.IsAlive)
					return found;
			}
			return null;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			if (Engine.loaded && IsLive && c is MonoBehaviour mb)
				Engine.Awake(mb);
			return c;
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.objects)
			{
				if (go.name == name && go.IsLive && go.activeInHierarchy)
					return go;
			}
			return null;
		}

		internal void MarkDestroyed()
		{
			destroyed = true;
			foreach (Component c in components)
				c.destroyed = true;
			foreach (Transform child in transform.children)
				child.gameObject.MarkDestroyed();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		internal override bool IsAlive { get { return !destroyed && !gameObject.destroyed; } }

		public Transform transform { get { return gameObject.transform; } }

		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public Collider collider { get { return GetComponent<Collider>(); } }

		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken;
		[NonSerialized] internal bool started;

		public void StartCoroutine(IEnumerator routine) { Engine.StartCoroutine(this, routine); }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class RequireComponent : Attribute
	{
		/// <summary>
		/// The argument is dropped, so AddComponent here never adds the required component, as
		/// Unity does.
		/// </summary>
		public RequireComponent(Type requiredComponent) { }
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				// The world pose is kept, as the engine does.
				Vector3 pos = position, scale = lossyScale;
				Quaternion rot = rotation;
				if (parentTransform != null)
					parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null)
					value.children.Add(this);
				position = pos;
				rotation = rot;
				Vector3 ps = value != null ? value.lossyScale : Vector3.one;
				localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
			}
		}

		internal Vector3 lossyScale
		{
			get { return parentTransform != null ? Vector3.Scale(parentTransform.lossyScale, localScale) : localScale; }
		}

		public Vector3 position
		{
			get { return parentTransform != null ? parentTransform.TransformPoint(localPosition) : localPosition; }
			set
			{
				if (parentTransform == null)
				{
					localPosition = value;
					return;
				}
				Vector3 p = Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
				Vector3 s = parentTransform.lossyScale;
				localPosition = new Vector3(p.x / s.x, p.y / s.y, p.z / s.z);
			}
		}

		public Quaternion rotation
		{
			get { return parentTransform != null ? parentTransform.rotation * localRotation : localRotation; }
			set { localRotation = parentTransform != null ? Quaternion.Inverse(parentTransform.rotation) * value : value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value.x, value.y, value.z); }
		}

		public Vector3 localEulerAngles
		{
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value.x, value.y, value.z); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public void Rotate(Vector3 axis, float angle) { localRotation = localRotation * Quaternion.AngleAxis(angle, axis); }

		internal bool IsPartOf(Transform root)
		{
			for (Transform t = this; t != null; t = t.parentTransform)
			{
				if (ReferenceEquals(t, root))
					return true;
			}
			return false;
		}

		internal Vector3 TransformPoint(Vector3 local) { return position + rotation * Vector3.Scale(lossyScale, local); }

		public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }
	}
}
