// Plain stand-in for the Unity engine, so that the game's scripts can run here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

// [Serializable] and [NonSerialized] are what the game marks its fields and classes with, as the engine reads them.
#pragma warning disable SYSLIB0050

namespace UnityEngine
{
    /// <summary>
    /// What the engine's serializer does that the game can see: defaults of new components and
    /// ScriptableObjects, the copy Instantiate makes, and Host.Set (the inspector / scene loading).
    /// A field is serialized when it is an instance field, public or [SerializeField], not [NonSerialized],
    /// not readonly, of a serializable type: primitive, enum, string, UnityEngine.Object, a struct of this
    /// assembly or a [Serializable] struct, a [Serializable] class of the game, or an array / List&lt;&gt; of those.
    /// </summary>
    internal static class Serializer
    {
        /// <summary>
        /// Nested [Serializable] classes are filled or copied only this many levels down, fewer
        /// than the 10 levels after which Unity stops serializing.
        /// </summary>
        const int MaxDepth = 7;
        const BindingFlags DeclaredInstance =
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static readonly Assembly s_engineAssembly = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> s_serializedFields = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, FieldInfo[]> s_engineFields = new Dictionary<Type, FieldInfo[]>();

        // ---------- which fields and types ----------

        /// <summary>The types that hold the engine's own bookkeeping: their fields are never copied.</summary>
        static bool IsCoreType(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
                   || t == typeof(ScriptableObject) || t == typeof(Transform) || t == typeof(GameObject) || t == typeof(object);
        }

        static bool IsFrameworkType(Type t)
        {
            string assembly = t.Assembly.GetName().Name ?? "";
            return t.Assembly == typeof(object).Assembly || assembly.StartsWith("System", StringComparison.Ordinal)
                   || assembly.StartsWith("Microsoft", StringComparison.Ordinal) || assembly == "netstandard" || assembly == "mscorlib";
        }

        internal static bool IsList(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        /// <summary>A [Serializable] class or struct of the game (not of the framework or the engine).</summary>
        static bool IsSerializableUserType(Type t)
        {
            return (t.Attributes & TypeAttributes.Serializable) != 0 && !t.IsAbstract && !t.IsInterface
                   && !t.IsGenericTypeDefinition && !t.IsPrimitive && !t.IsEnum
                   && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
                   && !IsFrameworkType(t) && t.Assembly != s_engineAssembly;
        }

        static bool IsSerializableType(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableElement(t.GetElementType());
            if (IsList(t)) return IsSerializableElement(t.GetGenericArguments()[0]);
            return IsSerializableElement(t);
        }

        static bool IsSerializableElement(Type t)
        {
            if (t.IsArray || IsList(t)) return false;
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsValueType && t.Assembly == s_engineAssembly) return true;
            return IsSerializableUserType(t);
        }

        internal static bool IsSerializedField(FieldInfo f)
        {
            return !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized
                   && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                   && IsSerializableType(f.FieldType);
        }

        /// <summary>Serialized fields of the game's types in the chain of t (base classes' private ones too).</summary>
        static FieldInfo[] SerializedFields(Type type)
        {
            lock (s_serializedFields)
            {
                if (s_serializedFields.TryGetValue(type, out FieldInfo[] cached)) return cached;
                var fields = new List<FieldInfo>();
                for (Type t = type; t != null && !IsCoreType(t); t = t.BaseType)
                {
                    if (t.Assembly == s_engineAssembly) continue;
                    foreach (FieldInfo f in t.GetFields(DeclaredInstance))
                        if (IsSerializedField(f)) fields.Add(f);
                }
                FieldInfo[] result = fields.ToArray();
                s_serializedFields[type] = result;
                return result;
            }
        }

