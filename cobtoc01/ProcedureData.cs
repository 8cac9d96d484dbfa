using System;
using System.Collections;
using System.Text.RegularExpressions;

namespace cobtoc01
{
/// <summary>
/// The code generator. proc_codegen turns each procedure statement into C# lines through
/// SourceTranslator.Fwrite; after parsing, perform_func_set turns each performed paragraph or
/// section into a method that Ftext_h moves out of Main.
/// </summary>
static public class ProcedureData {
    public const int RTN=1000;
    public static string[] Rtn=new string[RTN];           // -PERFORM先
    public static string[] Etn=new string[RTN];           // -THRU先 ""=なし
    public static string[] Para=new string[3000];         // -節、段落名
    public static int[]    Pa_ichi=new int[3000];         // -Houtの行
    public static int[]    Pa_kbn=new int[3000];          // -1:節 0:段落
    public static int      Pa_idx=0;
    public static int      Pcnt=0;                        // -Houtの行数
    public static Hashtable Htabl=new Hashtable();        // -DB テーブル名
    public static int      if_dep=0;                      // -開いているIFの数
    public static string   dep0="";                       // -その深さのインデント

    static readonly string[] Cs_type={"","string","long","decimal","BigInteger","Bdec"};
    static readonly string[] Setter={"","set_string","set_long","set_decimal","set_bigint","set_bigdec"};

    // kb 0 sets dep0 to the indent of depth dep; kb 1 also puts it before sx.
    public static void if_depth(int kb, ref string sx, int dep) {
      dep0 = new string(' ', (dep+1)*3);
      if (kb==1) sx = dep0+sx;
    }

    static void put(string sx) {
      if_depth(1, ref sx, if_dep);
      SourceTranslator.Fwrite("w01","",sx+"\r\n");
    }

/// <summary>
/// Writes one procedure statement. Headers and "exit" were written by proc_para. A "." as the last
/// token ends the sentence and closes every IF still open. A statement not known here is reported
/// and kept as a comment.
/// </summary>
public static void proc_codegen(int mcin, string w) {
   ArrayList tl=new ArrayList();                         //-空白で分割、"..."はひとつ
   string cur=""; bool dq=false;
   foreach (char c in w+" ") {
     if (c=='"') dq=!dq;
     if (c==' ' && !dq) { if (cur!="") tl.Add(cur); cur=""; continue; }
     cur+=c;
   }
   if (tl.Count==0 || w=="exit" || ((string)tl[0])[0]=='_') return;
   bool period = (string)tl[tl.Count-1]==".";
   if (period) tl.RemoveAt(tl.Count-1);
   string[] t=(string[])tl.ToArray(typeof(string));
   int n=t.Length;
   int to=Array.IndexOf(t,"to");
   int gv=Array.IndexOf(t,"giving");
   string v0=n>0 ? t[0] : "";
   if (n==0) { }
   else if (v0=="move" && to==2 && n>3) {
     for (int k=3; k<n; k++) move(t[1],t[k]);
   }
   else if (v0=="compute" && n>3 && Array.IndexOf(t,"=")>1) {
     int eq=Array.IndexOf(t,"=");
     arith(t[1], String.Join(" ",t,eq+1,n-eq-1), eq==3 && t[2]=="rounded" ? 1:0);
   }
   else if (v0=="add" && gv<0 && to>1) targets(t, to+1, "@ + "+String.Join(" + ",t,1,to-1));
   else if (v0=="add" && gv>1) {
     ArrayList sr=new ArrayList(t[1..gv]); sr.Remove("to");
     targets(t, gv+1, String.Join(" + ",(string[])sr.ToArray(typeof(string))));
   }
   else if (v0=="subtract" && Array.IndexOf(t,"from")>1) {
     int fr=Array.IndexOf(t,"from");
     string sub=" - "+String.Join(" - ",t,1,fr-1);
     if (gv<0) targets(t, fr+1, "@"+sub);
     else if (gv==fr+2) targets(t, gv+1, t[fr+1]+sub);
     else unknown(w);
   }
   else if (v0=="multiply" && n>3 && t[2]=="by") {
     if (gv<0) targets(t, 3, "@ * "+t[1]);
     else if (gv==4) targets(t, 5, t[1]+" * "+t[3]);
     else unknown(w);
   }
   else if (v0=="divide" && n>3 && t[2]=="into" && gv<0) targets(t, 3, "@ / "+t[1]);
   else if (v0=="divide" && n>5 && (t[2]=="into" || t[2]=="by") && gv==4) {
     string a=t[1], b=t[3];
     if (t[2]=="into") { a=t[3]; b=t[1]; }
     targets(t, 5, "@ / "+b, a);
   }
   else if (v0=="display") {
     string[] dx=new string[n-1];
     for (int k=1; k<n; k++) dx[k-1]=text(t[k]);
     put("Console.WriteLine("+String.Join(" + ",dx)+");");
   }
   else if (v0=="if" && n>1) { put("if ("+cond(t,1,n)+") {"); if_dep++; }
   else if (v0=="else" && n==1 && if_dep>0) { if_dep--; put("} else {"); if_dep++; }
   else if (v0=="end-if" && n==1 && if_dep>0) { if_dep--; put("}"); }
   else if (v0=="perform" && n>1 && t[1][0]=='_') perform(t,w);
   else if (v0=="go" && n==3 && t[1]=="to") put("goto "+t[2]+";");
   else if (v0=="stop" && n==2 && t[1]=="run") put("Environment.Exit(0); //STOP RUN");
   else unknown(w);
   if (period) {
     while (if_dep>0) { if_dep--; put("}"); }
   }
}

