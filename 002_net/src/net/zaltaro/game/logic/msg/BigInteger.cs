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
            Digits.Add((Object)(0));
            Digits.Add((Object)(0));
            Digits.Add((Object)(0));
            Digits.Add((Object)(0));
            Digits.Add((Object)(0));
            Digits.Add((Object)(0));
            Digits.Add((Object)(0));
            Digits.Add((Object)(0));
            Digits.Add((Object)(0));
            Digits.Add((Object)(0));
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
        /// Treats all bytes from the stream's current position to its end as one unsigned
        /// big-endian number.
        /// </summary>
        public BigInteger(byte[] hValue)
        {
            Digits = new System.Collections.ArrayList();
            Initialize(this);
            for (int n = 0; n * DigitBits < hValue.Length * 8; n++)
                Digits.Add(0);
            System.IO.MemoryStream memStream = new System.IO.MemoryStream(hValue);
            int hexValue = (int)(memStream.Length - memStream.Position);
            fromArray(memStream, hexValue);
        }

        /// <summary>
        /// Walks the bytes from last to first, so the final byte lands in the lowest digit, and v
        /// counts the bits already filled in the current top digit. With DigitBits of 28, three
        /// bytes bring v to 24. The fourth byte then puts its low 4 bits into bits 24–27 and starts
        /// a new digit with its high 4 bits, leaving v at 4.
        /// </summary>
        public void fromArray(MemoryStream Hex, int HexValue)
        {
            int start = (int)(Hex.Position);
            int i = start + HexValue;
            int v = 0;
            int bitsPerByte = 8;
            DigitCount = 0;
            Sign = 0;
            while (--i >= start)
            {
                // Positions past the stream's length read as zero.
                int by = i < Hex.Length ? (Hex.ToArray())[i] : 0;
                if (v == 0)
                {
                    Digits[DigitCount++] = by;
                }
                else if (v + bitsPerByte > DigitBits)
                {
                    Digits[DigitCount - 1] = (int)(Digits[DigitCount - 1]) | (by & ((1 << (DigitBits - v)) - 1)) << v;
                    Digits[DigitCount++] = by >> (DigitBits - v);
                }
                else
                {
                    Digits[DigitCount - 1] = (int)(Digits[DigitCount - 1]) | by << v;
                }
                v += bitsPerByte;
                if (v >= DigitBits)
                {
                    v -= DigitBits;
                }
            }
            clamp();
            // Leaves the stream just after the consumed bytes, capped at its length.
            Hex.Position = Math.Min(start + HexValue, Hex.Length);
        }

        public void clamp()
        {
            // The fill is 0 for a non-negative value and DigitMask for a negative one, so
            // redundant top digits are dropped in both cases.
            int v = Sign & DigitMask;
            for (; DigitCount > 0 && (int)(Digits[DigitCount - 1]) == v; )
                DigitCount--;
        }
        /// <summary>
        /// The argument becomes the numeric value, not a digit count.
        /// </summary>
        public static BigInteger CreateOfLength(int length)
        {
            BigInteger b = new BigInteger();
            b.fromInt(length);
            return b;
        }

        /// <summary>
        /// Zero and -1 end with DigitCount 0, so Sign alone carries them. Other negatives are
        /// stored as Hex + DigitRadix, the two's-complement form in one digit.
        /// </summary>
        public void fromInt(int Hex)
        {
            DigitCount = 1;
            Sign = Hex < 0 ? -1 : 0;
            if (Hex > 0)
                Digits[0]= Hex;
            else if (Hex < -1)
                Digits[0] =  Hex + DigitRadix;
            else
                DigitCount = 0;
        }

        public BigInteger shiftLeft(int length)
        {
            BigInteger r;
            r = new BigInteger();
            if (length < 0) rShiftTo(-length, r); else lShiftTo(length, r);
            return r;
        }

        /// <summary>
        /// Drops b whole digits, then moves each remaining digit down o bits. The low o bits of
        /// each source digit go into the top of the previous result digit.
        /// </summary>
        public void rShiftTo(int HexValue, BigInteger Hex)
        {
            int b, v, by;
            int o;
            Hex.Sign = Sign;
            b = HexValue / DigitBits;
            if (b >= DigitCount)
            {
                Hex.DigitCount = 0;
                return;
            }
            o = HexValue % DigitBits;
            v = DigitBits - o;
            by = (1 << o) - 1;
            while (Hex.Digits.Count < DigitCount - b) Hex.Digits.Add(0);
            Hex.Digits[0]= (int)(Digits[b]) >> o;
            for (int i = b + 1; i < DigitCount; ++i)
            {
                Hex.Digits[i - b - 1]= (int)(Hex.Digits[i - b - 1]) | ((int)(Digits[i]) & by) << v;
                Hex.Digits[i - b]= (int)(Digits[i]) >> o;
            }
            if (o > 0)
                Hex.Digits[DigitCount - b - 1]= (int)(Hex.Digits[DigitCount - b - 1]) | (Sign & by) << v;
            Hex.DigitCount = DigitCount - b;
            Hex.clamp();
        }
        /// <summary>
        /// Goes from the top digit down. Output digit i+do_+1 takes the high hex1 bits of source
        /// digit i, ORed with the low bits of the digit above, which arrive through carry. The last
        /// carry becomes digit do_, and the do_ digits below it are zero, so the count can run one
        /// high until clamp trims it.
        /// </summary>
        public void lShiftTo(int HexValue, BigInteger Hex)
        {
            int v, by, do_, carry;
            int hex1;
            hex1 = HexValue % DigitBits;
            v = DigitBits - hex1;
            by = (1 << v) - 1;
            do_ = HexValue / DigitBits;
            carry = Sign << hex1 & DigitMask;
            while (Hex.Digits.Count <= DigitCount + do_) Hex.Digits.Add(0);
            for (int i = DigitCount - 1; i >= 0; --i)
            {
                Hex.Digits[i + do_ + 1]= (int)(Digits[i]) >> v | carry;
                carry = ((int)(Digits[i]) & by) << hex1;
            }
            for (int i = do_ -1; i >= 0; --i)
            {
                Hex.Digits[i]= 0;
            }
            Hex.Digits[do_] = carry;
            Hex.DigitCount = DigitCount + do_ + 1;
            Hex.Sign = Sign;
            Hex.clamp();
        }

        public BigInteger Or(BigInteger length)
        {
            BigInteger result =null;
            result = new BigInteger();
            bitwiseTo(length, (x, y) => x | y, result);
            return result;
        }
        
        /// <summary>
        /// Applies op digit by digit into Hex2; past the shorter operand's top digit its sign fill
        /// stands in for its digits, and the signs combine by the same op.
        /// </summary>
        protected void bitwiseTo(BigInteger Hex1, Func<int, int, int> op, BigInteger Hex2)
        {
            int t = Math.Max(DigitCount, Hex1.DigitCount);
            while (Hex2.Digits.Count < t) Hex2.Digits.Add(0);
            for (int i = 0; i < t; ++i)
                Hex2.Digits[i] = op(i < DigitCount ? (int)(Digits[i]) : Sign & DigitMask, i < Hex1.DigitCount ? (int)(Hex1.Digits[i]) : Hex1.Sign & DigitMask);
            Hex2.DigitCount = t;
            Hex2.Sign = op(Sign, Hex1.Sign);
            Hex2.clamp();
        }
    }
}
