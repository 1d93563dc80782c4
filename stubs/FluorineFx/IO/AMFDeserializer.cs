// Stand-in for the FluorineFx AMF library, written from the AMF0/AMF3 format, with only the members this program calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace FluorineFx.IO
{
    // Reads the AMF0 envelope and its header and body values: AMF3 behind the avmplus marker (0x11), or plain AMF0.
    // AMF3 objects become ASObject, dense arrays object[], arrays with named entries an ASObject (dense items keyed by index).
    public class AMFDeserializer : BinaryReader
    {
        // AMF3 reference tables, fresh for each header and body value.
        List<string> strings;
        List<object> objects;
        List<Tuple<bool, string[]>> traits;

        public AMFDeserializer(Stream stream) : base(stream)
        {
        }

        public AMFMessage ReadAMFMessage()
        {
            var message = new AMFMessage((ushort)ReadU16());
            for (int i = ReadU16(); i > 0; i--)
                message.AddHeader(new AMFHeader(ReadUtf(), ReadByte() != 0, ReadValue()));
            for (int i = ReadU16(); i > 0; i--)
                message.AddBody(new AMFBody { Target = ReadUtf(), Response = ReadUtf(), Content = ReadValue() });
            return message;
        }

        object ReadValue()
        {
            ReadBytes(4); // byte length of the value, not needed to read it
            strings = new List<string>();
            objects = new List<object>();
            traits = new List<Tuple<bool, string[]>>();
            return ReadAmf0();
        }

        object ReadAmf0()
        {
            byte marker = ReadByte();
            switch (marker)
            {
                case 0x00: return ReadBigDouble();
                case 0x01: return ReadByte() != 0;
                case 0x02: return ReadUtf();
                case 0x03:
                    var obj = new ASObject();
                    for (string key = ReadUtf(); key != ""; key = ReadUtf())
                        obj[key] = ReadAmf0();
                    ReadByte(); // object-end marker
                    return obj;
                case 0x05: case 0x06: return null;
                case 0x0A:
                    var array = new object[ReadU16() << 16 | ReadU16()];
                    for (int i = 0; i < array.Length; i++)
                        array[i] = ReadAmf0();
                    return array;
                case 0x11: return ReadAmf3();
                // Markers with no case here, such as the AMF0 reference, date and typed-object
                // markers, throw in this stub, while FluorineFx reads them.
                default: throw new NotSupportedException("AMF0 marker " + marker);
            }
        }

        object ReadAmf3()
        {
            byte marker = ReadByte();
            switch (marker)
            {
                case 0x00: case 0x01: return null;
                case 0x02: return false;
                case 0x03: return true;
                case 0x04:
                    int n = ReadU29();
                    return (n & 0x10000000) != 0 ? n - 0x20000000 : n;
                case 0x05: return ReadBigDouble();
                case 0x06: return ReadString3();
                case 0x09: return ReadArray();
                case 0x0A: return ReadObject();
                // AMF3 dates, XML and byte arrays throw here; FluorineFx reads them.
                default: throw new NotSupportedException("AMF3 marker " + marker);
            }
        }

        object ReadArray()
        {
            int u = ReadU29();
            if ((u & 1) == 0)
                return objects[u >> 1];
            string key = ReadString3();
            if (key == "")
            {
                var dense = new object[u >> 1];
                objects.Add(dense);
                for (int i = 0; i < dense.Length; i++)
                    dense[i] = ReadAmf3();
                return dense;
            }
            var mixed = new ASObject();
            objects.Add(mixed);
            for (; key != ""; key = ReadString3())
                mixed[key] = ReadAmf3();
            for (int i = 0; i < u >> 1; i++)
                mixed[i.ToString()] = ReadAmf3();
            return mixed;
        }

        object ReadObject()
        {
            int u = ReadU29();
            if ((u & 1) == 0)
                return objects[u >> 1];
            Tuple<bool, string[]> t; // dynamic?, sealed member names
            if ((u & 2) == 0)
                t = traits[u >> 2];
            else
            {
                if ((u & 4) != 0)
                    throw new NotSupportedException("AMF3 externalizable object");
                // The class name is dropped here, while FluorineFx keeps it or maps the object to
                // a registered class.
                ReadString3(); // class name: read as an anonymous object
                var names = new string[u >> 4];
                for (int i = 0; i < names.Length; i++)
                    names[i] = ReadString3();
                traits.Add(t = Tuple.Create((u & 8) != 0, names));
            }
            var obj = new ASObject();
            objects.Add(obj);
            foreach (string name in t.Item2)
                obj[name] = ReadAmf3();
            if (t.Item1)
                for (string key = ReadString3(); key != ""; key = ReadString3())
                    obj[key] = ReadAmf3();
            return obj;
        }

        string ReadString3()
        {
            int u = ReadU29();
            if ((u & 1) == 0)
                return strings[u >> 1];
            if (u == 1)
                return "";
            string s = Encoding.UTF8.GetString(ReadBytes(u >> 1));
            strings.Add(s);
            return s;
        }

        int ReadU29()
        {
            int v = 0;
            for (int i = 0; i < 3; i++)
            {
                byte b = ReadByte();
                if (b < 0x80)
                    return v << 7 | b;
                v = v << 7 | b & 0x7F;
            }
            return v << 8 | ReadByte();
        }

        double ReadBigDouble()
        {
            long bits = 0;
            for (int i = 0; i < 8; i++)
                bits = bits << 8 | ReadByte();
            return BitConverter.Int64BitsToDouble(bits);
        }

        int ReadU16() => ReadByte() << 8 | ReadByte();

        string ReadUtf() => Encoding.UTF8.GetString(ReadBytes(ReadU16()));
    }
}
