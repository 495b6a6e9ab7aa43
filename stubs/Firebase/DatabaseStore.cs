// Stand-in for the Firebase Realtime Database backend: the whole database is one JSON tree kept in
// the file named by FIREBASE_DATABASE_FILE (default "firebase-database.json"), read at first use and
// written after each change.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Firebase.Database
{
    internal static class DatabaseStore
    {
        private const string FileVariable = "FIREBASE_DATABASE_FILE";
        private const string DefaultFile = "firebase-database.json";

        private static string loadedPath;
        private static object root;

        // Splits "a//b/c/" into ["a", "b", "c"].
        internal static string[] Split(string path)
        {
            return (path ?? "").Split('/', System.StringSplitOptions.RemoveEmptyEntries);
        }

        internal static string[] Combine(string[] path, string child)
        {
            var result = new List<string>(path);
            result.AddRange(Split(child));
            return result.ToArray();
        }

        // A fresh copy of the value at path, or null when absent.
        internal static object Read(string[] path)
        {
            Load();
            return Normalize(Find(root, path, 0));
        }

        // Stores a value at path (null removes it) and saves the file.
        internal static void Write(string[] path, object value)
        {
            Load();
            root = SetAt(root, path, 0, Normalize(value));
            Save();
        }

        internal static object Find(object node, string[] path, int index)
        {
            for (int i = index; i < path.Length && node != null; i++)
            {
                if (node is Dictionary<string, object> map)
                {
                    map.TryGetValue(path[i], out node);
                }
                else if (node is List<object> list && int.TryParse(path[i], out int at) && at >= 0 && at < list.Count)
                {
                    node = list[at];
                }
                else
                {
                    node = null;
                }
            }
            return node;
        }

        // Returns the node after putting value at path below it; empty maps become null.
        private static object SetAt(object node, string[] path, int index, object value)
        {
            if (index == path.Length)
            {
                return value;
            }
            var map = node as Dictionary<string, object> ?? new Dictionary<string, object>();
            map.TryGetValue(path[index], out object old);
            object updated = SetAt(old, path, index + 1, value);
            if (updated == null)
            {
                map.Remove(path[index]);
            }
            else
            {
                map[path[index]] = updated;
            }
            return map.Count == 0 ? null : map;
        }

        // Copies a value into the client's shape: Dictionary<string, object>, List<object>, long,
        // double, string, bool. Empty maps and lists and null map entries are dropped.
        internal static object Normalize(object value)
        {
            switch (value)
            {
                case null:
                    return null;
                case string s:
                    return s;
                case bool b:
                    return b;
                case char c:
                    return c.ToString();
                case sbyte or byte or short or ushort or int or uint or long:
                    return System.Convert.ToInt64(value);
                case ulong u:
                    return u <= long.MaxValue ? (object)(long)u : (double)u;
                case float or double or decimal:
                    double d = System.Convert.ToDouble(value);
                    if (d == System.Math.Floor(d) && d >= long.MinValue && d < long.MaxValue)
                    {
                        return (long)d;
                    }
                    return d;
                case IDictionary dictionary:
                    var map = new Dictionary<string, object>();
                    foreach (DictionaryEntry entry in dictionary)
                    {
                        object child = Normalize(entry.Value);
                        if (child != null)
                        {
                            map[entry.Key.ToString()] = child;
                        }
                    }
                    return map.Count == 0 ? null : map;
                case IEnumerable items:
                    var list = new List<object>();
                    foreach (object item in items)
                    {
                        list.Add(Normalize(item));
                    }
                    return list.Count == 0 ? null : list;
                default:
                    throw new System.ArgumentException("Cannot store a value of type " + value.GetType() + ".");
            }
        }

        private static void Load()
        {
            string name = System.Environment.GetEnvironmentVariable(FileVariable);
            string path = Path.GetFullPath(string.IsNullOrEmpty(name) ? DefaultFile : name);
            if (path == loadedPath)
            {
                return;
            }
            root = null;
            if (File.Exists(path))
            {
                string text = File.ReadAllText(path);
                if (!string.IsNullOrWhiteSpace(text))
                {
                    root = Normalize(FromJson(JsonNode.Parse(text)));
                }
            }
            loadedPath = path;
        }

        private static void Save()
        {
            JsonNode node = ToJson(root) ?? new JsonObject();
            File.WriteAllText(loadedPath, node.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
        }

        private static object FromJson(JsonNode node)
        {
            switch (node)
            {
                case null:
                    return null;
                case JsonObject obj:
                    var map = new Dictionary<string, object>();
                    foreach (var pair in obj)
                    {
                        map[pair.Key] = FromJson(pair.Value);
                    }
                    return map;
                case JsonArray array:
                    var list = new List<object>();
                    foreach (JsonNode item in array)
                    {
                        list.Add(FromJson(item));
                    }
                    return list;
                default:
                    JsonValue value = node.AsValue();
                    switch (value.GetValueKind())
                    {
                        case JsonValueKind.String:
                            return value.GetValue<string>();
                        case JsonValueKind.True:
                            return true;
                        case JsonValueKind.False:
                            return false;
                        case JsonValueKind.Number:
                            if (value.TryGetValue(out long whole))
                            {
                                return whole;
                            }
                            return value.GetValue<double>();
                        default:
                            return null;
                    }
            }
        }

        private static JsonNode ToJson(object value)
        {
            switch (value)
            {
                case Dictionary<string, object> map:
                    var obj = new JsonObject();
                    foreach (var pair in map)
                    {
                        obj[pair.Key] = ToJson(pair.Value);
                    }
                    return obj;
                case List<object> list:
                    var array = new JsonArray();
                    foreach (object item in list)
                    {
                        array.Add(ToJson(item));
                    }
                    return array;
                case long l:
                    return JsonValue.Create(l);
                case double d:
                    return JsonValue.Create(d);
                case bool b:
                    return JsonValue.Create(b);
                case string s:
                    return JsonValue.Create(s);
                default:
                    return null;
            }
        }
    }
}