 static void unknown(string w) {
   Console.WriteLine("proc_codegen 命令？ "+w);
   put("//"+w.Trim());
 }

 static bool number(string x) { return Regex.IsMatch(x,@"^[-+]?[0-9]+(\.[0-9]+)?$"); }
 static bool space(string x) { return x=="space" || x=="spaces"; }
 static bool zero(string x) { return x=="zero" || x=="zeros" || x=="zeroes"; }

 /// <summary>
 /// Looks up an item, maybe subscripted ("tbl_e[ix-1]"), through Hvarsh, which also loads its
 /// fields into SourceTranslator. subs gets what stands between the brackets.
 /// </summary>
 static bool item(string tok, ref string nm, ref string subs) {
   string v="";
   if (tok.IndexOf(".Substring(")>=0 || !SourceTranslator.Hvarsh(tok, ref v)) return false;
   int b=tok.IndexOf('[');
   nm = b<0 ? tok : tok.Substring(0,b);
   subs = b<0 ? "" : tok.Substring(b+1, tok.Length-b-2);
   return true;
 }

 // The setter's subscripts: each 0-based subscript as text, joined by ':' ("" outside a table).
 static string occs(string subs) {
   if (subs=="") return "\"\"";
   string o="";
   foreach (string p in subs.Split(',')) {
     if (o!="") o+="+\":\"+";
     o+= SourceTranslator.IsDigitsOnly(p) ? "\""+p+"\"" : "("+p+").ToString()";
   }
   return o;
 }

 /// <summary>
 /// Stores expr into the item d, then fits it through the DataItems setter of its type, so its
 /// group and the items that share its bytes follow. An index item (level 79) lies in no record
 /// and takes a plain assignment.
 /// </summary>
 static void store(string d, string expr, int rd) {
   string nm="", subs="";
   item(d, ref nm, ref subs);
   int ty=SourceTranslator._Type/10;
   bool idx=SourceTranslator.Level=="79";
   put(d+" = "+expr+";");
   if (idx) return;
   if (rd==1) put("DataItems.RoundingFlag = 1;");
   put(String.Format("DataItems.{0}(\"{1}\", ref {2}, {3});", Setter[ty], nm, d, occs(subs)));
 }

 // An arithmetic store: the expression gets the cast that d's type needs from suji_chk_arith.
 static void arith(string d, string ex, int rd) {
   string v="";
   SourceTranslator.Hvarsh(d, ref v);
   SourceTranslator.suji_chk_arith(SourceTranslator.Picture, SourceTranslator._Type, ref ex);
   store(d, ex, rd);
 }

 /// <summary>
 /// The targets of ADD, SUBTRACT, MULTIPLY and DIVIDE from t[k] on, each maybe followed by
 /// "rounded". '@' in ex stands for the target itself. A dividend is divided as a decimal when
 /// the target has decimal places, so the quotient keeps its fraction.
 /// </summary>
 static void targets(string[] t, int k, string ex, string dividend="") {
   for (; k<t.Length; k++) {
     if (t[k]=="rounded") continue;
     string v="", d= dividend=="" ? t[k] : dividend;
     SourceTranslator.Hvarsh(t[k], ref v);
     if (ex.StartsWith("@ / ") && SourceTranslator.Scale>0) d="(decimal) "+d;
     arith(t[k], ex.Replace("@", d), k+1<t.Length && t[k+1]=="rounded" ? 1:0);
   }
 }

