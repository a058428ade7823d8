// Stand-in for Unity's prefab assets (UnityEngine): builds a prefab from a plain text view file,
// Assets/Resources/<path>.prefab, under Resources.PrefabContainer; Resources.PrefabLoader hands on to it.
// A missing or unreadable view logs an error and gives null.
//
// View file format. One statement a line; blank lines and lines starting with '#' are skipped; indentation (spaces)
// nests a line under the nearest less-indented line above it.
//
//   object NAME [inactive]                     a GameObject. The first one is the root (the prefab); deeper ones
//                                              are children of the object above them. "inactive" clears activeSelf.
//     rect KEY=VALUE ...                       gives the object a RectTransform with these members (anchorMin,
//                                              anchorMax, pivot, sizeDelta, anchoredPosition, localScale, ...).
//                                              Children of an object with a RectTransform get one too.
//     transform KEY=VALUE ...                  Transform members (localPosition, localEulerAngles, localScale).
//     component TYPE                           adds a component; TYPE is a class name, full or simple, from any
//                                              loaded assembly (the game's Assembly-CSharp included).
//       MEMBER = VALUE                         sets a field (public or not, up the class chain) or a property.
//       EVENT -> PATH TYPE METHOD [VALUE]      a persistent listener on the UnityEvent member EVENT (as
//                                              Button.onClick): public METHOD of the component TYPE on the
//                                              object at PATH, called with VALUE when one is given.
//
// Values, read as the member's type:
//   12, -1.5                 numbers
//   true, false              bools
//   "text"                   strings (\" \\ \n \t inside)
//   Name, A|B                enum members (or their number)
//   (1, 0.5), (x, y, z, w)   vectors, colours (r, g, b[, a]), rects (x, y, w, h), quaternions, RectOffsets
//                            (left, right, top, bottom); #RRGGBB[AA] colours
//   @PATH, @PATH:TYPE        an object of this file: "." is the root, "A/B" a descendant of the root; for a
//                            component member the component of the member's type (or of TYPE) on that object
//   [v1, v2, ...]            arrays and lists of any of these
//   null
//   blank                    a blank placeholder Sprite, Texture or Material (missing art)
// NAME and PATH may be quoted when they hold spaces.
//
// Example:
//   object DialogBox
//     rect anchorMin=(0, 0) anchorMax=(1, 1) sizeDelta=(0, 0)
//     component Client.Framework.DialogBox
//       labelText = @Text
//     object Text
//       component Text
//         text = "Hello"
//     object Close
//       component Button
//         onClick -> . DialogBox OnClose
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.Events;

namespace UnityEngine.StandIn
{
    public static class ViewLoader
    {
        class ObjectNode
        {
            public string name;
            public bool inactive;
            public int line;
            public ObjectNode parent;
            public readonly List<string> rect = new List<string>();
            public readonly List<string> transform = new List<string>();
            public readonly List<ComponentNode> components = new List<ComponentNode>();
            public readonly List<ObjectNode> children = new List<ObjectNode>();
            public GameObject gameObject;
        }

        class ComponentNode
        {
            public string typeName;
            public int line;
            public readonly List<MemberLine> members = new List<MemberLine>();
            public Component component;
        }

        class MemberLine
        {
            public int line;
            public string name;
            public bool listener;
            public string value;
            public string path, typeName, method;
        }

        class ViewException : Exception
        {
            public ViewException(int line, string message) : base("line " + line + ": " + message) { }
        }

        static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();
        static bool s_GameAssemblyLoaded;

        /// <summary>Builds the view at a Resources path (no extension) under Resources.PrefabContainer, or null.</summary>
        public static GameObject Load(string path)
        {
            var file = FindFile(path);
            if (file == null)
            {
                Debug.LogError("The view \"" + path + "\" is missing: no " + Application.dataPath + "/Resources/" + path + ".prefab");
                return null;
            }
            ObjectNode root = null;
            try
            {
                // Each call reads the file again and builds a new hierarchy, whereas Unity's
                // Resources.Load gives the same prefab asset for the same path on every call.
                root = Parse(File.ReadAllLines(file));
                Build(root);
                return root.gameObject;
            }
            catch (ViewException e)
            {
                if (root != null && root.gameObject != null) Object.DestroyImmediate(root.gameObject);
                Debug.LogError("The view \"" + path + "\" cannot be read: " + file + " " + e.Message);
                return null;
            }
        }

