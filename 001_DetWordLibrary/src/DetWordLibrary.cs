/*
 * Builds grids of characters greedily, one cell at a time, keeping at each cell whichever
 * candidate character gives the highest score from ExpCount.TotalProbability for the whole grid.
 * Every grid starts filled with the unknown character, so each score sees the cells already
 * decided and unknown everywhere after them. DetWordsReal works over any caller-supplied alphabet.
 * DetWords uses '0' and '1', and DetWordsDNA uses 'A', 'C', 'T' and 'G'; both keep one scratch
 * grid per candidate so that each candidate is scored against the same prefix. FSvars and
 * RuntimeState hold a per-process random bit and a curried wrapper around the l_star length
 * formula.
 */
using System;
using System.Linq;

public static partial class DetWordGenerator
{      
    public static char unknown
    {
        get
        {
            return ExpCount.unknown;
        }
    }

    /// <summary>
    /// Visits the n×l grid in row-major order. At each cell it writes every glue in turn and scores
    /// the whole grid, then fixes the best one before moving on. Earlier choices are never
    /// revisited.
    /// </summary>
    public static char[,] DetWordsReal(int n, int l, int k1, int k4, char[] glues){

        // Cells not yet visited must read as unknown while each score is computed. If n or l is
        // zero the loops never run and an empty grid is returned.
        char[,] sigma = Microsoft.FSharp.Collections.Array2DModule.Initialize(n, l, new UnknownFillReal()); 
        foreach(int i in Enumerable.Range(0, n)){
            // Writes an empty line to standard output once per row, as a progress marker.
            Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatLine(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.Unit, System.IO.TextWriter, Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>(""));
            foreach(int j in Enumerable.Range(0, l)){ 
                // Starting best at 0 means a glue replaces unknown only if it scores strictly
                // above 0. If no glue does, the cell ends as unknown. Because equal scores are
                // skipped, the earliest glue in the array wins a tie, e.g. scores 0.4, 0.4 keep
                // the first.
                double best = 0;
                char bestGlue = unknown;
                foreach(char glue in glues){
                    // This is a trial write into the grid being built. The final value is written
                    // after the loop.
                    sigma[i,j] = glue;
                    double probability = ExpCount.TotalProbability(sigma, k1, k4, glues.Length);
                    if(probability <= best) continue;
                    bestGlue = glue;
                    best = probability;
                }
                sigma[i,j] = bestGlue;
            }
        }
        return sigma;
    }
    
    /// <summary>
    /// This is the binary version of DetWordsReal, with the alphabet size fixed at 2. Rather than
    /// overwriting one grid, it keeps three grids that match at every decided cell and differ only
    /// at the cell under test.
    /// </summary>
    public static char[,] DetWords(int n, int l, int k1, int k4) {

        char[,] sigma = Microsoft.FSharp.Collections.Array2DModule.Initialize(n, l, new UnknownFillBinary());
        // sigma0 and sigma1 are scratch copies. At the current cell one holds '0' and the other
        // '1', so both are scored against the same decided prefix and the same unknown suffix.
        char[,] sigma0 = Microsoft.FSharp.Collections.Array2DModule.Initialize(n, l, new UnknownFillSigma0());
        char[,] sigma1 = Microsoft.FSharp.Collections.Array2DModule.Initialize(n, l, new UnknownFillSigma1());
        foreach(int i in Enumerable.Range(0, n)){
             foreach(int j in Enumerable.Range(0, l)){

                 sigma0[i,j] = '0';
                 sigma1[i,j] = '1';
                 double x0 = ExpCount.TotalProbability(sigma0, k1, k4, 2);
                 double x1 = ExpCount.TotalProbability(sigma1, k1, k4, 2);
                 // A tie goes to '0', since '1' must score strictly higher to be chosen.
                 if(x1 <= x0){
                     sigma[i,j] = '0';
                     sigma0[i,j] = '0';
                     // Writing the winner into all three grids keeps them identical before the
                     // next cell is tested. Skipping one would leave a stale trial letter in that
                     // grid's prefix.
                     sigma1[i,j] = '0';
                 } else {
                     sigma[i,j] = '1';
                     sigma0[i,j] = '1';
                     sigma1[i,j] = '1';
                 }
            }
        }
        return sigma;
    }

