/*
 * Extracts text from the one file path given on the command line through FilterReader and writes
 * it to standard output as UTF-8; a wrong argument count or any exception prints a message to
 * standard error and exits with code 1.
 */
using System;
using System.IO;
using System.Text;

using FilterReader = MP.FilterReader.FilterReader;

namespace TextExtractor {
    class Program {
        static void Main(string[] args) {
            Environment.ExitCode = 0;
            if (args.Length != 1) {
                Console.Error.WriteLine("Invalid parameters");
                Environment.Exit(1);
            }
            try {
                // Set before writing so that non-ASCII extracted text is encoded as UTF-8.
                Console.OutputEncoding = System.Text.Encoding.UTF8;
                using (TextReader reader = new FilterReader(args[0]))
                    Console.Write(reader.ReadToEnd());
            } catch (Exception e) {
                Console.Error.WriteLine(e.Message);
                Environment.Exit(1);
            }
        }
    }
}
