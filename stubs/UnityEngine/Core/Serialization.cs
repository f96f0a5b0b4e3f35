// Stand-in for Unity's serializer: the host's field setter, deserializer-like field defaults and Instantiate's cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class SerializedFields
    {
        const BindingFlags InstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, List<FieldInfo>> serializedCache = new Dictionary<Type, List<FieldInfo>>();

        // Sets a field found anywhere in the class hierarchy (any visibility), converting arrays and lists; returns target.
        public static T Set<T>(this T target, string field, object value) where T : class
        {
            FieldInfo f = FindField(target.GetType(), field);
            if (f == null)
            {
                throw new MissingFieldException(target.GetType().FullName, field);
            }
            f.SetValue(target, Convert(value, f.FieldType));
            return target;
        }

        public static object Get(this object target, string field)
        {
            FieldInfo f = FindField(target.GetType(), field);
            if (f == null)
            {
                throw new MissingFieldException(target.GetType().FullName, field);
            }
            return f.GetValue(target);
        }

        static FieldInfo FindField(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, InstanceFields) ?? t.GetField("<" + name + ">k__BackingField", InstanceFields);
                if (f != null)
                {
                    return f;
                }
            }
            return null;
        }

        static object Convert(object value, Type type)
        {
            if (value == null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type.IsInstanceOfType(value))
            {
                return value;
            }
            if (type.IsArray && value is IEnumerable items && !(value is string))
            {
                var list = new List<object>();
                foreach (object item in items)
                {
                    list.Add(Convert(item, type.GetElementType()));
                }
                Array array = Array.CreateInstance(type.GetElementType(), list.Count);
                for (int i = 0; i < list.Count; i++)
                {
                    array.SetValue(list[i], i);
                }
                return array;
            }
            if (IsList(type) && value is IEnumerable elements && !(value is string))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in elements)
                {
                    list.Add(Convert(item, type.GetGenericArguments()[0]));
                }
                return list;
            }
            if (type.IsEnum)
            {
                return value is string s ? Enum.Parse(type, s) : Enum.ToObject(type, value);
            }
            foreach (MethodInfo m in type.GetMethods(BindingFlags.Public | BindingFlags.Static))
            {
                if ((m.Name == "op_Implicit" || m.Name == "op_Explicit") && m.ReturnType == type
                    && m.GetParameters()[0].ParameterType.IsInstanceOfType(value))
                {
                    return m.Invoke(null, new[] { value });
                }
            }
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
            {
                return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
            }
            throw new ArgumentException("Cannot assign a " + value.GetType() + " to a field of type " + type);
        }

        internal static bool IsList(Type type) => type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);

        // Unity's rule: public or [SerializeField], not [NonSerialized], static, const or readonly; delegates never.
        internal static bool IsSerialized(FieldInfo f)
        {
#pragma warning disable SYSLIB0050
            // Unlike Unity, this check never looks at the field's type. Unity also skips fields
            // whose type it cannot serialize, such as dictionaries, interfaces or classes without
            // [Serializable], so a clone keeps the value set by the field initializer or
            // constructor. Here such fields pass, and Instantiate copies them or shares their
            // reference with the original.
            return !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && (f.Attributes & FieldAttributes.NotSerialized) == 0 && !typeof(Delegate).IsAssignableFrom(f.FieldType)
                && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));