        /// <summary>All instance fields (not [NonSerialized]) declared by this assembly's types in the chain of t, below the core types.</summary>
        static FieldInfo[] EngineFields(Type type)
        {
            lock (s_engineFields)
            {
                if (s_engineFields.TryGetValue(type, out FieldInfo[] cached)) return cached;
                var fields = new List<FieldInfo>();
                for (Type t = type; t != null && !IsCoreType(t); t = t.BaseType)
                {
                    if (t.Assembly != s_engineAssembly) continue;
                    foreach (FieldInfo f in t.GetFields(DeclaredInstance))
                        if (!f.IsNotSerialized && !f.IsLiteral) fields.Add(f);
                }
                FieldInfo[] result = fields.ToArray();
                s_engineFields[type] = result;
                return result;
            }
        }

        internal static object New(Type t)
        {
            if (t.IsValueType) return Activator.CreateInstance(t);
            ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
        }

        // ---------- defaults ----------

        /// <summary>Every serialized field that is null becomes "", an empty array or list, or a new instance with the same defaults.</summary>
        internal static void ApplyDefaults(object target)
        {
            Fill(target, 0);
        }

        static void Fill(object target, int depth)
        {
            if (depth > MaxDepth) return;
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                object value = f.GetValue(target);
                object filled = FillValue(value, f.FieldType, depth + 1);
                if (!ReferenceEquals(value, filled) || IsSerializableUserType(f.FieldType)) f.SetValue(target, filled);
            }
        }

        /// <summary>The value a field holds after the serializer went over it (the same object where nothing changes).</summary>
        static object FillValue(object value, Type type, int depth)
        {
            if (value == null) return MakeDefault(type, depth);
            if (typeof(Object).IsAssignableFrom(type) || type == typeof(string) || type.IsPrimitive || type.IsEnum) return value;
            if (type.IsArray)
            {
                var array = (Array)value;
                Type element = type.GetElementType();
                if (NeedsFill(element))
                    for (int i = 0; i < array.Length; i++) array.SetValue(FillValue(array.GetValue(i), element, depth), i);
                return value;
            }
            if (IsList(type))
            {
                var list = (IList)value;
                Type element = type.GetGenericArguments()[0];
                if (NeedsFill(element))
                    for (int i = 0; i < list.Count; i++) list[i] = FillValue(list[i], element, depth);
                return value;
            }
            if (IsSerializableUserType(type) && depth <= MaxDepth) Fill(value, depth); // boxed structs are filled in place
            return value;
        }

        static bool NeedsFill(Type element)
        {
            return element == typeof(string) || IsSerializableUserType(element);
        }

        /// <summary>What the serializer makes for a missing value of a serialized type (null for references to Objects).</summary>
        internal static object MakeDefault(Type type, int depth)
        {
            if (type == typeof(string)) return "";
            if (type.IsValueType) return Activator.CreateInstance(type);
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (IsList(type)) return Activator.CreateInstance(type);
            if (IsSerializableUserType(type) && depth <= MaxDepth)
            {
                object instance = New(type);
                Fill(instance, depth);
                return instance;
            }
            return null;
        }

        // ---------- Instantiate ----------

        /// <summary>
        /// Copies what Instantiate copies from source into target (same type): the serialized fields of the game's
        /// types as deep copies, and every field (not [NonSerialized]) of this assembly's types.
        /// References to UnityEngine.Objects go through remap.
        /// </summary>
        internal static void CopyInto(object source, object target, Func<Object, Object> remap)
        {
            Type type = source.GetType();
            foreach (FieldInfo f in SerializedFields(type))
                f.SetValue(target, CopySerialized(f.GetValue(source), remap, 0));
            var memo = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            foreach (FieldInfo f in EngineFields(type))
                f.SetValue(target, CopyAny(f.GetValue(source), remap, memo, 0));
        }

