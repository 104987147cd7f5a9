// Stand-in for the phone's native vcREG library: lumia, the client of the phone's RPC registry
// service ("RPC mode"), which writes where DevProgram's read-only marks refuse. The service belongs to
// the phone: VCREG_RPC=0 means a phone without it, anything else one with it.
using System;
using System.Buffers.Binary;
using DevProgram;

namespace vcREG
{
    public sealed class lumia
    {
        static bool HasService { get { return Environment.GetEnvironmentVariable("VCREG_RPC") != "0"; } }

        /// <summary>1 where the phone has the RPC service, 0 where not.</summary>
        public uint RPC_Init() { return HasService ? 1u : 0u; }

        /// <summary>
        /// Writes a value, making missing keys. Hive codes 0 HKCR, 1 HKLM, 2 HKCU, 5 HKCC; type codes
        /// 1 REG_SZ (data as it is), 3 REG_BINARY (hex byte pairs), 4 REG_DWORD (8 hex digits),
        /// 7 REG_MULTI_SZ (one string a line; the last new line may be left out) and 11 REG_QWORD
        /// (16 hex digits). Returns 1 when written, 0 when the service is missing or the
        /// codes or data can't be taken.
        /// </summary>
        public uint rset(uint hive, string path, string name, uint type, string data, uint length)
        {
            RegistryHive? target = hive switch
            {
                0 => RegistryHive.HKEY_CLASSES_ROOT,
                1 => RegistryHive.HKEY_LOCAL_MACHINE,
                2 => RegistryHive.HKEY_CURRENT_USER,
                5 => RegistryHive.HKEY_CURRENT_CONFIG,
                _ => null
            };
            if (!HasService || target == null) return 0;
            RegistryValueType kind;
            object value;
            try
            {
                byte[] bytes = type == 1 || type == 7 ? null : Convert.FromHexString(data);
                switch (type)
                {
                    case 1: kind = RegistryValueType.String; value = data; break;
                    case 7: kind = RegistryValueType.MultiString; value = data.TrimEnd('\n').Split('\n'); break;
                    case 3: kind = RegistryValueType.Binary; value = bytes; break;
                    case 4 when bytes.Length == 4: kind = RegistryValueType.Integer; value = BinaryPrimitives.ReadUInt32BigEndian(bytes); break;
                    case 11 when bytes.Length == 8: kind = RegistryValueType.Long; value = BinaryPrimitives.ReadUInt64BigEndian(bytes); break;
                    default: return 0;
                }
            }
            catch (FormatException)
            {
                return 0;
            }
            Registry.Set(Registry.Create(target.Value, path, false), name, kind, value);
            return 1;
        }
    }
}