#pragma warning restore SYSLIB0050
        }

        internal static List<FieldInfo> SerializedFieldsOf(Type type)
        {
            lock (serializedCache)
            {
                if (!serializedCache.TryGetValue(type, out List<FieldInfo> list))
                {
                    list = new List<FieldInfo>();
                    for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                    {
                        foreach (FieldInfo f in t.GetFields(InstanceFields))
                        {
                            if (IsSerialized(f) || IsEngineState(f))
                            {
                                list.Add(f);
                            }
                        }
                    }
                    serializedCache[type] = list;
                }
                return list;
            }
        }

        // Fields of the engine's own component types (stand-ins of this assembly, outside the core bases) are all engine state.
        static bool IsEngineState(FieldInfo f)
        {
            Type d = f.DeclaringType;
            return d.Assembly == typeof(Object).Assembly && d != typeof(Component) && d != typeof(Behaviour) && d != typeof(MonoBehaviour)
                && d != typeof(Transform) && d != typeof(GameObject) && d != typeof(ScriptableObject) && !d.IsValueType
                && !f.IsStatic && !f.IsLiteral && !typeof(Delegate).IsAssignableFrom(f.FieldType);
        }

        // Like Unity's deserializer: null serialized strings, arrays, lists and [Serializable] classes get empty values.
        internal static void InitNulls(object target, int depth)
        {
            foreach (FieldInfo f in SerializedFieldsOf(target.GetType()))
            {
                if (!IsSerialized(f) || f.FieldType.IsValueType || f.GetValue(target) != null)
                {
                    continue;
                }
                object value = EmptyValue(f.FieldType, depth);
                if (value != null)
                {
                    f.SetValue(target, value);
                }
            }
        }

        static object EmptyValue(Type type, int depth)
        {
            if (type == typeof(string))
            {
                return "";
            }
            if (type.IsArray)
            {
                return Array.CreateInstance(type.GetElementType(), 0);
            }
            if (IsList(type))
            {
                return Activator.CreateInstance(type);
            }
            if (IsSerializableClass(type) && depth < 7 && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                object value = Activator.CreateInstance(type, true);
                InitNulls(value, depth + 1);
                return value;
            }
            return null;
        }

        internal static bool IsSerializableClass(Type type)
        {
            return type.IsClass && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(type)
                && !typeof(Delegate).IsAssignableFrom(type) && !(type.Namespace ?? "").StartsWith("System", StringComparison.Ordinal);
        }
    }

    // Instantiate: clones a hierarchy and remaps references that point inside it.
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool hasPose, Vector3 position, Quaternion rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            if (original is ScriptableObject)
            {
                var map0 = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
                var copy = (ScriptableObject)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, map0, 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone;
            Engine.suspendAwake++;
            try
            {
                clone = CloneTree(source, map);
                foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
                {
                    if (pair.Key is Component c && !(c is Transform))
                    {
                        CopyFields(c, pair.Value, map, 0);
                        if (c is Behaviour b)
                        {
                            ((Behaviour)pair.Value).enabledFlag = b.enabledFlag;
                        }
                    }
                }
                clone.name = source.name + "(Clone)";
                if (parent != null)
                {
                    clone.transform.SetParent(parent, false);
                }
                if (hasPose)
                {
                    clone.transform.position = position;
                    clone.transform.rotation = rotation;
                }
                else if (parent == null)
                {
                    clone.transform.position = source.transform.position;
                    clone.transform.rotation = source.transform.rotation;
                }
            }
            finally
            {
                Engine.suspendAwake--;
            }
            if (Engine.suspendAwake == 0)
            {
                Engine.ActivateAll(clone.CollectActive());
            }
            return original is GameObject ? clone : (Object)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name);
            go.tag = source.tag;
            go.layer = source.layer;
            go.activeSelfFlag = source.activeSelf;
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components.ToArray())
            {
                if (!(c is Transform) && !c.isDestroyed)
                {
                    map[c] = go.AddComponentRaw(c.GetType());
                }
            }
            foreach (Transform child in source.transform.children.ToArray())
            {
                GameObject childClone = CloneTree(child.gameObject, map);
                childClone.transform.parentTransform = go.transform;
                go.transform.children.Add(childClone.transform);
            }
            return go;
        }

        static void CopyFields(object source, object target, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields.SerializedFieldsOf(source.GetType()))
            {
                if (!f.IsInitOnly)
                {
                    f.SetValue(target, CloneValue(f.GetValue(source), map, depth));
                }
            }
        }

        static object CloneValue(object value, Dictionary<object, object> map, int depth)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out object mapped) ? mapped : o;
                case string _:
                case Delegate _:
                    return value;
                case Array array:
                    Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        copy.SetValue(CloneValue(array.GetValue(i), map, depth), i);
                    }
                    return copy;
            }
            Type type = value.GetType();
            if (type.IsValueType)
            {
                return value;
            }
            if (SerializedFields.IsList(type))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    list.Add(CloneValue(item, map, depth));
                }
                return list;
            }
            // Entries are copied into a new dictionary here. Unity does not serialize
            // dictionaries, so in Unity the clone's dictionary field holds whatever the field
            // initializer or constructor gave it, not the original's entries.
            if (value is IDictionary dictionary && type.GetConstructor(Type.EmptyTypes) != null)
            {
                var dict = (IDictionary)Activator.CreateInstance(type);
                foreach (DictionaryEntry e in dictionary)
                {
                    dict[e.Key] = CloneValue(e.Value, map, depth);
                }
                return dict;
            }
            if (SerializedFields.IsSerializableClass(type) && depth < 8)
            {
                // The map keeps shared instances shared: if two fields point at one [Serializable]
                // object, both clone fields get one copy. Unity's default serialization (without
                // [SerializeReference]) writes such classes inline, so in Unity the same two
                // fields end up with two separate copies.
                if (map.TryGetValue(value, out object done))
                {
                    return done;
                }
                object instance = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true)
                    : RuntimeHelpers.GetUninitializedObject(type);
                map[value] = instance;
                CopyFields(value, instance, map, depth + 1);
                return instance;
            }
            return value;
        }
    }
}
