using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace AddAppCache {
    class Program {
        static Version ver = new Version("1.0.0.0");
        static string usage = "AddAppCache inFile outFile manifestName";
        static string title = "AddAppCache v" + ver + "\r\n";

        /// <summary>
        /// argv[0] = name of the file to be processed
        /// argv[1] = name of output file
        /// argv[2] = name of the manifest file
        ///	Name of manifest file will be appended to <html>
        /// tag if it is not there already
        /// </summary>
        static void Main(string[] args) {
            Console.WriteLine(title);
            // Arguments after the third are ignored.
            if (args.Length < 3) {
                Console.WriteLine(usage);
                return;
            }
            Parse p = new Parse();
            if (!p.parseFile(args[0])) {
                return;
            }
            p.updateFile(args[2]);
            p.saveFile(args[1]);
        }
    }


    class Parse {
        private List<string> outFile = new List<string>();

        public Boolean parseFile(string fName) {
            if (!File.Exists(fName)) {
                Console.WriteLine("Source file doesn't exist: " + fName);
                return false;
            }
            StreamReader sr = new StreamReader(fName);
            string line;

            // ReadLine drops line endings. saveFile writes every line back with the platform
            // newline.
            while ((line = sr.ReadLine()) != null) {
                outFile.Add(line);
            }
            sr.Close();
            return true;
        }

        public void updateFile(string name) {
            // Matching is done one line at a time, so an html tag split across lines is never
            // matched. Every line with a match is updated, not just the first.
            for (int i = 0; i < outFile.Count; i++) {
                Regex r = new Regex(@"<html[^>]*>");
                MatchCollection mc = r.Matches(outFile[i]);
                if (mc.Count > 0) {
                    string s = mc[0].Value;
                    // Any tag text containing "manifest", matched case-sensitively, counts as
                    // already having one.
                    if (s.IndexOf("manifest") == -1) {
                        // The manifest is appended to the tag, keeping its other attributes. The
                        // count of 1 limits this to the first match on the line.
                        outFile[i] = r.Replace(outFile[i], m => m.Value.Insert(m.Value.Length - 1, " manifest=\"" + name + "\""), 1);
                    }
                }
            }

        }

        public void saveFile(string fName) {
            StreamWriter sw = new StreamWriter(fName);
            for (int i = 0; i < outFile.Count; i++) {
                sw.WriteLine(outFile[i]);
            }
            sw.Close();
        }
    }
}
