// A plain stand-in for the game's servers: not a game server, it holds no game rules.
// This file turns text like `SC_UPDATE_GOLD u32:500 str:"a b"` into a package and back.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace StandInServer
{
    public static class Wire
    {
        public const int HeadLength = 8;

        static readonly Dictionary<string, uint> s_ByName = BuildNames();

        static Dictionary<string, uint> BuildNames()
        {
            Dictionary<string, uint> names = new Dictionary<string, uint>();
            foreach (PROTOCOL p in Enum.GetValues(typeof(PROTOCOL)))
                names[p.ToString()] = (uint)p;
            return names;
        }

        public static string Name(uint protocol)
        {
            if (protocol <= ushort.MaxValue && Enum.IsDefined(typeof(PROTOCOL), (ushort)protocol))
                return ((PROTOCOL)(ushort)protocol).ToString();
            return "?";
        }

        public static uint ParseProtocol(string text)
        {
            uint number;
            if (uint.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out number))
                return number;
            if (s_ByName.TryGetValue(text, out number))
                return number;
            throw new FormatException("unknown protocol '" + text + "'");
        }

        public static string Hex(byte[] bytes)
        {
            return Convert.ToHexStringLower(bytes);
        }

        public static string Describe(uint protocol, byte[] payload)
        {
            string hex = Hex(payload);
            return protocol + " " + Name(protocol) + (hex.Length > 0 ? " " + hex : "");
        }

        public static byte[] Frame(uint protocol, byte[] payload)
        {
            byte[] bytes = new byte[HeadLength + payload.Length];
            BitConverter.TryWriteBytes(new Span<byte>(bytes, 0, 4), (uint)bytes.Length);
            BitConverter.TryWriteBytes(new Span<byte>(bytes, 4, 4), protocol);
            payload.CopyTo(bytes, HeadLength);
            return bytes;
        }

        // Splits a line on spaces; a `str:"..."` token keeps its spaces (\" and \\ escape).
        public static List<string> Tokens(string line)
        {
            List<string> tokens = new List<string>();
            int i = 0;
            while (i < line.Length)
            {
                if (char.IsWhiteSpace(line[i])) { i++; continue; }
                StringBuilder token = new StringBuilder();
                if (string.CompareOrdinal(line, i, "str:\"", 0, 5) == 0)
                {
                    token.Append("str:\"");
                    i += 5;
                    while (i < line.Length && line[i] != '"')
                    {
                        if (line[i] == '\\' && i + 1 < line.Length) i++;
                        token.Append(line[i++]);
                    }
                    if (i >= line.Length) throw new FormatException("unclosed quote in: " + line);
                    i++;
                    token.Append('"');
                }
                else
                {
                    while (i < line.Length && !char.IsWhiteSpace(line[i])) token.Append(line[i++]);
                }
                tokens.Add(token.ToString());
            }
            return tokens;
        }

        // tokens[start] is the protocol, the rest are type:value fields.
        public static (uint Protocol, byte[] Payload) Package(List<string> tokens, int start, int end)
        {
            if (start >= end) throw new FormatException("missing protocol");
            uint protocol = ParseProtocol(tokens[start]);
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            for (int i = start + 1; i < end; i++)
                WriteField(w, tokens[i]);
            w.Flush();
            return (protocol, ms.ToArray());
        }

        public static (uint Protocol, byte[] Payload) Package(string line)
        {
            List<string> tokens = Tokens(line);
            return Package(tokens, 0, tokens.Count);
        }

        static void WriteField(BinaryWriter w, string field)
        {
            int colon = field.IndexOf(':');
            if (colon < 0) throw new FormatException("field '" + field + "' is not type:value");
            string type = field.Substring(0, colon);
            string value = field.Substring(colon + 1);
            CultureInfo c = CultureInfo.InvariantCulture;
            try { WriteValue(w, type, value, c); }
            catch (OverflowException) { throw new FormatException("value out of range in '" + field + "'"); }
        }

        static void WriteValue(BinaryWriter w, string type, string value, CultureInfo c)
        {
            switch (type)
            {
                case "u8": w.Write(byte.Parse(value, c)); break;
                case "i16": w.Write(short.Parse(value, c)); break;
                case "u16": w.Write(ushort.Parse(value, c)); break;
                case "i32": w.Write(int.Parse(value, c)); break;
                case "u32": w.Write(uint.Parse(value, c)); break;
                case "i64": w.Write(long.Parse(value, c)); break;
                case "f32": w.Write(float.Parse(value, c)); break;
                case "str":
                    if (value.Length >= 2 && value[0] == '"' && value[value.Length - 1] == '"')
                        value = value.Substring(1, value.Length - 2);
                    byte[] utf8 = Encoding.UTF8.GetBytes(value);
                    w.Write((short)utf8.Length);
                    w.Write(utf8);
                    break;
                default: throw new FormatException("unknown type '" + type + "'");
            }
        }
    }
}
