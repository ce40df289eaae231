/*
 * Turns positional command-line arguments into sets of DNA words and writes them out. Each run
 * method reads n from args[2] and delta from args[3], then passes them with k1 and k4 to getL,
 * which picks the word length L. It then calls the PSCWords routine for its mode with L and the
 * remaining parameters, and passes the resulting character arrays to handleOutput. Parsing errors
 * propagate to the caller as exceptions.
 */
using System;
using PSCWords;
using System.IO;

namespace genGlues {
    class Functions {

        /// <summary>
        /// Reads exactly args[2..5] as n, delta, k1 and k4, the only mode whose length Main checks;
        /// outputAT's arrays are used directly, with no toWords step.
        /// </summary>
        public static int RunOneAndFour(string[] args) {
            Console.WriteLine("number of words is: {0}", int.Parse(args[2]));
            int L = getL(float.Parse(args[3]), int.Parse(args[2]), int.Parse(args[4]), int.Parse(args[5]));
            Console.WriteLine("optimal L is: {0}", L);
            char[][] words = dnaTools.outputAT(int.Parse(args[2]), L, int.Parse(args[4]), int.Parse(args[5]));
            handleOutput(args, words);
            return 0;
        }

        public static int RunOneToSix(string[] args) {
            Console.WriteLine("number of words is: {0}", int.Parse(args[2]));
            // In this mode args[7] is k4, because k1..k6 occupy args[4..9]; for example, --c1to6
            // --html 1 2 3 4 5 6 7 8 gives k1 = 3 and k4 = 6.
            int L = getL(float.Parse(args[3]), int.Parse(args[2]), int.Parse(args[4]), int.Parse(args[7]));
            Console.WriteLine("optimal L is: {0}", L);
            char[][] words = dnaTools.toWords(dnaTools.FastDWD1to6(int.Parse(args[2]), L, int.Parse(args[4]), int.Parse(args[5]), int.Parse(args[6]), int.Parse(args[7]), int.Parse(args[8]), int.Parse(args[9])), true);
            handleOutput(args, words);
            return 0;
        }

        public static int RunOneToSeven(string[] args) {
            Console.WriteLine("number of words is: {0}", int.Parse(args[2]));
            int L = getL(float.Parse(args[3]), int.Parse(args[2]), int.Parse(args[4]), int.Parse(args[7]));
            Console.WriteLine("optimal L is: {0}", L);
            // y is read from args[10] as a double, and appendK's result passes through convertACG
            // before toWords.
            char[][] words = dnaTools.toWords(dnaTools.convertACG(dnaTools.appendK(int.Parse(args[2]), L, int.Parse(args[4]), int.Parse(args[5]), int.Parse(args[6]), int.Parse(args[7]), int.Parse(args[8]), int.Parse(args[9])), double.Parse(args[10])), true);
            handleOutput(args, words);
            return 0;
        }

        public static int RunBreakRuns(string[] args) {
            Console.WriteLine("number of words is: {0}", int.Parse(args[2]));
            int L = getL(float.Parse(args[3]), int.Parse(args[2]), int.Parse(args[4]), int.Parse(args[7]));
            Console.WriteLine("optimal L is: {0}", L);
            // In this mode d is args[8] and gamma is args[9], matching the --c12378 help line.
            char[][] words = BreakRuns.RunBR(int.Parse(args[2]), L, int.Parse(args[4]), int.Parse(args[5]), int.Parse(args[6]), int.Parse(args[7]), int.Parse(args[8]), double.Parse(args[9]));
            handleOutput(args, words);
            return 0;
        }


