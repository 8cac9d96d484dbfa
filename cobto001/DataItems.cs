/*
 * Keeps the current text of COBOL-style data items in shared static hashtables, driven by
 * definitions in DataDefinitions that Hdd_con_get and Hdd_con_get2 load into static fields, so the
 * most recent load decides which _Keta, Scale and _Type later code sees. The typed setters fit a
 * value to the item's width, sign and scale, handle overflow through size_error, store the text
 * with set_val and then call Set_oya. Set_oya splices the text into the top-level record text and
 * refreshes every item sharing those bytes, along with their typed copies in Hvar_sn. value_set
 * has to run first, because it builds the byte maps Hoya01 and Hoya00 (through oya01_offset and
 * occurs_calc) that Set_oya relies on. Record_var_set separately flattens a record's children into
 * key and width lists in Hoff.
 */
using System;
using System.Collections;
using System.Numerics;

namespace cobto001 {

    /// <summary>
    /// Every member is static, so all callers share one set of tables and one set of definition
    /// fields, and any call that loads another definition changes the fields a caller sees
    /// afterwards.
    /// </summary>
    public static class DataItems {

        public static int LOG = 0;

        /// <summary>
        /// Maps an item name to ten '|'-separated fields, read by position in this order: Level,
        /// Picture, _Redf, _Ocurs, Parent, _Ocurs_set, _Offs, _Keta, Scale, _Type.
        /// </summary>
        public static System.Collections.Hashtable DataDefinitions = new System.Collections.Hashtable();
        /// <summary>
        /// Lists an item's children as '|'-separated entries; child_offset_r takes each child name
        /// from between the first '(' and the last character of the entry.
        /// </summary>
        public static System.Collections.Hashtable Hchild      = new System.Collections.Hashtable();
        /// <summary>
        /// Current fixed-width text of each item, keyed by name, or by name=subscripts for array
        /// elements such as "X=1:0"; a top-level record's entry is the buffer that Set_oya splices
        /// into.
        /// </summary>
        public static System.Collections.Hashtable Hval        = new System.Collections.Hashtable();
        /// <summary>
        /// Filled by Record_var_set: the record name maps to its flattened item keys and name+'*'
        /// maps to their widths, both '|'-separated in the same order.
        /// </summary>
        public static System.Collections.Hashtable Hoff        = new System.Collections.Hashtable();
        public static System.Collections.Hashtable Hsele       = new System.Collections.Hashtable();
        public static System.Collections.Hashtable Hsele2      = new System.Collections.Hashtable();
        public static System.Collections.Hashtable Hredf       = new System.Collections.Hashtable();
        /// <summary>
        /// Built by oya01_offset: item key -&gt; "top|start|end|key", where start and end are
        /// 8-digit inclusive positions inside the top-level record.
        /// </summary>
        private static System.Collections.Hashtable Hoya01     = new System.Collections.Hashtable();
        /// <summary>
        /// Reverse of Hoya01: "top|position" -&gt; '|'-separated keys of every item covering that
        /// character; Set_oya uses it to find overlapping items.
        /// </summary>
        private static System.Collections.Hashtable Hoya00     = new System.Collections.Hashtable();

        public static string Level;//01       
        public static string Picture;//PIC 9X(5)
        public static string _Redf;//redefine
        public static string _Ocurs;//occurs 2　3：2　4：3：2
        public static string Parent;//親の変数名

        public static string _Ocurs_set;//occurs時に使う添え字　この変数の時は10:1:2
        public static int    _Offs;//offset
        public static int _Keta;//桁数
        public static int Scale;//小数桁数（桁数-小数桁数が整数桁です）

        /// <summary>
        /// data_type_set files values under the tens digit of this code; set_bigint and set_bigdec
        /// treat 41 and 51 as signed.
        /// </summary>
        public static int _Type;//数値pic 9 s9 の 判定

        /// <summary>
        /// One-shot: every numeric setter resets it to 0, so it has to be set again before each
        /// rounded move.
        /// </summary>
        public static int RoundingFlag = 0;   //rounded [=1になると、桁あふれは四捨五入します
        /// <summary>
        /// When 1, size_error replaces an overflowing value and the setter stores nothing;
        /// otherwise the truncated digits are stored.
        /// </summary>
        public static int SizeCheckEnabled = 0;   //size error [=1になると、桁あふれは初期値を設定します。
        /// <summary>
        /// Each numeric setter clears it before formatting, so it only reflects the latest move.
        /// </summary>
        public static int _SZ_ERR=0; //桁あふれ発生時に1
        /// <summary>
        /// Typed copies written by data_type_set under "&lt;digit&gt;^key"; text items keep their
        /// value as given, while numeric items must pass isNumber or become zeros.
        /// </summary>
        public static System.Collections.Hashtable Hvar_sn = new System.Collections.Hashtable();
        //型別の値格納

        private static long        Zlo=0;
        /// <summary>
        /// Zlo, Zdc, Zbi and Zbe serve as ref targets for the size_error outputs that a given
        /// setter does not need.
        /// </summary>
        private static decimal     Zdc = 0;
        private static BigInteger  Zbi = 0;
        private static Bdec        Zbe = (Bdec)0;

        /// <summary>
        /// Resets the shared definition fields to "" and -1, then fills them from the item's ten
        /// fields. An unknown name prints a message and ends the process with exit code 0. A
        /// definition with fewer than ten fields, or a non-numeric offset, digit count, scale or
        /// type, throws.
        /// </summary>
        public static void Hdd_con_get(string var_name) {
            Level      = "";
            Picture    = "";
            _Redf      = "";
            _Ocurs     = "";
            Parent     = "";
            _Ocurs_set = "";
            _Offs      = -1;
            _Keta      = -1;
            Scale      = -1;
            _Type      = -1;

            if (!DataDefinitions.ContainsKey(var_name)) {
                Console.WriteLine("Hdd_con_get ERR! Hddない？ " + var_name);
                Environment.Exit(0);
            }
            string wk = (string)DataDefinitions[var_name];

            string[] sp = wk.Split('|');

            Level   = sp[0];
            Picture = sp[1];
            _Redf   = sp[2];
            _Ocurs  = sp[3];
            Parent  = sp[4];
            _Ocurs_set  = sp[5];
            _Offs       = int.Parse(sp[6]);
            _Keta       = int.Parse(sp[7]);
            Scale       = int.Parse(sp[8]);
            _Type       = int.Parse(sp[9]);
        }//Hdd_con_get

