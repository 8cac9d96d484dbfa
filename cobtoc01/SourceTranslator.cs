/*
 * Translates preprocessed COBOL-style source into C# text. dd_set loads the definition lines that
 * come before the procedure division header into static hashtables, and pd_set gathers the
 * procedure lines into Apro, merging "~<"…">~" continuation blocks. open_read_parse registers
 * every section and paragraph name first. It then emits each line: label lines go through
 * proc_para, subscripts and "{from:len}" slices become C# indexers and Substring calls, and the
 * result goes to ProcedureData.proc_codegen. Output goes through Fwrite into Hout, indexed by
 * ProcedureData.Pcnt, and Ftext_h reindents it, moves the Main body and wraps it in a namespace
 * and class. Hvarsh is the shared name lookup; it fills the static fields below, which every later
 * lookup overwrites.
 */
using System;
using System.Collections;
using System.Text;
using System.IO;

namespace cobtoc01
{
static public class SourceTranslator {
    /// <summary>
    /// Set by dd_set from the "^+" line, with the two-character prefix removed.
    /// </summary>
    static public string Pg_name; //-HEAD origial PROGRAM-ID
    static public string InputFile;

//---Hvarsh() 検索結果
    public static string Level;
    /// <summary>
    /// Picture through _Type, together with Level, are outputs of Hvarsh. Each call resets them to
    /// empty strings or -1 and then fills them from the matched Hvar entry, so a caller must read
    /// them before the next lookup, including lookups made inside helper calls.
    /// </summary>
    public static string Picture;
    public static string _Redf;
    public static string _Ocurs;
    public static string Parent;
    /// <summary>
    /// array_chk2 treats "0" as not an array. array_set2 counts the ':' characters in this value to
    /// get the number of separating commas it expects between subscripts.
    /// </summary>
    public static string _Ocurs_set;
    public static int _Offs;
    public static int _Keta;
    public static int Scale;
    /// <summary>
    /// Type codes as the cast tables use them: 20/21 map to long, 30/31 to decimal, 40/41 to
    /// BigInteger and 50/51 to Bdec. Code 93 is the integer-subscript mode used by substr_cast.
    /// </summary>
    public static int _Type;

//---work files
    public static int LOG=0;
    /// <summary>
    /// Selects the output backend: "file" streams lines to Out_F_file, and "hash" stores them in
    /// Hout. Fread and Frewrite work only in hash mode.
    /// </summary>
    static string Out_F="hash"; //-Ftext()
    /// <summary>
    /// 1 while Out_F_sw is open. Fwrite_f opens the stream on first use and Ftext_f closes it
    /// before copying.
    /// </summary>
    static int    Out_F_open=0;//-
    static string Out_F_file="cobtoc_work.txt"; //--Fwrite() 
    static System.IO.StreamWriter Out_F_sw;
    //
    public static Hashtable Hout=new Hashtable();
    /// <summary>
    /// Ftext_h writes entries 0 to Hout3ix-1 of this table after all Hout entries.
    /// </summary>
    public static Hashtable Hout3=new Hashtable();         // -procedure division到達の場合一時的に格納
    public static int Hout3ix=0;
//------------------------
    public static Hashtable  Hsele=new Hashtable();       //-"^* ファイル" 
    public static Hashtable  Hsele2=new Hashtable();      //-"^? ファイル"

    /// <summary>
    /// Each value is ten '|'-separated fields in the order Hvarsh reads them: level, picture,
    /// redefines, occurs, parent, occurs set, offset, digits, scale, type.
    /// </summary>
    public static Hashtable  Hvar=new Hashtable();        // -level "PIC" REDEF Ocurs Parent
    /// <summary>
    /// Variable names in the order they were defined. The array doubles in size when full.
    /// </summary>
    public static string[] Avar=new string[1000];       // -push order
    public static int Avar_ix=0;

    /// <summary>
    /// Parent name to the second token of its "^:" line.
    /// </summary>
    public static Hashtable  Hchild=new Hashtable();      //-"^:"  親変数名,子変数名,子変数名2,...

    /// <summary>
    /// Set to 1 by pd_set when any stored line starts with "~&lt;", which enables the line-joining
    /// pass.
    /// </summary>
    static int  Cr_rn=0;
    /// <summary>
    /// Procedure lines in source order. Joined continuation lines are left as "" and every later
    /// loop skips them.
    /// </summary>
    public static string[]   Apro=new string[3000];       // -ASCコメントアウト除きPROCEDURE配列
    public static int      Apro_ix=0;


    /// <summary>
    /// Index variable name to the second token of its "^/" line. The same name also gets a fixed
    /// entry in Hvar.
    /// </summary>
    public static Hashtable  Hindex=new Hashtable();      // "^/"  フィールド名 -- 添字変数名
    /// <summary>
    /// open_read_parse registers each name with "" and proc_para replaces that with the output
    /// index of the label line, so the name must exist before proc_para runs.
    /// </summary>
    public static Hashtable  Hparag=new Hashtable();      // -段落名 出力ixが入ります
    /// <summary>
    /// Section names only, handled like Hparag. A section name is also entered in Hparag.
    /// </summary>
    public static Hashtable  Hsection = new Hashtable();  // -節名　
    /// <summary>
    /// Field name to the ASCENDING/DESCENDING word from its "^!" line.
    /// </summary>
    public static Hashtable  Hascend = new Hashtable();   // "^!"  フィールド名 -- ASCENDING/DESCENDING 昇順/降順
//-----------------------------------------------

