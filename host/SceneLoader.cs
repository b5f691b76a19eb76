// The host's scene loader: builds a scene from a scene file as Unity builds it from its scene and
// prefabs. A field the file leaves out is filled as the inspector would: a [Serializable] class
// gets a new instance, an array or list an empty one, an object reference a blank placeholder (a
// child named after the field, or an asset when the field's name ends in "Prefab").
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine;
using UnityEngine.Events;
using Object = UnityEngine.Object;

/// <summary>
/// Shared static state (types, ids, idOf, pending) lives across calls; each Build clears ids and
/// idOf before it starts and empties pending when it ends, so only one scene is being built at a
/// time.
/// </summary>
public static class SceneLoader
{
    /// <summary>
    /// LoadingScene is built from this inline text, so it needs no file on disk. The text holds one
    /// object named LoadingScene that carries a LoadingScene component with no fields given.
    /// </summary>
    const string LoadingScene = "{\"objects\":[{\"n\":\"LoadingScene\",\"c\":{\"LoadingScene\":{}}}]}";

    /// <summary>
    /// Maps every type in the assemblies of MenuManager, Object and Image to its short name. When
    /// two types share a name, the first one enumerated wins, because GroupBy keeps the order in
    /// which items are first seen.
    /// </summary>
    static readonly Dictionary<string, Type> types = new[] { typeof(MenuManager), typeof(Object), typeof(UnityEngine.UI.Image) }
        .SelectMany(t => t.Assembly.GetTypes()).GroupBy(t => t.Name).ToDictionary(g => g.Key, g => g.First());

    /// <summary>
    /// Maps an id to its object for the scene being built: first the assets, then prefabs and
    /// objects under their "id", or under their name when they have none.
    /// </summary>
    static readonly Dictionary<string, Object> ids = new Dictionary<string, Object>();
    /// <summary>
    /// The id of each object built from the file; Nearest matches against it. Placeholder objects
    /// are never added, so a reference cannot find them.
    /// </summary>
    static readonly Dictionary<GameObject, string> idOf = new Dictionary<GameObject, string>();
    static readonly List<(Component component, JsonElement fields)> pending = new List<(Component, JsonElement)>();

    // Builds the named scene into the engine; false when there is no such scene.
    public static bool Build(string scene)
    {
        // The scene file sits beside the running assembly, e.g. "GameScene" reads GameScene.json
        // there.
        string file = Path.Combine(AppContext.BaseDirectory, scene + ".json");
        if (scene != "LoadingScene" && !File.Exists(file)) return false;
        using JsonDocument doc = JsonDocument.Parse(scene == "LoadingScene" ? LoadingScene : File.ReadAllText(file));
        // Cleared first so a reference cannot resolve to an object of the previously built scene.
        ids.Clear();
        idOf.Clear();
        JsonElement root = doc.RootElement;
        if (root.TryGetProperty("assets", out JsonElement assets))
            foreach (JsonElement a in assets.EnumerateArray())
            {
                // An asset is created even without a public constructor. Its id doubles as its
                // name. An unknown "type" throws from the dictionary lookup.
                var asset = (Object)Activator.CreateInstance(types[a.GetProperty("type").GetString()], true);
                asset.name = a.GetProperty("id").GetString();
                ids[asset.name] = asset;
            }
        if (root.TryGetProperty("prefabs", out JsonElement prefabs))
            foreach (JsonElement p in prefabs.EnumerateArray()) AsAsset(() => Create(p, null));
        if (root.TryGetProperty("objects", out JsonElement objects))
            foreach (JsonElement o in objects.EnumerateArray()) Create(o, null);
        // Indexed rather than foreach because Fill can call Placeholder, which appends to pending
        // while the loop runs. A foreach would throw on that change. The appended entries carry
        // default fields, so every field of theirs gets a placeholder.
        for (int i = 0; i < pending.Count; i++) Fill(pending[i].component, pending[i].fields);
        pending.Clear();
        return true;
    }

    /// <summary>
    /// The counter is lowered in finally, so it is restored even when create throws. Nested calls,
    /// such as a prefab whose placeholder is itself an asset, each add and remove one.
    /// </summary>
    static T AsAsset<T>(Func<T> create)
    {
        EngineLoop.creatingAssets++;
        try
        {
            return create();
        }
        finally
        {
            EngineLoop.creatingAssets--;
        }
    }