        /// <summary>
        /// Same as Hdd_con_get, but also hands back the split fields, so a setter keeps its own
        /// copy of Picture and _Keta that later reloads of the shared fields do not change.
        /// </summary>
        public static void Hdd_con_get2(string var_name, ref string[] sp) {
            Level = "";
            Picture = "";
            _Redf = "";
            _Ocurs = "";
            Parent = "";
            _Ocurs_set = "";
            _Offs = -1;
            _Keta = -1;
            Scale = -1;
            _Type = -1;

            if (!DataDefinitions.ContainsKey(var_name)) {
                Console.WriteLine("Hdd_con_get2 ERR! Hddない？ " + var_name);
                Environment.Exit(0);
            }
            string wk = (string)DataDefinitions[var_name];

            sp = wk.Split('|');

            Level = sp[0];
            Picture = sp[1];
            _Redf = sp[2];
            _Ocurs = sp[3];
            Parent = sp[4];
            _Ocurs_set = sp[5];
            _Offs = int.Parse(sp[6]);
            _Keta = int.Parse(sp[7]);
            Scale = int.Parse(sp[8]);
            _Type = int.Parse(sp[9]);
        }//Hdd_con_get2

        /// <summary>
        /// When SizeCheckEnabled is 1, replaces the output chosen by kb (2 long, 3 decimal, 4
        /// BigInteger, 5 Bdec) with the item's value in Hval, or with zero when there is none. It
        /// then sets _SZ_ERR and returns true, so the caller stores nothing. Otherwise it clears
        /// _SZ_ERR and returns false, and the caller stores the truncated value.
        /// </summary>
        public static bool size_error(int kb, string inp, ref long lval, ref decimal dval, ref BigInteger bval, ref Bdec eval, string occs) {
            if (SizeCheckEnabled == 1) {
                //size 桁あふれは初期値を設定して処理を続ける
                string wk = "";
                // occs only labels the message; the Hval lookup below uses the bare name, even for
                // array items.
                if (occs == "") {
                    wk = inp;
                }
                else {
                    wk = inp + '=' + occs;
                }
                if (!Hval.ContainsKey(inp)) {
                    Console.WriteLine("size_error桁あふれですが、初期値がないのでゼロとします " + wk);
                    if (kb == 2)             { lval = 0  ; } //2:long
                    else if (kb == 3)        { dval = 0  ; } //3:decimal
                    else if (kb == 4)        { bval = 0  ; } //4:BigInteger
                    else if (kb == 5)        { eval = (Bdec)0  ; } //5:BigDecimal
                }
                else {
                    // The stored text is parsed by the target type, so it must be in that type's
                    // numeric form; for example, "+0042" parses to 42 for a long.
                    string vbiti = (string)Hval[inp];
                    if (kb == 2)             { lval = long.Parse(vbiti); } //2:long
                    else if (kb == 3)        { dval = decimal.Parse(vbiti); } //3:decimal
                    else if (kb == 4)        { bval = BigInteger.Parse(vbiti); } //4:BigInteger
                    else if (kb == 5)        { eval = (Bdec)vbiti; } //5:BigDecimal
                }
                _SZ_ERR = 1;
                return true;
             }
            else {
                _SZ_ERR = 0;
                return false;
            }
        }//size_error

        /// <summary>
        /// Fits text to the item's width by padding with spaces or cutting on the right; with width
        /// 5, "AB" becomes "AB   " and "ABCDEFG" becomes "ABCDE". It then stores and propagates the
        /// text, and the caller's variable receives the fitted text through ref.
        /// </summary>
        public static void set_string(string inp,ref string aval, string occs) {
            _SZ_ERR = 0;
            // Rounding applies only to numbers, so a pending request is dropped here rather than
            // carried over to the next numeric move.
            if (RoundingFlag == 1) { RoundingFlag = 0; }//この変数は数値限定

            string[] sp = new string[10];
            Hdd_con_get2(inp,ref sp);

            //データ定義の確認
            if (_Ocurs_set == "0" && occs != "") {
                // A subscript given for a non-array item is only reported and then dropped, so the
                // value goes to the plain key.
                Console.WriteLine("set_string ERR? 配列でないが occs あり？ " + inp + " " + occs);
                occs = ""; 
            }//配列でないが occs あり？
            if (_Ocurs_set != "0" && occs == "") {
                // An array item without subscripts cannot be keyed in Hval, so the process ends.
                Console.WriteLine("set_string ERR! 配列だがが occs なし！？ " + inp);
                Environment.Exit(0);
            }//配列だがが occs なし！？

            int keta = _Keta;

            if (aval == null) { Console.WriteLine("string set ERR! inp NULL？ "+inp); Environment.Exit(0); }

            if (aval.Length != keta){
                if (aval.Length < keta) {
                    string rx = new string(' ', keta - aval.Length);
                    aval = aval + rx;
                }
                else if (aval.Length > keta) {
                    aval = aval.Substring(0, keta);
                }
            }
            // set_val must come first, because Set_oya reads the value back from Hval rather than
            // from aval.
            set_val(inp,sp,aval, occs);
            Set_oya(inp, aval, occs);
        }//set_string

