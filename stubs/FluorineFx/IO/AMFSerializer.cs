// Stand-in for the FluorineFx AMF library, written from the AMF0/AMF3 format, with only the members this program calls.
using System;
using System.Collections;
using System.IO;
using System.Text;

namespace FluorineFx.IO
{
    // Writes the AMF0 envelope; each header and body value is the AMF0 avmplus marker (0x11) and an AMF3 value.
    // Big-endian throughout. Strings and objects are written inline (no references).
    public class AMFSerializer : BinaryWriter
    {
        public AMFSerializer(Stream stream) : base(stream)
        {
        }

        public void WriteMessage(AMFMessage message)
        {
            WriteU16(message.Version);
            WriteU16(message.Headers.Count);
            foreach (AMFHeader header in message.Headers)
            {
                WriteUtf(header.Name);
                Write(header.MustUnderstand);
                WriteValue(header.Content);
            }
            WriteU16(message.Bodies.Count);
            foreach (AMFBody body in message.Bodies)
            {
                WriteUtf(body.Target);
                WriteUtf(body.Response);
                WriteValue(body.Content);
            }
        }

        void WriteValue(object value)
        {
            var buffer = new MemoryStream();
            var inner = new AMFSerializer(buffer);
            inner.Write((byte)0x11);
            inner.WriteAmf3(value);
            for (int shift = 24; shift >= 0; shift -= 8)
                Write((byte)(buffer.Length >> shift));
            Write(buffer.ToArray());
        }

        void WriteAmf3(object value)
        {
            switch (value)
            {
                case null:
                    Write((byte)0x01);
                    break;
                case bool b:
                    Write((byte)(b ? 0x03 : 0x02));
                    break;
                case string s:
                    Write((byte)0x06);
                    WriteString3(s);
                    break;
                case int _: case short _: case byte _: case sbyte _: case ushort _: case uint _:
                    long n = Convert.ToInt64(value);
                    if (n < -0x10000000 || n > 0x0FFFFFFF)
                        WriteDouble(n);
                    else
                    {
                        Write((byte)0x04);
                        WriteU29((int)n & 0x1FFFFFFF);
                    }
                    break;
                case long _: case double _: case float _: case decimal _:
                    WriteDouble(Convert.ToDouble(value));
                    break;
                case IDictionary dictionary:
                    // Object, inline traits, dynamic, no sealed members, class name "" (anonymous).
                    Write(new byte[] { 0x0A, 0x0B, 0x01 });
                    foreach (DictionaryEntry entry in dictionary)
                    {
                        WriteString3((string)entry.Key);
                        WriteAmf3(entry.Value);
                    }
                    Write((byte)0x01);
                    break;
                case IList list:
                    // Dense array: count, empty associative part, then the items.
                    Write((byte)0x09);
                    WriteU29(list.Count << 1 | 1);
                    Write((byte)0x01);
                    foreach (object item in list)
                        WriteAmf3(item);
                    break;
                default:
                    // Dates and typed class instances have no case and throw in this stub, while
                    // FluorineFx writes them.
                    throw new NotSupportedException("No AMF3 form for " + value.GetType());
            }
        }

        void WriteDouble(double value)
        {
            Write((byte)0x05);
            long bits = BitConverter.DoubleToInt64Bits(value);
            for (int shift = 56; shift >= 0; shift -= 8)
                Write((byte)(bits >> shift));
        }

        void WriteString3(string s)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(s);
            WriteU29(bytes.Length << 1 | 1);
            Write(bytes);
        }

        void WriteU29(int v)
        {
            if (v >= 0x200000)
            {
                Write((byte)(v >> 22 | 0x80));
                Write((byte)(v >> 15 & 0x7F | 0x80));
                Write((byte)(v >> 8 & 0x7F | 0x80));
                Write((byte)v);
                return;
            }
            if (v >= 0x4000)
                Write((byte)(v >> 14 | 0x80));
            if (v >= 0x80)
                Write((byte)(v >> 7 & 0x7F | 0x80));
            Write((byte)(v & 0x7F));
        }

        void WriteU16(int v)
        {
            Write((byte)(v >> 8));
            Write((byte)v);
        }

        void WriteUtf(string s)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(s);
            WriteU16(bytes.Length);
            Write(bytes);
        }
    }
}