   static public void dd_set( string file )
   {
    // Reads the preprocessed definition lines. Each "^x" prefix selects a table: "^_" for
    // variables, "^*" and "^?" for file selections, "^/" for index variables, "^!" for sort order,
    // "^:" for children, and "^+" for the program name. Empty lines are skipped; a line of "^"
    // alone throws at x[1].
    string x;
    // The input is read as Shift_JIS, which covers the Japanese text in the definitions.
    StreamReader fl=new StreamReader(file,Encoding.GetEncoding("Shift_JIS"));
     while(true) { x=fl.ReadLine();
      if (x==null) break;
      if (x=="") continue;
      // Reading stops at the procedure division header, so only definitions above it are loaded;
      // pd_set reads the same file from that point on.
      if (x.IndexOf("procedure ") >=0 && x.IndexOf(" division") >=0) break;                    //------ perl前処理トラップ
      if (x[0]=='^' && x[1]=='_') { perl_var_val( x ); continue;}
      if (x[0]=='^' && x[1]=='*') { perl_select_file( x ); continue;}
      if (x[0]=='^' && x[1]=='?') { perl_select_file2( x ); continue;}
      if (x[0]=='^' && x[1]=='/') { perl_index_var( x ); continue;}
      if (x[0]=='^' && x[1]=='!') { perl_ascend_var( x ); continue;}
      if (x[0]=='^' && x[1]==':') { perl_child_list( x ); continue;}
      // Lines without a leading '^' are ignored here. A "^" line with an unknown second character
      // falls through to the "^+" test and is dropped.
      if (x[0]!='^' ) continue;             //-----------------------------------
      if (x[0]=='^' && x[1]=='+') {         //---perl_PG_name
         x = x.Remove(0,2);
         Pg_name =x;
      }
      } // while
      fl.Close();
   }
   /// <summary>
   /// Collects every line after the procedure division header, dropping empty ones, and then joins
   /// continuation blocks. A line starting with "~&lt;" absorbs the following lines up to and
   /// including the first one containing "&gt;~". Each absorbed line is added after a space and
   /// then set to "". Example: "~&lt;move a" then "  to b&gt;~" gives "move a   to b"; the absorbed
   /// line is only trimmed at its end.
   /// </summary>
   static public void pd_set( string file )
   {
    string x;
    int para=0;                          //---部の始まり
    StreamReader fl=new StreamReader(file,Encoding.GetEncoding("Shift_JIS"));
    while(true) { x=fl.ReadLine();
      if (x==null) break;
      if (x.IndexOf("procedure ") >=0 && x.IndexOf(" division") >=0) { para=1; continue;}
      if (para==0) continue;                                              //------- perl前処理トラップ
      if (x=="") continue;   
      if (x[0]=='~' && x[1]=='<') Cr_rn=1;               //------- 行結合の開始行 "~<"
      // Apro doubles in capacity when full, so there is no fixed line limit.
      if (Apro_ix==Apro.Length) Array.Resize(ref Apro, Apro_ix*2);
      Apro[Apro_ix++]=x;
    }
    fl.Close();

    
    //---行結合　Cr_rn=1
    if (Cr_rn==1) { string w="";
    for (int i=0; i<Apro_ix; i++) { w= Apro[i];
      if (w=="") continue;
      if (w[0]=='~' && w[1]=='<') { string y; string z="";
       int wix=0;
       for (int j=i+1 ; j<Apro_ix; j++) { y = Apro[j];
        // The closing line is not end-trimmed; only ">~" is removed from it.
        if (y.IndexOf(">~") >=0 ) { // 行部分
           y=y.Replace( ">~","" );       //---行結合 <~ ~>
           z = z + " " + y;; Apro[j]="";
           wix = j;
           break;
        }              
        // Middle lines lose trailing blanks but keep their leading blanks, and are appended after
        // one extra space.
        y = y.TrimEnd();          // 行部分
        z = z + " " + y;; Apro[j]=""; 
       }
       w += z;
       w = w.Replace("~<","");
       w = w.Replace(">~","");
       Apro[i] =w;
       // Continues the outer loop after the closing line, whose slot is now "", so absorbed lines
       // are not scanned again.
       i = wix;
      }
    }}
   }
   /// <summary>
   /// Resets the first ProcedureData.RTN entries of both Rtn and Etn to empty strings.
   /// </summary>
   static public void ary_clear()
   {
     for (int i=0; i<ProcedureData.RTN; i++) { ProcedureData.Rtn[i] = ProcedureData.Etn[i] =""; }
   }
/// <summary>
/// Runs in two passes over Apro. The first pass registers every label so that proc_para, in the
/// second pass, can look up names defined later in the source. Lines starting with '_' are labels:
/// "_name section" goes into Hsection and Hparag, and a bare "_name" goes into Hparag only. A
/// duplicate name, or a label containing " section" whose second word is not "section", ends the
/// run.
/// </summary>
static public void open_read_parse() {
   string w="";
    for (int i=0; i<Apro_ix; i++) { w= Apro[i];
      if (w=="") continue;
      if (w[0]=='_') { 
       if (w.IndexOf(" section")>=0) {
        string[] y = w.Split(' ');
        // The split is on single spaces, so "_a  section" (two spaces) gives an empty second word
        // and exits.
        if (y[1]=="section") {
          w= y[0];
          if(Hsection.ContainsKey(w)) {
             Console.WriteLine("open_read_parse 節名すでにあります？ "+ w);
             Environment.Exit(0);
          }
          // A section name also falls through to the paragraph check below, so a section and a
          // paragraph cannot share a name.
          Hsection[w]="";
        } else {
          Console.WriteLine("open_read_parse 節、段落名？ "+ w);
             Environment.Exit(0);
        }
       } 

       if(Hparag.ContainsKey(w)) {
             Console.WriteLine("open_read_parse 節、段落名すでにあります？ "+ w);
             Environment.Exit(0);
       }
       Hparag[w]="";
      }
    }
 
    int mcin=0;
    for (int i=0; i<Apro_ix; i++) { w= Apro[i];
      if (w=="") continue;
      // A line starting with '#' is written as a C# line comment and skips both rewriting and code
      // generation.
      if (w[0]=='#') { w="//"+w+"\r\n";Fwrite("w01","",w); continue;}
      // proc_para writes output only for "exit" and label lines. Every line, including labels,
      // still goes on to be rewritten and passed to proc_codegen.
      proc_para( w );

      // Subscript and substring rewriting must not touch quoted text. If any literal holds "( ) ,
      // + -", the line is split on '"', and only the even pieces (outside quotes) are rewritten.
      // Empty pieces are kept, so an empty literal or a doubled quote keeps the parity, and are
      // left unpadded, so the quotes around them stay as they were.
      if (w.IndexOf("\"")>=0 ) {
        // dq is 1 while the scan is inside a quoted literal, toggled by each '"'. dq_err records
        // that some literal holds a character the rewriting would treat as syntax.
        int dq=0;
        int dq_err=0;
        for (int p=0; p<w.Length; p++) {
           if (dq==0 && w[p]=='"') { dq=1; continue;}
           if (dq==1 && w[p]=='"') { dq=0; continue;}
           if (dq==1) {
             if (w[p]=='(' || w[p]==')' || w[p]==',' || w[p]=='+' || w[p]=='-') { dq_err=1; break;}
           }
        }
        if (dq_err==0) {array_chk2(ref w); }
        else {
           // multi-block
           string[] dq_T = w.Split(new Char[] { '\"' }, StringSplitOptions.None);
           int dq_split_count = dq_T.Length;
           for (int k=0; k<dq_split_count; k+=2 ) { 
              if (dq_T[k]=="") continue;
              array_chk2(ref dq_T[k]);
              // The padding keeps the rewritten code apart from the surrounding quotes after
              // array_chk2 rejoins its tokens with single spaces.
              dq_T[k]= ' '+dq_T[k]+' ';
           }
           //-Collect the words back into a string, separated by dq;
           w = string.Join( "\"", dq_T );
        }
       }else { array_chk2(ref w); }
       // mcin is passed as 0 for every line.
       ProcedureData.proc_codegen(mcin,w);

     }
   }

//#############################################
   private static void proc_para( string sx ) {
    string out2="";
    if (sx =="exit") {
       // The indentation prefix ProcedureData.dep0 is used after calling if_depth with depth 0.
       ProcedureData.if_depth(0,ref out2,ProcedureData.if_dep);
       out2 = String.Format("{0}int exit; //{1}\r\n",ProcedureData.dep0,sx); Fwrite("w01","",out2);
       return;
    }
    if (sx[0]=='_') {
      int s_flg =0;
      if (sx.IndexOf(" section")>=0) {
        string[] y = sx.Split(' ');
        if (y[1]=="section") {
          sx = y[0];
          s_flg=1;
        } else {
          Console.WriteLine("proc_para 節、段落名？ "+ sx);
          Environment.Exit(0);
        }
      } 

       ProcedureData.if_depth(0,ref out2,ProcedureData.if_dep);
       // In hash mode wk_ichi is the Hout index of this label line. In file mode Fwrite_f returns
       // 1 for every line.
       out2 = String.Format("{0}{1}:\r\n",ProcedureData.dep0,sx); int wk_ichi = Fwrite("w01","",out2);

      if (s_flg==1) {
       if(!Hsection.ContainsKey(sx)) {
             Console.WriteLine("proc_para 節名ない？ "+ sx);
             Environment.Exit(0);
       }
       Hsection[sx]=wk_ichi;
       ProcedureData.Pa_kbn[ProcedureData.Pa_idx]=1;
      }
      if (s_flg==0) {
       ProcedureData.Pa_kbn[ProcedureData.Pa_idx]=0;
      }
   //--- LOOKUP TABLE 段落名登録
       if(!Hparag.ContainsKey(sx)) {
             Console.WriteLine("proc_para 節、段落名ない？ "+ sx);
             Environment.Exit(0);
       }
       Hparag[sx]=wk_ichi;
       ProcedureData.Para[ProcedureData.Pa_idx]=sx;
       ProcedureData.Pa_ichi[ProcedureData.Pa_idx]=wk_ichi;
       ProcedureData.Pa_idx++;
    
    }
   }


/// <summary>
/// Decides a cast prefix for a space-separated arithmetic expression ss evaluated into target type
/// type. Operators are skipped. Known variables set head from their _Type, and other tokens go
/// through CheckNumericLiteral, which may rewrite them. head is only ever replaced, never cleared,
/// so any operand that needs a cast wraps the whole expression. Example: type 20 with "a + 1.5"
/// turns the literal into "1.5m", sets head to "(long)" and gives "(long)(a + 1.5m)".
/// </summary>
public static void suji_chk_arith(string pic, int type,ref string ss) {
//-la1+la2-12 除外あり、括弧なし、文字列O
 bool  in_kou;
 string vx;
 // Type 10 returns with a message and leaves ss unchanged.
 if (type==10) { Console.WriteLine("suji_chk_arith ER? type? return " + pic + " " + type); return;}
 int kes=pic.IndexOf("v");                                            //-PICに".",vあり
 vx="";
 string[] ssT = ss.Split(new Char[] { ' '}, StringSplitOptions.RemoveEmptyEntries);
 int cnt=ssT.Length;
 //-数字箇所にint64の"m"付与（sign(-,ok)，あり可能性）
 string head="";
 for (int k=0; k<cnt; k++ ) { 
      if (ssT[k]=="+" || ssT[k]=="-" || ssT[k]=="*" || ssT[k]=="/" || ssT[k]=="%") continue;     //-識別子を解析
      in_kou = Hvarsh(ssT[k],ref vx);
      if (in_kou){
         // Target long: decimal, BigInteger and Bdec operands force "(long)". Target decimal:
         // operands of types 20 to 31 need nothing, and 40 to 51 force "(decimal)". Target
         // BigInteger: 30/31 and 50/51 force it. Type 93 casts every numeric operand to int.
         if (type==20 || type==21) { if (_Type >=20 && _Type <=21) { } else if (_Type >=30 && _Type <=31) {head="(long)";} else if (_Type >=40 && _Type <=41) {head="(long)";} else if (_Type >=50 && _Type <=51) {head="(long)";}}
         if (type==30 || type==31) { if (_Type >=20 && _Type <=31) { } else if (_Type >=40 && _Type <=41) {head="(decimal)";} else if (_Type >=50 && _Type <=51) {head="(decimal)";}}
         if (type==40 || type==41) { if (_Type >=20 && _Type <=21) { } else if (_Type >=30 && _Type <=31) {head="(BigInteger)";}  else if (_Type >=40 && _Type <=41) { } else if (_Type >=50 && _Type <=51) {head="(BigInteger)";}}
         if (type==93) { if (_Type >=20 && _Type <=21) {head="(int)";} else if (_Type >=30 && _Type <=31) {head="(int)";} else if (_Type >=40 && _Type <=41) {head="(int)";} else if (_Type >=50 && _Type <=51) {head="(int)";}}
         continue;              
      }
      int ss_sw=0;
      int ss_kes=0;
      // A sign value of 8 makes CheckNumericLiteral use its Bdec mode; on return js holds the
      // literal's sign code.
      int js=8;
      int jk = CheckNumericLiteral(pic,type,ref js,ref ss_kes,ref ssT[k]);            //-数字かどうかの判定
      // Only a literal with digits after a decimal point forces a cast, because such a literal
      // carries the "m" decimal suffix.
      if (jk==1 && ss_kes>0) ss_sw=1;
         if (type==20 || type==21) { if (ss_sw==1) {head="(long)"; } }
         if (type==30 || type==31) { if (ss_sw==1) {head="(decimal)"; } }
         if (type==40 || type==41) { if (ss_sw==1) {head="(BigInteger)"; } }
   }
   // The expression is rebuilt with single spaces, so its original spacing is not kept.
   ss = String.Join(" ", ssT); //-行復元
   if (head!="") ss=head+"("+ss+")";
 }
 
