/*
 * Checks the command line and hands off to one of the Functions run methods, chosen by the first
 * argument (the mode). The second argument must be --html or --console. The remaining arguments
 * are mode parameters, which the run methods read by position. A bad mode, a wrong output type or
 * a parsing failure prints the help text and returns exit code 1; a finished run returns 0.
 */
using System;

namespace genGlues {
    public class App {

        /// <summary>
        /// Main calls this on every failure path, so the parameter orders listed here must match
        /// the argument indices the Functions methods read.
        /// </summary>
        public static void PrintHelp() {
            Console.WriteLine("\ngenGlues: a wrapper for DNAWordLibrary \nBy Alex Marlowe\n");
            Console.WriteLine("Usage: genGlues <mode> <output type> <mode parameters>");
            Console.WriteLine("where <output type> can be --html or --console");
            Console.WriteLine("\nExample: genGlues --c1to6 --html 1 2 3 4 5 6 7");
            Console.WriteLine("\nThe following show the different parameters in examples:");
            Console.WriteLine("--c1and4 --html n delta:float k1 k4");
            Console.WriteLine("--c1to6 --html n delta:float k1 k2 k3 k4 k5 k6");
            Console.WriteLine("--c1to7 --html n delta:float k1 k2 k3 k4 k5 k6 y");
            Console.WriteLine("--c1to8A --html n delta:float k1 k2 k3 k4 k5 k6 y d");
            Console.WriteLine("--c1to8B --html n delta:float k1 k2 k3 k4 k5 k6 gamma:float d");
            Console.WriteLine("--c12378 --html n delta:float k1 k2 k3 k4 d gamma:float");
        }

        // Parameters should be --{function name} and a list of state variables
        static int Main(string[] args) {

            // The mode and output type must both be present before anything else can be checked; a
            // lone --c1to6, for example, stops here.
            if (args.Length < 2) {
                PrintHelp();
                return 1;
            }

            // check if second parameter is html or console
            if (args[1] != "--html" && args[1] != "--console") {
                PrintHelp();
                return 1;
            }

            int numRet = 0;
            try {
                switch (args[0]) {
                    case "--c1and4":
                        // Only this mode checks the count up front: mode, output type, n, delta,
                        // k1 and k4 make exactly six. The other modes rely on the catch below when
                        // parameters are missing.
                        if(args.Length != 6) {
                            PrintHelp();
                            return 1;
                        }
                        numRet = Functions.RunOneAndFour(args);
                        break;

                    case "--c1to6":
                        numRet = Functions.RunOneToSix(args);
                        break;

                    case "--c1to7":
                        numRet = Functions.RunOneToSeven(args);
                        break;

                    case "--c12378":
                        numRet = Functions.RunBreakRuns(args);
                        break;

                    case "--c1to8A":
                        numRet = Functions.RunOneToEightA(args);
                        break;

                    case "--c1to8B":
                        numRet = Functions.RunOneToEightB(args);
                        break;   

                    default:
                        PrintHelp();
                        return 1;
                }
            } catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException) {
                // too few or non-numeric mode parameters
                numRet = 1;
            }
            
            // The run methods return 0 when they finish, so a 1 here can only come from the catch.
            if (numRet == 1) {
                PrintHelp();
                return 1;
            }
            return 0;
        }

        
    }
}
