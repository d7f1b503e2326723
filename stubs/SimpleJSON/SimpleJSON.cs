// Stand-in for the SimpleJSON library, written from the project's callers. Like the old library it
// keeps every scalar as a string (JSONData), prints scalars as JSON strings, and reads a missing key
// as a lazy node that compares equal to null and builds the missing objects when a value is set on it.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON) { return JSONNode.Parse(aJSON); }
    }

    public class JSONNode
    {
        public virtual JSONNode this[string aKey] { get { return null; } set { } }
        public virtual JSONNode this[int aIndex] { get { return null; } set { } }
        public virtual string Value { get { return ""; } set { } }
        public virtual int Count { get { return 0; } }
        public virtual void Add(string aKey, JSONNode aItem) { }
        public virtual void Add(JSONNode aItem) { Add("", aItem); }

        public JSONClass AsObject { get { return this as JSONClass; } }
        public JSONArray AsArray { get { return this as JSONArray; } }

        public override string ToString() { return ""; }

        public static implicit operator JSONNode(string s) { return new JSONData(s); }
        public static implicit operator string(JSONNode d) { return d == null ? null : d.Value; }

        // A lazy node (a key that is not there) counts as null.
        public static bool operator ==(JSONNode a, object b)
        {
            if (ReferenceEquals(a, b)) return true;
            return (a is null || a is JSONLazyCreator) && (b is null || b is JSONLazyCreator);
        }
        public static bool operator !=(JSONNode a, object b) { return !(a == b); }
        public override bool Equals(object obj) { return this == obj; }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static JSONNode Parse(string aJSON)
        {
            if (string.IsNullOrWhiteSpace(aJSON)) return null;
            var options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
            // The text is read by System.Text.Json, so anything but strict JSON (trailing commas
            // and comments aside), such as an unquoted key or value like {a:b}, throws
            // JsonException, whereas the old SimpleJSON parser took unquoted runs as plain tokens.
            using (JsonDocument doc = JsonDocument.Parse(aJSON, options))
                return FromElement(doc.RootElement);
        }

        static JSONNode FromElement(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var c = new JSONClass();
                    foreach (JsonProperty p in e.EnumerateObject()) c.Add(p.Name, FromElement(p.Value));
                    return c;
                case JsonValueKind.Array:
                    var a = new JSONArray();
                    foreach (JsonElement item in e.EnumerateArray()) a.Add(FromElement(item));
                    return a;
                case JsonValueKind.String: return new JSONData(e.GetString());
                case JsonValueKind.True: return new JSONData("true");
                case JsonValueKind.False: return new JSONData("false");
                case JsonValueKind.Null: return new JSONData("null");
                default: return new JSONData(e.GetRawText());
            }
        }

        internal static string Quote(string s)
        {
            var sb = new StringBuilder(s.Length + 2).Append('"');
            foreach (char ch in s)
            {
                switch (ch)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '"': sb.Append("\\\""); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (ch < ' ') sb.Append("\\u").Append(((int)ch).ToString("x4"));
                        else sb.Append(ch);
                        break;
                }
            }
            return sb.Append('"').ToString();
        }
    }

    public class JSONData : JSONNode
    {
        string m_Data;
        public JSONData(string aData) { m_Data = aData ?? ""; }
        public override string Value { get { return m_Data; } set { m_Data = value ?? ""; } }
        public override string ToString() { return Quote(m_Data); }
    }

    public class JSONClass : JSONNode
    {
        readonly List<string> m_Keys = new List<string>();
        readonly Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();

        public override JSONNode this[string aKey]
        {
            get { JSONNode n; return m_Dict.TryGetValue(aKey, out n) ? n : new JSONLazyCreator(this, aKey); }
            set { Add(aKey, value); }
        }

        // By position in key order; out of range reads null and writes nothing.
        public override JSONNode this[int aIndex]
        {
            get { return aIndex < 0 || aIndex >= m_Keys.Count ? null : m_Dict[m_Keys[aIndex]]; }
            set { if (aIndex >= 0 && aIndex < m_Keys.Count) m_Dict[m_Keys[aIndex]] = value; }
        }

        public override int Count { get { return m_Keys.Count; } }

        public override void Add(string aKey, JSONNode aItem)
        {
            if (string.IsNullOrEmpty(aKey)) aKey = Guid.NewGuid().ToString();
            if (!m_Dict.ContainsKey(aKey)) m_Keys.Add(aKey);
            m_Dict[aKey] = aItem;
        }

        public override string ToString()
        {
            var sb = new StringBuilder("{");
            for (int i = 0; i < m_Keys.Count; i++)
            {
                if (i > 0) sb.Append(',');
                JSONNode n = m_Dict[m_Keys[i]];
                sb.Append(Quote(m_Keys[i])).Append(':').Append(n is null ? "\"\"" : n.ToString());
            }
            return sb.Append('}').ToString();
        }
    }

    public class JSONArray : JSONNode
    {
        readonly List<JSONNode> m_List = new List<JSONNode>();

        // Out of range reads null; writing out of range (e.g. -1 or Count) appends.
        public override JSONNode this[int aIndex]
        {
            get { return aIndex < 0 || aIndex >= m_List.Count ? null : m_List[aIndex]; }
            set { if (aIndex < 0 || aIndex >= m_List.Count) m_List.Add(value); else m_List[aIndex] = value; }
        }

        public override int Count { get { return m_List.Count; } }
        public override void Add(string aKey, JSONNode aItem) { m_List.Add(aItem); }

        public override string ToString()
        {
            var sb = new StringBuilder("[");
            for (int i = 0; i < m_List.Count; i++)
            {
                if (i > 0) sb.Append(',');
                sb.Append(m_List[i] is null ? "\"\"" : m_List[i].ToString());
            }
            return sb.Append(']').ToString();
        }
    }

    // What a missing key reads as. Setting a key on it attaches a new JSONClass to its parent under
    // its key (an int index attaches a JSONArray); later reads and writes go to that container.
    public class JSONLazyCreator : JSONNode
    {
        readonly JSONNode m_Parent;
        readonly string m_Key;
        JSONNode m_Made;

        public JSONLazyCreator(JSONNode aParent, string aKey = null) { m_Parent = aParent; m_Key = aKey; }

        JSONNode Make(JSONNode aNode)
        {
            if (m_Made is null)
            {
                m_Made = aNode;
                if (m_Key == null) m_Parent.Add(aNode); else m_Parent.Add(m_Key, aNode);
            }
            return m_Made;
        }

        public override JSONNode this[string aKey]
        {
            get { return m_Made is null ? new JSONLazyCreator(this, aKey) : m_Made[aKey]; }
            set { Make(new JSONClass())[aKey] = value; }
        }

        public override JSONNode this[int aIndex]
        {
            get { return m_Made is null ? new JSONLazyCreator(this) : m_Made[aIndex]; }
            set { Make(new JSONArray())[aIndex] = value; }
        }

        public override string Value
        {
            get { return m_Made is null ? "" : m_Made.Value; }
            set { Make(new JSONData(value)).Value = value; }
        }

        public override void Add(string aKey, JSONNode aItem) { Make(new JSONClass()).Add(aKey, aItem); }
        public override void Add(JSONNode aItem) { Make(new JSONArray()).Add(aItem); }
        public override string ToString() { return m_Made is null ? "" : m_Made.ToString(); }
    }
}
