/*
 * Runs the built PackSizeEmailGenerator as a child dotnet process in a temporary folder and checks
 * its standard output, where a displayed mail shows as its To, Subject and HTML body. Each test
 * writes its own inputs, sets RS_TOOLSROOT and deletes the folder before asserting. The last test
 * calls the prefix parser directly and captures Console.Out to count its error messages.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace PackSizeEmailGenerator.Tests
{
    public class EmailJobTests
    {
        static string Run(string toolsRoot, string workDir, params string[] reports)
        {
            // Only standard output is redirected. It is read to the end before WaitForExit, so a
            // full pipe cannot stall the child.
            var start = new ProcessStartInfo("dotnet") { WorkingDirectory = workDir, RedirectStandardOutput = true };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "PackSizeEmailGenerator.dll"));
            foreach (var report in reports)
            {
                start.ArgumentList.Add(report);
            }
            // The tools root goes through the environment, which otherwise starts as a copy of
            // this process's environment.
            start.Environment["RS_TOOLSROOT"] = toolsRoot;
            using (var process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        /// <summary>
        /// Walks up from the test output folder to the first ancestor holding a tools directory. If
        /// there is none, Parent reaches null and the next FullName access throws.
        /// </summary>
        static string ShippedToolsRoot()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "tools")))
            {
                dir = dir.Parent;
            }
            return Path.Combine(dir.FullName, "tools");
        }

        [Fact]
        public void MailHoldsATablePerPrefixForEveryReport()
        {
            string work = Directory.CreateTempSubdirectory().FullName;
            const string both = "update/x64/dlcpacks/mpheist/x64/levels/big.rpf";
            File.WriteAllText(Path.Combine(work, "patch1_ng.txt"),
                "Name: patch1\n# Files\nx64/levels/gta5/small.rpf Size: 900\n" + both + " Size: 10000\ncommon/data/misc.rpf Size: 50\n");
            Directory.CreateDirectory(Path.Combine(work, "reports"));
            File.WriteAllText(Path.Combine(work, "reports", "patch2_ng.txt"),
                "# Files\nx64/audio/sfx/weapons.rpf Size: 700\nno size here\n");

            // missing_ng.txt is never created, yet mails are still expected for the two reports
            // that exist.
            string output = Run(ShippedToolsRoot(), work, "patch1_ng.txt", "reports/patch2_ng.txt", "missing_ng.txt");
            Directory.Delete(work, true);

            Assert.Contains("<p><b>patch1</b></p>", output);
            Assert.Contains("<p><b>patch2</b></p>", output);
            foreach (var title in new[] { "Levels", "DLC packs", "Audio", "Other" })
            {
                Assert.Contains(title, output);
            }
            // The path is written once in the input but expected twice in the output.
            Assert.Equal(2, Regex.Matches(output, Regex.Escape(both)).Count);
            // Since 10000 is larger than 900, the DLC row must come before small.rpf.
            Assert.True(output.IndexOf(both) < output.IndexOf("small.rpf"), "rows are ordered by size, biggest first");
            Assert.Contains("Line 2 does not have size component", output);
        }

        [Fact]
        public void MissingPrefixesFileIsReportedAndNoMailIsMade()
        {
            string empty = Directory.CreateTempSubdirectory().FullName;

            // An empty folder serves as both the tools root and the working directory, so no
            // prefixes file is found.
            string output = Run(empty, empty, "patch_ng.txt");
            Directory.Delete(empty, true);

            Assert.Contains("with prefixes missing", output);
            Assert.DoesNotContain("Subject:", output);
        }

        [Fact]
        public void PrefixLinesWithoutOneCommaAreReportedAndSkipped()
        {
            string file = Path.GetTempFileName();
            // Only the first line has exactly one comma. Both of its sides are expected trimmed,
            // giving the key "levels/" and the value "Levels".
            File.WriteAllLines(file, new[] { "  levels/ ,  Levels  ", "no comma", "a, b, c" });
            var console = new StringWriter();
            var previous = Console.Out;
            Console.SetOut(console);
            try
            {
                var prefixes = Prefixgeneration.GeneratePrefixes(file);
                File.Delete(file);

                Assert.Single(prefixes);
                Assert.Equal("Levels", prefixes["levels/"]);
                Assert.Equal(2, Regex.Matches(console.ToString(), "Error").Count);
            }
            finally
            {
                // Restoring Console.Out here stops later tests from writing into this discarded
                // writer.
                Console.SetOut(previous);
            }
        }
    }
}
