// Stand-in for the Sfs2X client API (SmartFoxServer 2X): the JSON text form of SFSObject/SFSArray.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Sfs2X.Entities.Data
{
    internal static class SFSJson
    {
        public static void WriteObject(StringBuilder sb, SFSObject obj)
        {
            sb.Append('{');
            bool first = true;
            foreach (KeyValuePair<string, SFSDataWrapper> e in obj.Entries)
            {
                if (!first)
                {
                    sb.Append(',');
                }
                first = false;
                WriteString(sb, e.Key);
                sb.Append(':');
                WriteValue(sb, e.Value);
            }
            sb.Append('}');
        }

        public static void WriteArray(StringBuilder sb, SFSArray arr)
        {
            sb.Append('[');
            bool first = true;
            foreach (SFSDataWrapper w in arr.Items)
            {
                if (!first)
                {
                    sb.Append(',');
                }
                first = false;
                WriteValue(sb, w);
            }
            sb.Append(']');
        }

        private static void WriteValue(StringBuilder sb, SFSDataWrapper w)
        {
            switch (w.Type)
            {
                case SFSDataType.Bool:
                    sb.Append((bool)w.Data ? "true" : "false");
                    break;
                case SFSDataType.Int:
                    sb.Append(((int)w.Data).ToString(CultureInfo.InvariantCulture));
                    break;
                case SFSDataType.Long:
                    sb.Append(((long)w.Data).ToString(CultureInfo.InvariantCulture));
                    break;
                case SFSDataType.Double:
                    WriteDouble(sb, (double)w.Data);
                    break;
                case SFSDataType.UtfString:
                    WriteString(sb, (string)w.Data);
                    break;
                case SFSDataType.SFSObject:
                    SFSObject o = w.Data as SFSObject;
                    if (o != null)
                    {
                        WriteObject(sb, o);
                    }
                    else
                    {
                        sb.Append(((ISFSObject)w.Data).ToJson());
                    }
                    break;
                case SFSDataType.SFSArray:
                    SFSArray a = w.Data as SFSArray;
                    if (a != null)
                    {
                        WriteArray(sb, a);
                    }
                    else
                    {
                        sb.Append(((ISFSArray)w.Data).ToJson());
                    }
                    break;
                default:
                    sb.Append("null");
                    break;
            }
        }

        // Always keeps a fraction or exponent so the value reads back as a Double.
        private static void WriteDouble(StringBuilder sb, double d)
        {
            if (double.IsNaN(d) || double.IsInfinity(d))
            {
                sb.Append("null");
                return;
            }
            string s = d.ToString("R", CultureInfo.InvariantCulture);
            sb.Append(s);
            if (s.IndexOfAny(new[] { '.', 'E', 'e' }) < 0)
            {
                sb.Append(".0");
            }
        }

        private static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"':
                        sb.Append("\\\"");
                        break;
                    case '\\':
                        sb.Append("\\\\");
                        break;
                    case '\n':
                        sb.Append("\\n");
                        break;
                    case '\r':
                        sb.Append("\\r");
                        break;
                    case '\t':
                        sb.Append("\\t");
                        break;
                    case '\b':
                        sb.Append("\\b");
                        break;
                    case '\f':
                        sb.Append("\\f");
                        break;
                    default:
                        if (c < 0x20)
                        {
                            sb.Append("\\u").Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
                        }
                        else
                        {
                            sb.Append(c);
                        }
                        break;
                }
            }
            sb.Append('"');
        }

        public static SFSObject ParseObject(string json)
        {
            Reader r = new Reader(json);
            r.SkipSpace();
            if (r.Peek() != '{')
            {
                throw r.Error("expected '{'");
            }
            SFSObject result = (SFSObject)r.ReadValue().Data;
            r.ExpectEnd();
            return result;
        }

        private sealed class Reader
        {
            private readonly string text;
            private int pos;

            public Reader(string text)
            {
                this.text = text ?? string.Empty;
            }

            public char Peek()
            {
                return pos < text.Length ? text[pos] : '\0';
            }

            public void SkipSpace()
            {
                while (pos < text.Length && (text[pos] == ' ' || text[pos] == '\t'
                    || text[pos] == '\n' || text[pos] == '\r'))
                {
                    pos++;
                }
            }

            public void ExpectEnd()
            {
                SkipSpace();
                if (pos < text.Length)
                {
                    throw Error("unexpected text after the value");
                }
            }

            public FormatException Error(string message)
            {
                return new FormatException("Invalid JSON at " + pos + ": " + message);
            }

            public SFSDataWrapper ReadValue()
            {
                SkipSpace();
                if (pos >= text.Length)
                {
                    throw Error("unexpected end");
                }
                char c = text[pos];
                switch (c)
                {
                    case '{':
                        return new SFSDataWrapper(SFSDataType.SFSObject, ReadObject());
                    case '[':
                        return new SFSDataWrapper(SFSDataType.SFSArray, ReadArray());
                    case '"':
                        return new SFSDataWrapper(SFSDataType.UtfString, ReadString());
                    case 't':
                        ReadWord("true");
                        return new SFSDataWrapper(SFSDataType.Bool, true);
                    case 'f':
                        ReadWord("false");
                        return new SFSDataWrapper(SFSDataType.Bool, false);
                    case 'n':
                        ReadWord("null");
                        return SFSDataWrapper.NullValue;
                }
                if (c == '-' || (c >= '0' && c <= '9'))
                {
                    return ReadNumber();
                }
                throw Error("unexpected character '" + c + "'");
            }

            private SFSObject ReadObject()
            {
                SFSObject obj = new SFSObject();
                pos++;
                SkipSpace();
                if (Peek() == '}')
                {
                    pos++;
                    return obj;
                }
                while (true)
                {
                    SkipSpace();
                    if (Peek() != '"')
                    {
                        throw Error("expected a key");
                    }
                    string key = ReadString();
                    SkipSpace();
                    Expect(':');
                    SFSDataWrapper value = ReadValue();
                    obj.Put(key, value.Type, value.Data);
                    SkipSpace();
                    if (Peek() == ',')
                    {
                        pos++;
                        continue;
                    }
                    Expect('}');
                    return obj;
                }
            }

            private SFSArray ReadArray()
            {
                SFSArray arr = new SFSArray();
                pos++;
                SkipSpace();
                if (Peek() == ']')
                {
                    pos++;
                    return arr;
                }
                while (true)
                {
                    arr.Add(ReadValue());
                    SkipSpace();
                    if (Peek() == ',')
                    {
                        pos++;
                        continue;
                    }
                    Expect(']');
                    return arr;
                }
            }

            private string ReadString()
            {
                pos++;
                StringBuilder sb = new StringBuilder();
                while (true)
                {
                    if (pos >= text.Length)
                    {
                        throw Error("unterminated string");
                    }
                    char c = text[pos++];
                    if (c == '"')
                    {
                        return sb.ToString();
                    }
                    if (c < 0x20)
                    {
                        throw Error("control character in string");
                    }
                    if (c != '\\')
                    {
                        sb.Append(c);
                        continue;
                    }
                    if (pos >= text.Length)
                    {
                        throw Error("unterminated escape");
                    }
                    char e = text[pos++];
                    switch (e)
                    {
                        case '"':
                        case '\\':
                        case '/':
                            sb.Append(e);
                            break;
                        case 'b':
                            sb.Append('\b');
                            break;
                        case 'f':
                            sb.Append('\f');
                            break;
                        case 'n':
                            sb.Append('\n');
                            break;
                        case 'r':
                            sb.Append('\r');
                            break;
                        case 't':
                            sb.Append('\t');
                            break;
                        case 'u':
                            int code;
                            if (pos + 4 > text.Length || !int.TryParse(text.Substring(pos, 4),
                                NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
                            {
                                throw Error("bad \\u escape");
                            }
                            sb.Append((char)code);
                            pos += 4;
                            break;
                        default:
                            throw Error("bad escape '\\" + e + "'");
                    }
                }
            }

            private SFSDataWrapper ReadNumber()
            {
                int start = pos;
                bool whole = true;
                if (Peek() == '-')
                {
                    pos++;
                }
                if (Peek() == '0')
                {
                    pos++;
                }
                else if (!ReadDigits())
                {
                    throw Error("bad number");
                }
                if (Peek() == '.')
                {
                    whole = false;
                    pos++;
                    if (!ReadDigits())
                    {
                        throw Error("bad number");
                    }
                }
                if (Peek() == 'e' || Peek() == 'E')
                {
                    whole = false;
                    pos++;
                    if (Peek() == '+' || Peek() == '-')
                    {
                        pos++;
                    }
                    if (!ReadDigits())
                    {
                        throw Error("bad number");
                    }
                }
                string s = text.Substring(start, pos - start);
                long l;
                if (whole && long.TryParse(s, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out l))
                {
                    if (l >= int.MinValue && l <= int.MaxValue)
                    {
                        return new SFSDataWrapper(SFSDataType.Int, (int)l);
                    }
                    return new SFSDataWrapper(SFSDataType.Long, l);
                }
                return new SFSDataWrapper(SFSDataType.Double, double.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture));
            }

            private bool ReadDigits()
            {
                int start = pos;
                while (pos < text.Length && text[pos] >= '0' && text[pos] <= '9')
                {
                    pos++;
                }
                return pos > start;
            }

            private void ReadWord(string word)
            {
                if (string.CompareOrdinal(text, pos, word, 0, word.Length) != 0)
                {
                    throw Error("unexpected word");
                }
                pos += word.Length;
            }

            private void Expect(char c)
            {
                if (Peek() != c || pos >= text.Length)
                {
                    throw Error("expected '" + c + "'");
                }
                pos++;
            }
        }
    }
}
