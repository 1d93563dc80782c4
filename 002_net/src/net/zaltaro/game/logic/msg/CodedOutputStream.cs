/*
 * Turns field values into tagged binary fields on an in-memory stream. Each typed writer first
 * emits a tag built from the field number and a wire type, then the value: a base-128 varint, four
 * little-endian bytes, or a varint byte length followed by the bytes. Raw writers and small static
 * helpers do the actual stream and encoding calls, so every path ends in a Write or WriteByte on
 * the output stream. Nested messages are first serialized into a temporary stream, so their byte
 * length is known before it is written as a prefix. The city-build request is one such message.
 */
using System;
using System.IO;

namespace net.zaltaro.game.logic.msg
{
    public partial class CodedOutputStream
    {
        /// <summary>
        /// Set to DEFAULT_BUFFER_SIZE, 4096, by the constructor; the static constructor has already
        /// run by then, so it is never 0 here.
        /// </summary>
        public int limit;
        public int position;
        public System.IO.MemoryStream output;

        public static int DEFAULT_BUFFER_SIZE;
        public static int LITTLE_ENDIAN_32_SIZE;
        public static int LITTLE_ENDIAN_64_SIZE;

        /// <summary>
        /// Dispatches on the boxed runtime type: uint, int, string and bool go to their typed
        /// writers, and any other type, including null, writes nothing at all, not even a tag.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void writeField(int fieldNumber, System.Object value)
        {
            if (value is uint)
            {
                this.writeUInt32(fieldNumber, (uint)value);
            }
            else if (value is int)
            {
                this.writeInt32(fieldNumber, (int)value);
            }
            else if (value is string)
            {
                this.writeString(fieldNumber, (string)value);
            }
            else if (value is bool)
            {
                this.writeBool(fieldNumber, (bool)value);
            }
        }

        /// <summary>
        /// A uint above int.MaxValue becomes a negative int in the cast, but writeRawVarint32
        /// shifts it as unsigned, so the bits survive; 4294967295 is written as FF FF FF FF 0F.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void writeUInt32(int fieldNumber, uint value)
        {
            writeTag(fieldNumber, WireFormat.WIRETYPE_VARINT);
            writeRawVarint32((int)value);
        }

        /// <summary>
        /// The output field ends up holding the caller's stream, so everything written goes
        /// straight into it; the stream is not copied.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public CodedOutputStream(System.IO.MemoryStream output)
        {
            EnsureInitialized();
            this.output = new System.IO.MemoryStream();
            InitializeOutput(this);
            this.output = output;
            this.limit = CodedOutputStream.DEFAULT_BUFFER_SIZE;
        }

