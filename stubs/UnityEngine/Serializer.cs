// Stand-in for the Unity engine's serialization, which is not on these machines. Instantiate copies what Unity
// serializes: every public or [SerializeField] field, lists and arrays into new ones, [Serializable] classes by
// value, references into the copied hierarchy pointed at the copies, other Object references kept.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serializer
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static T Instantiate<T>(T original, Transform parent, (Vector3 position, Quaternion rotation)? place) where T : Object
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject sourceRoot = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceRoot == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                map[original] = copy;
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                return (T)copy;
            }
            GameObject root = CloneHierarchy(sourceRoot, map);
            foreach (var pair in map)
                if (pair.Key is Component source)
                    CopyFields(source, pair.Value, map);
            root.name = sourceRoot.name + "(Clone)";
            root.transform.parentTransform = parent;
            parent?.children.Add(root.transform);
            if (place.HasValue)
            {
                root.transform.position = place.Value.position;
                root.transform.rotation = place.Value.rotation;
            }
            PlayerLoop.Refresh(root);
            return (T)map[original];
        }

        static GameObject CloneHierarchy(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name, false) { tag = source.tag, active = source.active };
            map[source] = copy;
            foreach (var component in source.components)
            {
                var c = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.Attach(c);
                map[component] = c;
            }
            foreach (var child in source.transform.children)
            {
                GameObject childCopy = CloneHierarchy(child.gameObject, map);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            for (Type t = source.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var field in t.GetFields(Fields))
                    if (IsSerialized(field))
                        field.SetValue(target, CopyValue(field.GetValue(source), field.FieldType, map));
            FillDefaults(target);
        }

        static object CopyValue(object value, Type type, Dictionary<object, object> map)
        {
            if (value == null)
                return null;
            if (value is Object obj)
                return map.TryGetValue(obj, out var mapped) ? mapped : obj;
            if (value is string || type.IsValueType)
                return value;
            if (value is Array array)
            {
                Type element = type.GetElementType();
                var copy = Array.CreateInstance(element, array.Length);
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(CopyValue(array.GetValue(i), element, map), i);
                return copy;
            }
            if (value is IList list)
            {
                Type element = type.GetGenericArguments()[0];
                var copy = (IList)Activator.CreateInstance(type);
                // A null element of a [Serializable] class stays null in the copied list, whereas
                // Unity never keeps such an element null and gives it a new instance.
                foreach (var item in list)
                    copy.Add(CopyValue(item, element, map));
                return copy;
            }
            var nested = Activator.CreateInstance(value.GetType(), true);
            CopyFields(value, nested, map);
            return nested;
        }

        // Unity never leaves a serialized string, list, array or [Serializable] class field null.
        internal static void FillDefaults(object target)
        {
            for (Type t = target.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var field in t.GetFields(Fields))
                    if (IsSerialized(field) && field.GetValue(target) == null)
                    {
                        Type type = field.FieldType;
                        if (type == typeof(string))
                            field.SetValue(target, "");
                        else if (type.IsArray)
                            field.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
                        else if (IsList(type) || IsPlainSerializable(type))
                            field.SetValue(target, Activator.CreateInstance(type, true));
                    }
        }

        static bool IsSerialized(FieldInfo field)
        {
            // Fields marked [SerializeReference] get no handling of their own here, so abstract or
            // interface-typed ones are skipped, whereas Unity serializes them by reference.
            if (field.IsStatic || field.IsInitOnly || field.IsNotSerialized)
                return false;
            if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null)
                return false;
            return IsSerializableType(field.FieldType);
        }

        static bool IsSerializableType(Type type)
        {
            if (type.IsArray)
                return IsElementType(type.GetElementType());
            if (IsList(type))
                return IsElementType(type.GetGenericArguments()[0]);
            return IsElementType(type);
        }

        static bool IsElementType(Type type)
        {
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
                || (type.IsValueType && type.Namespace == "UnityEngine") || IsPlainSerializable(type);
        }

        static bool IsList(Type type) => type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);

        static bool IsPlainSerializable(Type type)
        {
            // Generic classes are never treated as serializable here, so a field of a generic
            // [Serializable] type is neither copied nor filled, whereas current Unity serializes
            // such fields.
            return (type.IsClass || type.IsValueType) && !type.IsAbstract && !type.IsGenericType && !typeof(Delegate).IsAssignableFrom(type)
                && !typeof(Object).IsAssignableFrom(type) && type.IsDefined(typeof(SerializableAttribute), false)
                && type.Namespace != "System";
        }
    }
}