        /// <summary>
        /// Formats a long with "D" zero padding. Pictures containing s use _Keta-1 digits plus a
        /// '+' or '-' character; others use _Keta digits and no sign. Excess digits keep the
        /// rightmost ones, so 123456 into four unsigned digits gives "3456", unless size_error
        /// replaces the value.
        /// </summary>
        public static void set_long(string inp,ref long aval, string occs) {
            // Whole numbers have nothing to round, so the request is cleared and a message is
            // printed.
            if (RoundingFlag == 1) {
                RoundingFlag = 0; Console.WriteLine("9(n),s9(n):long型は四捨五入できない！、対応が必要です！ " + inp + " " + occs + " " + aval);
            }

            string[] sp = new string[10];
            Hdd_con_get2(inp, ref sp);

            //データ定義の確認
            if (_Ocurs_set == "0" && occs != "") {
                Console.WriteLine("set_long ERR? 配列でないが occs あり？ " + inp + " " + occs);
                occs = ""; 
            }//配列でないが occs あり？
            if (_Ocurs_set != "0" && occs == "") {
                Console.WriteLine("set_long ERR! 配列だがが occs なし！？ " + inp);
                Environment.Exit(0);
            }//配列だがが occs なし！？

            long wk       = aval;
            string b      = "";
            string s2     = "";
            int wkketa    = 0;
            int ketacalc  = 0;
            int ketacalc2 = 0;
            _SZ_ERR       = 0;

            // The digit count is the length of the absolute value's digits, so zero counts as one
            // digit.
            if (wk < 0) { wk = wk * -1; }

            if (wk == 0) {
                ketacalc = 1;//ゼロは1桁
            }
            else {
                ketacalc = wk.ToString().Length;//値の桁数
            }

            int kes = _Keta;//桁数

            if (sp[1].IndexOf("s") >= 0) {//符合付は符号を除くため桁数-1で判定する
                wkketa = kes - 1;
                if (ketacalc > wkketa)   { ketacalc2 = 1; }
                // For example, -42 with _Keta 5 gives wkketa 4; "D4" yields "-0042", the '-' is
                // stripped and put back, and the result is "-0042", exactly _Keta characters.
                string rx = "D" + wkketa.ToString();
                b  = aval.ToString(rx);
                s2 = b;
                s2 = s2.Replace("-", "");
                if (s2.Length > wkketa) {
                    ketacalc2 = 1;
                    // Remove drops leading characters, so only the low-order wkketa digits remain.
                    s2        = s2.Remove(0, s2.Length - wkketa);
                }
                if (b.IndexOf("-") >= 0) { s2 = "-" + s2; }
                else                     { s2 = "+" + s2; }
                b = s2;
            }
            else {
                // A negative value for an unsigned picture is reported, and its sign is dropped
                // before formatting.
                if (aval < 0) { Console.WriteLine("負数？調査して下さい！e " + inp + " " + sp[1] + " " + aval); aval = aval * -1; }
                wkketa = kes;
                if (ketacalc > wkketa){ ketacalc2 = 1; }
                string rx = "D" + wkketa.ToString();
                b = aval.ToString(rx);
                s2 = b;
                s2 = s2.Replace("-", "");
                if (s2.Length > wkketa) {
                    ketacalc2 = 1;
                    s2 = s2.Remove(0, s2.Length - wkketa);
                }
                b = s2;
            }

            if (ketacalc2 > 0) {
                // On a handled overflow, aval already holds the replacement, and nothing is stored
                // or propagated.
                if (size_error(2, inp, ref aval, ref Zdc, ref Zbi, ref Zbe, occs)) {
                    return;
                }
            }

            // long.Parse accepts the leading '+' or '-', so b turns back into the value actually
            // stored, which the caller receives through aval.
            long lval = long.Parse(b);
            if (aval != lval){ aval = lval; }

            set_val(inp,sp,b, occs);
            Set_oya(inp, b, occs);
        }//set_long

        /// <summary>
        /// Formats a decimal as fixed-point text with Scale places, where _Keta counts every
        /// character, including the point and, for s pictures, the sign. Without a rounding
        /// request, the value is first cut toward zero at Scale places; with one, the flag is
        /// cleared and only the "F" format rounds.
        /// </summary>
        public static void set_decimal(string inp,ref decimal aval, string occs) {
            string[] sp = new string[10];
            Hdd_con_get2(inp, ref sp);

            //データ定義の確認
            if (_Ocurs_set == "0" && occs != "") {
                Console.WriteLine("set_decimal ERR? 配列でないが occs あり？ " + inp + " " + occs);
                occs = "";
            }//配列でないが occs あり？
            if (_Ocurs_set != "0" && occs == "") {
                Console.WriteLine("set_decimal ERR! 配列だがが occs なし！？ " + inp);
                Environment.Exit(0);
            }//配列だがが occs なし！？

            string b  = "";
            int kes   = _Keta;//全桁
            int den   = Scale;//小数点桁数
            int flg   = 0;
            _SZ_ERR   = 0;

            if (RoundingFlag == 0) {
                // With Scale 2, 12.349 * 100 = 1234.9 and Floor gives 1234, so 12.34; for -12.349,
                // Ceiling gives -1234, so -12.34, and both signs truncate toward zero.
                decimal hsn = (decimal)Math.Pow(10, den);
                if (aval > 0) { aval = (Math.Floor(aval * hsn)) / hsn; } else { aval = (Math.Ceiling(aval * hsn)) / hsn; }
            }
            else if (RoundingFlag == 1) {
                RoundingFlag = 0;
            }

            // Signed output is a sign character plus kes-1 characters, zero-padded on the left;
            // for example, 12.34 with _Keta 7 gives "+012.34".
            if (sp[1].IndexOf("s") >= 0) {
                string rx = "F" + den.ToString();
                b = aval.ToString(rx);
                if (b.IndexOf("-") >= 0) {
                    b = b.Replace("-", "");
                    if (b.Length == (kes - 1)) {
                        b = "-" + b;
                    }
                    else if (b.Length < (kes - 1)) {
                        b = "-" + new string('0', ((kes - 1) - b.Length)) + b;
                    }
                    else if (b.Length > (kes - 1)) {
                        flg = 1;
                        // Overflow keeps the rightmost kes-1 characters, so the fraction survives
                        // and the high integer digits are lost.
                        b = b.Remove(0, b.Length - (kes - 1));
                        b = "-" + b;
                    }
                }
                else {
                    if (b.IndexOf("+") >= 0) { b = b.Replace("+", ""); }

                    if (b.Length == (kes - 1)) {
                        b = "+" + b;
                    }
                    else if (b.Length < (kes - 1)) {
                        b = "+" + new string('0', ((kes - 1) - b.Length)) + b;
                    }
                    else if (b.Length > (kes - 1)) {
                        flg = 1;
                        b = b.Remove(0, b.Length - (kes - 1));
                        b = "+" + b;
                    }
                }
            }
            else {
                // Unsigned output drops any sign and fills all _Keta characters.
                string rx = "F" + den.ToString();
                b = aval.ToString(rx);
                if (b.IndexOf("-") >= 0) { b = b.Replace("-", ""); }
                if (b.IndexOf("+") >= 0) { b = b.Replace("+", ""); }

                if (b.Length != kes) {
                    if (b.Length < kes) {
                        b = new string('0', (kes - b.Length)) + b;
                    }
                    else if (b.Length > kes) {
                        flg = 1; b = b.Remove(0, b.Length - kes);
                    }
                }
            }

            //桁溢れしていたら処理
            if (flg > 0) {
                if (size_error(3, inp, ref Zlo, ref aval, ref Zbi, ref Zbe, occs)) {
                    return;
                }
            }

            // decimal.Parse reads the sign and point back, so the caller's aval ends up holding
            // the stored value.
            decimal ww = decimal.Parse(b); 
            if (aval != ww) { aval = ww; }

            set_val(inp, sp, b, occs);
            Set_oya(inp, b, occs);
        }//set_decimal

