// The dd part that the preprocessing step writes beside a translated program, here by hand for
// cobtoc01/sample/sample.pre: its items as static fields of dd, and DataItems' tables filled
// from the same definitions before Main runs.
using System;

namespace cobto001 {
   static partial class dd {
      static string rec = "abcd+0012000.00", nm = "abcd", tbl = "", flag = "";
      static long n = 12, t = 0, cnt = 0, ix = 0;
      static decimal a = 0;
      static long[] tbl_e = new long[5];

      static dd() {
         string[] defs = {
            "rec 01v|S|0|0|*|0|0|15|0|10", "nm 05|x(4)|0|0|rec|0|0|4|0|10",
            "n 05|s9(4)|0|0|rec|0|4|5|0|21", "a 05|9(3)v99|0|0|rec|0|9|6|2|30",
            "tbl 01|S|0|0|*|0|0|15|0|10", "tbl_e 05|9(3)|0|5|tbl|5|0|3|0|20",
            "t 77|9(3)|0|0|*|0|0|3|0|20", "cnt 77|9(2)|0|0|*|0|0|2|0|20",
            "flag 77|x(1)|0|0|*|0|0|1|0|10" };
         string[] names = new string[defs.Length];
         for (int i = 0; i < defs.Length; i++) {
            string[] d = defs[i].Split(' ');
            names[i] = d[0];
            DataItems.DataDefinitions[d[0]] = d[1];
         }
         DataItems.Hchild["rec"] = "x(nm)|x(n)|x(a)";
         DataItems.Hchild["tbl"] = "x(tbl_e)";
         DataItems.Hval["rec"] = rec;
         DataItems.value_set(names.Length, names);
      }
   }
}