 /// <summary>
 /// Converts an expression of type st to type tt (type codes, 10 string to 50 Bdec). Text and a
 /// Bdec are read as a decimal number, since Bdec converts only from decimal and from text.
 /// </summary>
 static string conv(int tt, int st, string e) {
   int t=tt/10, s=st/10;
   if (t==s) return e;
   if (s==1 || s==5) {
     if (s==5) e=e+".ToString()";
     if (t==5) return "(Bdec)("+e+")";
     e="decimal.Parse("+e+")";
     if (t==3) return e;
   }
   else if (t==5) return "(Bdec)(decimal)("+e+")";
   return "("+Cs_type[t]+")("+e+")";
 }

 /// <summary>
 /// MOVE src to d. Into an alphanumeric item a number arrives as its text; into a numeric item a
 /// literal is fitted by CheckNumericLiteral and text is parsed.
 /// </summary>
 static void move(string src, string d) {
   string nm="", subs="", v="";
   SourceTranslator.Hvarsh(d, ref v);
   string pic=SourceTranslator.Picture;
   int tt=SourceTranslator._Type, tk=SourceTranslator._Keta;
   if (tt<10) { unknown("move "+src+" to "+d); return; }
   string e=src;
   if (tt==10) {
     if (space(src)) e="\"\"";
     else if (zero(src)) e="\""+new string('0',tk)+"\"";
     else if (number(src)) e="\""+src+"\"";
     else if (item(src, ref nm, ref subs) && SourceTranslator._Type!=10) e=text(src);
   } else {
     if (zero(src)) e="0";
     if (number(e)) {
       int js= tt>=50 ? 8:0, kes=0;
       SourceTranslator.CheckNumericLiteral(pic, tt, ref js, ref kes, ref e);
     }
     else if (item(src, ref nm, ref subs)) e=conv(tt, SourceTranslator._Type, src);
     else e=conv(tt, 10, src);
   }
   store(d, e, 0);
 }

 /// <summary>
 /// A DISPLAY operand as text: an item as DataItems holds it in Hval (its picture's digits, a
 /// group its whole record), an index item by its value, a literal as written.
 /// </summary>
 static string text(string x) {
   string nm="", subs="";
   if (space(x)) return "\" \"";
   if (zero(x)) return "\"0\"";
   if (number(x)) return "\""+x+"\"";
   if (!item(x, ref nm, ref subs)) return x;
   if (SourceTranslator.Level=="79") return x+".ToString()";
   return "(string)DataItems.Hval[\""+nm+(subs=="" ? "\"" : "=\"+"+occs(subs))+"]";
 }

 /// <summary>
 /// A COBOL condition as C#: and, or, not and parentheses, around comparisons "a [not] op b".
 /// </summary>
 static string cond(string[] t, int k, int n) {
   string c="";
   for (; k<n; k++) {
     string x=t[k];
     if (x=="and") { c+=" && "; continue; }
     if (x=="or")  { c+=" || "; continue; }
     if (x=="not") { c+="!"; continue; }
     if (x=="(" || x==")") { c+=x; continue; }
     int j=k+1, neg=0;
     if (j<n && t[j]=="not") { neg=1; j++; }
     if (j+1<n && Array.IndexOf(new string[]{"=",">","<",">=","<="},t[j])>=0) {
       c+=compare(x, t[j], neg, t[j+1]);
       k=j+1;
     } else c+=x;
   }
   return c;
 }

 /// <summary>
 /// One comparison. When either side is alphanumeric (a type 10 item, a quoted literal or
 /// SPACE), both are compared as text, the shorter padded with spaces, as COBOL compares. Else
 /// as numbers, a literal fitted to the other side's type. ">=" and "<=" are written as "not <"
 /// and "not >", the operators that every numeric type here has.
 /// </summary>
 static string compare(string l, string op, int neg, string r) {
   string[] s={l,r};
   int[] w={0,0}, ty={0,0};
   string pic="9(18)";
   int tyn=30;
   for (int i=0; i<2; i++) {
     string nm="", subs="";
     if (s[i][0]=='"') { ty[i]=10; w[i]=s[i].Length-2; }
     else if (space(s[i])) ty[i]=10;
     else if (item(s[i], ref nm, ref subs)) {
       ty[i]=SourceTranslator._Type; w[i]=SourceTranslator._Keta;
       if (ty[i]!=10) { pic=SourceTranslator.Picture; tyn=ty[i]; }
     }
   }
   if (ty[0]==10 || ty[1]==10) {
     int wd=Math.Max(w[0],w[1]);
     for (int i=0; i<2; i++) {
       if (s[i][0]=='"') s[i]="\""+s[i].Substring(1,s[i].Length-2).PadRight(wd)+"\"";
       else if (space(s[i]) || zero(s[i])) s[i]="\""+new string(space(s[i]) ? ' ':'0',wd)+"\"";
       else if (number(s[i])) s[i]="\""+s[i].PadRight(wd)+"\"";
       else s[i]=s[i]+".ToString().PadRight("+wd+")";
     }
     s[0]="string.CompareOrdinal("+s[0]+", "+s[1]+")"; s[1]="0";
   } else {
     for (int i=0; i<2; i++) {
       if (zero(s[i])) s[i]="0";
       int js=8, kes=0;
       if (number(s[i])) SourceTranslator.CheckNumericLiteral(pic, tyn, ref js, ref kes, ref s[i]);
     }
   }
   if (op==">=") { op="<"; neg^=1; }
   if (op=="<=") { op=">"; neg^=1; }
   if (op=="=") { op= neg==1 ? "!=" : "=="; neg=0; }
   string e="("+s[0]+" "+op+" "+s[1]+")";
   return neg==1 ? "!"+e : e;
 }