        /// <summary>
        /// Works like set_long, but for BigInteger: type 41 gives _Keta-1 digits plus a sign
        /// character, and other types give _Keta digits. Excess digits are cut on the left and
        /// short values are zero-padded; for example, -12345 with _Keta 4 and type 41 keeps "345"
        /// and stores "-345".
        /// </summary>
        public static void set_bigint(string inp, ref BigInteger aval, string occs) {
            if (RoundingFlag == 1) {
                RoundingFlag = 0; Console.WriteLine("9(n),s9(n):BigInteger型は四捨五入できない！、対応が必要です！ " + inp + " " + occs + " " + aval);
            }

            string[] sp = new string[10];
            Hdd_con_get2(inp, ref sp);

            //データ定義の確認
            if (_Ocurs_set == "0" && occs != "") {
                Console.WriteLine("set_bigint ERR? 配列でないが occs あり？ " + inp + " " + occs);
                occs = "";
            }//配列でないが occs あり？
            if (_Ocurs_set != "0" && occs == "") {
                Console.WriteLine("set_bigint ERR! 配列だがが occs なし！？ " + inp);
                Environment.Exit(0);
            }//配列だがが occs なし！？

            int stype   = 0;
            if (aval < 0) {stype=1; }
            int ketacalc=0;
            _SZ_ERR = 0;

            string s2 = aval.ToString();
            // Only the digits are measured and fitted; stype remembers the sign for type 41.
            if (s2[0] == '-' || s2[0] == '+') { s2 = s2.Substring(1); }
            int maxbn = s2.Length;

            if (_Type == 41) {
                if ((_Keta - 1) < maxbn) {
                    ketacalc   = 1;
                    s2 = s2.Substring(maxbn - (_Keta-1));
                }
                else if ((_Keta - 1) > maxbn) {
                    s2 = s2.PadLeft((_Keta-1),'0');
                }
                if (stype == 1) { s2  = '-' + s2; }else { s2  = '+' + s2; }
            }
            else {
                if ((_Keta) < maxbn) {
                    ketacalc   = 1;
                    s2 = s2.Substring(maxbn - (_Keta));
                }
                else if ((_Keta) > maxbn) {
                    s2 = s2.PadLeft((_Keta),'0');
                }
            }

            if (ketacalc > 0) {
                if (size_error(4, inp, ref Zlo, ref Zdc, ref aval, ref Zbe, occs)) {
                    return;
                }
            }

            BigInteger bval=BigInteger.Parse(s2);
            if (aval!=bval) { aval = bval; }

            set_val(inp, sp, s2, occs);
            Set_oya(inp, s2, occs);
        }//set_bigint

