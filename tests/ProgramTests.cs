/*
 * Tests the AddAppCache console program end to end: each test loads its assembly by name and
 * invokes its entry point with command-line arguments while capturing console output. Tests then
 * check the printed messages or the rewritten HTML file. Each instance works in its own fresh
 * temporary directory, so test files never collide.
 */
using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace AddAppCache.Tests {
    public class ProgramTests {
        /// <summary>
        /// xUnit builds a new class instance per test, so every test gets a separate directory.
        /// </summary>
        private string dir = Directory.CreateTempSubdirectory().FullName;

        // Runs the program's entry point with the arguments a user types and returns what it printed.
        private string run(params string[] args) {
            StringWriter output = new StringWriter();
            TextWriter old = Console.Out;
            Console.SetOut(output);
            try {
                Assembly.Load("AddAppCache").EntryPoint.Invoke(null, new object[] { args });
            } finally {
                // Restoring in finally keeps a throwing entry point from leaving later output
                // redirected here.
                Console.SetOut(old);
            }
            return output.ToString();
        }

        /// <summary>
        /// Writes the lines to index.html, runs the program with manifest name site.appcache, and
        /// returns index.out.html's lines.
        /// </summary>
        private string[] update(params string[] lines) {
            string inFile = Path.Combine(dir, "index.html");
            string outFile = Path.Combine(dir, "index.out.html");
            File.WriteAllLines(inFile, lines);
            run(inFile, outFile, "site.appcache");
            return File.ReadAllLines(outFile);
        }

        [Fact]
        public void AddsManifestToHtmlTag() {
            string[] result = update("<!DOCTYPE html>", "<html lang=\"en\">", "<p>plain html text</p>", "</html>");
            Assert.Equal(new[] { "<!DOCTYPE html>", "<html lang=\"en\" manifest=\"site.appcache\">", "<p>plain html text</p>", "</html>" }, result);
        }

        [Fact]
        public void LeavesExistingManifest() {
            string[] result = update("<html manifest=\"old.appcache\">", "</html>");
            Assert.Equal(new[] { "<html manifest=\"old.appcache\">", "</html>" }, result);
        }

        [Fact]
        public void PrintsUsageWithTooFewArguments() {
            Assert.Contains("AddAppCache inFile outFile manifestName", run("a.html", "b.html"));
        }

        [Fact]
        public void ReportsMissingSourceAndWritesNothing() {
            string outFile = Path.Combine(dir, "out.html");
            Assert.Contains("Source file doesn't exist", run(Path.Combine(dir, "none.html"), outFile, "site.appcache"));
            // No output file shows the program stopped before writing anything.
            Assert.False(File.Exists(outFile));
        }
    }
}