 /// <summary>
 /// Returns 1 if xx, after an optional leading sign and an optional l/L or m/M suffix, has only
 /// digits and dots, and 0 otherwise. It returns 9 if pic contains "x" or "S". kes receives the
 /// number of digits after a single dot. sign receives 0 for none, 1 for '-' and 2 for '+', plus 10
 /// for an l suffix or 20 for an m suffix. An input sign of 8 selects Bdec mode, in which literals
 /// for types 50/51 become "(Bdec)(…)". xx is rewritten in place.
 /// </summary>
 public static int CheckNumericLiteral(string pic, int type,ref int sign, ref int kes, ref string xx){
  //-整数部の文字チェック
  int wrk_int=1;
  int px=0;
  int wlen=xx.Length-1;
  int wlm=0;
  int wx_pix=-1;   // "." pos
  int wx_cnt=0;    //  "." cnt
  int bdec_sw=0;   //-sign==8 で呼ばれた場合は(Bdec)形式

  if (sign==8) bdec_sw=1;
  sign=0;
   // xx must be non-empty. suji_chk_arith passes tokens from a split that removes empty entries.
   if (xx[0]=='-' || xx[0]=='+') {
      px=1;
      if(xx[0]=='-') { sign=1;}
      else if(xx[0]=='+') {sign=2;}
   }
   if (xx[wlen]=='l' || xx[wlen]=='L' ) { 
      wlen=xx.Length-2;             //--long wlm=2,s10or,k=0
      wlm = 1;
      sign = sign+10; 
   }
   if (xx[wlen]=='m' || xx[wlen]=='M' ) { 
      wlen=xx.Length-2;             //--decimal wlm=3,s20or
      wlm = 2;
      sign = sign+20;
   }


   // A dot is allowed at any position and any number of times. Only one dot sets kes, so "1.2.3"
   // still returns 1 with kes 0.
   for (int i=px; i<=wlen; i++) {
     if (xx[i]=='.') { wx_pix = i; wx_cnt++;}
     if (xx[i]=='.') continue;
     if (xx[i]<'0' || xx[i]> '9') { wrk_int=0; break;}
   }
   if (wrk_int==0) { return 0; }
     if (wrk_int==1) {// "."を含む数値
         if (wx_cnt==1 && px<=wx_pix && wx_pix <=wlen) kes=wlen-wx_pix;
                            else { kes=0;}
         // These checks run only once the token is known to be numeric, so a non-numeric token
         // returns 0 without any message.
         if (pic.IndexOf("x")>=0) {Console.WriteLine("suji_chk ER PIC? return=9 "+pic+" " + xx) ; return 9;}
         if (pic.IndexOf("S")>=0) {Console.WriteLine("suji_chk ER PIC? return=9 "+pic+" " + xx) ; return 9;}
        //--
        if(kes>0) {
        //------- 
           if(wlm==0) { xx +='m'; }                                //-----kes>0 
           // Not Bdec mode: long and BigInteger targets get a cast before the "m" literal, and
           // decimal targets keep it as is.
           if(bdec_sw==0) {
           if ( type==20 || type==21  ) {xx ="(long)"+xx;}           //-int(long)
           else if ( type==30 || type==31  ) {}
           else if ( type==40 || type==41  ) {xx ="(BigInteger)"+xx;}
           else if ( type==50 || type==51  ) { 
             // qx_len is the length without the appended "m" and without a sign. More than 28
             // digits falls outside decimal's range, so the literal is passed to Bdec as a string.
             int qx_len=xx.Length;
                qx_len--;
                if (xx[wlen]<'0' || xx[wlen] >'9') qx_len--;
                if (sign>0) qx_len--;
             if (qx_len>28) {
                xx=xx.Replace("m","");
                xx= "(Bdec)(\""+xx+"\")";
Console.WriteLine("suji_chk 桁数が大きいのでdecimalからstringにします。"); Console.WriteLine("suji_chk "+pic+" "+type+" "+xx+" "+bdec_sw+" lx="+qx_len);
                  } 
               }
           }
           if (bdec_sw==1) {//
             if ( type==50 || type==51  ) {                        //-stringで保持
              int qx_len=xx.Length;
                qx_len--;
                if (xx[wlen]<'0' || xx[wlen] >'9') qx_len--;
                if (sign>0) qx_len--;
              if (qx_len>28) {                                     //-28桁 -79228162514264337593543950335 ～ 79228162514264337593543950335
                xx=xx.Replace("m","");
                xx= "(Bdec)(\""+xx+"\")";
Console.WriteLine("suji_chk 桁数が大きいのでdecimalからstringにします。"); Console.WriteLine("suji_chk "+pic+" "+type+" "+xx+" "+bdec_sw+" lx="+qx_len);
                } else {
                // Example: "-12.50" in Bdec mode with type 50 becomes "-12.50m", counts 5 digits,
                // and gives "(Bdec)(-12.50m)".
                xx= "(Bdec)("+xx+")";
                }
 
             }                                                      //-(Bdec)
          }
          
        }
        if (kes==0) { //-no decimalpoint 
           // An integer literal gets no suffix or cast unless the target is Bdec and it has more
           // than 18 digits. For example, a 19-digit literal becomes "(Bdec)(\"…\")" with any l/L
           // removed.
           if(bdec_sw==0 && type !=20 && type !=21 && type !=30 && type !=31 && type !=40 && type !=41)  {               //-decimal v なし整数 l m 記号付与なし 
              if ( type==50 || type==51  ) {                //-stringで保持
               int qx_len=xx.Length;
                if (xx[wlen]<'0' || xx[wlen] >'9') qx_len--;
                if (sign>0) qx_len--;
               if (qx_len>18) {
                xx=xx.Replace("l","");
                xx=xx.Replace("L","");
                xx= "(Bdec)(\""+xx+"\")";
Console.WriteLine("suji_chk 桁数が大きいのでdecimalからstringにします。"); Console.WriteLine("suji_chk "+pic+" "+type+" "+xx+" "+bdec_sw+" lx="+qx_len);
                 }
               }
           }                                       
           // In Bdec mode, an integer of up to 18 digits is wrapped directly, for example "123"
           // becomes "(Bdec)(123)".
           if(bdec_sw==1) {
              if ( type==50 || type==51  ) {
               int qx_len=xx.Length;
                if (xx[wlen]<'0' || xx[wlen] >'9') qx_len--;
                if (sign>0) qx_len--;
               if (qx_len>18) {
                xx=xx.Replace("l","");
                xx=xx.Replace("L","");
                xx= "(Bdec)(\""+xx+"\")";
Console.WriteLine("suji_chk 桁数が大きいのでdecimalからstringにします。"); Console.WriteLine("suji_chk "+pic+" "+type+" "+xx+" "+bdec_sw+" lx="+qx_len);
                } else {
                xx= "(Bdec)("+xx+")";
                }

              }
           }
        }
     }
 // 1 here means the token was numeric and any rewriting has been applied.
 return wrk_int;
 }