        /// <summary>
        /// Works from the Bdec's string form split at '.': the fraction is fitted to Scale, and the
        /// integer part is fitted to what is left of _Keta after the sign (type 51) and the point
        /// (Scale above 0). For example, if ToString gives "-12.5" with _Keta 8, Scale 2 and type
        /// 51, the integer width is 8-2-2 = 4, giving "-0012.50".
        /// </summary>
        public static void set_bigdec(string inp, ref Bdec aval, string occs) {
            string[] sp = new string[10];
            Hdd_con_get2(inp, ref sp);

            //データ定義の確認
            if (_Ocurs_set == "0" && occs != "") {
                Console.WriteLine("set_bigdec ERR? 配列でないが occs あり？ " + inp + " " + occs);
                occs = "";
            }//配列でないが occs あり？
            if (_Ocurs_set != "0" && occs == "") {
                Console.WriteLine("set_bigdec ERR! 配列だがが occs なし！？ " + inp);
                Environment.Exit(0);
            }//配列だがが occs なし！？

            //Scaleは小数点以下の桁数
            //_Ketaは全桁数

            int stype = 0;
            if (aval < (Bdec)0) { stype = 1; }

            int ketacal=0;
            string s2 = "";

            string s3="";
            string[] si;
            string s1 = aval.ToString();
            if (s1.IndexOf(".") >= 0) { //小数点あり
                si = s1.Split('.');
                s2 = si[0];
                s3 = si[1];
            }
            else {
                s2 = s1;
            }
            _SZ_ERR = 0;

            //SETしようとしている小数桁数がScaleより大きいと切る
            if (RoundingFlag == 0) {
                // Without a rounding request, the fraction is cut on the right or padded with
                // zeros on the right.
                if (s3.Length > Scale) {
                    s3 = s3.Substring(0, Scale);
                }
                else if (s3.Length < Scale) {
                    s3 = s3.PadRight(Scale, '0');
                }
            }
            else if (RoundingFlag == 1) {
                if (s3.Length > Scale) {
                    // When the first dropped digit is 5 or more, one unit in the last kept place
                    // is added with the value's sign, then the text is split again and cut; with
                    // Scale 2, 1.235 becomes 1.245 and is cut to 1.24.
                    if (s3[Scale] >= '5') {//四捨五入する
                        decimal nyu = 1 / (decimal)Math.Pow(10, Scale);
                        if (stype == 1) {//aval がマイナスの場合は、ここでマイナスにする
                            nyu = -nyu;
                        }
                        aval = aval + (Bdec)nyu;

                        s1 = aval.ToString();
                        if (s1.IndexOf(".") >= 0) { //小数点あり
                            si = s1.Split('.');
                            s2 = si[0];
                            s3 = si[1];
                        }
                        else {
                            s2 = s1;
                        }
                    }
                    s3 = s3.Substring(0, Scale);
                }
                else if (s3.Length < Scale) {
                    s3 = s3.PadRight(Scale, '0');
                }
                RoundingFlag = 0;//RD指定はクリアする
            }

            // The sign is stripped so that only digits are counted; stype adds it back for type
            // 51.
            if (s2[0] == '-' || s2[0] == '+') { s2 = s2.Substring(1); }//符号を除く

            int maxbn = s2.Length;
            int maxbn2 = 0;

            if (_Type == 51) {//符号付
                if (Scale == 0) {
                    maxbn2 = (_Keta - 1) - Scale;
                }
                else {
                    maxbn2 = (_Keta - 2) - Scale;//符号と小数点の分
                }
            }
            else {
                if (Scale == 0) {
                    maxbn2 = _Keta - Scale;
                }
                else {
                    maxbn2 = (_Keta - 1) - Scale;//小数点がひとつあるので
                }
            }

            // Too many integer digits are cut on the left and flagged as overflow; too few are
            // padded with zeros on the left.
            if (maxbn2 < maxbn) {
                ketacal = 1;
                s2 = s2.Substring(maxbn - maxbn2);
            }
            else if (maxbn2 > maxbn) {
                s2 = s2.PadLeft(maxbn2, '0');
            }

            //符号付は符号をつける
            if (_Type == 51) {
                if (stype == 1) { s2 = '-' + s2; } else { s2 = '+' + s2; }
            }

            // Reports a fraction left over when Scale is 0; in that case the fraction is not
            // written.
            if (Scale == 0 && s3!="") {
                Console.WriteLine("set_bigdec??? kes=0 & ds=''" +inp + " " + aval);
            }

            if (Scale == 0) {
                s1 = s2;
            }
            else {
                s1 = s2 + '.' + s3;
            }

            // The overflow check comes after the text is built but before anything is stored, so a
            // handled overflow leaves Hval unchanged.
            if (ketacal > 0) {
                if (size_error(5, inp, ref Zlo, ref Zdc, ref Zbi, ref aval, occs)) {
                    return;
                }
            }

            // An array element gets its typed copy written directly under name=subscripts and aval
            // is left as passed; for a plain item, aval is set to the stored text's value.
            if (occs != "") {
                data_type_set(inp + "=" + occs, _Type, s1, _Keta);
            }
            else {
                Bdec wbe = (Bdec)s1;
                if (aval != wbe) { aval = wbe; }
            }
            set_val(inp, sp, s1, occs);
            Set_oya(inp, s1, occs);
        }//set_bigdec
        /// <summary>
        /// Propagates an item's stored text through its top-level record. It fits Hval[key] to the
        /// item's width, writes it into the record text at the item's Hoya01 range and refreshes
        /// the record's typed copy. It then visits every position of that range and, through
        /// Hoya00, copies the matching slice of the record into each other item covering it. The
        /// value is read from Hval, so set_val or value_set must have stored it first.
        /// </summary>
        public static void Set_oya(string inp, string ss, string occ) {
            string wk;
            string oyas;
            string oyax;
            string oyav;
            string[] wksp;
            string[] stx;
            int stz;
            int endz;
            int stz2;
            int endz2;
            int ovflow;
            string wkkey;
            // Keys already refreshed in this call; an item spans many positions but is copied only
            // once.
            System.Collections.Hashtable Hush1 = new System.Collections.Hashtable();

            string salias = inp;//配列のときは添字付き
            Hdd_con_get(inp);
            string oca = _Ocurs_set;
            string oyamei = Parent;
            int ka = _Keta;
            // Parent "*" marks an item with no parent; its own text is the buffer scanned below.
            if (oyamei != "*") {
                if (oca != "0") {//配列
                    salias = inp + "=" + occ;
                }
                if(!Hval.ContainsKey(salias)) {
                    Console.WriteLine("Set_oya ERR! Hvalない？ " + salias);
                    Environment.Exit(0);
                }

                wk = (string)Hval[salias];
                int wklen = wk.Length;
                if (ka != wklen) {
                    if (ka < wklen)    { wk = wk.Substring(0, ka); }
                    if (ka > wklen)    { wk = wk.PadRight(ka, ' '); }
                    Hval[salias] = wk;
                }
                if (!Hoya01.ContainsKey(salias)) { Console.WriteLine("Set_oya ERR! Hoya01ない？ " + salias); Environment.Exit(0);  }

                oyas = (string)Hoya01[salias];
                stx = oyas.Split('|');
                oyax = stx[0];
                stz = int.Parse(stx[1]);
                endz = int.Parse(stx[2]);
                // The fourth field repeats the key, so a mismatch means the entry belongs to
                // another item, and the process ends.
                if (salias != stx[3]) {
                    Console.WriteLine("Set_oya ERR! Hoya01内変数名不一致？ " + salias + " <-> " + stx[3]);
                    Environment.Exit(0);
                }

                // Loading the record's definition here gives data_type_set the record's _Type,
                // _Keta and Scale; a record with no text yet starts as _Keta spaces.
                Hdd_con_get(oyax);
                if (!Hval.ContainsKey(oyax)) {
                    Hval[oyax] = new string(' ', _Keta);
                }

                oyav = (string)Hval[oyax];
                ovflow = endz - stz + 1;
                // For example, an item at 00000005..00000008 gives ovflow 4 (8 - 5 + 1), so record
                // characters 5 to 8 are replaced by the item's four characters.
                oyav = oyav.Remove(stz, ovflow).Insert(stz, wk);

                Hval[oyax] = oyav;
                data_type_set(oyax, _Type, oyav, _Keta);
            }
            else {
                // Here the item is itself the buffer, so the scan covers positions 0 to _Keta-1
                // and every item mapped inside it is refreshed.
                oyav = (string)Hval[inp];
                stz = 0;
                endz = ka - 1;
                oyax = inp;
            }

            //ここから子供のSET START
            for (int idx = stz; idx <= endz; idx++) {
                // Keys use 8-digit positions to match the format oya01_offset wrote, such as
                // "REC|00000005".
                wkkey = String.Format("{0}|{1:D8}", oyax, idx);

                if (Hoya00.ContainsKey(wkkey)) {
                    oyas = (string)Hoya00[wkkey];
                    wksp = oyas.Split('|');
                    foreach (var kouzoumei in wksp) {//自分自身は除く
                        if (kouzoumei != salias) {
                            if (!Hush1.ContainsKey(kouzoumei)) {
                                if (!Hoya01.ContainsKey(kouzoumei)) { Console.WriteLine("Set_oya ER? Hoya01ない？ " + kouzoumei); Environment.Exit(0); }

                                oyas = (string)Hoya01[kouzoumei];
                                stx = oyas.Split('|');
                                stz2 = int.Parse(stx[1]);
                                endz2 = int.Parse(stx[2]);

                                // Each overlapping item gets the record slice at its own range,
                                // whether it is a group above the changed item, a field inside it
                                // or another item sharing those characters.
                                Hval[kouzoumei] = wk = oyav.Substring(stz2, endz2 - stz2 + 1);

                                Hush1[kouzoumei] = "";

                                // Array keys carry subscripts, so the definition is looked up by
                                // the part before '='. Reusing wksp does not disturb the foreach,
                                // which already holds the array it walks.
                                if (kouzoumei.IndexOf("=") >= 0) {
                                    wksp = kouzoumei.Split('=');
                                    Hdd_con_get(wksp[0]);
                                    data_type_set(kouzoumei, _Type, wk, _Keta);
                                }
                                else {
                                    Hdd_con_get(kouzoumei);
                                    data_type_set(kouzoumei, _Type, wk, _Keta);
                                }
                            }
                        }
                    }
                }
            }//SET END
        }//Set_oya

        /// <summary>
        /// Fits the text to the digit count in sp[7], keeping the leftmost characters or padding
        /// with spaces, and prints a message on a mismatch. It stores under the bare name when
        /// sp[5] is "0" and under name=occ otherwise.
        /// </summary>
        private static void set_val(string inp, string[] sp, string ss,string occ) {
            int keta = int.Parse(sp[7]);
            int lens = ss.Length;
            if (keta != lens) {
                Console.WriteLine("set_val ER? 桁違う？ " + inp + " " + keta + " " + lens + " " + ss);
            }

            if (keta < lens) { ss = ss.Substring(0, keta); }
            if (keta > lens) { ss = ss.PadRight(keta, ' '); }

            if (sp[5] == "0") {
                Hval[inp] = ss;
            }
            else {
                string HinpOcc = inp + '=' + occ;
                Hval[HinpOcc] = ss;
            }           
        }//set_val

