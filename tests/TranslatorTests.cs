/*
 * Runs the built cobtocs translator as a separate dotnet process on an input file in a temporary
 * folder, then checks what it printed and the *_pg.txt program it wrote. Two tests go further:
 * they build that program with the runtime sources from cobto001 and a hand-written dd part from
 * the test data, run it, and look for the results the source program should print. xunit makes a
 * new instance for each test, so each test gets one folder, which Dispose deletes.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

// The translator as its user runs it: the built cobtocs on an input file, in a folder of its own,
// since its state is static and its errors end the process.
public class TranslatorTests : IDisposable {
    /// <summary>
    /// Root is the nearest folder above the test binaries that contains cobto001. The runtime
    /// sources and the sample input are found from it.
    /// </summary>
    static readonly string Root = FindRoot();
    string made;

    public void Dispose() { if (made != null) Directory.Delete(made, true); }

    /// <summary>
    /// Walks up from the output folder. If no ancestor holds cobto001, GetDirectoryName reaches
    /// null and Path.Combine throws.
    /// </summary>
    static string FindRoot() {
        string d = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(d, "cobto001"))) d = Path.GetDirectoryName(d);
        return d;
    }

    /// <summary>
    /// Returns standard output followed by standard error, after the process has exited.
    /// </summary>
    static string Run(string dir, string file, params string[] args) {
        var psi = new ProcessStartInfo(file) { WorkingDirectory = dir, RedirectStandardOutput = true, RedirectStandardError = true };
        foreach (string a in args) psi.ArgumentList.Add(a);
        using var p = Process.Start(psi);
        string err = p.StandardError.ReadToEndAsync().Result;
        string output = p.StandardOutput.ReadToEnd() + err;
        p.WaitForExit();
        return output;
    }

    // Runs cobtocs on the input in the test's own folder; gives what it printed, and the folder.
    string Translate(string input, out string dir) {
        // ??= makes the first call create the folder and later calls in the same test reuse it, so
        // a second Translate writes into the same place.
        dir = made ??= Directory.CreateTempSubdirectory("cobtocs").FullName;
        File.WriteAllText(Path.Combine(dir, "in.pre"), input);
        return Run(dir, "dotnet", Path.Combine(AppContext.BaseDirectory, "cobtocs.dll"), "in.pre");
    }

    static string Sample => File.ReadAllText(Path.Combine(Root, "cobtoc01", "sample", "sample.pre"));

    // Compiles the translated program beside the runtime's sources and its dd part, and runs it.
    static string CompileAndRun(string dir, string program, string ddPart) {
        // Default compile items are off, so only the three listed sources are built. The NoWarn
        // codes cover unused labels and variables, == and != without Equals and GetHashCode as
        // Bdec has them, and lowercase type names such as dd.
        File.WriteAllText(Path.Combine(dir, "run.csproj"),
            "<Project Sdk=\"Microsoft.NET.Sdk\"><PropertyGroup><OutputType>Exe</OutputType>" +
            "<TargetFramework>net10.0</TargetFramework><EnableDefaultCompileItems>false</EnableDefaultCompileItems>" +
            "<NoWarn>CS0164;CS0168;CS0414;CS0660;CS0661;CS8981</NoWarn></PropertyGroup><ItemGroup>" +
            "<Compile Include=\"" + Path.Combine(Root, "cobto001") + "/*.cs\" />" +
            "<Compile Include=\"" + Path.Combine(AppContext.BaseDirectory, "data", ddPart) + "\" />" +
            "<Compile Include=\"" + program + "\" /></ItemGroup></Project>");
        return Run(dir, "dotnet", "run");
    }

    [Fact]
    public void Translate_puts_performed_paragraphs_after_main_and_reports_unknown_statements() {
        string printed = Translate(Sample, out string dir);
        string cs = File.ReadAllText(Path.Combine(dir, "SAMPLE_pg.txt"));
        // initialize is not a statement proc_codegen knows, so it is printed as unknown and kept
        // as a // comment.
        Assert.Contains("proc_codegen 命令？ initialize tbl", printed);
        Assert.Contains("//initialize tbl", cs);
        // STOP RUN must lie inside Main, and the performed paragraphs _fill and _count after the
        // marker that ends Main.
        int main = cs.IndexOf("static void Main("), end = cs.IndexOf("}//end Main");
        Assert.True(main < cs.IndexOf("Environment.Exit(0); //STOP RUN") && cs.IndexOf("Environment.Exit(0); //STOP RUN") < end);
        Assert.True(end < cs.IndexOf("static void _fill()") && end < cs.IndexOf("static void _count()"));
        Assert.Contains("goto _fill_exit;", cs.Substring(cs.IndexOf("static void _fill()")));
        // PERFORM UNTIL becomes a while loop on the negated condition. flag is compared with "y"
        // through CompareOrdinal, both sides padded to width 1.
        Assert.Contains("while (!((string.CompareOrdinal(flag.ToString().PadRight(1), \"y\") == 0))) _count();", cs);
        // A blank line among the items, more than 1000 items and more than 3000 statements.
        string items = string.Concat(Enumerable.Range(0, 1000).Select(i => "^_v" + i + " 77|9(2)|0|0|*|0|0|2|0|20\n"));
        // The blank line goes right after the ix tbl line, among the item lines that the 1000 new
        // items join.
        Translate(Sample.Replace("^/ix tbl\n", "^/ix tbl\n\n" + items) + string.Concat(Enumerable.Repeat("add 1 to cnt\n", 3000)), out dir);
        // Split gives one more piece than there are matches, so 3002 pieces means 3001
        // occurrences: the 3000 appended adds plus one from the sample itself.
        Assert.Equal(3002, File.ReadAllText(Path.Combine(dir, "SAMPLE_pg.txt")).Split("cnt = cnt + 1").Length);
    }

    [Fact]
    public void Translated_sample_compiles_and_prints_the_cobol_results() {
        Translate(Sample, out string dir);
        string shown = CompileAndRun(dir, "SAMPLE_pg.txt", "sample_dd.cs");
        Assert.Contains("start abcd+0012000.00", shown);
        Assert.Contains("-2345 039.67 ab  -2345039.67", shown);
        Assert.Contains("negative -2345", shown);
        Assert.DoesNotContain("not reached", shown);
        Assert.Contains("t=013 cnt=26 a=003.25 tbl=010020030040050", shown);
    }

    [Fact]
    public void Every_statement_form_compiles_and_stores_as_cobol_does() {
        Translate(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", "forms.pre")), out string dir);
        string shown = CompileAndRun(dir, "FORMS_pg.txt", "forms_dd.cs");
        // Carriage returns are removed, so the expected lines match whatever line ending the
        // program writes.
        Assert.Contains("00000|00042\n00042|00007|+012.34|12\n-00011.25\n09|+004.50\n026\n42ab    \nge\nle\nbdec\n", shown.Replace("\r", ""));
    }

    [Fact]
    public void Perform_of_a_missing_paragraph_is_reported_and_the_rest_is_written() {
        // perform_func_set reports the PERFORM of _nowhere and skips it, and _p still becomes its
        // method.
        string printed = Translate("^+MISS\n^_k 77|9(2)|0|0|*|0|0|2|0|20\nprocedure division.\n_main section\nperform _nowhere\nperform _p\nstop run .\n_p\nadd 1 to k\n", out string dir);
        Assert.Contains("perform_func_set 節、段落名ない？ _nowhere", printed);
        Assert.Contains("static void _p()", File.ReadAllText(Path.Combine(dir, "MISS_pg.txt")));
    }

    [Fact]
    public void Without_exactly_one_input_file_it_prints_usage_and_writes_nothing() {
        // made is set directly, so Dispose deletes the folder even though no translation runs in
        // it.
        string dir = made = Directory.CreateTempSubdirectory("cobtocs").FullName;
        string cobtocs = Path.Combine(AppContext.BaseDirectory, "cobtocs.dll");
        File.WriteAllText(Path.Combine(dir, "in.pre"), Sample);
        // Both zero arguments and two arguments give the usage text.
        Assert.Contains("cobtocs USAGE: input file", Run(dir, "dotnet", cobtocs));
        Assert.Contains("cobtocs USAGE: input file", Run(dir, "dotnet", cobtocs, "in.pre", "in.pre"));
        Assert.Empty(Directory.GetFiles(dir, "*_pg.txt"));
    }

    [Fact]
    public void A_paragraph_or_an_item_named_twice_ends_the_run_without_output() {
        // A paragraph defined twice and an item defined twice each end the run. Both runs use the
        // same folder, and no TWICE_pg.txt may be in it after them.
        string printed = Translate("^+TWICE\nprocedure division.\n_p\nstop run\n_p\nstop run\n", out string dir);
        Assert.Contains("open_read_parse 節、段落名すでにあります？ _p", printed);
        printed = Translate("^+TWICE\n^_a 77|9(2)|0|0|*|0|0|2|0|20\n^_a 77|x(2)|0|0|*|0|0|2|0|10\nprocedure division.\n_p\nstop run\n", out dir);
        Assert.Contains("perl_var_val Hvar ＶＡＲすでにあります。？ a", printed);
        Assert.False(File.Exists(Path.Combine(dir, "TWICE_pg.txt")));
    }
}
