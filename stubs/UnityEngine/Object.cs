// Stand-in for the Unity engine (UnityEngine): Object, the base of every engine-owned object (lifetime, equality, Instantiate, Destroy, Find).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		/// <summary>Set once the object is destroyed; from then on it compares equal to null.</summary>
		[NonSerialized] internal bool m_destroyed;

		private string m_name = "";

		public virtual string name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		public HideFlags hideFlags { get; set; }

		#region Equality

		private static bool IsNull(Object obj)
		{
			return (object)obj == null || obj.m_destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a);
			bool bNull = IsNull(b);
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object obj)
		{
			return !IsNull(obj);
		}

		public override bool Equals(object other)
		{
			Object obj = other as Object;
			if (other != null && (object)obj == null)
			{
				return false;
			}
			return this == obj;
		}

		public override int GetHashCode()
		{
			// Unity returns the object's instance ID here; this stub uses the runtime identity
			// hash, so values differ from Unity's, though equal objects still share a hash.
			return RuntimeHelpers.GetHashCode(this);
		}

		#endregion

		#region Instantiate / Destroy / Find

		/// <summary>
		/// Unity throws an ArgumentException for a null original; in this stub a null goes on to
		/// CloneLoose, whose GetType call fails with a NullReferenceException instead.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Cloner.Clone(original);
		}

		/// <summary>Destroyed at the end of the current frame.</summary>
		public static void Destroy(Object obj)
		{
			if (!IsNull(obj))
			{
				Lifecycle.s_pendingDestroy.Add(obj);
			}
		}

		public static void DestroyImmediate(Object obj)
		{
			Lifecycle.DestroyNow(obj);
		}

		/// <summary>Keeps the root of the object's hierarchy across scene loads.</summary>
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject;
			if (go == null && obj is Component)
			{
				go = ((Component)obj).gameObject;
			}
			if (go != null)
			{
				go.Root.m_dontDestroyOnLoad = true;
			}
		}

		/// <summary>
		/// Like FindObjectsOfType, this only finds components through FindAllLive, so asking for
		/// GameObject gives null here, unlike Unity, which returns an active scene GameObject.
		/// </summary>
		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (T item in FindAllLive<T>())
			{
				return item;
			}
			return null;
		}

		/// <summary>
		/// Unity's FindObjectsOfType&lt;GameObject&gt;() lists the active scene GameObjects; this
		/// stub yields only components, so that call gives an empty array.
		/// </summary>
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return new List<T>(FindAllLive<T>()).ToArray();
		}

		/// <summary>
		/// Components of type T on scene objects active in hierarchy, in creation order (prefabs
		/// excluded, disabled components included).
		/// </summary>
		internal static IEnumerable<T> FindAllLive<T>() where T : class
		{
			foreach (GameObject go in GameObject.s_all.ToArray())
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				foreach (Component component in go.m_components.ToArray())
				{
					T item = component as T;
					if (item != null && !component.m_destroyed)
					{
						yield return item;
					}
				}
			}
		}

		#endregion
	}

	/// <summary>
	/// Instantiate: copies a hierarchy with its components and their serialized fields, pointing
	/// references inside the copied hierarchy at the copies.
	/// </summary>
	internal static class Cloner
	{
		private static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();

		public static Object Clone(Object original)
		{
			GameObject source = original as GameObject;
			if (source == null && original is Component)
			{
				source = ((Component)original).gameObject;
			}
			if (source == null)
			{
				return CloneLoose(original);
			}

			var map = new Dictionary<Object, Object>();
			// The root copy stays an asset (no messages) until every field is in place.
			GameObject root = CloneTree(source, null, map);
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Component)
				{
					CopyObject(pair.Key, pair.Value, map);
				}
			}

			root.name = source.name + "(Clone)";
			root.m_transform.m_localPosition = source.m_transform.position;
			root.m_transform.m_localRotation = source.m_transform.rotation;
			root.m_isAsset = false;
			if (root.activeInHierarchy)
			{
				Lifecycle.Activate(root);
			}
			return map[original];
		}

		private static GameObject CloneTree(GameObject source, GameObject parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(source.name, source.m_transform.GetType(), parent == null);
			go.tag = source.tag;
			go.layer = source.layer;
			go.hideFlags = source.hideFlags;
			go.m_activeSelf = source.m_activeSelf;
			map[source] = go;
			map[source.m_transform] = go.m_transform;
			foreach (Component component in source.m_components)
			{
				if (!(component is Transform))
				{
					map[component] = go.CreateComponent(component.GetType());
				}
			}
			if (parent != null)
			{
				go.m_transform.m_parent = parent.m_transform;
				parent.m_transform.m_children.Add(go.m_transform);
			}
			foreach (Transform child in source.m_transform.m_children)
			{
				CloneTree(child.gameObject, go, map);
			}
			return go;
		}

		private static Object CloneLoose(Object original)
		{
			Type type = original.GetType();
			Object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? (Object)Activator.CreateInstance(type, true)
				: (Object)RuntimeHelpers.GetUninitializedObject(type);
			CopyObject(original, copy, new Dictionary<Object, Object>());
			copy.name = original.name + "(Clone)";
			return copy;
		}

		private static void CopyObject(object source, object target, Dictionary<Object, Object> map)
		{
			var receiver = source as ISerializationCallbackReceiver;
			if (receiver != null)
			{
				receiver.OnBeforeSerialize();
			}
			foreach (FieldInfo field in FieldsOf(source.GetType()))
			{
				object copy;
				if (TryCopy(field.GetValue(source), map, out copy))
				{
					field.SetValue(target, copy);
				}
			}
			receiver = target as ISerializationCallbackReceiver;
			if (receiver != null)
			{
				receiver.OnAfterDeserialize();
			}
		}

		/// <summary>
		/// Script classes (MonoBehaviour / ScriptableObject subclasses and plain [Serializable]
		/// classes) copy public and [SerializeField] fields; engine classes copy every field.
		/// [NonSerialized], static and readonly fields are never copied.
		/// </summary>
		private static FieldInfo[] FieldsOf(Type type)
		{
			FieldInfo[] fields;
			if (s_fields.TryGetValue(type, out fields))
			{
				return fields;
			}
			var list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				bool script = !typeof(Object).IsAssignableFrom(t)
					|| (typeof(MonoBehaviour).IsAssignableFrom(t) && t != typeof(MonoBehaviour))
					|| (typeof(ScriptableObject).IsAssignableFrom(t) && t != typeof(ScriptableObject));
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false))
					{
						continue;
					}
					if (script && !field.IsPublic && !field.IsDefined(typeof(SerializeField), false))
					{
						continue;
					}
					list.Add(field);
				}
			}
			fields = list.ToArray();
			s_fields[type] = fields;
			return fields;
		}

		private static bool TryCopy(object value, Dictionary<Object, Object> map, out object copy)
		{
			copy = value;
			if (value == null || value is string || value.GetType().IsValueType)
			{
				return true;
			}
			Object obj = value as Object;
			if (obj != null)
			{
				Object mapped;
				if (map.TryGetValue(obj, out mapped))
				{
					copy = mapped;
				}
				return true;
			}
			Type type = value.GetType();
			Array array = value as Array;
			if (array != null)
			{
				Array copyArray = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					object element;
					copyArray.SetValue(TryCopy(array.GetValue(i), map, out element) ? element : null, i);
				}
				copy = copyArray;
				return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copyList = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
				{
					object element;
					copyList.Add(TryCopy(item, map, out element) ? element : null);
				}
				copy = copyList;
				return true;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false) && !(value is Delegate) && (type.Namespace == null || !type.Namespace.StartsWith("System")))
			{
				copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(type, true)
					: RuntimeHelpers.GetUninitializedObject(type);
				CopyObject(value, copy, map);
				return true;
			}
			// Not serializable: the copy keeps what its own constructor gave it.
			return false;
		}
	}
}
