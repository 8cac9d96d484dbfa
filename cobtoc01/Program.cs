/*
 * Entry point that takes one input path, hands it to a fixed sequence of SourceTranslator and
 * ProcedureData calls, then writes a file named from SourceTranslator.Pg_name.
 */
using System;
using System.Text;

namespace cobtoc01 {
    class Program {
        static void Main(string[] args) {
            // Registration must come before any code-page encoding lookup, since .NET Core lacks
            // Shift_JIS by default.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);   // Shift_JIS
            Console.WriteLine("cobtocs (Ver 2.0)");

            // Zero or several arguments print usage and exit without processing.
            if( args.Length!=1) {
                Console.WriteLine("cobtocs USAGE: input file");
                return ;
            }
            SourceTranslator.InputFile=args[0];
            SourceTranslator.dd_set(args[0]);
            SourceTranslator.pd_set(args[0]);

            SourceTranslator.ary_clear();
            SourceTranslator.open_read_parse();

            ProcedureData.perform_func_set();

            // For example, a Pg_name of "ABC" gives "ABC_pg.txt".
            string pg_file_name=SourceTranslator.Pg_name+"_pg.txt";			// output filename
            SourceTranslator.Ftext(pg_file_name,"w01");						// processed Cobol data save
        }
    }
}
