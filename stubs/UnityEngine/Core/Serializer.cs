// Stand-in for Unity's serialization: prefab/ScriptableObject JSON, blank placeholders and Instantiate's copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;

namespace UnityEngine
{
    internal static class Serializer
    {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Type[] stopTypes = { typeof(object), typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject) };
        private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();

        #region Fields

        /// <summary>The instance fields of a type and its bases, down to the engine's own base classes.</summary>
        internal static FieldInfo[] Fields(Type type)
        {
            if (!fieldCache.TryGetValue(type, out FieldInfo[] fields))
            {
                List<FieldInfo> list = new List<FieldInfo>();
                for (Type t = type; t != null && !stopTypes.Contains(t); t = t.BaseType)
                {
                    list.AddRange(t.GetFields(Declared));
                }
                fields = list.ToArray();
                fieldCache[type] = fields;
            }
            return fields;
        }

        internal static bool IsSerialized(FieldInfo field)
        {
            return !field.IsDefined(typeof(NonSerializedAttribute), false) && !field.IsInitOnly && !typeof(Delegate).IsAssignableFrom(field.FieldType)
                && (field.IsPublic || field.IsDefined(typeof(SerializeField), true));
        }

        private static bool IsList(Type type)
        {
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
        }

        private static bool IsSerializableClass(Type type)
        {
            return type.IsClass && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(type)
                && type != typeof(string) && !type.IsArray && !typeof(Delegate).IsAssignableFrom(type) && type.Namespace?.StartsWith("System") != true;
        }

        internal static object NewInstance(Type type)
        {
            return type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
        }