        static object CopySerialized(object value, Func<Object, Object> remap, int depth)
        {
            // A null field stays null in the copy. Unity's Instantiate goes through its
            // serializer, so the clone gets "" for a string, an empty array or list, or a new
            // instance for a [Serializable] class.
            if (value == null) return null;
            if (value is Object o) return remap(o);
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string) return value;
            if (t.IsArray)
            {
                var source = (Array)value;
                Array copy = Array.CreateInstance(t.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++) copy.SetValue(CopySerialized(source.GetValue(i), remap, depth), i);
                return copy;
            }
            if (IsList(t))
            {
                var source = (IList)value;
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object item in source) copy.Add(CopySerialized(item, remap, depth));
                return copy;
            }
            if (IsSerializableUserType(t))
            {
                if (depth >= MaxDepth) return t.IsValueType ? Activator.CreateInstance(t) : null;
                object copy = New(t); // runs the parameterless constructor where there is one
                foreach (FieldInfo f in SerializedFields(t))
                    f.SetValue(copy, CopySerialized(f.GetValue(value), remap, depth + 1));
                return copy;
            }
            return value; // engine structs: copied by value
        }

        static object CopyAny(object value, Func<Object, Object> remap, Dictionary<object, object> memo, int depth)
        {
            if (value == null) return null;
            if (value is Object o) return remap(o);
            Type t = value.GetType();
            if (t.IsValueType || value is string || value is Delegate || value is Type) return value;
            if (memo.TryGetValue(value, out object done)) return done;
            if (depth > 16) return value;
            if (t.IsArray)
            {
                var source = (Array)value;
                var copy = (Array)source.Clone();
                memo[value] = copy;
                if (!t.GetElementType().IsValueType)
                    for (int i = 0; i < source.Length; i++) copy.SetValue(CopyAny(source.GetValue(i), remap, memo, depth + 1), i);
                return copy;
            }
            if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(List<>)))
            {
                var copy = (IList)Activator.CreateInstance(t);
                memo[value] = copy;
                foreach (object item in (IList)value) copy.Add(CopyAny(item, remap, memo, depth + 1));
                return copy;
            }
            if (t.Assembly == s_engineAssembly || IsSerializableUserType(t))
            {
                object copy = RuntimeHelpers.GetUninitializedObject(t);
                memo[value] = copy;
                for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                    foreach (FieldInfo f in bt.GetFields(DeclaredInstance))
                        if (!f.IsLiteral) f.SetValue(copy, CopyAny(f.GetValue(value), remap, memo, depth + 1));
                return copy;
            }
            return value; // other framework objects are shared
        }

        // ---------- Host.Set ----------

        struct Segment
        {
            public string Name;
            public int Index;   // -1: none
        }

        internal static void SetPath(object target, string path, object value)
        {
            if (target == null) throw new ArgumentNullException(nameof(target));
            if (string.IsNullOrEmpty(path)) throw new ArgumentException("empty path", nameof(path));
            List<Segment> segments = Parse(path);
            if (target.GetType().IsValueType)
                throw new ArgumentException("Host.Set needs an object, not a struct value, as its target");
            SetIn(target, segments, 0, value, path);
        }

        static List<Segment> Parse(string path)
        {
            var segments = new List<Segment>();
            foreach (string part in path.Split('.'))
            {
                string rest = part.Trim();
                int bracket = rest.IndexOf('[');
                string name = bracket < 0 ? rest : rest.Substring(0, bracket);
                if (name.Length == 0) throw new ArgumentException("Bad path part '" + part + "'");
                int index = -1;
                if (bracket >= 0)
                {
                    // name[i]
                    int close = rest.IndexOf(']', bracket);
                    if (close < 0) throw new ArgumentException("Bad path part '" + part + "'");
                    index = int.Parse(rest.Substring(bracket + 1, close - bracket - 1).Trim());
                }
                segments.Add(new Segment { Name = name, Index = index });
            }
            return segments;
        }

        internal static FieldInfo FindField(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, DeclaredInstance);
                if (f != null) return f;
            }
            return null;
        }

        /// <summary>Sets segments[i..] inside container (a class instance or a boxed struct, changed in place).</summary>
        static void SetIn(object container, List<Segment> segments, int i, object value, string path)
        {
            Segment segment = segments[i];
            FieldInfo field = FindField(container.GetType(), segment.Name);
            if (field == null)
                throw new ArgumentException("Host.Set: " + container.GetType().FullName + " has no field '" + segment.Name + "' (path '" + path + "')");
            bool last = i == segments.Count - 1;
            if (segment.Index < 0)
            {
                if (last)
                {
                    field.SetValue(container, ConvertTo(value, field.FieldType, path));
                    return;
                }
                object child = field.GetValue(container) ?? MakeForPath(field.FieldType, path);
                SetIn(child, segments, i + 1, value, path); // boxed structs change in place
                field.SetValue(container, child);
                return;
            }
            object collection = field.GetValue(container);
            collection = SetElement(collection, field.FieldType, segments, i, value, path);
            field.SetValue(container, collection);
        }

        /// <summary>segments[i].Index indexes collection (array or List); returns the collection, grown where needed.</summary>
        static object SetElement(object collection, Type collectionType, List<Segment> segments, int i, object value, string path)
        {
            int index = segments[i].Index;
            Type element;
            if (collectionType.IsArray) element = collectionType.GetElementType();
            else if (IsList(collectionType)) element = collectionType.GetGenericArguments()[0];
            else throw new ArgumentException("Host.Set: '" + segments[i].Name + "' is not an array or a list (path '" + path + "')");
            if (index < 0) throw new ArgumentException("Host.Set: negative index in path '" + path + "'");

            if (collectionType.IsArray)
            {
                var array = (Array)collection ?? Array.CreateInstance(element, 0);
                if (array.Length <= index)
                {
                    Array grown = Array.CreateInstance(element, index + 1);
                    Array.Copy(array, grown, array.Length);
                    for (int k = array.Length; k <= index; k++) grown.SetValue(MakeForPath(element, path), k);
                    array = grown;
                }
                array.SetValue(ElementValue(array.GetValue(index), element, segments, i, value, path), index);
                return array;
            }
            var list = (IList)collection ?? (IList)Activator.CreateInstance(collectionType);
            while (list.Count <= index) list.Add(MakeForPath(element, path));
            list[index] = ElementValue(list[index], element, segments, i, value, path);
            return list;
        }

        static object ElementValue(object current, Type element, List<Segment> segments, int i, object value, string path)
        {
            if (i == segments.Count - 1) return ConvertTo(value, element, path);
            object child = current ?? MakeForPath(element, path);
            SetIn(child, segments, i + 1, value, path); // boxed structs change in place
            return child;
        }

        static object MakeForPath(Type type, string path)
        {
            if (typeof(Object).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface) return null;
            object made = MakeDefault(type, 1);
            if (made == null && !type.IsPrimitive && type != typeof(string))
            {
                // not a [Serializable] type, but the host asked for it: make one the same way
                made = New(type);
                Fill(made, 1);
            }
            return made;
        }

        /// <summary>value as a value of type: numbers converted, arrays and lists rebuilt from an array or list.</summary>
        internal static object ConvertTo(object value, Type type, string path)
        {
            if (value == null)
            {
                if (type.IsValueType && Nullable.GetUnderlyingType(type) == null)
                    throw new ArgumentException("Host.Set: null for a field of type " + type.Name + " (path '" + path + "')");
                return null;
            }
            if (type.IsInstanceOfType(value)) return value;
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            if (target.IsEnum)
            {
                if (value is string s) return Enum.Parse(target, s);
                return Enum.ToObject(target, Convert.ChangeType(value, Enum.GetUnderlyingType(target)));
            }
            if (target.IsPrimitive && value is IConvertible && (value.GetType().IsPrimitive || value.GetType().IsEnum || value is decimal || value is string))
                return Convert.ChangeType(value, target, System.Globalization.CultureInfo.InvariantCulture);
            if ((target.IsArray || IsList(target)) && value is IEnumerable items && !(value is string))
            {
                Type element = target.IsArray ? target.GetElementType() : target.GetGenericArguments()[0];
                var converted = new List<object>();
                foreach (object item in items) converted.Add(ConvertTo(item, element, path));
                if (target.IsArray)
                {
                    Array array = Array.CreateInstance(element, converted.Count);
                    for (int k = 0; k < converted.Count; k++) array.SetValue(converted[k], k);
                    return array;
                }
                var list = (IList)Activator.CreateInstance(target);
                foreach (object item in converted) list.Add(item);
                return list;
            }
            throw new ArgumentException("Host.Set: a " + value.GetType().Name + " can't go into a field of type " + type.Name + " (path '" + path + "')");
        }
    }
}
