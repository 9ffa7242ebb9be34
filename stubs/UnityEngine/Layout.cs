// Part of the Unity engine stand-in: builds scenes and prefabs from layout files ("Name: Comp, Comp(Field=value; ...)").
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Layout
    {
        private static Dictionary<string, Type> _types;
        private static bool _scanned;

        // Objects and components first, then the fields (a path may point forward); no lifecycle runs here.
        internal static List<GameObject> Build(string file, bool scene)
        {
            var tops = new List<GameObject>();
            var open = new List<GameObject>();
            var sets = new List<(object target, string args)>();
            foreach (var line in File.ReadAllLines(file))
            {
                var text = line.Trim();
                if (text.Length == 0 || text[0] == '#')
                    continue;
                var depth = (line.Length - line.TrimStart().Length) / 2;
                var colon = text.IndexOf(':');
                var name = (colon < 0 ? text : text.Substring(0, colon)).TrimStart('~').Trim();
                var comps = colon < 0 ? new List<string>() : Split(text.Substring(colon + 1));
                var g = new GameObject(name, comps.Any(c => Head(c) == "RectTransform"), scene) { self = text[0] != '~' };
                if (depth > open.Count)
                    throw new FormatException(file + ": bad indent at " + name);
                open.RemoveRange(depth, open.Count - depth);
                if (depth == 0)
                {
                    tops.Add(g);
                }
                else
                {
                    g.transform.p = open[depth - 1].transform;
                    g.transform.p.kids.Add(g.transform);
                }

                open.Add(g);
                foreach (var c in comps)
                {
                    var head = Head(c);
                    object target = head switch
                    {
                        "GameObject" => g,
                        "Transform" or "RectTransform" => g.transform,
                        _ => g.Attach(ComponentType(head))
                    };
                    int paren = c.IndexOf('('), close = c.LastIndexOf(')');
                    if (paren >= 0)
                        sets.Add((target, c.Substring(paren + 1, (close > paren ? close : c.Length) - paren - 1)));
                }
            }

            foreach (var (target, args) in sets)
            {
                foreach (var a in args.Split(';', StringSplitOptions.RemoveEmptyEntries))
                {
                    var eq = a.IndexOf('=');
                    if (eq < 0)
                        throw new FormatException(file + ": expected Field=value in " + a);
                    Set(target, a.Substring(0, eq).Trim(), a.Substring(eq + 1).Trim(), tops, file);
                }
            }

            return tops;
        }

        private static string Head(string c) => (c.IndexOf('(') is var i && i >= 0 ? c.Substring(0, i) : c).Trim();

        // The component list, split at the commas outside parentheses.
        private static List<string> Split(string s)
        {
            var list = new List<string>();
            int depth = 0, start = 0;
            for (var i = 0; i <= s.Length; i++)
            {
                if (i == s.Length || (s[i] == ',' && depth == 0))
                {
                    if (s.Substring(start, i - start).Trim() is { Length: > 0 } part)
                        list.Add(part);
                    start = i + 1;
                }
                else
                {
                    depth += s[i] == '(' ? 1 : s[i] == ')' ? -1 : 0;
                }
            }

            return list;
        }

        private static void Set(object target, string member, string value, List<GameObject> tops, string file)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                if (t.GetField(member, flags) is { } f)
                {
                    f.SetValue(target, Value(value, f.FieldType, tops, file));
                    return;
                }

                if (t.GetProperty(member, flags) is { CanWrite: true } p)
                {
                    p.SetValue(target, Value(value, p.PropertyType, tops, file));
                    return;
                }
            }

            throw new FormatException(file + ": " + target.GetType().Name + " has no member " + member);
        }

        private static object Value(string v, Type t, List<GameObject> tops, string file)
        {
            if (t == typeof(string))
                return v;
            if (t.IsEnum)
                return Enum.Parse(t, v, true);
            if (t.IsPrimitive)
                return Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
            if (typeof(Object).IsAssignableFrom(t))
            {
                if (v.Length == 0 || v == "null")
                    return null;
                if (t != typeof(GameObject) && !typeof(Component).IsAssignableFrom(t))
                    return Resources.Load(v, t) ?? throw new FormatException(file + ": no asset " + v);
                var g = v.Contains('/') ? Resources.Load<GameObject>(v) : Resolve(v, tops);
                return (t == typeof(GameObject) ? (Object)g : g?.GetComponent(t)) ?? throw new FormatException(file + ": no " + t.Name + " at " + v);
            }

            // A struct from numbers: a LayerMask from an int, a vector or a color from its components.
            var n = v.Split(',').Select(x => (object)float.Parse(x, CultureInfo.InvariantCulture)).ToList();
            if (n.Count == 1 && t.GetMethod("op_Implicit", new[] { typeof(int) }) is { } op)
                return op.Invoke(null, new object[] { Convert.ToInt32(n[0]) });
            foreach (var c in t.GetConstructors())
            {
                var ps = c.GetParameters();
                if (ps.Length >= n.Count && ps.All(p => p.ParameterType == typeof(float)) && ps.Skip(n.Count).All(p => p.IsOptional))
                    return c.Invoke(n.Concat(ps.Skip(n.Count).Select(p => p.DefaultValue)).ToArray());
            }

            throw new FormatException(file + ": can't read " + v + " as " + t.Name);
        }

        // A dotted path whose first name is a top-level object of the same file.
        private static GameObject Resolve(string path, List<GameObject> tops)
        {
            var names = path.Split('.');
            var g = tops.Find(x => x.name == names[0]);
            foreach (var name in names.Skip(1))
                g = g?.transform.kids.Find(k => k.gameObject.name == name)?.gameObject;
            return g;
        }

        // By short class name (full name where two share it), in the assemblies that use the engine; on a miss, the
        // assemblies beside the program are loaded once (the host may not have touched the game's yet).
        private static Type ComponentType(string name)
        {
            while (true)
            {
                _types ??= Index();
                if (_types.TryGetValue(name, out var t))
                    return t ?? throw new FormatException("two components are named " + name + "; use the full name");
                if (_scanned)
                    throw new FormatException("unknown component " + name);
                _scanned = true;
                _types = null;
                foreach (var dll in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
                {
                    try
                    {
                        Assembly.Load(AssemblyName.GetAssemblyName(dll));
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        private static Dictionary<string, Type> Index()
        {
            var stubs = typeof(Component).Assembly;
            var full = new Dictionary<string, Type>();
            var shorts = new Dictionary<string, Type>();
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (a != stubs && a.GetReferencedAssemblies().All(r => r.Name != stubs.GetName().Name))
                    continue;
                foreach (var t in a.GetTypes().Where(x => typeof(Component).IsAssignableFrom(x) && !x.IsAbstract && !x.ContainsGenericParameters))
                {
                    full[t.FullName] = t;
                    shorts[t.Name] = shorts.ContainsKey(t.Name) ? null : t;
                }
            }

            foreach (var (k, v) in shorts)
                full.TryAdd(k, v);
            return full;
        }
    }
}