    static GameObject Create(JsonElement spec, Transform parent)
    {
        // Keys of an object spec: "n" is the name and is required, since GetProperty throws
        // without it; "id", "a" (active), "p" (local position), "c" (components by type name) and
        // "ch" (children) are optional.
        var go = new GameObject { name = spec.GetProperty("n").GetString() };
        string id = spec.TryGetProperty("id", out JsonElement i) ? i.GetString() : go.name;
        idOf[go] = id;
        // The first object to claim an id keeps it. A later duplicate can still be found by
        // Reference's search outward from the referring object.
        if (!ids.ContainsKey(id)) ids[id] = go;
        if (parent != null) go.transform.SetParentRaw(parent);
        if (spec.TryGetProperty("a", out JsonElement active)) go.active = active.GetBoolean();
        // A position is a JSON array such as [1, 2, 0], filled into Vector3's fields by Value's
        // struct branch.
        if (spec.TryGetProperty("p", out JsonElement p)) go.transform.localPosition = (Vector3)Value(p, typeof(Vector3), go);
        if (spec.TryGetProperty("c", out JsonElement components))
            foreach (JsonProperty c in components.EnumerateObject())
            {
                if (!types.TryGetValue(c.Name, out Type type)) throw new InvalidDataException("No component " + c.Name);
                // When the object already has a component of that type, the existing one is filled
                // rather than a second one added.
                pending.Add((go.GetComponent(type) ?? go.AddRaw(type), c.Value));
            }
        if (spec.TryGetProperty("ch", out JsonElement children))
            foreach (JsonElement child in children.EnumerateArray()) Create(child, go.transform);
        return go;
    }

    /// <summary>
    /// Sets each serialized field the JSON names from its value. A field the JSON leaves out gets a
    /// placeholder if it is null or an array. Keys that match no serialized field must name a
    /// property. For example, an omitted null field "Button playButton" becomes a child object
    /// named playButton carrying a new Button.
    /// </summary>
    static void Fill(object target, JsonElement fields, GameObject owner = null)
    {
        // Non-component targets, such as nested [Serializable] instances, must be given their
        // owner, since the cast would fail for them.
        owner = owner ?? ((Component)target).gameObject;
        // A default JsonElement, as queued by Placeholder, yields an empty dictionary, so every
        // field falls to the placeholder branch.
        var given = fields.ValueKind == JsonValueKind.Object ? fields.EnumerateObject().ToDictionary(f => f.Name, f => f.Value) : new Dictionary<string, JsonElement>();
        foreach (FieldInfo f in Cloner.SerializedFields(target.GetType()))
        {
            // Removing each matched key leaves only unknown keys for the property pass. When
            // Placeholder returns null (a struct, an abstract type, or the recursion stop), the
            // `??` keeps the field's current value. An array field is replaced by an empty one
            // even when it was already set.
            if (given.Remove(f.Name, out JsonElement v)) f.SetValue(target, Value(v, f.FieldType, owner));
            else if (f.GetValue(target) == null || f.FieldType.IsArray) f.SetValue(target, Placeholder(f.FieldType, f.Name, owner) ?? f.GetValue(target));
        }
        // Each remaining key must be a public property of the target, otherwise the whole file is
        // rejected.
        foreach (var rest in given)
        {
            PropertyInfo p = target.GetType().GetProperty(rest.Key);
            if (p == null) throw new InvalidDataException("No field " + rest.Key + " in " + target.GetType().Name);
            p.SetValue(target, Value(rest.Value, p.PropertyType, owner));
        }
    }