 /// <summary>
 /// Turns the space-separated "( from -1: len )" or "( from -1 )" built by array_chk2 into a
 /// compact Substring argument list. Each side goes through suji_chk_arith with type 93, so numeric
 /// variables are cast to int. Example: "( 3 -1: 2 )" gives "(3-1,2)", and with an int-coded
 /// variable n as start it gives "((int)(n -1),2)" before spaces are removed.
 /// </summary>
 private static void substr_cast( ref string join ) {
    string pic="9(5)";
    int type = 93;
    string normal = join.Replace("(","");
    normal = normal.Replace(")","");
       
    if (join.IndexOf(":")>=0 ) {
      // Only the first two pieces are used if more than one ':' appears.
      string[] bblock = normal.Split(new Char[] { ':' });
      suji_chk_arith( pic, type,ref bblock[0] );
      suji_chk_arith( pic, type,ref bblock[1] );
      join= '('+bblock[0]+','+bblock[1]+')';;
    } else {
      suji_chk_arith( pic, type,ref normal );
      join= '('+normal+')';
    }
    join= join.Replace(" ","");
 }//-substr Only  

 /// <summary>
 /// Rewrites subscripts and slices in one space-separated line. The first phase finds a "(" token
 /// whose preceding name is an OCCURS variable, takes the next ")" with no "(" in between, converts
 /// that range with array_set2 and glues the result onto the name. It then rescans from the start,
 /// ending when a full scan makes no replacement. Parentheses must be separate tokens. Example:
 /// "move a ( 3 ) to b", where a's occurs set has no ':', becomes "move a[2] to b".
 /// </summary>
 static public void array_chk2( ref string sx){
    bool tf;
    string jp="";
    int array_end=0;
    if (sx.IndexOf("(")<0 || sx.IndexOf(")")<0) {
      if (sx.IndexOf("{")<0 || sx.IndexOf("}")<0) { return;}
    }
    if (sx.IndexOf("(")>=0 && sx.IndexOf(")")>=0) {
       int ckret=-1;
       string new_st = sx;
       do { ckret=-1; string[] cT = new_st.Split(new Char[] { ' '}, StringSplitOptions.RemoveEmptyEntries);
         array_end=cT.Length; 
         for(int i=0; i<array_end; i++ ) {
           int srt=-1;
           int end=-1;
           ckret=srt;
           if (i-1 >= 0 && cT[i] == "(" ) { srt=i; ckret = srt;
            tf = Hvarsh( cT[i-1],ref jp);
            // _Ocurs_set is passed by value before array_set2 does its own lookups, which
            // overwrite the shared fields.
            if(tf && _Ocurs_set!="0") {
             for(int j=i+1; j<array_end; j++){
              if (cT[j] =="(" ) break;
              if (cT[j] ==")" ) { end= j; break; }
             }
           if (srt>0 && end>0)  {
             string array2 = ""; //-枠内
             string prev2="";   //-枠前
             string next2="";   //-枠以降
             int len2 = array_end-1;
             prev2 = String.Join(" ", cT, 0, (srt-1)+1);
             array2 = String.Join(" ",cT, srt, end-srt + 1 );
             if (end<len2){ next2= String.Join(" ", cT, end+1, (len2-(end+1)) +1 ); }

             //-variable structure= (01,10,05,/num,0,0,1,10,20)[Lv|Pic|redef|Ocurs|Parent|ocurs_set|offs|keta|kes|type]
              array_set2( _Ocurs_set, ref array2 );
              // array2 now starts with '[', so joining without a space attaches the indexer to the
              // name.
              new_st = prev2+array2+' '+next2 ; //-sx=pre+_arry+next
             break;}
            }//ocurs
           }//bkt
          }
         } while (ckret>=0);
        sx=new_st;
       }
//
    if(sx.IndexOf("{")<0 || sx.IndexOf("}")<0) return;
     string[] sT =sx.Split(new Char[] { ' '}, StringSplitOptions.RemoveEmptyEntries);
     array_end = sT.Length; 
     string head="";
     int fix=-1;
   for(int i=0; i<array_end; i++){
    if(sT[i]=="{") {
     head="(";
     fix=-1;
     sT[i]="";
     // Converts COBOL's one-based "from:len" into the arguments of Substring. A ':' followed by
     // "}" becomes "-1" (only the start, to the end of the string); otherwise it becomes "-1:".
     // For example, "{ 3 : 2 }" gives "( 3 -1: 2 )" before substr_cast: its tokens stay
     // space-separated for suji_chk_arith.
     for(int j=i+1; j<array_end; j++){ if(sT[j]==":" ) { if (j+1<array_end && sT[j+1]=="}") { sT[j]="-1"; } else { sT[j]="-1:";} }if(sT[j]=="}" ) {sT[j]=")"; fix=j; } head+=" "+sT[j]; sT[j]="";
      // fix is set at the "}" token, so the collected tokens end with the closing parenthesis.
      if (fix>0) break; 
     }
     substr_cast( ref head );
     // The ".Substring(...)" call is attached to the token just before "{", which must be the
     // operand being sliced.
     sT[i-1]=sT[i-1]+".Substring"+head;
    }//}----array,{
   }
   sx = String.Join(" ", sT);
 }
//--
public static bool IsDigitsOnly(string xx) {    //-数字のチェック
     bool bkt=true;
     int px;
     if (xx[0]=='+') { px=1;}else {px=0;}
     for (int i=px; i<xx.Length; i++){
       if (xx[i]<'0' || xx[i]> '9') {bkt=false; break;} } 
     return bkt;
}
/// <summary>
/// Turns a space-separated "( s1 , s2 … )" into a zero-based "[s1',s2']" indexer. Each subscript
/// that is a digit string is decreased by one. A trailing "+n" or "-n" offset has one subtracted
/// from n, and any other subscript gets "-1" appended. Examples with no ':' in ocurs_set: "( i + 1
/// )" gives "[i+0]" and "( i - 1 )" gives "[i-2]". With one ':', "( i , 3 )" gives "[i-1,2]".
/// </summary>
public static void array_set2( string ocurs_set, ref string sx){
 //-照合変数の検索と添字の数字チェック
    bool tf;
    string jp="";

    if (sx.IndexOf("(")<0 || sx.IndexOf(")")<0) return;
 // lp is the number of separating commas expected, one fewer than the number of subscripts.
 int lp = ocurs_set.Length-ocurs_set.Replace(":","").Length;  //--配列の次元
//--Rewrite String From_To
   string anew=sx;
   int end=0;
   int comma=0;
    // For several dimensions, this pass locates subscript boundaries. Where two subscripts sit
    // side by side without a comma, it appends " ," to the first, so "( i j )" becomes "( i , j
    // )". Subscripts must be digit strings or names known to Hvar.
    if (lp>0) { string[] sT =sx.Split(new Char[] { ' '}, StringSplitOptions.RemoveEmptyEntries);
      end=sT.Length;
      int ccok=0;

   for(int i=0; i<end; i++){
     if (sT[i] =="(") continue;
     if (sT[i] ==")") continue;
     tf = Hvarsh(sT[i],ref jp);
     if (tf || IsDigitsOnly(sT[i]))  {
        //-変数のとき、その後に+数値 または 掘り返しの変数が続く場合は、添字として認識する
       if (i+1<end && (sT[i+1] =="+" || sT[i+1] =="-")) { //-*(15 + ix)をチェック
          if (i+3<end && sT[i+3] ==",") {ccok+=1; i+=3;comma+=1;}
          else if (i+2<end) { sT[i+2]=sT[i+2]+" ,";ccok+=1;i+=2;}
          if (ccok<lp) continue;                             //-次レベルの添字変数の同定
          break;
        } else if (i+1<end) {
           if (sT[i+1] ==",") { ccok+=1; i+=1;comma+=1;}
           else if ( Hvarsh(sT[i+1],ref jp) || IsDigitsOnly(sT[i+1]) ){ sT[i]=sT[i]+" ,";ccok+=1;}
           if (ccok>=lp) break;
        }
     }
   }//--for i
    // Finding fewer separators than lp ends the run.
    if ( ccok<lp ) { 
        Console.WriteLine("array_set2 ERR! 配列次元？ "+sx+" "+lp+" "+ccok);
        Environment.Exit(0);
    }
     anew = String.Join(" ", sT);  //-sT[]の復元
   }
       anew=anew.Replace("(","[");                              //-xxx(seg,1:3) xxx[i-1,0]array
       anew=anew.Replace(")","]");
       string[] aT =anew.Split(new Char[] { ' '}, StringSplitOptions.RemoveEmptyEntries);
       end=aT.Length;
       string anm="";
    // With one dimension, only the last subscript, just before "]", is adjusted. The loop always
    // stops after its first iteration.
    if (lp==0) {
    for(int i=end-1; i>=0; i-- ) {
     if ( i-2>= 0 ) {
        if ( aT[i-2] =="+" || aT[i-2] =="-") {
             if ( IsDigitsOnly(aT[i-1]) ) {
               anm= aT[i-2]+aT[i-1];
               comma = int.Parse(anm) - 1;
               if (comma >=0) { anm = "+"+comma;} else {anm = comma.ToString();}
               aT[i-1]=anm;
               aT[i-2]=" ";
               break;
       }}}
       if ( i-1>=0 && IsDigitsOnly(aT[i-1]) ) {
          comma= int.Parse(aT[i-1]) - 1;
          anm = comma.ToString();
          aT[i-1]=anm;
       } else {
          aT[i-1] = aT[i-1]+"-1";
       }  
       break;
    }
    } else {
     // The backward step adjusts the last subscript. The forward loop below adjusts the subscript
     // before each of the first lp commas.
     for(int i=end-1; i>=0; i-- ) {   //-backwared
       if ( i-2>= 0) {
          if ( aT[i-2] =="+" || aT[i-2] =="-") {
             if ( IsDigitsOnly(aT[i-1]) ) {
               anm= aT[i-2]+aT[i-1];
               comma = int.Parse(anm) - 1;
               if (comma >=0) { anm = "+"+comma;} else {anm = comma.ToString();}
               aT[i-1]=anm;
               aT[i-2]=" ";
               break;
       }}}//----comma
       if ( i-1>=0 && IsDigitsOnly(aT[i-1]) ){ 
          comma= int.Parse(aT[i-1]) - 1;
          anm = comma.ToString();
          aT[i-1]=anm;
       } else {
          aT[i-1] = aT[i-1]+"-1";
       }
       break;
     }//for

     int sckomma=0;
     for (int i=1; i<end; i++ ) {       //--ocurs_0
      if (aT[i]==",") {
        if ( i-2>= 0 ) {
          if ( aT[i-2] =="+" || aT[i-2] =="-") {
             if ( IsDigitsOnly(aT[i-1]) ) {
               anm= aT[i-2]+aT[i-1];
               comma = int.Parse(anm) - 1;
               if (comma >=0) { anm = "+"+comma;} else {anm = comma.ToString();}
               aT[i-1]=anm;
               aT[i-2]=" ";
               sckomma++;
               if ( sckomma >= lp) break;
               continue;
       }}}//----comma
      if ( IsDigitsOnly(aT[i-1]) ) {
          comma= int.Parse(aT[i-1]) - 1;
          anm = comma.ToString();
          aT[i-1]=anm;
       } else {
          aT[i-1] = aT[i-1]+"-1";
       }
       sckomma++;
         if ( sckomma >= lp) break;
      }
     }
   }

   anm = String.Join(" ", aT);
   anm=anm.Replace("[ ","[");
   anm=anm.Replace(" ]","]");
   anm=anm.Replace(" , ",",");
   // All spaces are removed, so the result is one token such as "[i-1,2]".
   anm=anm.Replace(" ","");
   sx=anm;
}

/// <summary>
/// Another form of the subscript rewrite. Any space remaining after collapsing the spaced operators
/// becomes a comma, so adjacent subscripts are split automatically. Commas at bracket depth 1 must
/// number exactly lp, or the run ends. A backward walk then adjusts the subscript before each
/// depth-1 ']' or ',' in the same way as array_set2, and only prints a message if the number
/// adjusted differs from lp.
/// </summary>
public static void array_set2_old( string ocurs_set, ref string sx){
 //-照合変数の検索と添字の数字チェック
    if (sx.IndexOf("(")<0 || sx.IndexOf(")")<0) return;
 int lp = ocurs_set.Length-ocurs_set.Replace(":","").Length;  //--配列の次元
 int lpp=0;

//　Rewrite String From_To
   string manew=sx;
       manew=manew.Replace("( ","[");                              //-region pickup
       manew=manew.Replace(" )","]");
       manew=manew.Replace(" , ",",");
       manew=manew.Replace(" + ","+");
       manew=manew.Replace(" - ","-");
       manew=manew.Replace(" [","[");                              //-同時のregion両側両方の空白を削除
       manew=manew.Replace("] ","]");
       manew=manew.Replace(" ",",");
    int caa = 0;
    int cax = 0;
    for(int i=0; i<manew.Length; i++) { 
      // cax tracks bracket depth, so commas inside nested brackets are not counted.
      if (manew[i]=='[') { cax++;continue;}   //-仮引数[ix][iy][ix][iy]内の"," countしない
      if (manew[i]==']') { cax--;continue;}
      if( cax==1 && manew[i]==',') { caa++;}
    }
    if (caa!=lp) {
        Console.WriteLine("array_set2 配列次元？ ERR! "+manew+" "+lp+" "+caa);
        Environment.Exit(0);
    }

       manew=manew.Replace("[","[ ");
       manew=manew.Replace("]"," ]");
       manew=manew.Replace(","," , ");
       manew=manew.Replace("+"," + ");
       manew=manew.Replace("-"," - ");
       string[] mT = manew.Split(new Char[] { ' '}, StringSplitOptions.RemoveEmptyEntries);
       int end=mT.Length;
       int plx=0;
       string anm="";
    int comma=0;
        for(int i=end-1; i>=0; i-- ) {    //--ix
          if (mT[i]=="]") plx++;
          if (mT[i]=="[" || mT[i].IndexOf("[")>=0 ) plx--;       //-xxx1[ subscript_ix-1 ]
          // Going backward, plx becomes 1 just inside the outer closing bracket, which limits the
          // adjustment to top-level subscripts.
          if (plx==1){ 
           if (mT[i]=="]" || mT[i]==",") {

        if ( i-2>= 0 ) {
          if ( mT[i-2] =="+" || mT[i-2] =="-") {
             if ( IsDigitsOnly(mT[i-1]) ) {
               anm= mT[i-2]+mT[i-1];
               comma = int.Parse(anm) - 1;
               if (comma >=0) { anm = "+"+comma;} else {anm = comma.ToString();}
               mT[i-1]=anm;
               mT[i-2]=" ";
               lpp++; 
               continue;
       }}}//----comma
      if ( IsDigitsOnly(mT[i-1]) ) {
        comma = int.Parse(mT[i-1]);
        comma = comma -1;
        anm = comma.ToString();
        mT[i-1]=anm;
        lpp++;
      } else {
        mT[i-1]=mT[i-1]+"-1";    //-var || "(" || no
        lpp++;
      }
      }
     }
    }//
    if (lp!=lpp) {
              Console.WriteLine("array_set2 ER? [n,m][n-1,m-1]..[-1]の数？? ci="+lp+" cnt="+lpp);
    }
   anm = String.Join(" ", mT);
   anm=anm.Replace("[ ","[");
   anm=anm.Replace(" ]","]");
   anm=anm.Replace(" , ",",");
   anm=anm.Replace(" ","");
   sx=anm;
}
//--- SELECT FILE NAME "*"
static public void perl_select_file2(string sx) {
         // Removes "^?" and maps the first space-separated token to the second. A repeated key
         // overwrites the earlier entry, and a line without a second token throws.
         sx = sx.Remove(0,2);
         string[] pTT=sx.Split(' ');
         Hsele2[pTT[0]]=pTT[1];
   }//--
/// <summary>
/// Same as perl_select_file2, for "^*" lines, into Hsele.
/// </summary>
static public void perl_select_file(string sx) {
         sx = sx.Remove(0,2);
         string[] pTT=sx.Split(' ');
         Hsele[pTT[0]]=pTT[1];
   }//--
//--
static public void perl_var_val(string sx) {
         sx = sx.Remove(0,2);
         // The value's fields are '|'-separated and read by Hvarsh. Anything after "_^" in the
         // value is dropped. A duplicate name exits the run. Avar keeps definition order and grows
         // as needed.
         string[] pTT=sx.Split(' ');                   //^_10|9(2)|1|10|+|+|0|2|0|1f[10]
  string pnm = pTT[0];
  string[] qT;
  string q5;
  if ( sx.IndexOf("_^")>=0 ) {
    string[] qc = {"_^"};
    qT = pTT[1].Split(qc,System.StringSplitOptions.None);
   q5 = qT[0];
  } else {
    q5 = pTT[1];
  }
            if(Hvar.ContainsKey(pnm)) {
             Console.WriteLine("perl_var_val Hvar ＶＡＲすでにあります。？ " + pnm);
             Environment.Exit(0);
            }
   // Only the part of the second token before "_^" is stored, so the value is the ten-field
   // record.
   Hvar[pnm]=q5;                      //-q5 
   if (Avar_ix==Avar.Length) Array.Resize(ref Avar, Avar_ix*2);
   Avar[Avar_ix++]=pnm;
}//--
/// <summary>
/// Registers an index variable with a fixed Hvar record: occurs set "0", 9 digits, scale 0, type
/// 20. The first token is the name, and the second goes into Hindex. A name already in Hvar ends
/// the run.
/// </summary>
static public void perl_index_var(string sx) {  //^/index_file_nm セットする_lvl/pic/red/ ocurs arrynm arryoffs arrmax selectkes,typecd]
         sx = sx.Remove(0,2);
         string[] pTT=sx.Split(' ');
         string pnm = pTT[0];
            if(Hvar.ContainsKey(pnm)) {
             Console.WriteLine("perl_index_var Hvar ＶＡＲすでにあります。？ " + pnm);
             Environment.Exit(0);
            }
   Hvar[pnm]="79|9(9)|0|0|+|0|0|9|0|20";     //-typecd 20,long
   Hindex[pnm]=pTT[1];
   if (Avar_ix==Avar.Length) Array.Resize(ref Avar, Avar_ix*2);
   Avar[Avar_ix++]=pnm;
 }//--

/// <summary>
/// Stores the second token under the field name. A repeated field name ends the run.
/// </summary>
static public void perl_ascend_var(string sx) {  //---^!add_line ASCENDING/DESCEND 昇順/降順
         sx = sx.Remove(0,2);
         string[] pTT=sx.Split(' ');
         string pnm = pTT[0];
            if(Hascend.ContainsKey(pnm)) {
             Console.WriteLine("perl_ascend_var Hascend ＶＡＲすでにあります。？ " + pnm);
             Environment.Exit(0);
            }
   Hascend[pnm]=pTT[1];
 }//--

/// <summary>
/// Stores the second token, the comma list of children, under the parent name. A repeated parent
/// ends the run.
/// </summary>
static public void perl_child_list(string sx) {     //---^:add_line 親変数,子変数,子変数,...
         sx = sx.Remove(0,2);
         string[] pTT=sx.Split(' ');
         string pnm = pTT[0];
            if(Hchild.ContainsKey(pnm)) {
             Console.WriteLine("perl_child_list Hchild ＶＡＲすでにあります。？ " + pnm);
             Environment.Exit(0);
            }
   Hchild[pnm]=pTT[1];
 }//--
//--
static public void Ftext(string file, string kbn) {//--Txt file out　common area
  // Any other Out_F value writes nothing.
  if (Out_F=="file") {
       Ftext_f( file, kbn );
  } else if (Out_F=="hash") {
       Ftext_h( file, kbn );
  }
}
//--
static public void Ftext_f(string file, string kbn) {
    // Closes the work stream first so that everything Fwrite_f wrote is flushed, then copies its
    // non-empty lines into file.
    if (Out_F_open==1) { Out_F_sw.Close(); Out_F_open=0;}
    StreamWriter writer =new StreamWriter(file,false,Encoding.GetEncoding("Shift_JIS"));
    StreamReader reader=new StreamReader(Out_F_file,Encoding.GetEncoding("Shift_JIS"));
    string txt;
    while(true) { txt=reader.ReadLine();
      if (txt==null){break;} 
      if (txt=="") continue;
      writer.WriteLine(txt);
    }
    reader.Close();
    writer.Close();
}
// --
static public void Ftext_h(string file, string kbn) {
    // Writes Hout and then Hout3 to file, then reads the file back into a temporary file. There it
    // adds the using lines, the namespace, class dd and the Main header, and reindents the body.
    // The temporary file is loaded into H8 and split into procedure ranges and the Main body.
    // Finally file is rewritten with the Main body moved under the Main header, table-name fields
    // added, and the closing braces written.
    StreamWriter writer =new StreamWriter(file,false,Encoding.GetEncoding("Shift_JIS"));          //-file="cobtoc_view.cs";
    for(int i=0; i<ProcedureData.Pcnt; i++) {
      string ht = (string)Hout[i];
      if (ht=="") continue;
      writer.Write(ht);
    }
    for(int i=0; i<Hout3ix; i++) {
      string ht = (string)Hout3[i];
      if (ht=="") continue;
      writer.Write(ht);
    }
    writer.Close();
    //----
    StreamReader reader=new StreamReader(file,Encoding.GetEncoding("Shift_JIS"));
    StreamWriter writer2 =new StreamWriter("cobtocs_wot.txt",false,Encoding.GetEncoding("Shift_JIS"));

    string txt="";
    txt ="using System;";       writer2.WriteLine(txt);
    txt ="using System.Linq;";  writer2.WriteLine(txt);
    txt ="using System.Numerics;";  writer2.WriteLine(txt);
    txt ="using System.Text;";  writer2.WriteLine(txt);
    txt =" ";                   writer2.WriteLine(txt);
    txt ="namespace cobto001 {"; writer2.WriteLine(txt);
    txt ="   static partial class dd {"; writer2.WriteLine(txt);
    txt ="      static void Main(string[] args) {"; writer2.WriteLine(txt);
    int wlx=0;
    string wk="";
    while(true) { string wv="";
      wv=reader.ReadLine();
      if (wv==null){break;} 
      // Comment lines are copied as they are, and procedure headers and label or exit lines are
      // written left-aligned without changing the depth.
      if (wv[0]=='/' && wv[1]=='/') { writer2.WriteLine(wv); continue;}
      if (wv.IndexOf("static void")>=0) { wv=wv.TrimStart(); writer2.WriteLine(wv); continue;}
      string wt = wv;
       wt = wt.TrimStart();  //--left trim
      if (wt[0]=='_' && wt.IndexOf(":")>=0) { wv=wt;  writer2.WriteLine(wv); continue;}
      if (wt[0]=='i' && wt.IndexOf("//exit")>=0) { wv=wt;  writer2.WriteLine(wv); continue;}
      //--
      if (wv.IndexOf("}")>=0) { wlx--; }
      if (wlx <=0) { wlx=0; wk="";} else { wk=""; wk= wk.PadLeft(wlx*3,' ');}
      wv=wv.TrimStart(); wv=wk+wv;
      writer2.WriteLine(wv);
      if (wv.IndexOf("{")>=0) { wlx++; }
    }
    writer2.Close();
    reader.Close();
    //----
    reader=new StreamReader("cobtocs_wot.txt",Encoding.GetEncoding("Shift_JIS"));
    Hashtable H8 = new Hashtable();
    int wk_ix=0;
    string wr="";
    while(true) { wr=reader.ReadLine();  if (wr==null){break;}   H8[wk_ix++] = wr; }
    reader.Close();
    //
    Hashtable HP1 =new Hashtable();    //--プロシージャの開始行(直前のコメント行を含む)--"static void PROC"
    Hashtable HP2 =new Hashtable();    //--プロシージャの終了行--"}"
    Hashtable HM =new Hashtable();     //--main()の部分
    int m_ix=0;
    Hashtable Hmain_area =new Hashtable();
    string area_name="";
    wlx=0;
    string wrx="";
    //---run time main() bloc
    for(int i=0; i<wk_ix; i++) {    //-static void Main--}  chk
       wrx = (string)H8[i];   
       if (wrx =="") continue; 
       // Only headers ending in "()" count as procedures. The Main header has "(string[] args)",
       // so its body is never made a procedure range.
       if (wrx.IndexOf("static void")>=0 && wrx.IndexOf("()")>=0) {  //---プロシージャ
        wrx = wrx.Replace("static void ","");   
        wrx = wrx.Trim();
        area_name = wrx.Replace("()","");
        int ss_start= i;
        // The range start moves back over the comment lines just above the header, so they go with
        // the procedure.
        for (int j=i-1; j>=0; j--) {
          wr = (string)H8[j];   if (wr[0]!='/') break;
          ss_start =j;
        }
               HP1[area_name]=ss_start;
       wlx=0;
      } else {
                    if (wrx.IndexOf("{")>=0) { wlx++; }
                    if (wrx.IndexOf("}")>=0) { wlx--; }
                     // Depth is counted only on lines after the header. The range closes on the
                     // first line where it falls to zero or below.
                     if (wlx<=0) { wlx=0; if (area_name!="") HP2[area_name]=i; area_name="";}
      }
    }//---for ix
    int mb=0;
    for(int i=0; i<wk_ix; i++) {    //-static void Main----}この部分をMをそのまま出力しつつ
      string wrc="";
        wrc= (string)H8[i];   
        if (wrc == "") continue; 
        if (wrc.IndexOf("static void Main(")>=0) mb=1;
        else {
      int z=0;
      foreach(string wrm in HP1.Keys) {
        int t1 = (int)HP1[wrm];
        int t2 = (int)HP2[wrm];        
        if( t1 <= i && i <= t2 ) { z=1; } 
      }
      // A line after the Main header and outside every procedure range is Main body. It is kept in
      // order in HM and marked by its H8 index in Hmain_area.
      if( z ==0 && mb==1 ) {HM[m_ix++]=wrc; Hmain_area[i]=wrc;}
        }
    }    
    writer =new StreamWriter(file,false,Encoding.GetEncoding("Shift_JIS"));          //-file="cobtoc_view.cs";
    int ews=0;
    for(int i=0; i<wk_ix; i++) {
      string h_wk = (string)H8[i];
       if (h_wk=="") continue;
       // Main-body lines are skipped here and written again right after the Main header.
       if (!Hmain_area.ContainsKey(i)) writer.WriteLine(h_wk);
       //---DB Table table_name set
       if (h_wk.IndexOf("static partial class dd")>=0){ 
       // Each entry of ProcedureData.Htabl becomes a static string field whose initial value is
       // the literal "table_name", with the key in a trailing comment.
       foreach(string wrm in ProcedureData.Htabl.Keys) {
        if (ews==0) {
        wr="   //-DB テーブル名をセット";
        writer.WriteLine(wr);
        ews=1;
        }
        string h_nm = (string)ProcedureData.Htabl[wrm];
        wr=String.Format("   static string {0} = \"table_name\"; //-{1}",h_nm,wrm);
        writer.WriteLine(wr);
       }
       if (ews==1) {
        wr= "";
        writer.WriteLine(wr);
        }
       }//--
       if (h_wk.IndexOf("static void Main(")>=0){ 
        if (ews==1) {
         // Connect is emitted only when at least one table field was written.
         wr= "   fd.Connect(); //-DB";    writer.WriteLine(wr); //---mdbのオープン
         wr= "";                          writer.WriteLine(wr);
        }
        for(int j=0; j<m_ix; j++){         //-mainの部分
          string h_nx = (string)HM[j];
          if (h_nx[0] !=' ') h_nx = "   "+ h_nx;
          // An UnConnect line is inserted before each "//STOP RUN" line of the Main body when
          // tables exist.
          if (h_nx.IndexOf("//STOP RUN")>=0 && ews==1) {
            wr = "   fd.UnConnect(); //-DB";    writer.WriteLine(wr); //---mdbのクローズ
          }
         writer.WriteLine(h_nx);
        }
        wr= "      }//end Main";              writer.WriteLine(wr);
        wr= "//###################################################################";writer.WriteLine(wr);
       }
   }//---for 記述行番号
      wr=" ";  writer.WriteLine(wr);
      wr="   }//end partial class dd";              writer.WriteLine(wr);
      wr="}//end namespace cobto001"; writer.WriteLine(wr);
      writer.Close();
      // The temporary file is removed once file holds the final text.
      File.Delete("cobtocs_wot.txt");
}//--
//--

static public void Fread(string kbn, int ix, ref string sx ) {
  // Reads back line ix of Hout in hash mode. File mode ends the run, and any other mode leaves sx
  // unchanged.
  if (Out_F=="file") {
       Console.WriteLine("Fread ERR! "+sx);
       Environment.Exit(0);
  } else if (Out_F=="mysql") {
  } else if (Out_F=="hash") {
       sx = (string)Hout[ix];
  }
}//--
/// <summary>
/// Replaces line ix in Hout, using an index returned earlier by Fwrite, so already emitted text can
/// be patched. File mode ends the run.
/// </summary>
static public void Frewrite(string kbn, int ix, string sx ) {
  if (Out_F=="file") {
       Console.WriteLine("Frewrite ERR! "+sx);
       Environment.Exit(0);
  } else if (Out_F=="mysql") {	
  } else if (Out_F=="hash") {
       Hout[ix]=sx;
  }
}//--
static public int Fwrite(string kbn, string kbn2, string sx ) {
//
  int wk_ix=0;
  // Returns the output position of the line, or 0 when Out_F matches neither mode.
  if (Out_F=="file") {
       wk_ix = Fwrite_f(kbn,kbn2,sx);
       return wk_ix;
  } else if (Out_F=="hash") {
       wk_ix = Fwrite_h(kbn,kbn2,sx);
       return wk_ix;
  }
  return 0;
}//--
//--     
static public int Fwrite_f(string kbn, string kbn2, string sx ) {

  // The work file is created, replacing any existing one, on the first write.
  if (Out_F_open==0) {
    Out_F_sw= new System.IO.StreamWriter(Out_F_file, false,Encoding.GetEncoding("Shift_JIS"));
    Out_F_open=1;
  }
  int ix=0;
  if (ix<-1) { Console.WriteLine("Fwrite ERR! データ取得に失敗しました "+ix); Environment.Exit(0);}
  // This path always returns 1, so file mode gives no usable line position.
  ix++;
  // Quotes are escaped and '~' becomes a space before the line and a newline are written.
  if (sx.IndexOf("\"")>=0 ) sx = sx.Replace("\"","\\\"");
  if (sx.IndexOf("~")>=0 ) sx = sx.Replace("~"," ");
  Out_F_sw.Write(sx+Out_F_sw.NewLine);
  return ix;
}
/// <summary>
/// Stores sx at index ProcedureData.Pcnt and returns that index before incrementing it. For
/// example, with Pcnt 5 the line goes to Hout[5], 5 is returned and Pcnt becomes 6.
/// </summary>
static public int Fwrite_h(string kbn, string kbn2, string sx ) {
  //-"をエスケープすると、HTMLテンプレ中の代入になってしまう
  if (sx.IndexOf("~")>=0 ) sx = sx.Replace("~"," ");

  int wk_ix=ProcedureData.Pcnt;
  Hout[ProcedureData.Pcnt]=sx;
  ProcedureData.Pcnt++;
  return wk_ix;
}

