using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

class Program
{
    static void Main(string[] args)
    {
        // Ajustare per la visualizzazione corretta su consolle Windows
        Console.OutputEncoding = System.Text.Encoding.UTF8;

        // Ottenimento nome progetto
        var appName = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;

        // Mostra informazioni programma
        Console.WriteLine(appName + " v.1.0");
        Console.WriteLine("©2024 Contoso (Dev)");
        Console.WriteLine("www.contoso.example");
        Console.WriteLine("");

        int argomenti = 0;

        // Rilevamento se è passato l'argomento -el tra gli argomenti, allora la lingua è diventa il greco
        // Detect if the -el argument is passed, then greek language is set.
        
        string lingua = "English";
        // Only "-gr" is matched case-insensitively. Every other language switch matches only the
        // spellings listed.
        if (args.Contains("-EL") || args.Contains("-El") || args.Contains("-el") || args.Contains("/EL") || args.Contains("/El") || args.Contains("/el") ||
            args.Contains("-ΕΛ") || args.Contains("-Ελ") || args.Contains("-ελ") || args.Contains("/ΕΛ") || args.Contains("/Ελ") || args.Contains("/ελ") ||
            args.Contains("/gr") || args.Contains("/Gr") || args.Contains("/GR") || args.Contains("-gr", StringComparer.OrdinalIgnoreCase) ||
            args.Contains("-GREEK") || args.Contains("-Greek") || args.Contains("-greek") || args.Contains("/GREEK") || args.Contains("/Greek") || args.Contains("/greek"))
        {
            lingua = "Greek";
        }

        // Rilevamento se è passato l'argomento -counters oppure -c tra gli argomenti, allora scrivi i contatori
        // Detect if the -counters argument or -c is passed, then write the counters.
        bool contatori = args.Contains("-c") || args.Contains("-C") || args.Contains("/c") || args.Contains("/C") || args.Contains("-counters", StringComparer.OrdinalIgnoreCase);

        // Rilevamento se è passato l'argomento -overwrite oppure -o tra gli argomenti, allora sovrascrivi il file di output
        // Detect if the -overwrite argument or -o is passed, then overwrite the output file.
        bool sovrascrivi = args.Contains("-o") || args.Contains("-O") || args.Contains("/o") || args.Contains("/O") || args.Contains("-overwrite", StringComparer.OrdinalIgnoreCase);

        // Rilevamento se è passato l'argomento -removeEmptyLines oppure -r tra gli argomenti, non includere le linee vuote nel file di output
        // Detect if the -removeEmptyLines argument or -r is passed, then don't include blank lines in the output file.
        bool rimuoviLinee = args.Contains("-r") || args.Contains("-R") || args.Contains("/r") || args.Contains("/R") || args.Contains("-removeEmptyLines", StringComparer.OrdinalIgnoreCase);

        // Rilevamento se è passato l'argomento -Unix oppure -u tra gli argomenti, allora il file di output sarà di tipo testo speciale
        // Detect if the -Unix argument or -u is passed, then the file output will be a special text file.
        bool formatoUnix = args.Contains("-u") || args.Contains("-U") || args.Contains("/u") || args.Contains("/U") || args.Contains("-Unix", StringComparer.OrdinalIgnoreCase);

        // Rilevamento se è passato l'argomento -order=asc oppure -order=desc, oppure -asc, oppure -desc, dell'ordinamento
        // Detect if the -order=asc or -order=desc arguments is passed, or -asc, or -desc.
        var ordine = args.FirstOrDefault(a => a.StartsWith("-order="))?.Split('=')[1] ?? "default";
        // The -asc and -desc flags override any -order= value. Because -desc is checked last, it
        // wins when both are given.
        if (args.Contains("-asc") || args.Contains("-Asc") || args.Contains("-ASC") || args.Contains("/asc") || args.Contains("/Asc") || args.Contains("/ASC"))
        {
            ordine = "asc";
        }
        if (args.Contains("-desc") || args.Contains("-Desc") || args.Contains("-DESC") || args.Contains("/desc") || args.Contains("/Desc") || args.Contains("/DESC"))
        {
            ordine = "desc";
        }

        // Conta le opzioni riconosciute tra gli argomenti
        // Count the recognised options among the arguments.
        if (lingua == "Greek") { argomenti++; }
        if (contatori) { argomenti++; }
        if (sovrascrivi) { argomenti++; }
        if (rimuoviLinee) { argomenti++; }
        if (formatoUnix) { argomenti++; }
        // The default is turned into asc only after the counting step, so an implicit order adds
        // nothing to argomenti.
        if (ordine == "default")
        {
            ordine = "asc";
        }
        else
        {
            argomenti++;
        }

        // Conta gli argomenti dei file, quelli che non iniziano né con '-' né con '/', per decidere se visualizzare l'aiuto
        // Count the file arguments, those that start with neither '-' nor '/', to decide if the user needs help to use the program.
        int argomentiFile = args.Count(a => !a.StartsWith('-') && !a.StartsWith('/'));

        // Se caso ci sono dei file di input o di output mancanti, scrivi questo avviso
        // If input or output files are missing, then write the following
        if (args.Length + argomenti > 0)
        {
            if (argomentiFile == 0)
            {
                Console.ForegroundColor = ConsoleColor.Red;
                if (lingua == "Greek")
                {
                    Console.WriteLine($"Τα ορίσματα για τα αρχεία εισόδου και εξόδου δεν έχουν δοθεί.");
                }
                else
                {
                    Console.WriteLine($"Input and output files arguments are missing.");
                }
                Console.ResetColor();
            }
            // The warnings about missing files appear just before the usage text, which the next
            // check prints for the same counts.
            if (argomentiFile == 1)
            {
                Console.ForegroundColor = ConsoleColor.Red;
                if (lingua == "Greek")
                {
                    Console.WriteLine($"Έχει δοθεί όρισμα μόνο για ένα αρχείο.");
                }
                else
                {
                    Console.WriteLine($"Only one file argument is provided.");
                }
                Console.ResetColor();
            }
        }

        // Se caso gli argomenti dell'applicazione non sono almeno due per i file di input e di output, allora scrivi la guida all'utilizzo
        // If the arguments are less than two, for the input and output files, then show how to use the program
        if (argomentiFile < 2)
        {
            if (lingua == "Greek")
            {
                Console.WriteLine("");
                Console.WriteLine("Χρήση:");
                Console.WriteLine("");
                Console.WriteLine("> SortByFrequency <αρχείο εισόδου> <αρχείο εξόδου> [-order=<asc|desc>] [-counters] [-overwrite] [-removeEmptyLines] [-Unix]");
                Console.WriteLine("");
                Console.WriteLine("Πληροφορίες ορισμάτων:");
                Console.WriteLine("");
                Console.WriteLine(" -order=<asc|desc>");
                Console.WriteLine("    Συνώνυμα: -asc, -desc.");
                Console.WriteLine("    Το -order=asc ταξινομεί τις γραμμές από την σπανιότερη στην πιο κοινή.");
                Console.WriteLine("    Το -order=desc ταξινομεί τις γραμμές από την πιο κοινή στη σπανιότερη.");
                Console.WriteLine("    Η προεπιλεγμένη τιμή είναι η αύξουσα (asc).");
                Console.WriteLine("");
                Console.WriteLine(" -counters");
                Console.WriteLine("    Συνώνυμο: -c.");
                Console.WriteLine("    Κάθε γραμμή συμπεριλαμβάνεται μόνο μία φορά στο αρχείο εξόδου, προηγούμενη");
                Console.WriteLine("    από έναν μετρητή για τον αριθμό που η γραμμή συναντάται στο αρχείο.");
                Console.WriteLine("    Δεν είναι προεπιλεγμένο και κάθε γραμμή συμπεριλαμβάνεται πολλές φορές.");
                Console.WriteLine("");
                Console.WriteLine(" -overwrite");
                Console.WriteLine("    Συνώνυμο: -o.");
                Console.WriteLine("    Εάν το αρχείο εξόδου υπάρχει, τότε αντικαθίσταται.");
                Console.WriteLine("    Δεν είναι προεπιλεγμένο· εάν το αρχείο εξόδου υπάρχει, η διαδικασία διακόπτεται.");
                Console.WriteLine("");
                Console.WriteLine(" -removeEmptyLines");
                Console.WriteLine("    Συνώνυμο: -r.");
                Console.WriteLine("    Οι κενές γραμμές δε συμπεριλαμβάνονται στο αρχείο εξόδου.");
                Console.WriteLine("    Το όρισμα δε λαμβάνεται υπόψη εάν το -counters είναι επιλεγμένο.");
                Console.WriteLine("    Δεν είναι προεπιλεγμένο και οι κενές γραμμές συμπεριλαμβάνονται.");
                Console.WriteLine("");
                Console.WriteLine(" -Unix");
                Console.WriteLine("    Συνώνυμο: -u.");
                Console.WriteLine("    Το αρχείο εξόδου θα είναι αρχείο κειμένου τύπου Unix, δηλαδή στο τέλος κάθε");
                Console.WriteLine("    γραμμής υπάρχει ο χαρακτήρας LF μόνο και όχι CR LF, όπως στα Windows.");
                Console.WriteLine("    Δεν είναι προεπιλεγμένο και το αρχείο εξόδου είναι της μορφής Windows.");
                Console.WriteLine("");
                Console.WriteLine(" -el");
                Console.WriteLine("    Συνώνυμα: -el, -ελ, -gr, -greek.");
                Console.WriteLine("    Το πρόγραμμα εμφανίζεται στην ελληνική γλώσσα.");
                Console.WriteLine("    Η προεπιλεγμένη γλώσσα είναι τα Αγγλικά.");
                Console.WriteLine("");
                Console.WriteLine("");
            }
            else
            {
                Console.WriteLine("");
                Console.WriteLine("Usage:");
                Console.WriteLine("");
                Console.WriteLine("> SortByFrequency <input file> <output file> [-order=<asc|desc>] [-counters] [-overwrite] [-removeEmptyLines] [-Unix]");
                Console.WriteLine("");
                Console.WriteLine("Arguments details:");
                Console.WriteLine("");
                Console.WriteLine(" -order=<asc|desc>");
                Console.WriteLine("    Synonyms: -asc, -desc.");
                Console.WriteLine("    -order=asc sorts the lines from the rarest to the most common.");
                Console.WriteLine("    -order=desc sorts the lines from the most common to the rarest.");
                Console.WriteLine("    The default value is the ascending order.");
                Console.WriteLine("");
                Console.WriteLine(" -counters");
                Console.WriteLine("    Synonym: -c.");
                Console.WriteLine("    It creates a file that includes each line only once, preceded by a");
                Console.WriteLine("    counter for the times it exists in the file.");
                Console.WriteLine("    It is not enabled by default, and each line is included multiple times.");
                Console.WriteLine("");
                Console.WriteLine(" -overwrite");
                Console.WriteLine("    Synonym: -o.");
                Console.WriteLine("    When enabled, the output file is overwritten, if it exists.");
                Console.WriteLine("    It is not enabled by default.");
                Console.WriteLine("");
                Console.WriteLine(" -removeEmptyLines");
                Console.WriteLine("    Synonym: -r.");
                Console.WriteLine("    When enabled, empty lines are not included in the output file.");
                Console.WriteLine("    This argument only works when -counters is not set.");
                Console.WriteLine("    It is not enabled by default.");
                Console.WriteLine("");
                Console.WriteLine(" -Unix");
                Console.WriteLine("    Synonym: -u.");
                Console.WriteLine("    The output file will be of Unix type, meaning that each line will end");
                Console.WriteLine("    with an LF character, instead of CR LF, like in Windows.");
                Console.WriteLine("    It is not enabled by default and the output file is a Windows text file.");
                Console.WriteLine("");
                Console.WriteLine(" -el");
                Console.WriteLine("    Synonyms: -el, -ελ, -gr, -greek.");
                Console.WriteLine("    When enabled, the program language is Greek.");
                Console.WriteLine("    The default program language is English.");
                Console.WriteLine("");
                Console.WriteLine("");
            }

            return;
        }

        // Ottenimento file di input e output dagli argomenti
        // Get the input and output files from the arguments
        int inputIndex = -1, outputIndex = -1;

        // The first two arguments that start with neither '-' nor '/' are taken as input and
        // output, in that order. Any later ones are ignored.
        for (int i = 0; i < args.Length; i++)
        {
            if (!args[i].StartsWith('-') && !args[i].StartsWith('/'))
            {
                if (inputIndex == -1) inputIndex = i;
                else if (outputIndex == -1)
                {
                    outputIndex = i;
                    break;
                }
            }
        }

        string inputFile = args[inputIndex];
        string outputFile = args[outputIndex];

        // Controllo se viene passato l'argomento dei contatori: inibisci l'argomento di rimozione linee vuote.
        // If the -counters argument was passed, disable the removal of empty lines.
        if (contatori)
        {
            rimuoviLinee = false;
        }

        // Check if input file exists
        if (!File.Exists(inputFile))
        {
            Console.ForegroundColor = ConsoleColor.Red;
            if (lingua == "Greek")
            {
                Console.WriteLine($"Σφάλμα: Το αρχείο εισόδου '{inputFile}' δε βρέθηκε.");
            }
            else
            {
                Console.WriteLine($"Error: The input file '{inputFile}' does not exist.");
            }
            Console.WriteLine("");
            Console.ResetColor();

            return;
        }

        // Check if input file is a text file
        if (!IsTextFile(inputFile))
        {
            Console.ForegroundColor = ConsoleColor.Red;
            if (lingua == "Greek")
            {
                Console.WriteLine($"Σφάλμα: Το αρχείο εισόδου '{inputFile}' δεν είναι αρχείο κειμένου.");
            }
            else
            {
                Console.WriteLine($"Error: The input file '{inputFile}' is not a text file.");
            }
            Console.WriteLine("");
            Console.ResetColor();

            return;
        }

        // Check if output file exists, and overwrite is not set
        if (File.Exists(outputFile) && !sovrascrivi)
        {
            Console.ForegroundColor = ConsoleColor.Red;
            if (lingua == "Greek")
            {
                Console.WriteLine($"Σφάλμα: Το αρχείο εξόδου '{outputFile}' υπάρχει ήδη.");
            }
            else
            {
                Console.WriteLine($"Error: The output file '{outputFile}' exists.");
            }
            Console.WriteLine("");
            Console.ResetColor();

            return;
        }

        // Any I/O or encoding failure is reported by its message alone and ends the run, with no
        // partial success message. A file that failed while writing may remain half written.
        try
        {
            // ReadAllLines splits on CR, LF and CRLF and drops the terminators. Input line endings
            // therefore never reach the output.
            var lines = File.ReadAllLines(inputFile);

            // IsNullOrWhiteSpace also drops lines made only of spaces or tabs, not just empty
            // ones.
            if (rimuoviLinee)
                lines = lines.Where(line => !string.IsNullOrWhiteSpace(line)).ToArray();

            // GroupBy keeps keys in order of first appearance, and OrderBy and OrderByDescending
            // are stable. Lines with equal counts therefore keep the order in which they first
            // appeared. For the lines b, a, b, c the groups are b(2), a(1), c(1). Ascending order
            // then writes a, c, b, b.
            var grouped = lines.GroupBy(line => line)
                                .Select(group => new { Line = group.Key, Count = group.Count() })
                                .ToList();

            // Any ordine other than "desc" sorts ascending, so a value such as "-order=xyz"
            // behaves like asc.
            grouped = ordine == "desc"
                ? grouped.OrderByDescending(f => f.Count).ToList()
                : grouped.OrderBy(f => f.Count).ToList();

            // With counters each distinct line is written once, as "count: line", for example "2:
            // b". Without counters each line is repeated Count times, so the output has as many
            // lines as the filtered input.
            IEnumerable<string> output = contatori
                ? grouped.Select(f => $"{f.Count}: {f.Line}")
                : grouped.SelectMany(f => Enumerable.Repeat(f.Line, f.Count));

            // StreamWriter writes UTF-8 without a BOM by default and replaces an existing file. A
            // '\n' follows every line, including the last.
            if (formatoUnix)
            {
                using (var writer = new StreamWriter(outputFile))
                {
                    foreach (var line in output)
                    {
                        writer.Write(line);
                        writer.Write('\n');
                    }
                }

            }
            else
            {
                // Ogni linea termina con CR LF, come nei file di testo di Windows, su ogni sistema.
                // Each line, the last one too, ends with CR LF, as in Windows text files, on every system.
                File.WriteAllText(outputFile, string.Concat(output.Select(line => line + "\r\n")));
            }

            Console.ForegroundColor = ConsoleColor.Green;
            if (lingua == "Greek")
            {
                Console.WriteLine($"Το αρχείο εξόδου {outputFile} δημιουργήθηκε.");
            }
            else
            {
                Console.WriteLine($"Output written to {outputFile}.");
            }
            Console.WriteLine("");
            Console.ResetColor();

        }
        catch (Exception error)
        {
            Console.ForegroundColor = ConsoleColor.Red;
            if (lingua == "Greek")
            {
                Console.WriteLine($"Σφάλμα: {error.Message}");
            }
            else
            {
                Console.WriteLine($"Error: {error.Message}");
            }

            Console.WriteLine("");
            Console.ResetColor();
        }
    }


    // Detect if file is a text file
    internal static bool IsTextFile(string filePath)
    {
        // Controllo dei primi 1024 byte per vedere se sono testo
        byte[] buffer = new byte[1024];
        // Only the first 1024 bytes are inspected. An empty file passes as text.
        using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
        {
            // A single Read may return fewer bytes than requested, so the loop stops at bytesRead
            // instead of at the buffer length.
            int bytesRead = stream.Read(buffer, 0, buffer.Length);
            for (int i = 0; i < bytesRead; i++)
            {
                // Controlla se il byte è un carattere "non testuale" (non stampabile o non comune nei file di testo)
                if (buffer[i] < 9 || (buffer[i] > 13 && buffer[i] < 32))
                {
                    return false;
                }
            }
        }
        return true;
    }

}
