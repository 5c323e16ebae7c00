/*
 * Console entry point that refuses to start without arguments or while another process holds the
 * named mutex, sets up shared settings, then hands the arguments to the analyser.
 */
using System;
using System.Threading;
using Plagius;
using Plagius.PlagiarismAnalyzer;

namespace PlagiusDesktopCLI
{
    class Program
    {
        /// <summary>
        /// Created as initially owned; if another process already holds this name, ownership is not
        /// granted here.
        /// </summary>
        static Mutex singleton = new Mutex(true, "Plagius - Plagiarism Detector");

        static void Main(string[] args)
        {
            try
            {

                System.Console.WriteLine("PlagiusDesktopCLI (Experimental)");
                System.Console.WriteLine("Warning: Use moderately, risk of facing network problems.");
                if (args.Length == 0) throw new ArgumentException("Invalid arguments");
                // A zero timeout makes the check return at once instead of waiting on the other
                // instance.
                if (!singleton.WaitOne(TimeSpan.Zero, true))
                {
                    throw new ApplicationException("An instance is already running");
                }
                ProgramInitialization.InitSettings(msg => System.Console.WriteLine(msg), "PlagiusDesktopCLI", new string[0]);
                new CLIAnalyser().Execute(args);
            }
            catch (ArgumentException ex)
            {
                // Any ArgumentException, including ones from settings setup or the analyser,
                // prints the usage example.
                System.Console.WriteLine(ex.Message);
                System.Console.WriteLine("Usage example:");
                System.Console.WriteLine(CLIAnalyser.PlagiusCLIExample);
                Environment.Exit(1);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Error: " + ex.Message);
                Environment.Exit(1);
            }
            finally
            {
                singleton.Close();
                
            }


        }
    }
}
