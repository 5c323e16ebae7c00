/*
 * Waits for running processes named by the first argument to exit, then starts the second argument
 * as a program, passing an optional third argument as its command line. Any exception is printed
 * to the console.
 */
using System;
using System.Diagnostics;
using System.Threading;

namespace Updater
{
    class Program
    {
        static void Main(string[] args)
        {
            string parameters = "";
            try
            {
                if (args.Length < 2)
                {
                    Console.WriteLine("updater AppExecutable UpdateInstaller");
                    return;
                }

                Process[] processes = Process.GetProcessesByName(args[0]);
                // The ten-second limit counts from this one start time for every matched process,
                // not separately per process.
                int startTick = System.Environment.TickCount;
                foreach (Process process in processes)
                {
                    while (!process.HasExited)
                    {
                        Thread.Sleep(100);
                        if (startTick < (System.Environment.TickCount - 10000))
                            break;
                    }
                }

                if (args.Length == 3)
                    parameters = args[2];

                // Without a third argument, the installer starts with an empty argument string.
                Process.Start(args[1], parameters);
            }
            catch(Exception oEx)
            {
                Console.WriteLine(oEx.Message);
                Console.WriteLine(oEx.StackTrace);
            }
        }
    }
}