        /// <summary>
        /// A null array throws at value.Length before anything is written.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void writeRawBytes(byte[] value)
        {
            writeRawBytesPartial(value, 0, value.Length);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void writeRawBytesPartial(byte[] value, int offset, int length)
        {
            WriteStreamBytes(output, value, offset, length);
        }

        /// <summary>
        /// The cast to byte keeps only the low eight bits, which writeRawLittleEndian32 relies on
        /// to drop higher bits.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void writeRawByte(int value)
        {
            WriteStreamByte(output, (byte)value);
        }

        /// <summary>
        /// Emits seven bits per byte, lowest first, with the high bit set on every byte except the
        /// last. Example: 300 gives 0xAC (0x2C | 0x80), then 300 &gt;&gt; 7 = 2 gives 0x02. The
        /// unsigned shift lets negative values end: -1 takes five bytes, FF FF FF FF 0F, rather
        /// than looping forever.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void writeRawVarint32(int value)
        {
            while (true)
            {
                if ((value & ~0x7F) == 0)
                {
                    writeRawByte(value);
                    return;
                }
                else
                {
                    writeRawByte((value & 0x7F) | 0x80);
                    value = (int)((uint)value >> 7);
                }
            }
        }

        /// <summary>
        /// Lowest byte first: 0x12345678 is written as 78 56 34 12, always exactly four bytes.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void writeRawLittleEndian32(int value)
        {
            writeRawByte(value);
            writeRawByte(value >> 8);
            writeRawByte(value >> 16);
            writeRawByte(value >> 24);
        }

        /// <summary>
        /// The tag itself is a varint, so small field numbers cost a single byte.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void writeTag(int fieldNumber, int wireType)
        {
            writeRawVarint32(WireFormat.makeTag(fieldNumber, wireType));
        }

        /// <summary>
        /// The int's four bytes are written as they are; no float conversion happens here, so the
        /// caller passes the bit pattern it wants sent.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void writeFloat(int fieldNumber, int value)
        {
            writeTag(fieldNumber, WireFormat.WIRETYPE_FIXED32);
            writeRawLittleEndian32(value);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void writeInt32(int fieldNumber, int value)
        {
            writeTag(fieldNumber, WireFormat.WIRETYPE_VARINT);
            writeRawVarint32(value);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void writeFixed32(int fieldNumber, int value)
        {
            writeTag(fieldNumber, WireFormat.WIRETYPE_FIXED32);
            writeRawLittleEndian32(value);
        }

        /// <summary>
        /// A single 0x01 or 0x00 byte is already a complete one-byte varint, so the general varint
        /// writer is not needed.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void writeBool(int fieldNumber, bool value)
        {
            writeTag(fieldNumber, WireFormat.WIRETYPE_VARINT);
            writeRawByte(value ? 0x01 : 0x00);
        }

        /// <summary>
        /// The prefix counts UTF-8 bytes, not characters: "é" has length 1 but writes prefix 2. A
        /// null string throws inside GetBytes after the tag has already been written.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void writeString(int fieldNumber, string value)
        {
            byte[] bytes = null;

            writeTag(fieldNumber, WireFormat.WIRETYPE_LENGTH_DELIMITED);
            bytes = (byte[])EncodeString(GetUtf8Encoding(), value);
            writeRawVarint32(bytes.Length);
            writeRawBytes(bytes);
        }

        /// <summary>
        /// Serializing into a separate stream first is what gives the length prefix; the outer
        /// stream cannot be rewound to patch a length in afterwards. A null value throws after the
        /// tag is written.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void writeMessage(int fieldNumber, Message value)
        {
            System.IO.MemoryStream messageStream = null;

            writeTag(fieldNumber, WireFormat.WIRETYPE_LENGTH_DELIMITED);
            messageStream = new System.IO.MemoryStream();
            value.writeToDataOutput(messageStream);
            writeRawVarint32((int)GetStreamLength(messageStream));
            byte[] bytes = (byte[])ToByteArray(messageStream);
            WriteStreamBytes(output, bytes, 0, bytes.Length);
        }

        /// <summary>
        /// ToArray copies the whole stream whatever its Position, and Length counts the same bytes,
        /// so the prefix matches the payload.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void writeBytes(int fieldNumber, System.IO.MemoryStream value)
        {
            writeTag(fieldNumber, WireFormat.WIRETYPE_LENGTH_DELIMITED);
            byte[] bytes = (byte[])ToByteArray(value);
            writeRawVarint32((int)GetStreamLength(value));
            writeRawBytes(bytes);
        }

        /// <summary>
        /// Same bytes as the uint overload: negative ints take five bytes.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void writeUInt32(int fieldNumber, int value)
        {
            writeTag(fieldNumber, WireFormat.WIRETYPE_VARINT);
            writeRawVarint32(value);
        }

        /// <summary>
        /// The enum's numeric value is sent as a plain varint.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void writeEnum(int fieldNumber, int value)
        {
            writeTag(fieldNumber, WireFormat.WIRETYPE_VARINT);
            writeRawVarint32(value);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void writeSFixed32(int fieldNumber, int value)
        {
            writeTag(fieldNumber, WireFormat.WIRETYPE_FIXED32);
            writeRawLittleEndian32(value);
        }

        /// <summary>
        /// ZigZag maps small negative numbers to small unsigned ones, so they stay short instead of
        /// taking the five bytes a negative int would.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void writeSInt32(int fieldNumber, int value)
        {
            writeTag(fieldNumber, WireFormat.WIRETYPE_VARINT);
            writeRawVarint32(encodeZigZag32(value));
        }

        /// <summary>
        /// Interleaves signs: 0→0, -1→1, 1→2, -2→3. For -1, (-1 &lt;&lt; 1) is -2, and -2 ^ -1 is
        /// 1.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int encodeZigZag32(int n)
        {
            return (n << 1) ^ (n >> 31);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static CodedOutputStream newInstance(System.IO.MemoryStream output)
        {
            return new CodedOutputStream(output);
        }

        /// <summary>
        /// Runs once before the first instance or static member use, so limit in the constructor
        /// sees 4096.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static CodedOutputStream()
        {
            EnsureInitialized();
            DEFAULT_BUFFER_SIZE = 4096;
            LITTLE_ENDIAN_32_SIZE = 4;
            LITTLE_ENDIAN_64_SIZE = 8;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void EnsureInitialized()
        {
            Bootstrapper.EnsureStarted();
        }

        /// <summary>
        /// Starts writing at the beginning of the fresh buffer; the constructor then swaps in the
        /// caller's stream and sets the limit itself.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void InitializeOutput(CodedOutputStream stream)
        {
            stream.position = 0;
        }

        /// <summary>
        /// The helpers take object and cast inside; passing the wrong type throws
        /// InvalidCastException at the cast.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void WriteStreamBytes(object stream, object buffer, int offset, int count)
        {
            ((System.IO.Stream)stream).Write((byte[])buffer, offset, count);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void WriteStreamByte(object stream, byte value)
        {
            ((System.IO.Stream)stream).WriteByte(value);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetUtf8Encoding()
        {
            return System.Text.Encoding.UTF8;
        }

        /// <summary>
        /// Encoding.GetBytes throws ArgumentNullException for null text.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object EncodeString(object encoding, object text)
        {
            return ((System.Text.Encoding)encoding).GetBytes((string)text);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static long GetStreamLength(object stream)
        {
            return ((System.IO.Stream)stream).Length;
        }

        /// <summary>
        /// Works only on a MemoryStream; any other Stream fails the cast.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object ToByteArray(object stream)
        {
            return ((System.IO.MemoryStream)stream).ToArray();
        }
    }

    /// <summary>
    /// Because it is a Message, writeMessage can embed it as a nested length-prefixed field.
    /// </summary>
    internal class CityBuildCityProto : Message
    {
        public int cityType;
        public string cityName;
        public int cityId;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void EnsureInitialized()
        {
            Bootstrapper.EnsureStarted();
        }
    }
}
