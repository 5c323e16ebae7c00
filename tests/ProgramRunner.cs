/*
 * Starts a referenced program's dll through the dotnet host from the test output folder, with both
 * streams redirected, and returns the exit code together with standard output followed by standard
 * error.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace Tests
{
    /// <summary>
    /// Runs a program that the test project references, from the test's own output folder.
    /// </summary>
    static class ProgramRunner
    {
        public static (int exitCode, string output) Run(string program, params string[] args)
        {
            var start = new ProcessStartInfo("dotnet")
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                StandardOutputEncoding = System.Text.Encoding.UTF8,
            };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, program + ".dll"));
            foreach (var arg in args)
                start.ArgumentList.Add(arg);
            using var process = Process.Start(start);
            // Standard error is drained in the background while standard output is read to the
            // end, so a child that fills the error pipe cannot block the run.
            var error = process.StandardError.ReadToEndAsync();
            var output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return (process.ExitCode, output + error.Result);
        }
    }
}