 /// <summary>
 /// PERFORM _p [thru _q] [N times | until COND | varying I from A by B until COND]. The target is
 /// recorded in Rtn and Etn for perform_func_set, and called as the method _p().
 /// </summary>
 static void perform(string[] t, string w) {
   int n=t.Length, k=2;
   string end="";
   if (k+1<n && (t[k]=="thru" || t[k]=="through")) { end=t[k+1]; k+=2; }
   string call=t[1]+"();";
   if (k==n) put(call);
   else if (k+2==n && t[k+1]=="times") put("for (long __i=0; __i<"+t[k]+"; __i++) "+call);
   else if (t[k]=="until") put("while (!("+cond(t,k+1,n)+")) "+call);
   else if (t[k]=="varying" && k+7<n && t[k+2]=="from" && t[k+4]=="by" && t[k+6]=="until") {
     arith(t[k+1], t[k+3], 0);
     put("while (!("+cond(t,k+7,n)+")) {");
     put(call);
     arith(t[k+1], t[k+1]+" + "+t[k+5], 0);
     put("}");
   }
   else { unknown(w); return; }
   for (int i=0; i<RTN; i++) {
     if (Rtn[i]==t[1]) {
       if (Etn[i]!=end) Console.WriteLine("proc_codegen PERFORM THRU先が違う？ "+w);
       return;
     }
     if (Rtn[i]=="") { Rtn[i]=t[1]; Etn[i]=end; return; }
   }
 }

 // The Hout line where the lines of header b end: the next header, or for a section the next section.
 static int para_end(int b) {
   for (int k=b+1; k<Pa_idx; k++) {
     if (Pa_kbn[b]==0 || Pa_kbn[k]==1) return Pa_ichi[k];
   }
   return Pcnt;
 }

/// <summary>
/// Turns each paragraph or section named in Rtn into a method "static void _p()" holding its lines,
/// to the end of its THRU end when there is one. A range that overlaps no earlier one is wrapped
/// where it stands, and Main keeps its label and a call in its place, so falling into it still runs
/// it. A range that overlaps one already wrapped becomes a copy added after all lines.
/// </summary>
public static void perform_func_set() {
   int n=0;
   int[] st=new int[RTN], en=new int[RTN];
   string[] nm=new string[RTN];
   for (int i=0; i<RTN && Rtn[i]!=""; i++) {
     int a=Array.IndexOf(Para,Rtn[i],0,Pa_idx);
     int b= Etn[i]=="" ? a : Array.IndexOf(Para,Etn[i],0,Pa_idx);
     if (a<0 || b<0) { Console.WriteLine("perform_func_set 節、段落名ない？ "+Rtn[i]+" "+Etn[i]); continue; }
     nm[n]=Rtn[i]; st[n]=Pa_ichi[a]; en[n]=para_end(b); n++;
   }
   int[] ord=new int[n];
   for (int r=0; r<n; r++) ord[r]=r;
   Array.Sort(st[..n],ord);
   ArrayList copy=new ArrayList();
   int last=-1;
   bool[] wrap=new bool[n];
   foreach (int r in ord) {
     wrap[r]= st[r]>=last;
     if (wrap[r]) { last=en[r]; continue; }
     copy.Add("static void "+nm[r]+"()\r\n{\r\n");
     for (int i=st[r]; i<en[r]; i++) copy.Add((string)SourceTranslator.Hout[i]);
     copy.Add("}\r\n");
   }
   for (int r=0; r<n; r++) {
     if (!wrap[r]) continue;
     SourceTranslator.Hout[st[r]]="static void "+nm[r]+"()\r\n{\r\n"+SourceTranslator.Hout[st[r]];
     SourceTranslator.Hout[en[r]-1]+="}\r\n"+nm[r]+":\r\n"+nm[r]+"();\r\n";
   }
   foreach (string x in copy) SourceTranslator.Fwrite("w01","",x);
}

}//--class
}//--ns
