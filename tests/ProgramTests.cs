/*
 * Tests the SortByFrequency program end to end by invoking its entry point with argument arrays,
 * then checking the console text and the files it writes. Field initializers create a fresh
 * temporary folder for each test instance, and the constructor makes it the current directory, so
 * relative names such as in.txt resolve inside it. Dispose restores the previous directory and
 * deletes the folder. Run swaps Console.Out for a StringWriter around each call.
 */
using System;
using System.IO;
using System.Reflection;
using Xunit;

// Avvia il programma come i suoi utenti: dal punto di ingresso, con percorsi relativi in una cartella temporanea.
// Starts the program as its users do: through its entry point, with relative paths in a temporary folder.
public class ProgramTests : IDisposable
{
    /// <summary>
    /// Read before the constructor changes the directory, because field initializers run first;
    /// Dispose needs it to undo the process-wide change.
    /// </summary>
    private readonly string cartellaPrecedente = Environment.CurrentDirectory;
    private readonly string cartella = Directory.CreateTempSubdirectory("sortbyfrequency").FullName;

    public ProgramTests()
    {
        Environment.CurrentDirectory = cartella;
    }

    public void Dispose()
    {
        Environment.CurrentDirectory = cartellaPrecedente;
        // The directory is moved back out of the folder first, so the folder is no longer the
        // working directory when it is deleted recursively with every file a test left in it.
        Directory.Delete(cartella, true);
    }

    // Esegue il programma con gli argomenti dati e restituisce quello che scrive sulla consolle
    // Runs the program with the given arguments and returns what it writes to the console
    private static string Run(params string[] args)
    {
        var consolePrecedente = Console.Out;
        var uscita = new StringWriter();
        Console.SetOut(uscita);
        try
        {
            Assembly.Load("SortByFrequency").EntryPoint!.Invoke(null, new object[] { args });
        }
        finally
        {
            // Restoring in finally keeps later tests writing to the real console even when the
            // entry point throws.
            Console.SetOut(consolePrecedente);
        }
        return uscita.ToString();
    }

    [Fact]
    public void Usage_and_missing_file_arguments()
    {
        var uscita = Run();
        Assert.Contains("SortByFrequency v.1.0", uscita);
        Assert.Contains("Usage:", uscita);

        uscita = Run("in.txt");
        Assert.Contains("Only one file argument is provided.", uscita);
        Assert.Contains("Usage:", uscita);

        // Option arguments such as -c and -C are not counted as file names, so the message still
        // reports a single file.
        Assert.Contains("Only one file argument is provided.", Run("in.txt", "-c", "-C"));
        Assert.Contains("Input and output files arguments are missing.", Run("-desc"));
    }

    [Fact]
    public void Greek_interface()
    {
        var uscita = Run("-el");
        Assert.Contains("Τα ορίσματα για τα αρχεία εισόδου και εξόδου δεν έχουν δοθεί.", uscita);
        Assert.Contains("Χρήση:", uscita);
        Assert.DoesNotContain("Usage:", uscita);

        // The Greek-letter spelling -ελ selects the same Greek messages as -el.
        Assert.Contains("Σφάλμα: Το αρχείο εισόδου 'in.txt' δε βρέθηκε.", Run("in.txt", "out.txt", "-ελ"));
    }

    [Fact]
    public void Default_order_is_rarest_first_in_order_of_first_appearance()
    {
        File.WriteAllLines("in.txt", new[] { "b", "a", "b", "c" });
        Assert.Contains("Output written to out.txt.", Run("in.txt", "out.txt"));
        // Counts are a=1, c=1 and b=2, so a and c come first, tied in order of first appearance,
        // followed by both copies of b.
        Assert.Equal(new[] { "a", "c", "b", "b" }, File.ReadAllLines("out.txt"));
    }

    [Theory]
    [InlineData("-desc")]
    [InlineData("-order=desc")]
    public void Descending_order_is_most_common_first(string ordine)
    {
        File.WriteAllLines("in.txt", new[] { "b", "a", "b", "c" });
        Run("in.txt", "out.txt", ordine);
        Assert.Equal(new[] { "b", "b", "a", "c" }, File.ReadAllLines("out.txt"));
    }

    [Fact]
    public void Counters_write_each_line_once_with_its_count()
    {
        File.WriteAllLines("in.txt", new[] { "b", "a", "b", "c" });
        Run("in.txt", "out.txt", "-counters");
        // Each distinct line appears once as count, colon, space, line, in the same rarest-first
        // order.
        Assert.Equal(new[] { "1: a", "1: c", "2: b" }, File.ReadAllLines("out.txt"));
    }

    [Fact]
    public void Existing_output_file_is_replaced_only_with_overwrite()
    {
        File.WriteAllLines("in.txt", new[] { "b", "a" });
        File.WriteAllText("out.txt", "old");

        Assert.Contains("Error: The output file 'out.txt' exists.", Run("in.txt", "out.txt"));
        // A refused run leaves the existing file's content untouched.
        Assert.Equal("old", File.ReadAllText("out.txt"));

        Run("in.txt", "out.txt", "-overwrite");
        Assert.Equal(new[] { "b", "a" }, File.ReadAllLines("out.txt"));
    }

    [Fact]
    public void Missing_or_binary_input_file_is_an_error()
    {
        Assert.Contains("Error: The input file 'in.txt' does not exist.", Run("in.txt", "out.txt"));

        File.WriteAllBytes("in.txt", new byte[] { (byte)'a', 0, 1, 2 });
        Assert.Contains("Error: The input file 'in.txt' is not a text file.", Run("in.txt", "out.txt"));
        // The NUL byte makes the input count as binary, and no output file is created.
        Assert.False(File.Exists("out.txt"));
    }

    [Fact]
    public void RemoveEmptyLines_drops_blank_lines_unless_counters_is_set()
    {
        File.WriteAllLines("in.txt", new[] { "b", "a", "b", "c", "", "", " ", "b" });

        Run("in.txt", "out.txt", "-r");
        // Both empty lines and the single-space line are dropped, leaving the three b lines last.
        Assert.Equal(new[] { "a", "c", "b", "b", "b" }, File.ReadAllLines("out.txt"));

        Run("in.txt", "counters.txt", "-r", "-c");
        // With -c the two empty lines still appear as a counted entry, so -r has no effect on
        // them.
        Assert.Contains("2: ", File.ReadAllLines("counters.txt"));
    }

    [Fact]
    public void Lines_end_with_CR_LF_unless_Unix_is_set()
    {
        File.WriteAllLines("in.txt", new[] { "b", "a", "b" });

        Run("in.txt", "out.txt");
        // CR LF is written by default, whatever platform runs the test.
        Assert.Equal("a\r\nb\r\nb\r\n", File.ReadAllText("out.txt"));

        Run("in.txt", "unix.txt", "-u");
        Assert.Equal("a\nb\nb\n", File.ReadAllText("unix.txt"));
    }
}