 /// <summary>
 /// Looks up a variable by name, ignoring anything from the first '[' on, so "a[2]" finds "a". On a
 /// miss it returns false with the shared fields reset and val unchanged. On a hit it sets val to
 /// the raw record and parses all ten fields; the last four must be integers or int.Parse throws.
 /// </summary>
 static public bool Hvarsh(string key, ref string val){
   string key2 = key;
   if (key.IndexOf("[")>=0 && key.IndexOf("]")>=0 ) { string[] A2 = key.Split(new Char[] { '[' }, StringSplitOptions.RemoveEmptyEntries); key2=A2[0];}        
   Level="";Picture="";_Redf="";_Ocurs="";Parent="";_Ocurs_set="";_Offs=-1;_Keta=-1;Scale=-1;_Type=-1;
   if (!Hvar.ContainsKey(key2)) { return false ; }
        val = (string)Hvar[key2];
   string[] lT1 = val.Split(new Char[] { '|' }); 
      Level=lT1[0];Picture=lT1[1];_Redf=lT1[2];_Ocurs=lT1[3];Parent=lT1[4];_Ocurs_set=lT1[5];
      _Offs=int.Parse(lT1[6]);_Keta=int.Parse(lT1[7]);Scale=int.Parse(lT1[8]);_Type=int.Parse(lT1[9]);
    return true;
 }

}//--class
}//--ns
