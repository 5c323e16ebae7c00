/*
 * Runs the command-line program as a separate process against temporary text files and a one-shot
 * local web page, then checks each source's report by splitting the output on the "Source: "
 * marker. It also checks the usage text when no arguments are given, and the refusal to start
 * while a mutex with the instance name is held.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace Tests
{
    public class CLIAnalyserTests
    {
        [Fact]
        public void ReportsShareAndPassagesForEachSource()
        {
            // The shared sentence has eleven words, more than the five a passage needs, so it
            // should come back as a Passage line for both the copying file and the web page.
            var sentence = "The committee reviewed every chapter of the thesis with great care";
            var dir = Directory.CreateTempSubdirectory().FullName;
            var document = Path.Combine(dir, "document.txt");
            var copying = Path.Combine(dir, "copying.txt");
            var unrelated = Path.Combine(dir, "unrelated.txt");
            File.WriteAllText(document, "Checking starts here. " + sentence + " before the defence.\nOther words follow.\n");
            File.WriteAllText(copying, "Intro text. " + sentence + ", they said.\n");
            File.WriteAllText(unrelated, "Completely unrelated content about gardening tomatoes.\n");

            // Binding port 0 lets the system pick a free port, and the probe is stopped at once so
            // that the HttpListener prefix can take that same port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
            probe.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            string userAgent = null;
            // Serves one request only and records its User-Agent, so the URL must be the only web
            // source in the run.
            var serve = new Thread(() =>
            {
                var context = listener.GetContext();
                userAgent = context.Request.UserAgent;
                var page = Encoding.UTF8.GetBytes("<html><body><p>" + sentence + "</p></body></html>");
                context.Response.OutputStream.Write(page);
                context.Response.Close();
            });
            serve.Start();

            // The missing file makes reading fail inside the per-source loop, so its report is an
            // Error line and the URL after it is still checked.
            var (exitCode, output) = ProgramRunner.Run("PlagiusDesktopCLI", document, copying, unrelated, Path.Combine(dir, "missing.txt"), url + "page.html");
            serve.Join(10000);
            listener.Stop();
            Assert.Equal(0, exitCode);
            // Text before the first marker lands in element 0, so elements 1 to 4 follow the
            // argument order: copying, unrelated, missing, URL.
            var reports = output.Split("Source: ");
            Assert.Matches(@"Found in source: [1-9][\d.]*%", reports[1]);
            Assert.Contains("Passage: " + sentence + "\n", reports[1]);
            // Equality rather than Contains shows that the unrelated source gets no Passage line
            // at all.
            Assert.Equal(unrelated + "\nFound in source: 0%\n", reports[2]);
            Assert.Contains("Error: ", reports[3]);
            Assert.Contains("Passage: " + sentence + "\n", reports[4]);
            Assert.Equal("PlagiusDesktopCLI", userAgent);

            (exitCode, output) = ProgramRunner.Run("PlagiusDesktopCLI");
            Assert.Equal(1, exitCode);
            Assert.Contains("Usage example:\nPlagiusDesktopCLI document.docx source.txt http://", output);

            // Creating the mutex with initial ownership makes the test hold the instance name, and
            // it is released inside the block so that it is not left abandoned.
            using (var running = new Mutex(true, "Plagius - Plagiarism Detector"))
            {
                (exitCode, output) = ProgramRunner.Run("PlagiusDesktopCLI", document, copying);
                running.ReleaseMutex();
            }
            Assert.Equal(1, exitCode);
            Assert.Contains("An instance is already running", output);
            Directory.Delete(dir, true);
        }
    }
}
