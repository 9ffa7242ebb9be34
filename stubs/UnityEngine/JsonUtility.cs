// Part of the Unity engine stand-in: JsonUtility with Unity's field rules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private static readonly Dictionary<Type, List<FieldInfo>> FieldCache = new Dictionary<Type, List<FieldInfo>>();

        public static string ToJson(object obj)
        {
            if (obj == null)
            {
                return "";
            }

            (obj as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            return WriteObject(obj, 0).ToJsonString(new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
        }

        public static T FromJson<T>(string json)
        {
            if (typeof(Object).IsAssignableFrom(typeof(T)))
            {
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + typeof(T).Name + ".'");
            }

            if (string.IsNullOrEmpty(json))
            {
                return default;
            }

            var obj = Activator.CreateInstance(typeof(T), true);
            FromJsonOverwrite(json, obj);
            return (T)obj;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            Overwrite(json, objectToOverwrite, null);
            (objectToOverwrite as ISerializationCallbackReceiver)?.OnAfterDeserialize();
        }

        // Without an asset function (the public API) fields that hold UnityEngine.Object references are left as they are.
        internal static void Overwrite(string json, object target, Func<Type, string, object> asset)
        {
            JsonNode node;
            try
            {
                node = JsonNode.Parse(json, null, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }

            if (node is JsonObject o)
            {
                Fill(o, target, asset);
            }
        }

        private static List<FieldInfo> Fields(Type type)
        {
            if (FieldCache.TryGetValue(type, out var list))
            {
                return list;
            }

            list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object) && t != typeof(ValueType) && !(t.Namespace == "UnityEngine" && typeof(Object).IsAssignableFrom(t)); t = t.BaseType)
            {
                var own = new List<FieldInfo>();
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (Serialized(f))
                    {
                        own.Add(f);
                    }
                }

                list.InsertRange(0, own);
            }

            return FieldCache[type] = list;
        }

        // Unity's rules: public or [SerializeField], not readonly or [NonSerialized], of a serializable type.
        internal static bool Serialized(FieldInfo f) => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Serializable(f.FieldType, false);

        private static Type ElementType(Type t)
        {
            if (t.IsArray && t.GetArrayRank() == 1)
            {
                return t.GetElementType();
            }

            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
        }

        private static bool Serializable(Type t, bool inList)
        {
            if (t.IsPrimitive || t == typeof(string) || t.IsEnum || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }

            if (typeof(Delegate).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface)
            {
                return false;
            }

            var e = ElementType(t);
            if (e != null)
            {
                return !inList && Serializable(e, true);
            }

            return !(t.Namespace ?? "").StartsWith("System") && t.IsDefined(typeof(SerializableAttribute), false);
        }

        private static JsonObject WriteObject(object obj, int depth)
        {
            var o = new JsonObject();
            foreach (var f in Fields(obj.GetType()))
            {
                o[f.Name] = Write(f.GetValue(obj), f.FieldType, depth + 1);
            }

            return o;
        }

        // Like Unity: a null string is written as "", a null list as [], a null serializable class as its defaults.
        private static JsonNode Write(object v, Type t, int depth)
        {
            if (typeof(Object).IsAssignableFrom(t))
            {
                // Writes the object's name, or "" for none, where Unity's JsonUtility writes an
                // object holding its instanceID.
                return v is Object o && o != null ? o.name : "";
            }

            if (t == typeof(string))
            {
                return (string)v ?? "";
            }

            if (t.IsEnum)
            {
                return Convert.ToInt64(v);
            }

            if (t.IsPrimitive)
            {
                return v switch
                {
                    bool b => b,
                    float f => f,
                    double d => d,
                    ulong u => u,
                    _ => Convert.ToInt64(v)
                };
            }

            var e = ElementType(t);
            if (e != null)
            {
                var a = new JsonArray();
                if (v != null)
                {
                    foreach (var item in (IEnumerable)v)
                    {
                        a.Add(Write(item, e, depth));
                    }
                }

                return a;
            }

            if (depth > 10)
            {
                return null;
            }

            return WriteObject(v ?? Activator.CreateInstance(t, true), depth);
        }

        private static void Fill(JsonObject o, object target, Func<Type, string, object> asset)
        {
            foreach (var f in Fields(target.GetType()))
            {
                if (o.TryGetPropertyValue(f.Name, out var n) && TryRead(n, f.FieldType, f.GetValue(target), asset, out var v))
                {
                    f.SetValue(target, v);
                }
            }
        }

        private static long ToLong(JsonNode n) => n.AsValue().TryGetValue(out long l) ? l : (long)n.GetValue<double>();

        private static bool TryRead(JsonNode n, Type t, object current, Func<Type, string, object> asset, out object value)
        {
            value = current;
            if (typeof(Object).IsAssignableFrom(t))
            {
                // Unity's FromJsonOverwrite restores such a reference from its instanceID, while
                // this stub keeps the field's current value when there is no asset function.
                if (asset == null)
                {
                    return false;
                }

                var path = n != null && n.GetValueKind() == JsonValueKind.String ? n.GetValue<string>() : null;
                value = string.IsNullOrEmpty(path) ? null : asset(t, path);
                return true;
            }

            if (n == null)
            {
                return false;
            }

            var kind = n.GetValueKind();
            if (t == typeof(string))
            {
                value = kind == JsonValueKind.String ? n.GetValue<string>() : n.ToJsonString();
            }
            else if (t == typeof(bool))
            {
                value = kind == JsonValueKind.True || (kind == JsonValueKind.Number && n.GetValue<double>() != 0);
            }
            else if (t.IsEnum)
            {
                value = kind == JsonValueKind.String ? Enum.Parse(t, n.GetValue<string>()) : Enum.ToObject(t, ToLong(n));
            }
            else if (t.IsPrimitive)
            {
                if (kind != JsonValueKind.Number)
                {
                    return false;
                }

                value = t == typeof(float) || t == typeof(double) ? Convert.ChangeType(n.GetValue<double>(), t) : Convert.ChangeType(ToLong(n), t);
            }
            else if (ElementType(t) is Type e)
            {
                if (kind != JsonValueKind.Array)
                {
                    return false;
                }

                var items = new List<object>();
                foreach (var item in n.AsArray())
                {
                    if (!TryRead(item, e, null, asset, out var v))
                    {
                        if (typeof(Object).IsAssignableFrom(e))
                        {
                            return false;
                        }

                        v = e == typeof(string) ? "" : Activator.CreateInstance(e, true);
                    }

                    items.Add(v);
                }

                if (t.IsArray)
                {
                    var array = Array.CreateInstance(e, items.Count);
                    for (var i = 0; i < items.Count; i++)
                    {
                        array.SetValue(items[i], i);
                    }

                    value = array;
                }
                else
                {
                    var list = (IList)Activator.CreateInstance(t);
                    items.ForEach(i => list.Add(i));
                    value = list;
                }
            }
            else
            {
                if (kind != JsonValueKind.Object)
                {
                    return false;
                }

                value = current ?? Activator.CreateInstance(t, true);
                Fill(n.AsObject(), value, asset);
            }

            return true;
        }
    }
}
