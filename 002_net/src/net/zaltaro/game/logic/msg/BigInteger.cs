/*
 * Holds a signed integer as little-endian digits of DigitBits bits each, kept in an ArrayList.
 * Only the first DigitCount entries are in use, and Sign (0 or -1) stands for every bit above the
 * top digit. Values are built from a byte array read most-significant byte first, or from an int.
 * Shifts write into a fresh instance, and every builder ends with clamp, so the top digit never
 * merely repeats the sign fill. The static fields are shared by all instances, and the methods
 * need them to hold their values before any digit work runs.
 */
using System;
using System.Linq;
using System.IO;

namespace net.zaltaro.game.logic.msg
{
    partial class BigInteger
    {
        public System.Collections.ArrayList Digits;

        public int Sign, DigitCount;

        public static BigInteger ONE;
        public static BigInteger ZERO;
        public static int DigitMask;
        public static int FpMinusDigitBits;
        public static int DoubleDigitBitsMinusFp;
        public static int lplim;
        public static int[] lowprimes;
        public static double FpValue;
        public static int FpBits;
        public static int DigitRadix;
        public static int DigitBits;
        /// <summary>
        /// Starts with ten zero slots; the shift and bitwise methods add the slots their result
        /// needs beyond these before they assign by index.
        /// </summary>
        public BigInteger()
        {
            Digits = new System.Collections.ArrayList();
            Initialize(this);
            Digits.Add(0);
            Digits.Add(0);
            Digits.Add(0);
            Digits.Add(0);
            Digits.Add(0);
            Digits.Add(0);
            Digits.Add(0);
            Digits.Add(0);
            Digits.Add(0);
            Digits.Add(0);
        }

        /// <summary>
        /// Sets the shared constants for 28-bit digits, which every constructor needs before any
        /// digit work.
        /// </summary>
        static void Initialize(BigInteger b)
        {
            DigitBits = 28;
            DigitMask = (1 << DigitBits) - 1;
            DigitRadix = 1 << DigitBits;
            FpBits = 52;
            FpValue = Math.Pow(2, FpBits);
            FpMinusDigitBits = FpBits - DigitBits;
            DoubleDigitBitsMinusFp = 2 * DigitBits - FpBits;
        }

        /// <summary>
        /// Treats all the bytes as one unsigned big-endian number.
        /// </summary>
        public BigInteger(byte[] bytes)
        {
            Digits = new System.Collections.ArrayList();
            Initialize(this);
            for (int n = 0; n * DigitBits < bytes.Length * 8; n++)
                Digits.Add(0);
            System.IO.MemoryStream memStream = new System.IO.MemoryStream(bytes);
            fromArray(memStream, (int)(memStream.Length - memStream.Position));
        }

        /// <summary>
        /// Walks the bytes from last to first, so the final byte lands in the lowest digit, and
        /// filledBits counts the bits already filled in the current top digit. With DigitBits of
        /// 28, three bytes bring filledBits to 24. The fourth byte then puts its low 4 bits into
        /// bits 24–27 and starts a new digit with its high 4 bits, leaving filledBits at 4.
        /// </summary>
        public void fromArray(MemoryStream stream, int length)
        {
            int start = (int)stream.Position;
            int i = start + length;
            int filledBits = 0;
            int bitsPerByte = 8;
            DigitCount = 0;
            Sign = 0;
            while (--i >= start)
            {
                // Positions past the stream's length read as zero.
                int byteValue = i < stream.Length ? stream.ToArray()[i] : 0;
                if (filledBits == 0)
                {
                    Digits[DigitCount++] = byteValue;
                }
                else if (filledBits + bitsPerByte > DigitBits)
                {
                    Digits[DigitCount - 1] = (int)(Digits[DigitCount - 1]) | (byteValue & ((1 << (DigitBits - filledBits)) - 1)) << filledBits;
                    Digits[DigitCount++] = byteValue >> (DigitBits - filledBits);
                }
                else
                {
                    Digits[DigitCount - 1] = (int)(Digits[DigitCount - 1]) | byteValue << filledBits;
                }
                filledBits += bitsPerByte;
                if (filledBits >= DigitBits)
                {
                    filledBits -= DigitBits;
                }
            }
            clamp();
            // Leaves the stream just after the consumed bytes, capped at its length.
            stream.Position = Math.Min(start + length, stream.Length);
        }

        public void clamp()
        {
            // The fill is 0 for a non-negative value and DigitMask for a negative one, so
            // redundant top digits are dropped in both cases.
            int fill = Sign & DigitMask;
            for (; DigitCount > 0 && (int)(Digits[DigitCount - 1]) == fill; )
                DigitCount--;
        }
        public static BigInteger CreateFromInt(int value)
        {
            BigInteger b = new BigInteger();
            b.fromInt(value);
            return b;
        }