        /// <summary>
        /// Parses "a:b:c" into oci from index 0 and returns the count of parts; oci must already
        /// have at least that many elements.
        /// </summary>
        public static int ary_index(string occ, ref int[] oci) {
            string[] iw;
            int num,idx;
            iw=occ.Split(':');
            num = iw.Length;
            for (idx = 0; idx < num; idx++) {
                oci[idx]=int.Parse(iw[idx]);
            }
            return num;
        }//ary_index
        /// <summary>
        /// long form of the same parse, with the same length rule for oci.
        /// </summary>
        public static int ary_index(string occ, ref long[] oci) {
            string[] iw;
            int num,idx;
            iw=occ.Split(':');
            num = iw.Length;
            for (idx = 0; idx < num; idx++) {
                oci[idx]=long.Parse(iw[idx]);
            }
            return num;
        }//ary_index
        /// <summary>
        /// Stores val in Hvar_sn under "&lt;digit&gt;^name", where the digit is taken from the tens
        /// digit of type. Names starting "filler_" are never stored. Type 10 is text and is stored
        /// as is. Numeric types must match the pattern after an optional trim; a decimal type with
        /// scale 0 (Scale of the item last loaded) has no point. Otherwise keta zeros are stored,
        /// with a message only when the text is not blank. Unknown types are stored under the bare
        /// name, because wkkei starts as the name.
        /// </summary>
        public static void data_type_set(string inp, int type, string val, int keta) {
            if (inp.IndexOf("filler_") == 0) { return; }

            string wkkei = inp;

            if (type == 10) {
                wkkei = "1^" + inp;
                Hvar_sn[wkkei] = val;
                return;
            }
            else if (type == 20 || type == 21) {
                wkkei = "2^" + inp;
            }
            else if (type == 30 || type == 31) {
                wkkei = "3^" + inp;
            }
            else if (type == 40 || type == 41) {
                wkkei = "4^" + inp;
            }
            else if (type == 50 || type == 51) {
                wkkei = "5^" + inp;
            }

            int kb = 0;
            if ((type == 30 || type == 31 || type == 50 || type == 51) && Scale != 0) {
                kb = 1;//小数点ありの場合
            }
            else {
                kb = 0;
            }
            if (isNumber(kb, val)) {
                Hvar_sn[wkkei] = val;
            }
            else {
                // Trimming lets space-padded text such as " 42 " count, and the trimmed form is
                // what gets stored.
                string wk = val.Trim();
                if (isNumber(kb, wk)) {
                    Hvar_sn[wkkei] = wk;
                }
                else {
                    // For example, keta 5 gives "00000".
                    string wx = "0";
                    wx = wx.PadLeft(keta, '0');
                    if (wk.Length != 0){
                        Console.WriteLine("data_type_set 数値? ->0 set " + inp + " " + type + " val=[" + val + "]->[" + wx + "]");
                    }
                    Hvar_sn[wkkei] = wx;
                }
            }

        }//data_type_set

        /// <summary>
        /// kb 0 accepts optional sign and digits. kb 1 requires a point with digits on both sides,
        /// so "12" and "12." fail for decimal types with a scale.
        /// </summary>
        public static bool isNumber(int kb, string val) {
            bool num = false;
            if (kb == 0) {
                if (System.Text.RegularExpressions.Regex.IsMatch(val, @"^[-+]?[0-9]+$")) {
                    num = true;
                }
            }
            else if (kb == 1) {
                if (System.Text.RegularExpressions.Regex.IsMatch(val, @"^[-+]?[0-9]+\.[0-9]+$")) {
                    num = true;
                }
            }
            return num;
        }//isNumber

        /// <summary>
        /// Walks from the item up its Parent chain to the item whose Parent is "*", returning that
        /// name in oya along with the summed offset. occ holds the item's 0-based subscripts. Each
        /// level with its own occurs takes the last remaining subscript s, adds _Offs + _Keta * s
        /// and then drops it; the other levels add only _Offs.
        /// </summary>
        private static int oya01_offset_calc(string inp, ref string oya, string occ) {
            int retn=0;
            string wk2=occ;
            string wk3=inp;
            int seqn =0;

            while(true){
                Hdd_con_get(wk3);
                string oyamei = Parent;
                string ocs  = _Ocurs_set;
                int    offs = _Offs;
                int    keta = _Keta;
                if (oyamei == "*") { oya = wk3; break; }

                Hdd_con_get(oyamei);

                // A non-array level leaves no subscripts for the levels above it.
                if(ocs=="0"){//自分が配列ではない
                    retn         += offs;
                    wk2           = "";
                }
                else if(ocs==_Ocurs_set){//自分が配列、親も同じ
                    retn += offs ;
                }
                else {//自分が配列、親が違う
                    string tempo="";
                    if (wk2.IndexOf(":") < 0) {
                        seqn = 1;
                        tempo=wk2;
                    }
                    else {
                        string[] sp = wk2.Split(':');
                        seqn = sp.Length;
                        tempo = sp[seqn - 1];
                    }

                    // For example, subscript 1 on a level with _Offs 5 and _Keta 10 adds 15, and a
                    // field at _Offs 2 inside it adds 2 more, giving 17 when that level's parent
                    // is the top record.
                    retn += offs + (keta * int.Parse(tempo));

                    // Dropping the last subscript leaves the ones for the outer occurs levels, so
                    // "2:1" becomes "2".
                    if(_Ocurs_set!="0"){
                        string[] sp = wk2.Split(':');
                        int sn =sp.Length;
                        string wk5 = "";
                        for (int no = 0; no < (sn-1); no++) {
                            if (wk5 == "") {
                                wk5 = sp[no]; 
                            }
                            else {
                                wk5 = wk5 + ":" + sp[no]; 
                            }
                        }
                        wk2 = wk5;
                    }
                    else {
                        wk2 = "";
                    }
                }
                wk3 = oyamei;//親へ
            }

            return retn;
        }//oya01_offset_calc

