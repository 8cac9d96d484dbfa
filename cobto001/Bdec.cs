using System;
using System.Globalization;
using System.Numerics;

namespace cobto001 {

    /// <summary>
    /// Arbitrary-precision decimal for the long decimal types 50/51: an unscaled BigInteger and the
    /// number of digits after the point. The text form is plain digits, a '.' before the fraction
    /// and '-' when negative, as set_bigdec splits it.
    /// </summary>
    public struct Bdec {
        private BigInteger unscaled;
        private int scale;

        public static explicit operator Bdec(decimal d) {
            return (Bdec)d.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads "+0012.50", "-7" or "123456789012345678901234567890.996". The fraction keeps its
        /// digits, trailing zeros included.
        /// </summary>
        public static explicit operator Bdec(string s) {
            string t = s.Trim();
            int ten = t.IndexOf('.');
            Bdec b;
            b.scale = 0;
            if (ten >= 0) {
                b.scale = t.Length - ten - 1;
                t = t.Remove(ten, 1);
            }
            b.unscaled = BigInteger.Parse(t, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture);
            return b;
        }

        // Brings both values to the larger scale, so their unscaled parts can be added or compared.
        private static void align(Bdec a, Bdec b, out BigInteger x, out BigInteger y, out int sc) {
            sc = Math.Max(a.scale, b.scale);
            x = a.unscaled * BigInteger.Pow(10, sc - a.scale);
            y = b.unscaled * BigInteger.Pow(10, sc - b.scale);
        }

        public static Bdec operator +(Bdec a, Bdec b) {
            Bdec r;
            align(a, b, out BigInteger x, out BigInteger y, out r.scale);
            r.unscaled = x + y;
            return r;
        }

        private static int compare(Bdec a, Bdec b) {
            align(a, b, out BigInteger x, out BigInteger y, out int sc);
            return x.CompareTo(y);
        }

        public static bool operator <(Bdec a, Bdec b)  { return compare(a, b) < 0; }
        public static bool operator >(Bdec a, Bdec b)  { return compare(a, b) > 0; }
        public static bool operator ==(Bdec a, Bdec b) { return compare(a, b) == 0; }
        public static bool operator !=(Bdec a, Bdec b) { return compare(a, b) != 0; }

        public override string ToString() {
            string digits = BigInteger.Abs(unscaled).ToString(CultureInfo.InvariantCulture);
            if (scale > 0) {
                digits = digits.PadLeft(scale + 1, '0');
                digits = digits.Insert(digits.Length - scale, ".");
            }
            return unscaled.Sign < 0 ? "-" + digits : digits;
        }
    }
}
