// Stand-in for the phone's native DevProgram library: DevProgramReg's direct ("PfD mode") access to
// the phone's registry, which refuses keys marked read-only. The registry lives in memory, is shared
// with the vcREG stand-in, and is loaded by the phone host from a .reg file as regedit exports it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace DevProgram
{
    public enum RegistryHive
    {
        HKEY_CLASSES_ROOT,
        HKEY_CURRENT_USER,
        HKEY_LOCAL_MACHINE,
        HKEY_USERS,
        HKEY_PERFORMANCE_DATA,
        HKEY_CURRENT_CONFIG,
        HKEY_DYN_DATA,
        HKEY_CURRENT_USER_LOCAL_SETTINGS,
        LOCAL_MACHINE = HKEY_LOCAL_MACHINE
    }

    public enum RegistryValueType
    {
        String,
        VariableString,
        Binary,
        Integer,
        Long,
        MultiString
    }

    public sealed class ValueInfo
    {
        public string Name { get; internal set; }
        public RegistryValueType Type { get; internal set; }
    }

    /// <summary>A value as the registry holds it.</summary>
    public sealed class RegistryValue
    {
        internal RegistryValueType Type;
        internal object Data;
    }

    sealed class Key
    {
        public bool ReadOnly;
        public readonly OrderedDictionary<string, Key> SubKeys = new OrderedDictionary<string, Key>(StringComparer.OrdinalIgnoreCase);
        public readonly OrderedDictionary<string, RegistryValue> Values = new OrderedDictionary<string, RegistryValue>(StringComparer.OrdinalIgnoreCase);
    }

    /// <summary>The phone's one registry: eight hives that always exist; paths and names are case-insensitive.</summary>
    static class Registry
    {
        static readonly Dictionary<RegistryHive, Key> hives = new Dictionary<RegistryHive, Key>();

        internal static string[] Segments(string path) { return path.Split('\\', StringSplitOptions.RemoveEmptyEntries); }

        /// <summary>The key at path, or null; readOnly where it or a key above it is marked read-only.</summary>
        internal static Key Find(RegistryHive hive, string path, out bool readOnly, out Key parent)
        {
            Key key = hives[hive];
            parent = null;
            readOnly = key.ReadOnly;
            foreach (string segment in Segments(path))
            {
                parent = key;
                if (!parent.SubKeys.TryGetValue(segment, out key)) return null;
                readOnly |= key.ReadOnly;
            }
            return key;
        }

        /// <summary>Finds or makes the key at path; null where a read-only key stands in the way and readOnlyCounts.</summary>
        internal static Key Create(RegistryHive hive, string path, bool readOnlyCounts)
        {
            Key key = hives[hive];
            bool readOnly = key.ReadOnly;
            foreach (string segment in Segments(path))
            {
                if (!key.SubKeys.TryGetValue(segment, out Key sub))
                {
                    if (readOnly && readOnlyCounts) return null;
                    key.SubKeys.Add(segment, sub = new Key());
                }
                key = sub;
                readOnly |= key.ReadOnly;
            }
            return readOnly && readOnlyCounts ? null : key;
        }

        internal static void Set(Key key, string name, RegistryValueType type, object data)
        {
            key.Values[name] = new RegistryValue { Type = type, Data = data };
        }

        /// <summary>Replaces the registry with a .reg file's (version 5.00); "; read-only" under a header marks that key.</summary>
        internal static void Load(string file)
        {
            foreach (RegistryHive hive in Enum.GetValues<RegistryHive>())
            {
                hives[hive] = new Key();
            }
            Key key = null;
            bool afterHeader = false;
            string line = "";
            foreach (string raw in File.ReadLines(file))
            {
                line += raw.Trim();
                if (line.EndsWith('\\'))
                {
                    line = line.Substring(0, line.Length - 1);
                    continue;
                }
                if (line.StartsWith('[') && line.EndsWith(']'))
                {
                    string path = line.Substring(1, line.Length - 2);
                    int slash = (path + "\\").IndexOf('\\');
                    key = Create(Enum.Parse<RegistryHive>(path.Substring(0, slash)), path.Substring(Math.Min(slash, path.Length)), false);
                    afterHeader = true;
                }
                else
                {
                    if (line == "; read-only" && afterHeader)
                    {
                        key.ReadOnly = true;
                    }
                    else if (key != null && (line.StartsWith('"') || line.StartsWith("@=")))
                    {
                        int at = 1;
                        string name = line[0] == '@' ? "" : Unquote(line, ref at);
                        ReadValue(key, name, line.Substring(at + 1));
                    }
                    afterHeader = false;
                }
                line = "";
            }
        }

        /// <summary>Reads a quoted string from just after its opening quote, with \\ and \" escapes.</summary>
        static string Unquote(string line, ref int at)
        {
            StringBuilder text = new StringBuilder();
            for (; line[at] != '"'; at++)
            {
                if (line[at] == '\\') at++;
                text.Append(line[at]);
            }
            at++;
            return text.ToString();
        }

        static void ReadValue(Key key, string name, string data)
        {
            if (data.StartsWith('"'))
            {
                int at = 1;
                Set(key, name, RegistryValueType.String, Unquote(data, ref at));
                return;
            }
            int colon = data.IndexOf(':');
            string kind = data.Substring(0, colon);
            if (kind == "dword")
            {
                Set(key, name, RegistryValueType.Integer, Convert.ToUInt32(data.Substring(colon + 1), 16));
                return;
            }
            byte[] bytes = Convert.FromHexString(data.Substring(colon + 1).Replace(",", "").Replace(" ", ""));
            string text = Encoding.Unicode.GetString(bytes).TrimEnd('\0');
            switch (kind)
            {
                case "hex(2)": Set(key, name, RegistryValueType.VariableString, text); break;
                case "hex(7)": Set(key, name, RegistryValueType.MultiString, text.Split('\0')); break;
                case "hex(b)": Set(key, name, RegistryValueType.Long, BitConverter.ToUInt64(bytes)); break;
                default: Set(key, name, RegistryValueType.Binary, bytes); break;
            }
        }
    }

    /// <summary>Reads return false, and a null or 0 value, where the key or value is missing or of another type; writes return false where the key is missing or read-only.</summary>
    public static class DevProgramReg
    {
        static bool Read<T>(RegistryHive hive, string path, string name, out T data, params RegistryValueType[] types)
        {
            data = default;
            Key key = Registry.Find(hive, path, out _, out _);
            if (key == null || !key.Values.TryGetValue(name, out RegistryValue value) || !types.Contains(value.Type)) return false;
            data = (T)value.Data;
            return true;
        }

        static bool Write(RegistryHive hive, string path, string name, RegistryValueType type, object data)
        {
            Key key = Registry.Find(hive, path, out bool readOnly, out _);
            if (key == null || readOnly) return false;
            Registry.Set(key, name, type, data);
            return true;
        }

        public static bool ReadString(RegistryHive hive, string path, string name, out string value)
        {
            return Read(hive, path, name, out value, RegistryValueType.String, RegistryValueType.VariableString);
        }

        public static bool ReadDWORD(RegistryHive hive, string path, string name, out uint value) { return Read(hive, path, name, out value, RegistryValueType.Integer); }

        public static bool ReadQWORD(RegistryHive hive, string path, string name, out ulong value) { return Read(hive, path, name, out value, RegistryValueType.Long); }

        public static bool ReadBinary(RegistryHive hive, string path, string name, out byte[] value) { return Read(hive, path, name, out value, RegistryValueType.Binary); }

        public static bool ReadMultiString(RegistryHive hive, string path, string name, out string[] value) { return Read(hive, path, name, out value, RegistryValueType.MultiString); }

        public static bool WriteString(RegistryHive hive, string path, string name, string value) { return Write(hive, path, name, RegistryValueType.String, value); }

        public static bool WriteDWORD(RegistryHive hive, string path, string name, uint value) { return Write(hive, path, name, RegistryValueType.Integer, value); }

        public static bool WriteQWORD(RegistryHive hive, string path, string name, ulong value) { return Write(hive, path, name, RegistryValueType.Long, value); }

        public static bool WriteBinary(RegistryHive hive, string path, string name, byte[] value) { return Write(hive, path, name, RegistryValueType.Binary, value); }

        public static bool WriteMultiString(RegistryHive hive, string path, string name, string[] value) { return Write(hive, path, name, RegistryValueType.MultiString, value); }

        public static bool GetValues(RegistryHive hive, string path, out ValueInfo[] values)
        {
            Key key = Registry.Find(hive, path, out _, out _);
            values = key?.Values.Select(v => new ValueInfo { Name = v.Key, Type = v.Value.Type }).ToArray();
            return key != null;
        }

        public static bool GetSubKeyNames(RegistryHive hive, string path, out string[] names)
        {
            Key key = Registry.Find(hive, path, out _, out _);
            names = key?.SubKeys.Keys.ToArray();
            return key != null;
        }

        public static bool DeleteValue(RegistryHive hive, string path, string name)
        {
            Key key = Registry.Find(hive, path, out bool readOnly, out _);
            return key != null && !readOnly && key.Values.Remove(name);
        }

        /// <summary>Makes the missing keys of path.</summary>
        public static bool CreateKey(RegistryHive hive, string path) { return Registry.Create(hive, path, true) != null; }

        /// <summary>Without recursive, a key with subkeys is refused; a hive is never deleted.</summary>
        public static bool DeleteKey(RegistryHive hive, string path, bool recursive)
        {
            Key key = Registry.Find(hive, path, out bool readOnly, out Key parent);
            if (key == null || parent == null || readOnly || (!recursive && key.SubKeys.Count > 0)) return false;
            return parent.SubKeys.Remove(Registry.Segments(path)[^1]);
        }

        /// <summary>Renames the key at path inside its parent, in the same place among its siblings.</summary>
        public static bool RenameKey(RegistryHive hive, string path, string newName)
        {
            Key key = Registry.Find(hive, path, out bool readOnly, out Key parent);
            if (key == null || parent == null || readOnly || newName.Contains('\\') || parent.SubKeys.ContainsKey(newName)) return false;
            int index = parent.SubKeys.IndexOf(Registry.Segments(path)[^1]);
            parent.SubKeys.RemoveAt(index);
            parent.SubKeys.Insert(index, newName, key);
            return true;
        }

        public static bool CanWrite(RegistryHive hive, string path)
        {
            return Registry.Find(hive, path, out bool readOnly, out _) != null && !readOnly;
        }
    }
}