        /// <summary>
        /// Converts between subscripts and a row-major element number for the dimensions in ocx
        /// (such as "3:4"), for at most seven levels because the work arrays hold seven. Both modes
        /// set mx to the product of the dimensions. kb 1 adds the number for the subscripts in ocy
        /// to ni2 and writes it back; kb 2 turns ni2 into subscripts in ocy and leaves ni2 as it
        /// was.
        /// </summary>
        private static void occurs_calc(int kb, string ocx, ref string ocy, ref int mx, ref int ni2 ) {
            int offsn = ni2;
            if (kb == 1) {
                int[] openind = new int[7];
                int onum = 0;
                if (ocx.IndexOf(':') >= 0) {
                    string[] spl0 = ocx.Split(':');
                    int maxiind = 1;
                    foreach (string sx in spl0) {
                        openind[onum] = int.Parse(sx);
                        maxiind = maxiind * openind[onum];
                        onum++;
                    }
                    mx = maxiind;
                }
                else {
                    mx = openind[onum++] = int.Parse(ocx);
                }
                int[] saiai = new int[7];
                int hnum = 0;
                if (ocy.IndexOf(':') >= 0) {
                    string[] spl1 = ocy.Split(':');
                    foreach (string sy in spl1) {
                        saiai[hnum++] = int.Parse(sy);
                    }
                }
                else {
                    saiai[hnum++] = int.Parse(ocy);
                }
                // The subscript count must match the dimension count, or the weights below would
                // not line up.
                if (onum != hnum) { Console.WriteLine("occurs_calc ERR! 配列レベル？ " + ocx + " " + ocy); Environment.Exit(0); }

                // For example, dimensions "3:4" and subscripts "1:3" give 1*4 + 3*1 = 7, which is
                // added to ni2.
                for (int ni = 0; ni < hnum; ni++) {
                    int kano = 1;
                    for (int nm = ni + 1; nm < hnum; nm++) {
                        kano = kano * openind[nm];
                    }
                    offsn = offsn + (saiai[ni] * kano);
                }
                ni2 = offsn;
            }
            if (kb == 2) {
                int[] openind = new int[7];
                int onum = 0;
                if (ocx.IndexOf(':') >= 0) {
                    string[] spl0 = ocx.Split(':');
                    int maxiind = 1;
                    foreach (string sx in spl0) {
                        openind[onum] = int.Parse(sx);
                        maxiind = maxiind * openind[onum];
                        onum++;
                    }
                    mx = maxiind;
                }
                else {
                    mx = openind[onum++] = int.Parse(ocx);
                }
                int[] saiai = new int[7];
                // For example, dimensions "3:4" and number 7: 7/4 gives 1 remainder 3, then 3/1
                // gives 3, so the result is "1:3"; a place whose weight exceeds the remainder
                // stays 0.
                for (int ni = 0; ni < onum; ni++) {
                    int kano = 1;
                    for (int nm = ni + 1; nm < onum; nm++) {
                        kano = kano * openind[nm];
                    }
                    if (offsn >= kano) {
                        int si = offsn / kano;
                        saiai[ni] = si;
                        offsn = offsn - (si * kano);
                    }
                }
                ocy = "";
                for (int ni = 0; ni < onum; ni++) {
                    if (ocy == "") {
                        ocy = saiai[ni].ToString();
                    }
                    else {
                        ocy = ocy + ":" + saiai[ni].ToString();
                    }
                }
            }
        }//occurs_calc

        /// <summary>
        /// Builds Hoya01 and Hoya00 for the first Aix names in Avar, skipping those whose Level
        /// contains "01". A plain item gets one range; an array item gets one range per element of
        /// all its dimensions, keyed name=subscripts. Items join Hoya00 lists in Avar order, which
        /// is the order in which Set_oya refreshes them.
        /// </summary>
        public static void oya01_offset(int Aix, string[] Avar) {
            for (int iix = 0; iix < Aix;iix++) {
                string wvar = Avar[iix];
                Hdd_con_get(wvar);//ここで親が見える

                int offsn = 0;
                string oyaoffs = "";

                string ocs = _Ocurs_set;

                int keta = _Keta;//桁数

                if (Level.IndexOf("01") < 0) {
                    if (ocs == "0") {
                        offsn = oya01_offset_calc(wvar, ref oyaoffs, "");
                        // The end is inclusive: offset 17 with _Keta 4 gives
                        // "...|00000017|00000020|name".
                        string w1 = String.Format("{0}|{1:D8}|{2:D8}|{3}", oyaoffs, offsn, offsn + keta-1,wvar);
                        Hoya01[wvar] = w1;

                        for (int mnm = offsn; mnm < offsn+keta; mnm++) {
                            string w2 = String.Format("{0}|{1:D8}", oyaoffs, mnm);
                            if (!Hoya00.ContainsKey(w2)) {
                                Hoya00[w2] = wvar;
                            }
                            else {
                                Hoya00[w2] = (string)Hoya00[w2] + "|" + wvar;//追加する
                            }
                        }
                    }
                    else {
                        int ocstart = 0;
                        int w8 = 0;
                        string ocskey="";
                        // This first call only fetches the element count into ocstart.
                        occurs_calc(2, ocs, ref ocskey, ref ocstart, ref w8);
                        for (int koo = 0; koo < ocstart; koo++) {
                            ocskey = "";
                            w8 = koo;
                            // kb 2 never writes ni2 back, so passing the loop counter by ref
                            // leaves it unchanged; w8 just receives the count again.
                            occurs_calc(2, ocs, ref ocskey, ref w8, ref koo);

                            offsn = oya01_offset_calc(wvar, ref oyaoffs, ocskey);
                            string wkky = wvar+"="+ocskey;
                            string w1 = String.Format("{0}|{1:D8}|{2:D8}|{3}", oyaoffs, offsn, offsn + keta-1, wkky);
                            Hoya01[wkky] = w1;

                            for (int mnm = offsn; mnm < offsn + keta; mnm++) {
                                string w2 = String.Format("{0}|{1:D8}", oyaoffs, mnm);
                                if (!Hoya00.ContainsKey(w2)) {
                                    Hoya00[w2] = wkky;
                                }
                                else {
                                    Hoya00[w2] = (string)Hoya00[w2] + "|" + wkky;//追加する
                                }
                            }
                        }
                    }
                    }
                }
        }//oya01_offset

        /// <summary>
        /// Setters on items below a record depend on the maps built here, because Set_oya ends the
        /// process when Hoya01 has no entry. Afterwards, each item whose Level contains "v" must
        /// already be in Hval; its text is pushed, unsubscripted, into its record and the
        /// overlapping items.
        /// </summary>
        public static void value_set(int Aix, string[] Avar) {
            oya01_offset(Aix, Avar);   //Hoya00,Hoya01を作成
            for (int iix = 0; iix < Aix; iix++) {
                string wvar = Avar[iix];
                Hdd_con_get(wvar);//ここで親が見える
                if (Level.IndexOf("v") >= 0) {
                    if (!Hval.ContainsKey(wvar)) {
                        Console.WriteLine("Value_set ERR! Hvalない？ " + wvar);
                        Environment.Exit(0);
                    }
                    string valu= (string)Hval[wvar];
                    Set_oya(wvar, valu, "");
                }
            }
        }//value_set

