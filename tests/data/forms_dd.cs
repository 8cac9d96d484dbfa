// The dd part of forms.pre, written by hand as the preprocessing step would write it.
using System;

namespace cobto001 {
   static partial class dd {
      /// <summary>
      /// The item fields start empty or zero. The static constructor then stores each definition
      /// and calls value_set once with all the names, before any static member of dd is used.
      /// </summary>
      static string w = "", wx = "", tb = "";
      static long wn = 0, k = 0, m = 0, jx = 0;
      static decimal wd = 0;
      static Bdec wb = (Bdec)0;
      static string[] tb_e = { "", "", "", "" };

      static dd() {
         string[] defs = {
            "w 01|S|0|0|*|0|0|26|0|10", "wx 05|x(5)|0|0|w|0|0|5|0|10", "wn 05|9(5)|0|0|w|0|5|5|0|20",
            "wd 05|s9(3)v99|0|0|w|0|10|7|2|31", "wb 05|s9(5)v99|0|0|w|0|17|9|2|51",
            "k 77|9(2)|0|0|*|0|0|2|0|20", "m 77|9(3)|0|0|*|0|0|3|0|20",
            "tb 01|S|0|0|*|0|0|8|0|10", "tb_e 05|x(2)|0|4|tb|4|0|2|0|10" };
         // Each definition string is split at its single space into the name and the text stored
         // under that name.
         string[] names = new string[defs.Length];
         for (int i = 0; i < defs.Length; i++) {
            string[] d = defs[i].Split(' ');
            names[i] = d[0];
            DataItems.DataDefinitions[d[0]] = d[1];
         }
         DataItems.value_set(names.Length, names);
      }
   }
}