    /// <summary>
    /// This is the four-letter version, with alphabet size 4 and one scratch grid per letter. The
    /// decided prefix is copied into each scratch grid just as in DetWords.
    /// </summary>
    public static char[,] DetWordsDNA(int n, int l, int k1, int k4) {

        char[,] sigma = Microsoft.FSharp.Collections.Array2DModule.Initialize(n, l, new UnknownFillDNA());
        char[,] sigmaA = Microsoft.FSharp.Collections.Array2DModule.Initialize(n, l, new UnknownFillSigmaA());
        char[,] sigmaC = Microsoft.FSharp.Collections.Array2DModule.Initialize(n, l, new UnknownFillSigmaC());
        char[,] sigmaT = Microsoft.FSharp.Collections.Array2DModule.Initialize(n, l, new UnknownFillSigmaT());
        char[,] sigmaG = Microsoft.FSharp.Collections.Array2DModule.Initialize(n, l, new UnknownFillSigmaG());
        foreach(int i in Enumerable.Range(0, sigma.GetLength(0))){
             foreach(int j in Enumerable.Range(0, sigma.GetLength(1))){

                 sigmaA[i,j] = 'A';
                 sigmaC[i,j] = 'C';
                 sigmaT[i,j] = 'T';
                 sigmaG[i,j] = 'G';
                 double xA = ExpCount.TotalProbability(sigmaA, k1, k4, 4);
                 double xC = ExpCount.TotalProbability(sigmaC, k1, k4, 4);
                 double xT = ExpCount.TotalProbability(sigmaT, k1, k4, 4);
                 double xG = ExpCount.TotalProbability(sigmaG, k1, k4, 4);

                // The chain checks letters in the order A, T, C, G, so ties go to the earliest of
                // these. For example, xA = xT gives 'A', and xT = xC gives 'T'.
                if(xA >= xC && xA >= xT && xA >= xG){
                    sigma[i,j] = 'A';
                    sigmaA[i,j] = 'A';
                    sigmaC[i,j] = 'A';
                    sigmaT[i,j] = 'A';
                    sigmaG[i,j] = 'A';
                }
                else if(xT >= xA && xT >= xC && xT >= xG){
                    sigma[i,j] = 'T';
                    sigmaA[i,j] = 'T';
                    sigmaC[i,j] = 'T';
                    sigmaT[i,j] = 'T';
                    sigmaG[i,j] = 'T';
                }
                else if(xC >= xA && xC >= xT && xC >= xG){
                    sigma[i,j] = 'C';
                    sigmaA[i,j] = 'C';
                    sigmaC[i,j] = 'C';
                    sigmaT[i,j] = 'C';
                    sigmaG[i,j] = 'C';
                }
                else if(xG >= xA && xG >= xT && xG >= xC){
                    sigma[i,j] = 'G';
                    sigmaA[i,j] = 'G';
                    sigmaC[i,j] = 'G';
                    sigmaT[i,j] = 'G';
                    sigmaG[i,j] = 'G';
                }
                 else{
                     sigma[i,j] = 'E';
                 }
            }
        }
        return sigma;
    }

    /// <summary>
    /// Each of these fill functions returns unknown for every (i, j). They are the initial contents
    /// of the grids above, so every cell starts undecided.
    /// </summary>
    [Serializable]
    internal class UnknownFillReal : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<int, int, char>
    {
        internal UnknownFillReal()
        {
        }

        public override char Invoke(int i, int j)
        {
            return DetWordGenerator.unknown;
        }
    }

    [Serializable]
    internal class UnknownFillBinary : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<int, int, char>
    {
        internal UnknownFillBinary()
        {
        }

        public override char Invoke(int i, int j)
        {
            return DetWordGenerator.unknown;
        }
    }