        static string FindFile(string path)
        {
            var exact = Application.dataPath + "/Resources/" + path + ".prefab";
            if (File.Exists(exact)) return exact;
            var dir = Application.dataPath + "/Resources";
            var parts = path.Split('/');
            for (int i = 0; i < parts.Length - 1 && dir != null; i++)
            {
                if (!Directory.Exists(dir)) return null;
                dir = Directory.GetDirectories(dir).FirstOrDefault(d => string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase));
            }
            if (dir == null || !Directory.Exists(dir)) return null;
            var name = parts[parts.Length - 1] + ".prefab";
            return Directory.GetFiles(dir).FirstOrDefault(f => string.Equals(Path.GetFileName(f), name, StringComparison.OrdinalIgnoreCase));
        }

        // ---- Parsing ----------------------------------------------------------------------------------------------

        static ObjectNode Parse(string[] lines)
        {
            ObjectNode root = null;
            var stack = new List<KeyValuePair<int, object>>();
            for (int i = 0; i < lines.Length; i++)
            {
                int number = i + 1;
                var raw = lines[i].Replace("\t", "    ").TrimEnd();
                var text = raw.TrimStart();
                if (text.Length == 0 || text[0] == '#') continue;
                int indent = raw.Length - text.Length;
                while (stack.Count > 0 && stack[stack.Count - 1].Key >= indent) stack.RemoveAt(stack.Count - 1);
                var owner = stack.Count > 0 ? stack[stack.Count - 1].Value : null;
                var words = Split(text, number);
                switch (words[0])
                {
                    case "object":
                    {
                        if (words.Count < 2) throw new ViewException(number, "object needs a name");
                        var parent = owner as ObjectNode;
                        if (owner != null && parent == null) throw new ViewException(number, "an object cannot be nested in a component");
                        if (parent == null && root != null) throw new ViewException(number, "a view has one root object");
                        var node = new ObjectNode { name = Unquote(words[1]), line = number, parent = parent };
                        for (int w = 2; w < words.Count; w++)
                        {
                            if (words[w] == "inactive") node.inactive = true;
                            else throw new ViewException(number, "unknown object flag " + words[w]);
                        }
                        if (parent == null) root = node;
                        else parent.children.Add(node);
                        stack.Add(new KeyValuePair<int, object>(indent, node));
                        break;
                    }
                    case "rect":
                    case "transform":
                    case "component":
                    {
                        var obj = owner as ObjectNode;
                        if (obj == null) throw new ViewException(number, words[0] + " must be nested in an object");
                        if (words[0] == "component")
                        {
                            if (words.Count != 2) throw new ViewException(number, "component needs one type name");
                            var comp = new ComponentNode { typeName = words[1], line = number };
                            obj.components.Add(comp);
                            stack.Add(new KeyValuePair<int, object>(indent, comp));
                        }
                        else
                        {
                            var values = words[0] == "rect" ? obj.rect : obj.transform;
                            if (words[0] == "rect" && values.Count == 0) values.Add("");
                            for (int w = 1; w < words.Count; w++) values.Add(number + ":" + words[w]);
                        }
                        break;
                    }
                    default:
                    {
                        var comp = owner as ComponentNode;
                        if (comp == null) throw new ViewException(number, "\"" + words[0] + "\" is not a statement here");
                        if (words.Count < 3) throw new ViewException(number, "expected MEMBER = VALUE or EVENT -> PATH TYPE METHOD");
                        var member = new MemberLine { line = number, name = words[0] };
                        if (words[1] == "=")
                        {
                            member.value = text.Substring(text.IndexOf('=') + 1).Trim();
                        }
                        else if (words[1] == "->")
                        {
                            if (words.Count < 5) throw new ViewException(number, "a listener needs PATH TYPE METHOD");
                            member.listener = true;
                            member.path = Unquote(words[2]);
                            member.typeName = words[3];
                            member.method = words[4];
                            member.value = words.Count > 5 ? string.Join(" ", words.Skip(5).ToArray()) : null;
                        }
                        else throw new ViewException(number, "expected = or -> after " + words[0]);
                        comp.members.Add(member);
                        break;
                    }
                }
            }
            if (root == null) throw new ViewException(lines.Length, "the view has no object");
            return root;
        }

        /// <summary>Splits at spaces outside quotes, parentheses and brackets.</summary>
        static List<string> Split(string text, int line)
        {
            return SplitOutside(text, line, char.IsWhiteSpace).Where(word => word.Length > 0).ToList();
        }

