// Stand-in for Unity's serialization rules (what a clone copies, what the fill and Resources set), written for this project: not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class SerializedFields
    {
        private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private const int MaxDepth = 10;

        internal static bool IsEngineType(Type type) => type.Assembly == typeof(Object).Assembly;

        // The stand-in's own bookkeeping lives in these classes; it is never copied.
        private static bool IsBase(Type type) =>
            type == typeof(object) || type == typeof(Object) || type == typeof(Component) || type == typeof(Behaviour)
            || type == typeof(MonoBehaviour) || type == typeof(ScriptableObject) || type == typeof(Transform) || type == typeof(RectTransform);

        // All instance fields on the class chain, most derived first, down to the stand-in's base classes.
        internal static IEnumerable<FieldInfo> AllFields(Type type)
        {
            for (; type != null && !IsBase(type); type = type.BaseType)
                foreach (FieldInfo field in type.GetFields(AnyInstance))
                    yield return field;
        }

        internal static FieldInfo FindField(Type type, string name)
        {
            foreach (FieldInfo field in AllFields(type))
                if (field.Name == name) return field;
            return null;
        }

        // Unity's rule: public or [SerializeField], not static/const/readonly/[NonSerialized], of a serializable type.
        internal static bool IsSerialized(FieldInfo field) =>
            !field.IsStatic && !field.IsInitOnly && !field.IsLiteral && !field.IsDefined(typeof(NonSerializedAttribute), false)
            && (field.IsPublic || field.IsDefined(typeof(SerializeField), false))
            && IsSerializableType(field.FieldType);

        internal static bool IsSerializableType(Type type)
        {
            Type element = ElementType(type);
            return element != null ? IsSerializableElement(element) : IsSerializableElement(type);
        }

        // Element type of a one-dimensional array or List<T>; null for anything else.
        internal static Type ElementType(Type type)
        {
            if (type.IsArray) return type.GetArrayRank() == 1 ? type.GetElementType() : null;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return type.GetGenericArguments()[0];
            return null;
        }

        private static bool IsSerializableElement(Type type)
        {
            if (type.IsArray || ElementType(type) != null) return false;
            if (type.IsPrimitive || type.IsEnum || type == typeof(string)) return type != typeof(IntPtr) && type != typeof(UIntPtr);
            if (typeof(Object).IsAssignableFrom(type)) return true;
            if (IsEngineType(type)) return !type.IsAbstract && !type.IsInterface && !typeof(Delegate).IsAssignableFrom(type);
            return IsSerializableClass(type);
        }

        // A [Serializable] class or struct of the game (by value).
        internal static bool IsSerializableClass(Type type) =>
            type.IsDefined(typeof(SerializableAttribute), false) && !type.IsAbstract && !type.IsInterface && !type.IsPrimitive && !type.IsEnum
            && !IsEngineType(type) && !typeof(Delegate).IsAssignableFrom(type) && !type.IsGenericTypeDefinition
            && type.Namespace?.StartsWith("System") != true && (type.IsValueType || type.GetConstructor(AnyInstance & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null);

        internal static object New(Type type) => Activator.CreateInstance(type, true);

        // ---- Instantiate ----

        // Copies source's state into target: the game's serialized fields as Unity does (references into the
        // clone re-pointed), and everything the stand-in's own components keep (as it is).
        internal static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo field in AllFields(source.GetType()))
            {
                if (field.IsStatic || field.IsLiteral) continue;
                if (IsEngineType(field.DeclaringType)) field.SetValue(target, CopyEngineValue(field.GetValue(source)));
                else if (IsSerialized(field)) field.SetValue(target, CopyValue(field.GetValue(source), field.FieldType, map, 0));
            }
        }

        private static object CopyValue(object value, Type type, Dictionary<Object, Object> map, int depth)
        {
            if (value is Object obj) return map.TryGetValue(obj, out Object mapped) ? mapped : obj;
            if (value == null)
            {
                // Unity never keeps null for a serializable class: a clone gets a blank one.
                return IsSerializableClass(type) && !type.IsValueType && depth < MaxDepth ? New(type) : null;
            }
            Type valueType = value.GetType();
            if (valueType.IsPrimitive || valueType.IsEnum || value is string) return value;
            Type element = ElementType(type);
            if (element != null)
            {
                var items = (IList)value;
                IList copy = type.IsArray ? Array.CreateInstance(element, items.Count) : (IList)New(type);
                for (int i = 0; i < items.Count; i++)
                {
                    object item = CopyValue(items[i], element, map, depth + 1);
                    if (type.IsArray) copy[i] = item;
                    else copy.Add(item);
                }
                return copy;
            }
            if (IsEngineType(valueType)) return CopyEngineValue(value);
            if (depth >= MaxDepth) return null;
            object result = New(valueType);
            foreach (FieldInfo field in AllFields(valueType))
                if (IsSerialized(field)) field.SetValue(result, CopyValue(field.GetValue(value), field.FieldType, map, depth + 1));
            return result;
        }

        // The stand-in's own values: new containers, plain objects shallow-copied, Objects as they are.
        private static object CopyEngineValue(object value)
        {
            switch (value)
            {
                case null: return null;
                case Object _: return value;
                case string _: return value;
                case Delegate _: return value;
                case Array array: return array.Clone();
                case ICloneable cloneable: return cloneable.Clone();
            }
            Type type = value.GetType();
            if (type.IsValueType) return value;
            if (type.IsGenericType && value is IEnumerable && type.GetConstructor(new[] { typeof(IEnumerable<>).MakeGenericType(type.GetGenericArguments().Length == 1 ? type.GetGenericArguments()[0] : typeof(KeyValuePair<,>).MakeGenericType(type.GetGenericArguments())) }) is ConstructorInfo copyConstructor)
                return copyConstructor.Invoke(new[] { value });
            return s_MemberwiseClone.Invoke(value, null);
        }

        private static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        // Instantiate of an asset (ScriptableObject, Material ...): a new instance with the same values.
        internal static Object CloneAsset(Object original)
        {
            var clone = (Object)New(original.GetType());
            CopyFields(original, clone, new Dictionary<Object, Object>());
            clone.name = original.name + "(Clone)";
            return clone;
        }
    }
}
