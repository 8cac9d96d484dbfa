using System;
using cobto001;

// The runtime on its own: one record, a group with a VALUE and four children, filled in DataItems'
// tables the way a translated program's dd part fills them, then each setter fits a value to its
// picture and the record's text follows.
class Example {
    static void Main() {
        string[] names = { "rec", "code", "qty", "price", "total" };
        DataItems.DataDefinitions["rec"]   = "01v|S|0|0|*|0|0|23|0|10";
        DataItems.DataDefinitions["code"]  = "05|x(3)|0|0|rec|0|0|3|0|10";
        DataItems.DataDefinitions["qty"]   = "05|s9(4)|0|0|rec|0|3|5|0|21";
        DataItems.DataDefinitions["price"] = "05|9(3)v99|0|0|rec|0|8|6|2|30";
        DataItems.DataDefinitions["total"] = "05|s9(5)v99|0|0|rec|0|14|9|2|51";
        DataItems.Hchild["rec"] = "x(code)|x(qty)|x(price)|x(total)";
        DataItems.Hval["rec"]   = "abc+0007001.50+00010.50";
        DataItems.value_set(names.Length, names);
        Console.WriteLine("value_set          record [" + DataItems.Hval["rec"] + "]");

        string code = "xy";
        DataItems.set_string("code", ref code, "");
        Console.WriteLine("set_string  \"xy\"    code  [" + code + "]  record [" + DataItems.Hval["rec"] + "]");

        long qty = -12345;
        DataItems.set_long("qty", ref qty, "");
        Console.WriteLine("set_long    -12345  qty   " + qty + "  record [" + DataItems.Hval["rec"] + "]");

        decimal price = 12.345m;
        DataItems.set_decimal("price", ref price, "");
        Console.WriteLine("set_decimal 12.345  price " + price + "  record [" + DataItems.Hval["rec"] + "]");

        price = 12.345m;
        DataItems.RoundingFlag = 1;
        DataItems.set_decimal("price", ref price, "");
        Console.WriteLine("  ROUNDED   12.345  price " + price + "  record [" + DataItems.Hval["rec"] + "]");

        Bdec total = (Bdec)"-123456.789";
        DataItems.set_bigdec("total", ref total, "");
        Console.WriteLine("set_bigdec  -123456.789 total " + total + "  record [" + DataItems.Hval["rec"] + "]");
    }
}