        /// <summary>Splits at commas outside quotes, parentheses and brackets.</summary>
        static List<string> SplitList(string text, int line)
        {
            var items = SplitOutside(text, line, c => c == ',').Select(item => item.Trim()).ToList();
            return items.Count == 1 && items[0].Length == 0 ? new List<string>() : items;
        }

        /// <summary>Every piece between separators that stand outside quotes, parentheses and brackets.</summary>
        static List<string> SplitOutside(string text, int line, Func<char, bool> isSeparator)
        {
            var pieces = new List<string>();
            var sb = new StringBuilder();
            int depth = 0;
            bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quoted)
                {
                    sb.Append(c);
                    if (c == '\\' && i + 1 < text.Length) sb.Append(text[++i]);
                    else if (c == '"') quoted = false;
                    continue;
                }
                if (c == '"') quoted = true;
                else if (c == '(' || c == '[') depth++;
                else if (c == ')' || c == ']') depth--;
                else if (depth == 0 && isSeparator(c))
                {
                    pieces.Add(sb.ToString());
                    sb.Length = 0;
                    continue;
                }
                sb.Append(c);
            }
            if (quoted || depth != 0) throw new ViewException(line, "unbalanced quotes or brackets");
            pieces.Add(sb.ToString());
            return pieces;
        }

        static string Unquote(string word)
        {
            if (word.Length < 2 || word[0] != '"') return word;
            var sb = new StringBuilder();
            for (int i = 1; i < word.Length - 1; i++)
            {
                char c = word[i];
                if (c == '\\' && i + 1 < word.Length - 1)
                {
                    c = word[++i];
                    if (c == 'n') c = '\n';
                    else if (c == 't') c = '\t';
                }
                sb.Append(c);
            }
            return sb.ToString();
        }

        // ---- Building ---------------------------------------------------------------------------------------------

        static void Build(ObjectNode root)
        {
            CreateObjects(root, Resources.PrefabContainer);
            AddComponents(root);
            Assign(root, root);
        }

        static void CreateObjects(ObjectNode node, Transform parent)
        {
            bool ui = node.rect.Count > 0 || parent is RectTransform;
            var go = ui ? new GameObject(node.name, typeof(RectTransform)) : new GameObject(node.name);
            go.transform.SetParent(parent, false);
            if (node.inactive) go.SetActive(false);
            node.gameObject = go;
            foreach (var child in node.children) CreateObjects(child, go.transform);
        }

        static void AddComponents(ObjectNode node)
        {
            foreach (var comp in node.components)
            {
                var type = FindType(comp.typeName, comp.line);
                if (type == null || !typeof(Component).IsAssignableFrom(type)) throw new ViewException(comp.line, "no component type " + comp.typeName);
                comp.component = node.gameObject.AddComponent(type);
            }
            foreach (var child in node.children) AddComponents(child);
        }

        static void Assign(ObjectNode root, ObjectNode node)
        {
            var t = node.gameObject.transform;
            foreach (var pair in node.rect.Concat(node.transform))
            {
                if (pair.Length == 0) continue;
                int colon = pair.IndexOf(':');
                int line = int.Parse(pair.Substring(0, colon), CultureInfo.InvariantCulture);
                var keyValue = pair.Substring(colon + 1);
                int eq = keyValue.IndexOf('=');
                if (eq <= 0) throw new ViewException(line, "expected KEY=VALUE, not " + keyValue);
                SetMember(root, t, keyValue.Substring(0, eq), keyValue.Substring(eq + 1), line);
            }
            foreach (var comp in node.components)
            {
                foreach (var member in comp.members)
                {
                    if (member.listener) AddListener(root, comp.component, member);
                    else SetMember(root, comp.component, member.name, member.value, member.line);
                }
            }
            foreach (var child in node.children) Assign(root, child);
        }

        static void SetMember(ObjectNode root, object target, string name, string valueText, int line)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                var field = type.GetField(name, flags);
                if (field != null && !field.IsInitOnly)
                {
                    field.SetValue(target, ReadValue(root, valueText, field.FieldType, line));
                    return;
                }
                var property = type.GetProperty(name, flags);
                if (property != null && property.CanWrite && property.GetIndexParameters().Length == 0)
                {
                    property.SetValue(target, ReadValue(root, valueText, property.PropertyType, line), null);
                    return;
                }
            }
            throw new ViewException(line, target.GetType().Name + " has no settable member " + name);
        }

        static object GetMember(object target, string name)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                var field = type.GetField(name, flags);
                if (field != null) return field.GetValue(target);
                var property = type.GetProperty(name, flags);
                if (property != null && property.CanRead && property.GetIndexParameters().Length == 0) return property.GetValue(target, null);
            }
            return null;
        }

        static void AddListener(ObjectNode root, Component owner, MemberLine member)
        {
            var ev = GetMember(owner, member.name) as UnityEventBase;
            if (ev == null) throw new ViewException(member.line, owner.GetType().Name + "." + member.name + " is no UnityEvent");
            var go = FindObject(root, member.path, member.line);
            var type = FindType(member.typeName, member.line);
            var target = type != null ? go.GetComponent(type) : null;
            if (target == null) throw new ViewException(member.line, "no " + member.typeName + " on " + member.path);
            var methods = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).Where(m => m.Name == member.method).ToList();
            if (methods.Count == 0) throw new ViewException(member.line, target.GetType().Name + " has no public method " + member.method);
            if (member.value == null)
            {
                ev.AddPersistentListener(target, member.method);
                return;
            }
            var withArgument = methods.FirstOrDefault(m => m.GetParameters().Length == 1);
            if (withArgument == null) throw new ViewException(member.line, member.method + " takes no argument");
            ev.AddPersistentListener(target, member.method, ReadValue(root, member.value, withArgument.GetParameters()[0].ParameterType, member.line));
        }

        static GameObject FindObject(ObjectNode root, string path, int line)
        {
            var rootTransform = root.gameObject.transform;
            var t = path == "." || path.Length == 0 ? rootTransform : rootTransform.Find(path);
            if (t == null) throw new ViewException(line, "no object " + path + " in the view");
            return t.gameObject;
        }

        // ---- Values -----------------------------------------------------------------------------------------------

        // Missing art: a blank 100x100 placeholder.
        static object BlankAsset(Type type, int line)
        {
            if (type == typeof(Sprite)) return Sprite.Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));
            if (type.IsAssignableFrom(typeof(Texture2D))) return new Texture2D(100, 100);
            if (type == typeof(Material)) return new Material(Shader.Find("Sprites/Default"));
            throw new ViewException(line, "no blank " + type.Name);
        }

        static object ReadValue(ObjectNode root, string text, Type type, int line)
        {
            text = text.Trim();
            if (text == "null")
            {
                if (type.IsValueType) throw new ViewException(line, "null for a " + type.Name);
                return null;
            }
            if (type.IsArray || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                if (text.Length < 2 || text[0] != '[' || text[text.Length - 1] != ']') throw new ViewException(line, "expected [ ... ] for a " + type.Name);
                var elementType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = SplitList(text.Substring(1, text.Length - 2), line).Select(item => ReadValue(root, item, elementType, line)).ToList();
                if (type.IsArray)
                {
                    var array = Array.CreateInstance(elementType, items.Count);
                    for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                    return array;
                }
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in items) list.Add(item);
                return list;
            }
            if (text == "blank") return BlankAsset(type, line);
            if (typeof(Object).IsAssignableFrom(type)) return ReadReference(root, text, type, line);
            if (type == typeof(string))
            {
                if (text.Length < 2 || text[0] != '"' || text[text.Length - 1] != '"') throw new ViewException(line, "expected a quoted string, not " + text);
                return Unquote(text);
            }
            if (type == typeof(bool))
            {
                if (text == "true") return true;
                if (text == "false") return false;
                throw new ViewException(line, "expected true or false, not " + text);
            }
            if (type.IsEnum)
            {
                try
                {
                    return Enum.Parse(type, text.Replace('|', ','), false);
                }
                catch (ArgumentException)
                {
                    throw new ViewException(line, text + " is no " + type.Name);
                }
            }
            if (type.IsPrimitive || type == typeof(decimal))
            {
                try
                {
                    return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
                }
                catch (Exception e)
                {
                    if (e is FormatException || e is OverflowException) throw new ViewException(line, text + " is no " + type.Name);
                    throw;
                }
            }
            if (type == typeof(Color) && text.StartsWith("#")) return ReadHexColor(text, line);
            // Value types, and plain classes made of numbers (RectOffset: left, right, top, bottom).
            if (text.StartsWith("(") && text.EndsWith(")"))
            {
                var numbers = SplitList(text.Substring(1, text.Length - 2), line).Select(n =>
                {
                    float f;
                    if (!float.TryParse(n, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) throw new ViewException(line, n + " is no number");
                    return f;
                }).ToArray();
                foreach (var ctor in type.GetConstructors())
                {
                    var parameters = ctor.GetParameters();
                    if (parameters.Length != numbers.Length) continue;
                    if (parameters.All(p => p.ParameterType == typeof(float)))
                        return ctor.Invoke(numbers.Cast<object>().ToArray());
                    if (parameters.All(p => p.ParameterType == typeof(int)))
                        return ctor.Invoke(numbers.Select(n => (object)(int)n).ToArray());
                }
                throw new ViewException(line, type.Name + " is not made of " + numbers.Length + " numbers");
            }
            throw new ViewException(line, "cannot read " + text + " as a " + type.Name);
        }

        static object ReadReference(ObjectNode root, string text, Type type, int line)
        {
            if (text.Length < 2 || text[0] != '@') throw new ViewException(line, "expected @PATH for a " + type.Name + ", not " + text);
            var reference = text.Substring(1);
            string typeName = null;
            if (reference.StartsWith("\""))
            {
                int end = reference.LastIndexOf('"');
                if (end + 1 < reference.Length && reference[end + 1] == ':') typeName = reference.Substring(end + 2);
                reference = Unquote(reference.Substring(0, end + 1));
            }
            else
            {
                int colon = reference.IndexOf(':');
                if (colon >= 0)
                {
                    typeName = reference.Substring(colon + 1);
                    reference = reference.Substring(0, colon);
                }
            }
            var go = FindObject(root, reference, line);
            Type componentType = type;
            if (typeName != null)
            {
                componentType = FindType(typeName, line);
                if (componentType == null) throw new ViewException(line, "no type " + typeName);
            }
            Object result;
            if (componentType == typeof(GameObject)) result = go;
            else if (typeof(Component).IsAssignableFrom(componentType)) result = go.GetComponent(componentType);
            else result = null;
            if (result == null || !type.IsInstanceOfType(result)) throw new ViewException(line, "no " + componentType.Name + " on " + reference);
            return result;
        }

        static Color ReadHexColor(string text, int line)
        {
            var hex = text.Substring(1);
            uint value;
            if ((hex.Length != 6 && hex.Length != 8) || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
                throw new ViewException(line, text + " is no #RRGGBB or #RRGGBBAA colour");
            if (hex.Length == 6) value = (value << 8) | 0xFF;
            return new Color((value >> 24 & 0xFF) / 255f, (value >> 16 & 0xFF) / 255f, (value >> 8 & 0xFF) / 255f, (value & 0xFF) / 255f);
        }

        // ---- Types ------------------------------------------------------------------------------------------------

        /// <summary>A type by full name, or by simple name when only one loaded type has it (the game's assembly is loaded first).</summary>
        static Type FindType(string name, int line)
        {
            Type type;
            if (s_Types.TryGetValue(name, out type)) return type;
            if (!s_GameAssemblyLoaded)
            {
                s_GameAssemblyLoaded = true;
                // The plugin stand-ins too: a view may name their components before the game has touched them.
                foreach (var assemblyName in new[] { "Assembly-CSharp", "Plugins" })
                {
                    try
                    {
                        Assembly.Load(assemblyName);
                    }
                    catch (IOException)
                    {
                    }
                }
            }
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (var assembly in assemblies)
            {
                type = assembly.GetType(name, false);
                if (type != null) break;
            }
            if (type == null)
            {
                var matches = new List<Type>();
                foreach (var assembly in assemblies)
                {
                    Type[] types;
                    try
                    {
                        types = assembly.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        types = e.Types.Where(t => t != null).ToArray();
                    }
                    matches.AddRange(types.Where(t => t.Name == name && typeof(Component).IsAssignableFrom(t)));
                }
                if (matches.Count == 1) type = matches[0];
                else if (matches.Count > 1)
                {
                    type = matches.FirstOrDefault(t => t.Namespace != null && t.Namespace.StartsWith("UnityEngine"));
                    if (type == null) throw new ViewException(line, "the type name " + name + " is ambiguous: " + string.Join(", ", matches.Select(t => t.FullName).ToArray()));
                }
            }
            if (type != null) s_Types[name] = type;
            return type;
        }
    }
}
