/*
 * Exercises DataItems' setters and table builders directly: each test stores item definitions
 * through Define, which fills DataDefinitions and then calls value_set, then calls a setter or
 * builder and checks the value it hands back along with Hval and the other tables. Where a record
 * needs a starting text, the test puts it in Hval before Define. The tables are shared statics, so
 * each test keeps to item names of its own and cannot see another test's entries.
 */
using System.Numerics;
using cobto001;
using Xunit;

// The runtime in-process. Its tables are static, so these tests stay in one class, which xunit runs
// one test at a time, and each uses item names of its own.
public class RuntimeTests {
    /// <summary>
    /// Each argument is a name, one space, then the definition; Split(' ') means a definition can
    /// hold no space of its own. value_set runs once, over all the given names, after every
    /// definition is stored.
    /// </summary>
    static void Define(params string[] defs) {
        string[] names = new string[defs.Length];
        for (int i = 0; i < defs.Length; i++) {
            string[] d = defs[i].Split(' ');
            names[i] = d[0];
            DataItems.DataDefinitions[d[0]] = d[1];
        }
        DataItems.value_set(names.Length, names);
    }

    [Fact]
    public void Set_long_keeps_the_low_digits_and_the_sign_and_the_group_follows() {
        // The record text is set before Define, so that afterwards n1 reads "+0007", the last five
        // characters of "abc+0007".
        DataItems.Hval["r1"] = "abc+0007";
        Define("r1 01v|S|0|0|*|0|0|8|0|10", "c1 05|x(3)|0|0|r1|0|0|3|0|10", "n1 05|s9(4)|0|0|r1|0|3|5|0|21");
        Assert.Equal("+0007", DataItems.Hval["n1"]);
        // -12345 has five digits for a four-digit picture. The high digit is dropped and the sign
        // stays, giving -2345, and the record r1 follows as "abc-2345".
        long n = -12345;
        DataItems.set_long("n1", ref n, "");
        Assert.Equal(-2345, n);
        Assert.Equal("abc-2345", DataItems.Hval["r1"]);
    }

    [Fact]
    public void Set_decimal_cuts_toward_zero_unless_rounded() {
        Define("d1 77|s9(3)v99|0|0|*|0|0|7|2|31");
        // Without rounding, -1.239 is cut to -1.23. With RoundingFlag set, -1.235 becomes -1.24,
        // and the flag reads 0 afterwards, so each ROUNDED applies to one store only.
        decimal d = -1.239m;
        DataItems.set_decimal("d1", ref d, "");
        Assert.Equal("-001.23", DataItems.Hval["d1"]);
        d = -1.235m;
        DataItems.RoundingFlag = 1;
        DataItems.set_decimal("d1", ref d, "");
        Assert.Equal(-1.24m, d);
        Assert.Equal(0, DataItems.RoundingFlag);
    }

    [Fact]
    public void Set_bigdec_rounds_half_up_and_carries_past_decimal_range() {
        Define("b1 77|9(3)v99|0|0|*|0|0|6|2|50", "b2 77|s9(30)v99|0|0|*|0|0|34|2|51");
        // 1.995 rounded to two places carries into the integer part: 2.00, shown as "002.00" for
        // the unsigned 9(3)v99.
        Bdec b = (Bdec)"1.995";
        DataItems.RoundingFlag = 1;
        DataItems.set_bigdec("b1", ref b, "");
        Assert.Equal("002.00", DataItems.Hval["b1"]);
        Assert.True(b == (Bdec)2.00m);
        // A 30-digit integer part is beyond the range of decimal. The .996 rounds up, and the
        // carry reaches the last integer digit, turning 890 into 891.
        b = (Bdec)"-123456789012345678901234567890.996";
        DataItems.RoundingFlag = 1;
        DataItems.set_bigdec("b2", ref b, "");
        Assert.Equal("-123456789012345678901234567891.00", b.ToString());
        // A table element with scale 0 has no point, and its value still reaches the typed store.
        Define("bt 01|S|0|0|*|0|0|12|0|10", "be 05|s9(5)|0|2|bt|2|0|6|0|51");
        // The subscript "1" is passed, and the assertion reads the typed store under the key
        // "5^be=1".
        b = (Bdec)"-12345";
        DataItems.set_bigdec("be", ref b, "1");
        Assert.Equal("-12345", DataItems.Hvar_sn["5^be=1"]);
    }

    [Fact]
    public void Size_error_keeps_the_value_the_item_held() {
        // s1 starts at "07". With SizeCheckEnabled on, 123 does not fit 9(2), so v gets back the
        // old 7 and _SZ_ERR becomes 1. The check is switched off again before the next store.
        DataItems.Hval["s1"] = "07";
        Define("s1 77v|9(2)|0|0|*|0|0|2|0|20");
        long v = 123;
        DataItems.SizeCheckEnabled = 1;
        DataItems.set_long("s1", ref v, "");
        DataItems.SizeCheckEnabled = 0;
        Assert.Equal(7, v);
        Assert.Equal(1, DataItems._SZ_ERR);
        // With the check off, 12345 into s9(3) keeps its low three digits, "+345", and _SZ_ERR
        // reads 0 again.
        BigInteger big = 12345;
        Define("s2 77|s9(3)|0|0|*|0|0|4|0|41");
        DataItems.set_bigint("s2", ref big, "");
        Assert.Equal("+345", DataItems.Hval["s2"]);
        Assert.Equal(0, DataItems._SZ_ERR);
    }

    [Fact]
    public void A_table_element_lands_at_its_offset_in_the_group() {
        Define("tb2 01|S|0|0|*|0|0|6|0|10", "e2 05|9(2)|0|3|tb2|3|0|2|0|20");
        long x = 5;
        // The subscript is 0-based, so element "1" lands in characters 2 and 3 of the
        // six-character group, and the rest stays spaces.
        DataItems.set_long("e2", ref x, "1");
        Assert.Equal("  05  ", DataItems.Hval["tb2"]);
    }

    [Fact]
    public void Record_var_set_lists_the_leaves_of_a_file_record() {
        Define("f1 01f|S|0|0|*|0|0|8|0|10", "fa 05|x(2)|0|0|f1|0|0|2|0|10", "fb 05|9(3)|0|2|f1|2|2|3|0|20");
        DataItems.Hchild["f1"] = "x(fa)|x(fb)";
        // Hoff lists fa once and fb once for each subscript. The "f1*" key holds the widths in the
        // same order: 2, 3, 3 for x(2) and 9(3).
        DataItems.Record_var_set("f1");
        Assert.Equal("fa|fb=0|fb=1", DataItems.Hoff["f1"]);
        Assert.Equal("2|3|3", DataItems.Hoff["f1*"]);
    }

    [Fact]
    public void Symbolic_var_set_fills_only_the_typed_store_and_zeros_what_is_not_a_number() {
        Define("ty 01|S|0|0|*|0|0|6|0|10", "ye 05|9(2)|0|3|ty|3|0|2|0|20");
        string group = (string)DataItems.Hval["ty"];
        // Only Hvar_sn changes. "42" is kept, "4x" is not a number and becomes "00", and the
        // group's text stays as it was.
        DataItems.symbolic_var_set("ye", "42", "2");
        Assert.Equal("42", DataItems.Hvar_sn["2^ye=2"]);
        DataItems.symbolic_var_set("ye", "4x", "2");
        Assert.Equal("00", DataItems.Hvar_sn["2^ye=2"]);
        Assert.Equal(group, DataItems.Hval["ty"]);
    }
}