        internal static Type ResolveType(string name)
        {
            if (!typeCache.TryGetValue(name, out Type type))
            {
                IEnumerable<Type> all = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a =>
                {
                    try
                    {
                        return a.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        return e.Types.Where(t => t != null);
                    }
                });
                Type[] types = all.Where(t => t.FullName == name || t.Name == name).ToArray();
                type = types.FirstOrDefault(t => t.FullName == name) ?? types.FirstOrDefault() ?? Type.GetType(name);
                typeCache[name] = type;
            }
            return type;
        }

        #endregion

        #region JSON

        /// <summary>Builds an inert prefab asset from {"name", "active", "layer", "tag", "components": [{"type", "fields"}], "children": [...]}.</summary>
        internal static GameObject BuildPrefab(JObject json, string defaultName)
        {
            // Unity's prefab files are YAML whose references use file IDs; here a prefab is the
            // JSON shape above, and the whole tree is built and its components added before any
            // field is filled, so a '#' reference can reach an object built later in the tree.
            List<KeyValuePair<Component, JObject>> pending = new List<KeyValuePair<Component, JObject>>();
            GameObject root = BuildNode(json, null, defaultName, pending);
            foreach (KeyValuePair<Component, JObject> entry in pending)
            {
                FillFields(entry.Key, entry.Value, root);
            }
            foreach (Component component in root.GetComponentsInChildren<Component>(true))
            {
                FillBlanks(component);
            }
            return root;
        }

        private static GameObject BuildNode(JObject node, Transform parent, string defaultName, List<KeyValuePair<Component, JObject>> pending)
        {
            GameObject go = new GameObject((string)node["name"] ?? defaultName, true);
            go.layer = (int?)node["layer"] ?? 0;
            go.tag = (string)node["tag"] ?? "Untagged";
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            foreach (JObject entry in node["components"] ?? new JArray())
            {
                string typeName = (string)entry["type"];
                // Unity's prefab data names a script by asset GUID; here a component is named by
                // type, matched on full name first and then on simple name across every loaded
                // assembly, and an unknown name only logs an error and skips that component.
                Type type = ResolveType(typeName);
                if (type == null)
                {
                    Debug.LogError("Prefab '" + go.name + "': unknown component type " + typeName);
                    continue;
                }
                Component component = Engine.AddComponent(go, type, false);
                if (entry["fields"] is JObject fields)
                {
                    pending.Add(new KeyValuePair<Component, JObject>(component, fields));
                }
            }
            foreach (JObject child in node["children"] ?? new JArray())
            {
                BuildNode(child, go.transform, "GameObject", pending);
            }
            go.SetActive((bool?)node["active"] ?? true);
            return go;
        }

        internal static ScriptableObject LoadScriptableObject(Type type, JObject json, string name)
        {
            if (json["$type"] != null)
            {
                type = ResolveType((string)json["$type"]);
                json.Remove("$type");
            }
            ScriptableObject asset = ScriptableObject.CreateInert(type);
            asset.name = name;
            FillFields(asset, json, null);
            FillBlanksOf(asset, null, new HashSet<Type> { type }, new List<GameObject>(), 0);
            Messages.Send(asset, "Awake");
            Messages.Send(asset, "OnEnable");
            return asset;
        }

        /// <summary>Sets fields (or, for engine components, writable properties) from a JSON object.</summary>
        internal static void FillFields(object target, JObject values, GameObject prefabRoot)
        {
            Type type = target.GetType();
            foreach (JProperty property in values.Properties())
            {
                // Unity only restores serialized fields, but here any instance field matches by
                // name or by FormerlySerializedAs, even one Unity would not serialize, and a key
                // with no such field goes to a public writable property of that name, which
                // Unity's serializer never writes; a key matching neither only logs a warning.
                FieldInfo field = Fields(type).FirstOrDefault(f => f.Name == property.Name)
                    ?? Fields(type).FirstOrDefault(f => f.GetCustomAttributes<FormerlySerializedAsAttribute>().Any(a => a.oldName == property.Name));
                if (field != null)
                {
                    field.SetValue(target, Convert(property.Value, field.FieldType, prefabRoot));
                    continue;
                }
                PropertyInfo setter = type.GetProperty(property.Name, BindingFlags.Instance | BindingFlags.Public);
                if (setter != null && setter.CanWrite)
                {
                    setter.SetValue(target, Convert(property.Value, setter.PropertyType, prefabRoot));
                    continue;
                }
                Debug.LogWarning(type.FullName + " has no field '" + property.Name + "'");
            }
        }

        private static object Convert(JToken token, Type type, GameObject prefabRoot)
        {
            if (token.Type == JTokenType.Null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type == typeof(string))
            {
                return token.Type == JTokenType.String ? (string)token : token.ToString(Newtonsoft.Json.Formatting.None);
            }
            if (type.IsEnum)
            {
                // Unlike Unity's serialized data, which holds enums as integers, a name is
                // accepted here too, with case ignored.
                return token.Type == JTokenType.String ? Enum.Parse(type, (string)token, true) : Enum.ToObject(type, token.ToObject<long>());
            }
            if (type.IsPrimitive || type == typeof(decimal))
            {
                return token.ToObject(type);
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (token.Type == JTokenType.String)
                {
                    string reference = (string)token;
                    // Asset references are Resources paths here, and a path after '#' names an
                    // object inside the same prefab by transform path, the bare '#' being its
                    // root; Unity's data uses file IDs and GUIDs instead.
                    return reference.StartsWith("#") ? FindInPrefab(prefabRoot, reference.Substring(1), type) : Resources.Load(reference, type);
                }
                if (token is JObject inline && typeof(ScriptableObject).IsAssignableFrom(type))
                {
                    Type concrete = inline["$type"] != null ? ResolveType((string)inline["$type"]) : type;
                    inline.Remove("$type");
                    return LoadScriptableObject(concrete, inline, concrete.Name);
                }
                return null;
            }
            if (type.IsArray && token is JArray items)
            {
                Type elementType = type.GetElementType();
                Array array = Array.CreateInstance(elementType, items.Count);
                for (int i = 0; i < items.Count; i++)
                {
                    array.SetValue(Convert(items[i], elementType, prefabRoot), i);
                }
                return array;
            }
            if (IsList(type) && token is JArray elements)
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (JToken element in elements)
                {
                    list.Add(Convert(element, type.GetGenericArguments()[0], prefabRoot));
                }
                return list;
            }
            if (token is JObject fields && !type.IsGenericType && !type.IsInterface && !type.IsAbstract)
            {
                object instance = NewInstance(type);
                FillFields(instance, fields, prefabRoot);
                return instance;
            }
            return token.ToObject(type);
        }

        private static Object FindInPrefab(GameObject root, string path, Type type)
        {
            GameObject go = path.Length == 0 ? root : root?.transform.Find(path)?.gameObject;
            if (go == null)
            {
                Debug.LogWarning("Prefab '" + root?.name + "' has no object at '" + path + "'");
                return null;
            }
            return type == typeof(GameObject) ? go : (Object)go.GetComponent(type);
        }

        #endregion

        #region Blank placeholders

        /// <summary>Gives blank values to a component's serialized fields still empty; returns the placeholder children created.</summary>
        internal static List<GameObject> FillBlanks(Component component)
        {
            List<GameObject> created = new List<GameObject>();
            FillBlanksOf(component, component.gameObject, new HashSet<Type> { component.GetType() }, created, 0);
            return created;
        }

        private static void FillBlanksOf(object target, GameObject owner, HashSet<Type> chain, List<GameObject> created, int depth)
        {
            foreach (FieldInfo field in Fields(target.GetType()))
            {
                if (!IsSerialized(field) || field.DeclaringType.Assembly == typeof(Object).Assembly)
                {
                    continue;
                }
                Type type = field.FieldType;
                object value = field.GetValue(target);
                if (typeof(Object).IsAssignableFrom(type))
                {
                    // Unity leaves an unassigned object reference null; here it gets a
                    // placeholder: a child of the owner named as the field that already has the
                    // type, a new child GameObject carrying it, a blank ScriptableObject or a
                    // blank art asset, while abstract types, interfaces, plain Object and types
                    // already being filled up the chain stay null.
                    if (Object.IsNull((Object)value))
                    {
                        Object blank = Blank(type, field.Name, owner, chain, created);
                        if (blank != null)
                        {
                            field.SetValue(target, blank);
                        }
                    }
                }
                else if (value == null && type.IsArray)
                {
                    field.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
                }
                else if (value == null && IsList(type))
                {
                    field.SetValue(target, Activator.CreateInstance(type));
                }
                else if (value == null && type == typeof(string))
                {
                    field.SetValue(target, "");
                }
                else if (IsSerializableClass(type) && depth < 7)
                {
                    if (value == null)
                    {
                        value = NewInstance(type);
                        field.SetValue(target, value);
                    }
                    FillBlanksOf(value, owner, chain, created, depth + 1);
                }
            }
        }

        private static Object Blank(Type type, string fieldName, GameObject owner, HashSet<Type> chain, List<GameObject> created)
        {
            if (type.IsAbstract || type.IsInterface || type == typeof(Object) || chain.Contains(type))
            {
                return null;
            }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                Transform existing = owner?.transform.children.FirstOrDefault(c => c.name == fieldName);
                if (existing != null && (type == typeof(GameObject) || existing.GetComponent(type) != null))
                {
                    return type == typeof(GameObject) ? existing.gameObject : (Object)existing.GetComponent(type);
                }
                GameObject go = new GameObject(fieldName, true);
                if (owner != null)
                {
                    go.transform.SetParent(owner.transform, false);
                    created.Add(go);
                }
                if (type == typeof(GameObject))
                {
                    return go;
                }
                chain.Add(type);
                Component component = Engine.AddComponent(go, type, false);
                FillBlanksOf(component, go, chain, new List<GameObject>(), 0);
                chain.Remove(type);
                return component;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                ScriptableObject asset = ScriptableObject.CreateInert(type);
                asset.name = fieldName;
                chain.Add(type);
                FillBlanksOf(asset, null, chain, new List<GameObject>(), 0);
                chain.Remove(type);
                return asset;
            }
            return CreateBlankAsset(type, fieldName);
        }

        /// <summary>A blank art asset (texture reading white, sprite, material, clip ...) named as asked.</summary>
        internal static Object CreateBlankAsset(Type type, string name)
        {
            Object asset;
            if (type == typeof(Texture) || type == typeof(Texture2D))
            {
                asset = new Texture2D(1, 1);
            }
            else if (type == typeof(Sprite))
            {
                asset = Sprite.Blank(name);
            }
            else if (type.IsAbstract || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
            {
                return null;
            }
            else
            {
                asset = (Object)Activator.CreateInstance(type, true);
            }
            asset.name = name;
            return asset;
        }

        #endregion
    }

    /// <summary>Object.Instantiate: copies of GameObject hierarchies, components and assets.</summary>
    internal static class Cloning
    {
        private static readonly object Keep = new object();
        private static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (original is Material material)
            {
                return new Material(material) { name = material.name + "(Clone)" };
            }
            // An asset whose type comes from the engine's own assembly is copied with a shallow
            // MemberwiseClone here, so reference-typed data inside it is shared with the original,
            // whereas Unity's Instantiate gives the copy its own data.
            if (source == null && original.GetType().Assembly == typeof(Object).Assembly)
            {
                Object copy = (Object)memberwiseClone.Invoke(original, null);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            if (source == null)
            {
                Object copy = (Object)Serializer.NewInstance(original.GetType());
                CopyFields(original, copy, new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject)
                {
                    Messages.Send(copy, "Awake");
                    Messages.Send(copy, "OnEnable");
                }
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CloneTree(source, null, map);
            foreach (KeyValuePair<Object, Object> pair in map.ToArray())
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            clone.name = source.name + "(Clone)";
            Vector3 worldPosition = position ?? source.transform.position;
            Quaternion worldRotation = rotation ?? source.transform.rotation;
            if (parent != null)
            {
                clone.transform.parentTransform = parent;
                parent.children.Add(clone.transform);
            }
            if (parent == null || worldSpace)
            {
                clone.transform.position = worldPosition;
                clone.transform.rotation = worldRotation;
            }
            clone.sceneHandle = parent != null ? parent.root.gameObject.sceneHandle : SceneManager.HandleForNewObjects();
            if (parent == null || !parent.gameObject.isAsset)
            {
                Engine.BringToLife(clone);
            }
            return original is Component component ? map[component] : clone;
        }

        private static GameObject CloneTree(GameObject source, GameObject parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name, true) { layer = source.layer, tag = source.tag };
            go.SetActive(source.activeSelf);
            map[source] = go;
            if (source.transform is RectTransform)
            {
                Engine.AddComponent(go, typeof(RectTransform), false);
            }
            CopyTransform(source.transform, go.transform);
            map[source.transform] = go.transform;
            foreach (Component component in source.components)
            {
                if (!(component is Transform) && !component.isDestroyed)
                {
                    Component copy = Engine.CreateComponent(go, component.GetType());
                    if (component is Behaviour behaviour)
                    {
                        ((Behaviour)copy).enabled = behaviour.enabled;
                    }
                    map[component] = copy;
                }
            }
            if (parent != null)
            {
                go.transform.parentTransform = parent.transform;
                parent.transform.children.Add(go.transform);
            }
            foreach (Transform child in source.transform.children)
            {
                CloneTree(child.gameObject, go, map);
            }
            return go;
        }

        private static void CopyTransform(Transform source, Transform target)
        {
            target.localPosition = source.localPosition;
            target.localRotation = source.localRotation;
            target.localScale = source.localScale;
            if (source is RectTransform from && target is RectTransform to)
            {
                to.anchorMin = from.anchorMin;
                to.anchorMax = from.anchorMax;
                to.pivot = from.pivot;
                to.sizeDelta = from.sizeDelta;
                to.localPosition = from.localPosition;
            }
        }

        /// <summary>Copies field values: serialized ones deeply (remapping references into the copy), other plain values as they are.</summary>
        private static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo field in Serializer.Fields(source.GetType()))
            {
                object value = field.GetValue(source);
                // Unity's Instantiate copies only serialized fields; here other fields are copied
                // too when they hold a value type, a string or an Object (remapped into the copy),
                // and only other reference-typed fields keep the copy's own value.
                object copy = Serializer.IsSerialized(field) ? DeepCopy(value, map, 0) : PlainCopy(value, map);
                if (copy != Keep)
                {
                    field.SetValue(target, copy);
                }
            }
        }

        private static object PlainCopy(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case string _:
                    return value;
                default:
                    return value.GetType().IsValueType ? value : Keep;
            }
        }

        private static object DeepCopy(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null || value is Object || value is string || value.GetType().IsValueType)
            {
                return PlainCopy(value, map);
            }
            Type type = value.GetType();
            if (value is Array array && array.Rank == 1)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    object element = DeepCopy(array.GetValue(i), map, depth + 1);
                    copy.SetValue(element == Keep ? array.GetValue(i) : element, i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    object element = DeepCopy(item, map, depth + 1);
                    copy.Add(element == Keep ? item : element);
                }
                return copy;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && depth < 10 && type.Namespace?.StartsWith("System") != true && !(value is Delegate))
            {
                object copy = Serializer.NewInstance(type);
                CopyFields(value, copy, map);
                return copy;
            }
            return Keep;
        }
    }
}