        /// <summary>
        /// Zero and -1 end with DigitCount 0, so Sign alone carries them. Other negatives are
        /// stored as value + DigitRadix, the two's-complement form in one digit.
        /// </summary>
        public void fromInt(int value)
        {
            DigitCount = 1;
            Sign = value < 0 ? -1 : 0;
            if (value > 0)
                Digits[0]= value;
            else if (value < -1)
                Digits[0] =  value + DigitRadix;
            else
                DigitCount = 0;
        }

        public BigInteger shiftLeft(int bits)
        {
            BigInteger r;
            r = new BigInteger();
            if (bits < 0) rShiftTo(-bits, r); else lShiftTo(bits, r);
            return r;
        }

        /// <summary>
        /// Drops digitShift whole digits, then moves each remaining digit down bitShift bits. The
        /// low bitShift bits of each source digit go into the top of the previous result digit.
        /// </summary>
        public void rShiftTo(int bits, BigInteger result)
        {
            int digitShift, carryShift, lowMask;
            int bitShift;
            result.Sign = Sign;
            digitShift = bits / DigitBits;
            if (digitShift >= DigitCount)
            {
                result.DigitCount = 0;
                return;
            }
            bitShift = bits % DigitBits;
            carryShift = DigitBits - bitShift;
            lowMask = (1 << bitShift) - 1;
            while (result.Digits.Count < DigitCount - digitShift) result.Digits.Add(0);
            result.Digits[0]= (int)(Digits[digitShift]) >> bitShift;
            for (int i = digitShift + 1; i < DigitCount; ++i)
            {
                result.Digits[i - digitShift - 1]= (int)(result.Digits[i - digitShift - 1]) | ((int)(Digits[i]) & lowMask) << carryShift;
                result.Digits[i - digitShift]= (int)(Digits[i]) >> bitShift;
            }
            if (bitShift > 0)
                result.Digits[DigitCount - digitShift - 1]= (int)(result.Digits[DigitCount - digitShift - 1]) | (Sign & lowMask) << carryShift;
            result.DigitCount = DigitCount - digitShift;
            result.clamp();
        }
        /// <summary>
        /// Goes from the top digit down. Output digit i+digitShift+1 takes the high bitShift bits of
        /// source digit i, ORed with the low bits of the digit above, which arrive through carry.
        /// The last carry becomes digit digitShift, and the digitShift digits below it are zero, so
        /// the count can run one high until clamp trims it.
        /// </summary>
        public void lShiftTo(int bits, BigInteger result)
        {
            int carryShift, lowMask, digitShift, carry;
            int bitShift;
            bitShift = bits % DigitBits;
            carryShift = DigitBits - bitShift;
            lowMask = (1 << carryShift) - 1;
            digitShift = bits / DigitBits;
            carry = Sign << bitShift & DigitMask;
            while (result.Digits.Count <= DigitCount + digitShift) result.Digits.Add(0);
            for (int i = DigitCount - 1; i >= 0; --i)
            {
                result.Digits[i + digitShift + 1]= (int)(Digits[i]) >> carryShift | carry;
                carry = ((int)(Digits[i]) & lowMask) << bitShift;
            }
            for (int i = digitShift -1; i >= 0; --i)
            {
                result.Digits[i]= 0;
            }
            result.Digits[digitShift] = carry;
            result.DigitCount = DigitCount + digitShift + 1;
            result.Sign = Sign;
            result.clamp();
        }

        public BigInteger Or(BigInteger other)
        {
            BigInteger result =null;
            result = new BigInteger();
            bitwiseTo(other, (x, y) => x | y, result);
            return result;
        }
        
        /// <summary>
        /// Applies op digit by digit into result; past the shorter operand's top digit its sign
        /// fill stands in for its digits, and the signs combine by the same op.
        /// </summary>
        protected void bitwiseTo(BigInteger other, Func<int, int, int> op, BigInteger result)
        {
            int count = Math.Max(DigitCount, other.DigitCount);
            while (result.Digits.Count < count) result.Digits.Add(0);
            for (int i = 0; i < count; ++i)
                result.Digits[i] = op(i < DigitCount ? (int)(Digits[i]) : Sign & DigitMask, i < other.DigitCount ? (int)(other.Digits[i]) : other.Sign & DigitMask);
            result.DigitCount = count;
            result.Sign = op(Sign, other.Sign);
            result.clamp();
        }
    }
}