        public static int RunOneToEightA(string[] args) {
            Console.WriteLine("number of words is: {0}", int.Parse(args[2]));
            int L = getL(float.Parse(args[3]), int.Parse(args[2]), int.Parse(args[4]), int.Parse(args[7]));
            Console.WriteLine("optimal L is: {0}", L);
            // Builds the words in two stages: DetWords uses only n, L, k1, k4 and the glue set,
            // then transformC8A applies k2..k6, y from args[10] and d from args[11]. Unlike the
            // other modes, toWords is passed false here.
            char[][] words = dnaTools.toWords(dnaTools.transformC8A(WordDesigner.DetWords(int.Parse(args[2]), L, int.Parse(args[4]), int.Parse(args[7]), WordDesigner.DNA_GLUE_SET), int.Parse(args[5]), int.Parse(args[6]), int.Parse(args[7]), int.Parse(args[8]), int.Parse(args[9]), double.Parse(args[10]), int.Parse(args[11])), false);
            handleOutput(args, words);
            return 0;
        }

        public static int RunOneToEightB(string[] args) {
            Console.WriteLine("number of words is: {0}", int.Parse(args[2]));
            int L = getL(float.Parse(args[3]), int.Parse(args[2]), int.Parse(args[4]), int.Parse(args[7]));
            Console.WriteLine("optimal L is: {0}", L);
            // Uses the same positions as the 8A mode, except that args[10] is read as gamma.
            char[][] words = dnaTools.toWords(dnaTools.outputC8BArray(int.Parse(args[2]), L, int.Parse(args[4]), int.Parse(args[5]), int.Parse(args[6]), int.Parse(args[7]), int.Parse(args[8]), int.Parse(args[9]), double.Parse(args[10]), int.Parse(args[11])), true);
            handleOutput(args, words);
            return 0;
        }

        // Handle output
        private static void handleOutput(string[] args, char[][] words) {
            if (args[1] == "--html") {
                // call html
                string table = createTable(words);
                writeHtml(table);
            } else if (args[1] == "--console") {
                // call console
                Console.Write("\n");
                for (int i = 0; i < words.Length; i++) {
                    Console.Write("Word " + (i + 1) + ": ");
                    for (int j = 0; j < words[i].Length; j++) {
                        Console.Write(words[i][j]);
                    }
                    Console.Write("\n");
                }
            }
        }



        /// <summary>
        /// Computes L in a fixed chain where each value feeds the next: c1 from delta, c_star from
        /// c1, c2 from both, k from k1 and k4, l_star from n, k, c1 and c2, and finally L from
        /// findOptimalL.
        /// </summary>
        private static int getL(float delta, int n, int k1, int k4) {

            // state variables
            double c_1 = FSvars.c1(delta);
            double c_star = FSvars.c_star(c_1);
            double c_2 = FSvars.c2(c_1, c_star);

            int k = FSvars.k(k1, k4);
            int l_star = FSvars.l_star(n, k, c_1, c_2);

            int L = ExpCount.findOptimalL(n, l_star, k1, k4);
            return L;
        }

        // Create HTML
        private static string createTable(char[][] words) {
            // Builds one row per word, numbered from 1, with a 3' cell before the bases and a 5'
            // cell after, followed by an empty spacer row. A character other than A, C, T or G
            // adds no cell.
            string table = "<table>";
            for (int i = 0; i < words.Length; i++) {
                table += "<tr><td>Word " + (i + 1) + ": &nbsp; 3'</td>";
                for (int j = 0; j < words[i].Length; j++) {
                    if (words[i][j] == 'A') {
                        // blue
                        table += "<td style=\"background-color: #5050ff; padding: .3em; color: black;\">A</td>";
                    } else if (words[i][j] == 'C') {
                        // red
                        table += "<td style=\"background-color: #e00000; padding: .3em; color: black;\">C</td>";
                    } else if (words[i][j] == 'T') {
                        // yellow
                        table += "<td style=\"background-color: #e6e600; padding: .3em; color: black;\">T</td>";
                    } else if (words[i][j] == 'G') {
                        // green
                        table += "<td style=\"background-color: #00c000; padding: .3em; color: black;\">G</td>";
                    }
                }
                table += "<td>5'</td></tr><tr><td>&nbsp;</td></tr>";
            }
            return table + "</table>";
        }

        private static void writeHtml(string table) {
            string html = "<html><body>" + table + "</body></html>";
            // Writes to the current working directory, replacing any earlier output.html.
            File.WriteAllText("output.html", html);
        }
    }
}