    [Serializable]
    internal class UnknownFillSigma0 : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<int, int, char>
    {
        internal UnknownFillSigma0()
        {
        }

        public override char Invoke(int i, int j)
        {
            return DetWordGenerator.unknown;
        }
    }

    [Serializable]
    internal class UnknownFillSigma1 : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<int, int, char>
    {
        internal UnknownFillSigma1()
        {
        }

        public override char Invoke(int i, int j)
        {
            return DetWordGenerator.unknown;
        }
    }

    [Serializable]
    internal class UnknownFillDNA : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<int, int, char>
    {
        internal UnknownFillDNA()
        {
        }

        public override char Invoke(int i, int j)
        {
            return DetWordGenerator.unknown;
        }
    }

    [Serializable]
    internal class UnknownFillSigmaA : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<int, int, char>
    {
        internal UnknownFillSigmaA()
        {
        }

        public override char Invoke(int i, int j)
        {
            return DetWordGenerator.unknown;
        }
    }

    [Serializable]
    internal class UnknownFillSigmaC : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<int, int, char>
    {
        internal UnknownFillSigmaC()
        {
        }

        public override char Invoke(int i, int j)
        {
            return DetWordGenerator.unknown;
        }
    }

    [Serializable]
    internal class UnknownFillSigmaT : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<int, int, char>
    {
        internal UnknownFillSigmaT()
        {
        }

        public override char Invoke(int i, int j)
        {
            return DetWordGenerator.unknown;
        }
    }

    [Serializable]
    internal class UnknownFillSigmaG : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<int, int, char>
    {
        internal UnknownFillSigmaG()
        {
        }

        public override char Invoke(int i, int j)
        {
            return DetWordGenerator.unknown;
        }
    }
}

public static partial class FSvars{

    /// <summary>
    /// Returns the same value, 0 or 1, for the whole process, because RuntimeState picks it once.
    /// </summary>
    public static int genBinary
    {
        get
        {
            return DnaDesign.RuntimeState.RandomChoice;
        }
    }

    /// <summary>
    /// Returns k4 only when k1 is strictly less, so equal arguments return k1. The comparison is
    /// F#'s generic less-than on T.
    /// </summary>
    public static T Max<T>(T k1, T k4)
    {
        if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericLessThanIntrinsic<T>(k1, k4))
        {
            return k4;
        }
        return k1;
    }

    /// <summary>
    /// This is a curried form of l_star, taking n, then k, then c1, then c2.
    /// </summary>
    public static Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, double>>>> LStar
    {
        get
        {
            return DnaDesign.RuntimeState.LStarFunction;
        }
    }

    /// <summary>
    /// Computes ceil(c1·log2(n) + c2·k). For example, n = 10, k = 2 and c1 = c2 = 1 gives 3.32 + 2
    /// = 5.32, which becomes 6. With n = 16, k = 3, c1 = 2 and c2 = 1 it gives 8 + 3 = 11 exactly.
    /// If n ≤ 0 the logarithm is not finite.
    /// </summary>
    public static double l_star(double n, double k, double c1, double c2)
    {
        return Math.Ceiling(c1 * (Math.Log(n) / Math.Log(2.0)) + c2 * k);
    }

    [Serializable]
    internal class LStarClosure : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<double, double, double, double, double>
    {
        internal LStarClosure()
        {
        }

        public override double Invoke(double n, double k, double c1, double c2)
        {
            return FSvars.l_star(n, k, c1, c2);
        }
    }
}

namespace DnaDesign
{
    /// <summary>
    /// Holds process-wide values that the static constructor sets once, before any member is first
    /// used.
    /// </summary>
    internal static class RuntimeState
    {
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly int RandomChoice;

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, double>>>> LStarFunction;

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static int Threshold;

        /// <summary>
        /// Random.Next(2) returns 0 or 1. The closure is created once and shared by every read of
        /// LStar.
        /// </summary>
        static RuntimeState()
        {
            RandomChoice = new System.Random().Next(2);
            LStarFunction = new FSvars.LStarClosure();
        }
    }
}