        /// <summary>
        /// Accepts only a record whose level contains "01f". It flattens the children with
        /// child_offset_r and stores the keys in Hoff[rec] and their widths in Hoff[rec+'*'], so
        /// the two lists align position by position.
        /// </summary>
        public static void Record_var_set(string rec) {
            if (!DataDefinitions.ContainsKey(rec)) {
                Console.WriteLine("Record_var_set ERR! Hddない？ " + rec);
                Environment.Exit(0);
            }
            string wk = (string)DataDefinitions[rec];
            string[] sp = wk.Split('|');
            if (sp[0].IndexOf("01f") < 0) {
                Console.WriteLine("Record_var_set ERR! FD 01レベル？ " + rec + ' ' + sp[0]);
                Environment.Exit(0);
            }
            string chi_s = "";
            string chi_n = "";
            child_offset_r(rec, ref chi_s, ref chi_n,"");
            Hoff[rec] = chi_s;
            Hoff[rec+'*'] = chi_n;
        }//Record_var_set

        /// <summary>
        /// Appends, depth first in Hchild order, each leaf key below var to chi_s and its _Keta
        /// field to chi_n. Children whose picture field is "S" are descended into, once per element
        /// of their last dimension when they have _Ocurs_set. Other children are leaves: one key
        /// for a plain item, name=occ inside an array, or one key per own occurs element with its
        /// number appended to occ.
        /// </summary>
        public static void child_offset_r(string var, ref string chi_s, ref string chi_n, string occ) {
            if (!Hchild.ContainsKey(var)) {
                Console.WriteLine("child_offset_r ? 子の情報ない？ " + var);
                Environment.Exit(0);
            }
            string wk = (string)Hchild[var];
            string[] sp = wk.Split('|');
            foreach (string chi in sp) {//展開
                int uk = chi.IndexOf("(");
                if (uk <= 0) {
                    Console.WriteLine("child_offset_r ERROR Hchild？ " + var + ' ' + chi);
                    Environment.Exit(0);
                }
                // Takes the text after the first '(' up to, but not including, the last character,
                // so "x(CUST)" yields CUST.
                string childmei = chi.Substring((uk+1), chi.Length-uk-2);//子供名の切り出し
                if (!DataDefinitions.ContainsKey(childmei)) {
                    Console.WriteLine("child_offset_r ERROR Hddない？ " + childmei);
                    Environment.Exit(0);
                }
                wk = (string)DataDefinitions[childmei];
                string[] spc = wk.Split('|');
                string wkkey;
                if (spc[5] == "0" && spc[1] != "S") {//通常項目
                    if (chi_s == "") { chi_s = childmei; }
                    else {               chi_s = chi_s + '|' + childmei;}
                    if (chi_n == "") { chi_n = spc[7]; }
                    else {               chi_n = chi_n + '|' + spc[7]; }
                } else if (spc[5] != "0" && spc[1] != "S") {//子供に配列がある普通の項目
                    if (spc[3] == "0") {//繰り返しなし
                        if (occ == "") {
                            Console.WriteLine("child_offset_r ERROR occ? " + var + ' ' + childmei + ' ' + occ);
                            Environment.Exit(0);
                        }
                        wkkey = childmei + '=' + occ;
                        if (chi_s == "") { chi_s = wkkey; }
                        else {               chi_s = chi_s + '|' + wkkey; }
                        if (chi_n == "") { chi_n = spc[7]; }
                        else {               chi_n = chi_n + '|' + spc[7]; }
                        // Colon counts compare nesting depth: the supplied subscripts must have as
                        // many levels as the item's _Ocurs_set.
                        int no1 = occ.Length - occ.Replace(":", "").Length;
                        int no2 = spc[5].Length - spc[5].Replace(":", "").Length;
                        if (no1 != no2) {
                            Console.WriteLine("child_offset_r ERROR 配列レベル? " + var + ' ' + childmei + ' ' + occ+ ' '+spc[5]);
                            Environment.Exit(0);
                        }
                    }
                    else {//繰り返しあり
                        if (occ == "" && spc[5].IndexOf(":") >= 0) {
                            Console.WriteLine("child_offset_r ERROR 配列レベル? " + var + ' ' + childmei + ' ' + occ + ' ' + spc[5]);
                            Environment.Exit(0);
                        }
                        if (occ != "") {
                            int no1 = occ.Length - occ.Replace(":", "").Length;
                            int no2 = spc[5].Length - spc[5].Replace(":", "").Length;
                            // An item with its own occurs has one more level than the subscripts
                            // passed in, because its own index is added below; occ "1" with _Ocurs
                            // 2 and _Ocurs_set "3:2" gives childmei=1:0 and childmei=1:1.
                            if ((no1 + 1) != no2) {
                                Console.WriteLine("child_offset_r ERROR 配列レベル? " + var + ' ' + childmei + ' ' + occ + ' ' + spc[5]);
                                Environment.Exit(0);
                            }
                        }
                        int max = int.Parse(spc[3]);
                        for (int i = 0; i < max; i++) {
                            string ix = i.ToString();
                            if (occ == "") {
                                wkkey = childmei + '=' + ix;
                            }
                            else {
                                wkkey = childmei + '=' + occ + ':' + ix;
                            }
                            if (chi_s == "" && i == 0) { chi_s = wkkey; }
                            else {                       chi_s = chi_s + '|' + wkkey; }
                            if (chi_n == ""  && i == 0) { chi_n = spc[7]; }
                            else {                        chi_n = chi_n + '|' + spc[7]; }
                        }
                    }
                } else if (spc[5] == "0" && spc[1] == "S") {//redef 通常
                    child_offset_r(childmei, ref chi_s, ref chi_n, "");
                } else if (spc[5] != "0" && spc[1] == "S") {//occurs付き
                    int[] openindx = new int[7];
                    int idx = ary_index(spc[5], ref openindx);
                    // Only the last dimension is looped here, while the outer subscripts come from
                    // occ; _Ocurs_set "3:2" loops 0 and 1 and passes occ:0 and occ:1.
                    int max = openindx[idx - 1];
                    for (int i = 0; i < max; i++) {
                        string ic = i.ToString();
                        if (occ != "") {
                            ic = occ + ':' + ic;
                        }
                        child_offset_r(childmei, ref chi_s, ref chi_n, ic);
                    }
                }
            }
        }//child_offset_r

        /// <summary>
        /// Writes the text only into Hvar_sn through data_type_set; Hval and the record text are
        /// not touched, so Set_oya never sees this value.
        /// </summary>
        public static void symbolic_var_set(string var_name,string text_val,string idxs) {//文字列転載のみ
            Hdd_con_get(var_name);//ここで親が見える
            if (_Ocurs_set != "0" && idxs == "") {
                Console.WriteLine("symbolic_var_set ERR! 配列添字？ " + var_name);
                Environment.Exit(0);
            }
            string var_idxs = var_name;
            if (idxs != "") {
                var_idxs = var_name + "=" + idxs;
            }
            data_type_set(var_idxs, _Type, text_val, _Keta);
        }//symbolic_var_set


    }//class DataItems
}