    /// <summary>
    /// Converts by target type, checking in this order: null, string, bool, enum, number, other
    /// struct, engine object, event, collection, and finally a plain class.
    /// </summary>
    static object Value(JsonElement v, Type t, GameObject owner)
    {
        if (v.ValueKind == JsonValueKind.Null) return null;
        if (t == typeof(string)) return v.GetString();
        if (t == typeof(bool)) return v.GetBoolean();
        // Enums accept either a name or a number, e.g. "Left" or 0.
        if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString()) : Enum.ToObject(t, v.GetInt32());
        // Numbers are read as double and then converted with rounding to the nearest, ties to
        // even. So 2.7 gives an int of 3, while 2.5 gives 2.
        if (t.IsPrimitive) return Convert.ChangeType(v.GetDouble(), t, CultureInfo.InvariantCulture);
        // Other structs such as Vector3 come from an array of numbers. Each number is stored as a
        // float into the instance fields, in the order GetFields returns them. Supplying more
        // numbers than fields throws.
        if (t.IsValueType)
        {
            object s = Activator.CreateInstance(t);
            FieldInfo[] parts = t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            float[] values = v.EnumerateArray().Select(x => x.GetSingle()).ToArray();
            for (int i = 0; i < values.Length; i++) parts[i].SetValue(s, values[i]);
            return s;
        }
        // Engine objects are written as "@name" strings and resolved relative to the owner.
        if (typeof(Object).IsAssignableFrom(t)) return Reference(v.GetString(), t, owner);
        // An event is an array of calls, each written ["@target", "Method", argument?]. The target
        // is always resolved as a GameObject. The argument is kept as JSON text: a string element
        // yields its contents, while a number yields its digits, e.g. "3".
        if (typeof(UnityEventBase).IsAssignableFrom(t))
        {
            var e = (UnityEventBase)Activator.CreateInstance(t);
            foreach (JsonElement call in v.EnumerateArray())
            {
                JsonElement[] c = call.EnumerateArray().ToArray();
                e.m_Calls.Add(new PersistentCall { target = Reference(c[0].GetString(), typeof(GameObject), owner), method = c[1].GetString(), argument = c.Length > 2 ? c[2].ToString() : null });
            }
            return e;
        }
        // Any generic type is treated as a list of its first type argument and is filled through
        // IList.Add.
        if (t.IsArray || t.IsGenericType)
        {
            Type element = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
            object[] items = v.EnumerateArray().Select(x => Value(x, element, owner)).ToArray();
            var list = t.IsArray ? Array.CreateInstance(element, items.Length) : (IList)Activator.CreateInstance(t);
            for (int i = 0; i < items.Length; i++)
                if (t.IsArray) list[i] = items[i]; else list.Add(items[i]);
            return list;
        }
        // Any other class is built and filled recursively with the same owner, so references
        // inside it resolve from the component's object.
        object instance = Activator.CreateInstance(t, true);
        Fill(instance, v, owner);
        return instance;
    }

    // "@name": the nearest object of that id or name, searching from the referring object's own
    // subtree outwards, then the assets, prefabs and scene objects by id.
    static Object Reference(string reference, Type t, GameObject owner)
    {
        // The first character is dropped without being checked.
        string id = reference.Substring(1);
        Object found = null;
        // Searches the owner's whole subtree, then its parent's, and so on up to the root. The
        // closest enclosing subtree therefore wins over an equally named object further away.
        for (Transform node = owner.transform; node != null && found == null; node = node.parent)
            found = Nearest(node.gameObject, id);
        // Only when that search fails does it fall back to the assets, prefabs and objects
        // registered in ids.
        if (found == null && !ids.TryGetValue(id, out found)) throw new InvalidDataException("No object " + reference);
        // When a component or transform is wanted, it is taken from the found GameObject.
        if (found is GameObject go && t != typeof(GameObject))
            found = t == typeof(Transform) || t == typeof(RectTransform) ? go.transform : go.GetComponent(t);
        if (found == null || !t.IsInstanceOfType(found)) throw new InvalidDataException(reference + " is no " + t.Name);
        return found;
    }

    /// <summary>
    /// Breadth first, so a shallower match beats a deeper one inside the same subtree.
    /// </summary>
    static GameObject Nearest(GameObject root, string id)
    {
        var queue = new Queue<GameObject>(new[] { root });
        while (queue.Count > 0)
        {
            GameObject go = queue.Dequeue();
            if (idOf.TryGetValue(go, out string name) && name == id) return go;
            foreach (Transform child in go.transform.children) queue.Enqueue(child.gameObject);
        }
        return null;
    }

    /// <summary>
    /// Returns null when no placeholder fits, in which case Fill keeps the field's current value.
    /// </summary>
    static object Placeholder(Type t, string name, GameObject owner)
    {
        if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
        if (t == typeof(string)) return string.Empty;
        if (!typeof(Object).IsAssignableFrom(t))
        {
            // Structs keep their default value and abstract classes stay null. Other plain classes
            // get a fresh instance whose own fields are filled by placeholders.
            if (t.IsValueType || t.IsAbstract) return null;
            object instance = Activator.CreateInstance(t, true);
            Fill(instance, default, owner);
            return instance;
        }
        if (t.IsAbstract) return null;
        // An engine object that is neither component nor GameObject becomes a standalone asset
        // named after the field.
        if (!typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject))
            return AsAsset(() => { var asset = (Object)Activator.CreateInstance(t, true); asset.name = name; return asset; });
        // A script never gets a placeholder of its own kind beneath it, so placeholders end.
        for (Transform node = owner.transform; node != null && t.Assembly == typeof(MenuManager).Assembly; node = node.parent)
            if (node.gameObject.GetComponent(t) != null) return null;
        // The placeholder is an asset when the field's name ends in "Prefab" or when its owner is
        // itself an asset.
        bool asset = name.EndsWith("Prefab") || owner.asset;
        GameObject go = asset ? AsAsset(() => new GameObject { name = name }) : new GameObject { name = name };
        // Placeholders for "...Prefab" fields stay unparented. All others become children of the
        // owner, so Reference and the host's Show can see them in its subtree.
        if (!name.EndsWith("Prefab")) go.transform.SetParentRaw(owner.transform);
        if (t == typeof(GameObject)) return go;
        if (typeof(Transform).IsAssignableFrom(t)) return go.transform;
        Component c = go.AddRaw(t);
        // Queued with default fields, so Build's loop later fills this component's own fields with
        // placeholders too.
        pending.Add((c, default));
        return c;
    }
}
