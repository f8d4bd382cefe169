// Stand-in for Unity's Instantiate: clones a whole hierarchy with its components, copying serialized fields
// (public or [SerializeField]) as Unity does, with references inside the cloned hierarchy pointed at the clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is ScriptableObject so)
			{
				var copy = ScriptableObject.CreateInstance(so.GetType());
				CopyFields(so, copy, new Dictionary<object, object>());
				copy.name = so.name + "(Clone)";
				return copy;
			}
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<object, object>();
			var created = new List<GameObject>();
			GameObject clone = CloneTree(source, map, created);
			clone.name = source.name + "(Clone)";
			if (parent != null) clone.transform.SetParent(parent, false);
			if (position.HasValue) clone.transform.position = position.Value;
			if (rotation.HasValue) clone.transform.rotation = rotation.Value;
			foreach (var pair in map.ToArray())
				if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map);
			Host.Awaken(created);
			return original is GameObject ? (Object)clone : (Object)map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<object, object> map, List<GameObject> created)
		{
			Transform st = source.transform;
			Transform t = (Transform)Activator.CreateInstance(st.GetType(), true);
			var go = new GameObject(source.name, t) { tag = source.tag, layer = source.layer, selfActive = source.selfActive };
			created.Add(go);
			map[source] = go;
			map[st] = t;
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			if (st is RectTransform srt)
			{
				var rt = (RectTransform)t;
				rt.sizeDelta = srt.sizeDelta; rt.anchorMin = srt.anchorMin; rt.anchorMax = srt.anchorMax; rt.pivot = srt.pivot;
			}
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.gameObject = go;
				go.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in st.children)
			{
				GameObject cc = CloneTree(child.gameObject, map, created);
				cc.transform.parentTransform = t;
				t.children.Add(cc.transform);
			}
			return go;
		}

		static IEnumerable<FieldInfo> Serialized(Type type)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((t.Assembly == typeof(Object).Assembly || (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))))
						&& !f.IsDefined(typeof(NonSerializedAttribute), true) && f.Name != "go")
						yield return f;
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in Serialized(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), map));
		}

		static object CopyValue(object v, Dictionary<object, object> map)
		{
			// A null stays null in the clone, whereas Unity's serializer gives a null field of a
			// [Serializable] class type a new instance.
			if (v == null) return null;
			if (v is Object uo) return map.TryGetValue(uo, out object mapped) ? mapped : uo;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
			if (v is Array a)
			{
				var copy = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var copy = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)v) copy.Add(CopyValue(item, map));
				return copy;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && !(v is Delegate) && t.GetConstructor(Type.EmptyTypes) != null)
			{
				object copy = Activator.CreateInstance(t);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					f.SetValue(copy, CopyValue(f.GetValue(v), map));
				return copy;
			}
			// Any other reference, such as a Dictionary or a class without [Serializable], is
			// shared with the clone; Unity does not serialize such fields, so its clone keeps the
			// value the field gets on construction.
			return v;
		}
	}
}
