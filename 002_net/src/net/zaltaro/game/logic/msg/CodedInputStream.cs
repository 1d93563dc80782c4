/*
 * Reads the tagged binary fields that CodedOutputStream writes: each tag is a varint holding the
 * field number shifted left three bits and the wire type in the low three bits, followed by a
 * varint, four or eight little-endian bytes, or a varint byte length and the bytes.
 */
using System;
using System.IO;
using System.Text;

namespace net.zaltaro.game.logic.msg
{
    public static class WireFormat
    {
        public const int WIRETYPE_VARINT = 0;
        public const int WIRETYPE_FIXED64 = 1;
        public const int WIRETYPE_LENGTH_DELIMITED = 2;
        public const int WIRETYPE_START_GROUP = 3;
        public const int WIRETYPE_END_GROUP = 4;
        public const int WIRETYPE_FIXED32 = 5;

        public static int makeTag(int fieldNumber, int wireType)
        {
            return (fieldNumber << 3) | wireType;
        }

        public static int getTagWireType(int tag)
        {
            return tag & 7;
        }

        public static int getTagFieldNumber(int tag)
        {
            return (int)((uint)tag >> 3);
        }
    }

    public class CodedInputStream
    {
        private MemoryStream input;

        /// <summary>
        /// Reads from the stream's current position to its end.
        /// </summary>
        public static CodedInputStream newInstance(MemoryStream input)
        {
            return new CodedInputStream { input = input };
        }

        /// <summary>
        /// Returns 0 at the end of the input, which no real tag can be.
        /// </summary>
        public int readTag()
        {
            return input.Position < input.Length ? readRawVarint32() : 0;
        }

        /// <summary>
        /// Skips one field by its wire type; returns false only for the end of a group, which ends
        /// the skipping of the group it closes.
        /// </summary>
        public bool skipField(int tag)
        {
            switch (WireFormat.getTagWireType(tag))
            {
                case WireFormat.WIRETYPE_VARINT: readRawVarint64(); return true;
                case WireFormat.WIRETYPE_FIXED64: readRawBytes(8); return true;
                case WireFormat.WIRETYPE_LENGTH_DELIMITED: readRawBytes(readRawVarint32()); return true;
                case WireFormat.WIRETYPE_START_GROUP:
                    while ((tag = readTag()) != 0 && skipField(tag)) { }
                    return true;
                case WireFormat.WIRETYPE_END_GROUP: return false;
                case WireFormat.WIRETYPE_FIXED32: readRawBytes(4); return true;
            }
            throw new InvalidDataException();
        }

        /// <summary>
        /// Keeps the low 32 bits, so a negative int reads the same from five bytes (as
        /// CodedOutputStream writes it) or from ten.
        /// </summary>
        public int readRawVarint32()
        {
            return (int)readRawVarint64();
        }

        public long readRawVarint64()
        {
            long result = 0;
            for (int shift = 0; ; shift += 7)
            {
                int b = readRawBytes(1)[0];
                result |= (long)(b & 0x7F) << shift;
                if ((b & 0x80) == 0) return result;
            }
        }

        public byte[] readRawBytes(int size)
        {
            var bytes = new byte[size];
            if (input.Read(bytes, 0, size) < size) throw new EndOfStreamException();
            return bytes;
        }

        /// <summary>
        /// Boxes each value as the field type it is stored into: int for the plain 32-bit varint
        /// types, long for the 64-bit ones, bool and string. Fields hold no other type, so the
        /// fixed-size and zig-zag types are not read.
        /// </summary>
        public object readPrimitiveField(int type)
        {
            switch (type)
            {
                case Descriptor.INT32: case Descriptor.UINT32: case Descriptor.ENUM: return readRawVarint32();
                case Descriptor.INT64: case Descriptor.UINT64: return readRawVarint64();
                case Descriptor.BOOL: return readRawVarint64() != 0;
                case Descriptor.STRING: return Encoding.UTF8.GetString(readRawBytes(readRawVarint32()));
            }
            throw new NotSupportedException();
        }
    }
}
