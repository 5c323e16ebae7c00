using System;

namespace Plagius
{
    /// <summary>
    /// Settings that the program hands to the analyser before it runs.
    /// </summary>
    public static class ProgramInitialization
    {
        /// <summary>
        /// Receives every message of the analyser.
        /// </summary>
        public static Action<string> Log { get; private set; }

        /// <summary>
        /// Sent as the User-Agent of web requests.
        /// </summary>
        public static string AppName { get; private set; }

        public static void InitSettings(Action<string> log, string appName, string[] args)
        {
            Log = log;
            AppName = appName;
        }
    }
}
