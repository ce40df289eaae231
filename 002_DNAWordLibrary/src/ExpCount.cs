/*
 * Computes pairwise scores for DNA words that are stored as the columns of a char matrix, where
 * '*' marks an undecided glue that matches any character. Probability1 scores one aligned pair as
 * a binomial tail over its undecided positions, and Probability4 applies it to the overlap of one
 * word's prefix with another word's suffix. TotalPairProbability adds both kinds of score over
 * every unordered pair of columns, using nested closure classes. DetWords fills the matrix one
 * cell at a time and rescores the whole matrix for each candidate glue. ExpCount2 is a closed-form
 * count for word length el, and findOptimalL and findExhuastiveOptimalL search over that length;
 * invalid arguments are reported on the console and answered with -1 rather than an exception.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using System;
using System.Diagnostics;
using System.IO;
using App.Diagnostics;

/// <summary>
/// Count all possible unordered pairs of words (w_i, w_j) and compute their sum of expected number of stickers,
/// assuming all glues are on the output side.
/// </summary>
public static partial class ExpCount
{
    // marks a cell whose glue is not chosen yet
    public const char unknown = '*';

    /// <summary>
    /// Writes to standard output and throws nothing, so every caller must return its own -1
    /// sentinel after reporting.
    /// </summary>
    public static void IssueError(string message)
    {
        Console.WriteLine("Error: " + message);
    }

    public static int HammingDistance(char[] a, char[] b)
    {
        // The comparer scores 0 when either character is '*' or both are equal, so undecided cells
        // never add to the distance; for "A*G" against "ATC" the sum is 1.
        FSharpFunc<char, FSharpFunc<char, int>> differs = new WildcardCharComparer();
        int sum = 0;
        // Only a's length bounds the loop, so b must be at least as long as a.
        for (int i = 0; i < a.Length; i++)
        {
            sum += FSharpFunc<char, char>.InvokeFast<int>(differs, a[i], b[i]);
        }
        return sum;
    }

    public static void benchmark(FSharpFunc<Unit, Unit> f, int loops)
    {
        Stopwatch stopwatch = new Stopwatch();
        stopwatch.Start();
        // The elapsed time printed below covers all loops together, not each call.
        for (int x = 0; x < loops; x++)
        {
            f.Invoke(null);
        }
        ExtraTopLevelOperators.PrintFormatLine<FSharpFunc<long, Unit>>(new PrintfFormat<FSharpFunc<long, Unit>, TextWriter, Unit, Unit, long>("Elapsed Time: %i")).Invoke(stopwatch.ElapsedMilliseconds);
    }

    public static FSharpFunc<int, int> isqrt
    {
        get
        {
            return CountingDefaults.IntegerSqrt;
        }
    }

    /// <summary>
    /// Compute "a choose b"
    /// </summary>
    public static int combinations(int a, int b)
    {
        if (b > a || b < 0)
        {
            return 0;
        }
        // Folds acc*(a-i)/(i+1) over i = 0..b-1, which is exact at every step because acc*(a-i) is
        // always a multiple of i+1; for C(5,2) the steps give 1→5→10, and b = 0 folds an empty
        // range and returns 1.
        return ArrayModule.Fold<int, int>(new BinomialStep(a), 1, SeqModule.ToArray<int>(Operators.CreateSequence<int>(Operators.OperatorIntrinsics.RangeInt32(0, 1, b - 1))));
    }

    /// <summary>
    /// Counts how many successive odd numbers 1, 3, 5, ... can be subtracted from n; with i=1 and
    /// c=0 this count is floor(sqrt(n)), e.g. n=10 gives 9, 6, 1 and returns 3.
    /// </summary>
    [Serializable]
    internal class SqrtStepper : OptimizedClosures.FSharpFunc<int, int, int, int>
    {
        internal SqrtStepper()
        {
        }

        public override int Invoke(int i, int c, int n)
        {
            while (n >= i)
            {
                n = n - i;
                c = c + 1;
                i = i + 2;
            }
            return c;
        }
    }

    /// <summary>
    /// Mismatch test that treats '*' as matching anything.
    /// </summary>
    [Serializable]
    internal class WildcardCharComparer : OptimizedClosures.FSharpFunc<char, char, int>
    {
        internal WildcardCharComparer()
        {
        }

        public override int Invoke(char i, char j)
        {
            if (i == unknown || j == unknown || i == j)
            {
                return 0;
            }
            return 1;
        }
    }

    [Serializable]
    internal class BinomialStep : OptimizedClosures.FSharpFunc<int, int, int>
    {
        public int total;
        internal BinomialStep(int total)
        {
            this.total = total;
        }

        public override int Invoke(int acc, int i)
        {
            // The product is widened to long so that acc*(total-i) cannot overflow int before the
            // division.
            return (int) ((long) acc * (total - i) / (i + 1));
        }
    }

    public static double Probability1(char[] a, char[] b, int k, int glueNumber)
    {
        if (a.Length != b.Length)
        {
            IssueError("The two char arrays are of different lengths");
            return -1.0;
        }
        if (k < 0)
        {
            IssueError("k, the constraint, cannot be negative");
            return -1.0;
        }
        if (glueNumber <= 0)
        {
            IssueError("The number of different glues must be greater than 0");
            return -1.0;
        }
        // This is the mismatch budget left after the decided positions, and it may be zero or
        // negative.
        int distanceLeft = k - HammingDistance(a, b);
        int unknownPairs = 0;
        // Despite its name, the test counts a position when either word has '*' there, not only
        // when both do.
        FSharpFunc<int, int> bothUnknown = new BothUnknownTest(a, b);
        for (int i = 0; i <= a.Length - 1; i++)
        {
            unknownPairs = checked(unknownPairs + bothUnknown.Invoke(i));
        }
        // Each undecided position is given probability 1/glueNumber.
        double p = 1.0 / glueNumber;
        if (distanceLeft > 0)
        {
            // The range runs from distanceLeft to unknownPairs and is empty when distanceLeft
            // exceeds unknownPairs, so the sum below is then 0.
            int[] range = SeqModule.ToArray<int>(Operators.CreateSequence<int>(Operators.OperatorIntrinsics.RangeInt32(distanceLeft, 1, unknownPairs)));
            // The array starts as [C(u,d)], and each step appends the next coefficient, so
            // coefficients[j] = C(u, d+j).
            long[] coefficients = ArrayModule.Fold<int, long[]>(new PascalRowStep(distanceLeft, unknownPairs), new long[] { combinations(unknownPairs, distanceLeft) }, range);
            // Sums C(u,i)·p^i·(1-p)^(u-i) for i ≥ d, which is P(X ≥ d) for X ~ Binomial(u, p); for
            // d=2, u=3, p=0.25 this gives 0.140625 + 0.015625 = 0.15625.
            return ArrayModule.Fold<int, double>(new BinomialTermSum(distanceLeft, unknownPairs, p, coefficients), 0.0, range);
        }
        // When no positive budget remains, the pair counts with probability 1.
        return 1.0;
    }

    [Serializable]
    internal class BothUnknownTest : FSharpFunc<int, int>
    {
        public char[] firstWord;
        public char[] secondWord;
        internal BothUnknownTest(char[] firstWord, char[] secondWord)
        {
            this.firstWord = firstWord;
            this.secondWord = secondWord;
        }

        public override int Invoke(int i)
        {
            if (firstWord[i] == unknown || secondWord[i] == unknown)
            {
                return 1;
            }
            return 0;
        }
    }

    [Serializable]
    internal class PascalRowStep : OptimizedClosures.FSharpFunc<long[], int, long[]>
    {
        public int distanceLeft;
        public int unknownPairs;
        internal PascalRowStep(int distanceLeft, int unknownPairs)
        {
            this.distanceLeft = distanceLeft;
            this.unknownPairs = unknownPairs;
        }

        public override long[] Invoke(long[] acc, int i)
        {
            // Reads the entry for i, which sits at offset i - distanceLeft because the array
            // begins at C(u, distanceLeft).
            long previous = ArrayModule.Get<long>(acc, i - distanceLeft);
            // For d=2, u=3 the array grows [3] → [3,1] → [3,1,0]; the last step has u-i = 0 and
            // appends a zero.
            return ArrayModule.Append<long>(acc, new long[] { previous * (unknownPairs - i) / (i + 1) });
        }
    }

    [Serializable]
    internal class BinomialTermSum : OptimizedClosures.FSharpFunc<double, int, double>
    {
        public int distanceLeft;
        public int unknownPairs;
        public double probability;
        public long[] coefficients;
        internal BinomialTermSum(int distanceLeft, int unknownPairs, double probability, long[] coefficients)
        {
            this.distanceLeft = distanceLeft;
            this.unknownPairs = unknownPairs;
            this.probability = probability;
            this.coefficients = coefficients;
        }

        public override double Invoke(double acc, int i)
        {
            // The coefficient index is shifted by distanceLeft for the same reason as in
            // PascalRowStep.
            return acc + coefficients[i - distanceLeft] * Math.Pow(probability, i) * Math.Pow(1.0 - probability, unknownPairs - i);
        }
    }

    public static double Probability4(char[] a, char[] b, int k, int glueNumber, int i)
    {
        if (a.Length != b.Length)
        {
            IssueError("The two char arrays are of different lengths");
            return -1.0;
        }
        if (k < 0)
        {
            IssueError("k, the constraint, cannot be negative");
            return -1.0;
        }
        if (glueNumber <= 0)
        {
            IssueError("The number of different glues must be greater than 0");
            return -1.0;
        }
        // Only overlaps of a.Length-k through a.Length characters are scored; indices outside this
        // range return -1 without printing an error.
        if (i < a.Length - 1 - k || i >= a.Length)
        {
            return -1.0;
        }
        char[] prefix = new char[i + 1];
        // The first i+1 characters of a are compared with the last i+1 characters of b; for length
        // 5 and i=2 that is a[0..2] against b[2..4].
        Array.Copy(a, 0, prefix, 0, i + 1);
        char[] suffix = new char[i + 1];
        Array.Copy(b, a.Length - 1 - i, suffix, 0, i + 1);
        return Probability1(prefix, suffix, k, glueNumber);
    }

    public static double TotalPairProbability(char[,] M, int k1, int k4, int glueNumber)
    {
        // The full-length comparison uses the larger of k1 and k4.
        int k = k1 < k4 ? k4 : k1;
        // Rows are positions within a word and columns are words, so el is the word length and n
        // the number of words.
        int el = M.GetLength(0);
        int n = M.GetLength(1);
        FSharpFunc<int, double> rowSum = new RowProbabilitySum(k4, glueNumber, M, k, el, n);
        double total = 0.0;
        // Each i covers the pairs (i, j) with j > i, so every unordered pair of columns is scored
        // exactly once.
        for (int i = 0; i <= n - 2; i++)
        {
            total += rowSum.Invoke(i);
        }
        return total;
    }

    /// <summary>
    /// Copies one character of a fixed column, so ArrayModule.Initialize can extract that column as
    /// a word.
    /// </summary>
    [Serializable]
    internal class ColumnReader : FSharpFunc<int, char>
    {
        public char[,] matrix;
        public int column;
        internal ColumnReader(char[,] matrix, int column)
        {
            this.matrix = matrix;
            this.column = column;
        }

        public override char Invoke(int x)
        {
            return matrix[x, column];
        }
    }

    /// <summary>
    /// Behaves the same as ColumnReader and is used here for the second word of a pair.
    /// </summary>
    [Serializable]
    internal class PartnerColumnReader : FSharpFunc<int, char>
    {
        public char[,] matrix;
        public int column;
        internal PartnerColumnReader(char[,] matrix, int column)
        {
            this.matrix = matrix;
            this.column = column;
        }

        public override char Invoke(int x)
        {
            return matrix[x, column];
        }
    }

    [Serializable]
    internal class SymmetricProbabilityDelta : FSharpFunc<int, double>
    {
        public int k4;
        public int glueNumber;
        public char[] Mi;
        public char[] Mj;
        internal SymmetricProbabilityDelta(int k4, int glueNumber, char[] Mi, char[] Mj)
        {
            this.k4 = k4;
            this.glueNumber = glueNumber;
            this.Mi = Mi;
            this.Mj = Mj;
        }

        /// <summary>
        /// Scores both overlap orientations, a prefix of Mi against a suffix of Mj and the reverse.
        /// </summary>
        public override double Invoke(int x)
        {
            return ExpCount.Probability4(Mi, Mj, k4, glueNumber, x) + ExpCount.Probability4(Mj, Mi, k4, glueNumber, x);
        }
    }

    [Serializable]
    internal class PairProbabilityTerm : FSharpFunc<int, double>
    {
        public int k4;
        public int glueNumber;
        public char[,] matrix;
        public int constraint;
        public int length;
        public int size;
        public int column;
        internal PairProbabilityTerm(int k4, int glueNumber, char[,] matrix, int constraint, int length, int size, int column)
        {
            this.k4 = k4;
            this.glueNumber = glueNumber;
            this.matrix = matrix;
            this.constraint = constraint;
            this.length = length;
            this.size = size;
            this.column = column;
        }

        public override double Invoke(int j)
        {
            // Both columns are copied afresh for each j, so values written into the matrix by
            // DetWords are picked up on every call.
            char[] Mi = ArrayModule.Initialize<char>(length, new ColumnReader(matrix, column));
            char[] Mj = ArrayModule.Initialize<char>(length, new PartnerColumnReader(matrix, j));
            FSharpFunc<int, double> delta = new SymmetricProbabilityDelta(k4, glueNumber, Mi, Mj);
            double boundarySum = 0.0;
            // Overlap lengths run from length-k4+1 up to length-1; the loop is empty when k4 ≤ 1,
            // and for length 6 and k4=3 it scores overlaps of 4 and 5 characters.
            for (int x = length - k4; x <= length - 2; x++)
            {
                boundarySum += delta.Invoke(x);
            }
            // The aligned comparison uses the combined constraint, while the overlaps use k4
            // alone.
            return Probability1(Mi, Mj, constraint, glueNumber) + boundarySum;
        }
    }

    [Serializable]
    internal class RowProbabilitySum : FSharpFunc<int, double>
    {
        public int k4;
        public int glueNumber;
        public char[,] matrix;
        public int constraint;
        public int length;
        public int size;
        internal RowProbabilitySum(int k4, int glueNumber, char[,] matrix, int constraint, int length, int size)
        {
            this.k4 = k4;
            this.glueNumber = glueNumber;
            this.matrix = matrix;
            this.constraint = constraint;
            this.length = length;
            this.size = size;
        }

        public override double Invoke(int i)
        {
            // The term closure fixes column i as the first word, so the loop below only varies the
            // partner column.
            FSharpFunc<int, double> term = new PairProbabilityTerm(k4, glueNumber, matrix, constraint, length, size, i);
            double g = 0.0;
            for (int j = i + 1; j <= size - 1; j++)
            {
                g += term.Invoke(j);
            }
            return g;
        }
    }

    /// <summary>
    /// Find the optimal assignment of unknown glues in DNA words.
    /// </summary>
    public static char[,] DetWords(int n, int el, int k1, int k4, char[] glues)
    {
        // Every cell starts as '*', so unassigned cells count as matches in all later scores.
        char[,] words = Array2DModule.Initialize<char>(el, n, new UnknownCharInitializer());
        for (int column = 0; column < n; column++)
        {
            for (int row = 0; row < el; row++)
            {
                FSharpFunc<int, FSharpFunc<int, Unit>> positionPrinter = ExtraTopLevelOperators.PrintFormatLine<FSharpFunc<int, FSharpFunc<int, Unit>>>(new PrintfFormat<FSharpFunc<int, FSharpFunc<int, Unit>>, TextWriter, Unit, Unit, Tuple<int, int>>("%d, %d:"));
                // Prints "row, column:" through a curried printf closure that is applied to both
                // arguments.
                FSharpFunc<int, int>.InvokeFast<Unit>(new IntPrintClosure(positionPrinter), row, column);
                char best = unknown;
                double bestValue = 0.0;
                for (int g = 0; g < glues.Length; g++)
                {
                    // Writes the candidate into the shared matrix so TotalPairProbability scores
                    // the whole library with this cell set; the full rescoring repeats for every
                    // glue of every cell.
                    words[row, column] = glues[g];
                    double value = TotalPairProbability(words, k1, k4, glues.Length);
                    FSharpFunc<char, FSharpFunc<double, Unit>> valuePrinter = ExtraTopLevelOperators.PrintFormatLine<FSharpFunc<char, FSharpFunc<double, Unit>>>(new PrintfFormat<FSharpFunc<char, FSharpFunc<double, Unit>>, TextWriter, Unit, Unit, Tuple<char, double>>("%c: %f"));
                    FSharpFunc<char, double>.InvokeFast<Unit>(new CharDoublePrintClosure(valuePrinter), glues[g], value);
                    // The first glue is accepted unconditionally, and the strict comparison keeps
                    // the earlier glue on ties, so the largest total wins.
                    if (best == unknown || value > bestValue)
                    {
                        best = glues[g];
                        bestValue = value;
                    }
                }
                // With an empty glues array, best stays '*' and the cell is left undecided.
                words[row, column] = best;
            }
        }
        return words;
    }

    /// <summary>
    /// Returns the expected number of stickers in a library of n DNA words translated from a DNA sequence 
    /// of length 2*n+k4-1.
    /// </summary>
    public static double ExpCount2(int n, int el, int k1, int k4)
    {
        // The checks run in this order, so el below k4 is reported before a non-positive el.
        if (el < k4)
        {
            IssueError("el must be greater than or equal to k4");
            return -1.0;
        }
        if (el <= 0)
        {
            IssueError("el must be greater than 0");
            return -1.0;
        }
        if (n < 0)
        {
            IssueError("n cannot be negative");
            return -1.0;
        }
        if (k1 < 0 || k4 < 0)
        {
            IssueError("k1 and k4, the constraints, cannot be negative");
            return -1.0;
        }
        double innerSum = 0.0;
        long binomial = 1;
        int maxConstraint = k1 < k4 ? k4 : k1;
        // Adds C(el,d)·2^-el for d below max(k1,k4), with each position treated as a 1/2 event;
        // for el=4 and a maximum of 2 this is 1/16 + 4/16 = 5/16.
        for (int d = 0; d < maxConstraint; d++)
        {
            innerSum += binomial * Math.Pow(2.0, -el);
            // The binomial is updated exactly through the same multiply-then-divide recurrence
            // that combinations uses.
            binomial = binomial * (el - d) / (d + 1);
        }
        double boundarySum = 0.0;
        // For each overlap length l from el-k4+1 to el-1, adds C(l,s)·2^-l for s < k4-el+l; for
        // el=4 and k4=2 only l=3 runs, giving 1/8.
        for (int l = el - k4 + 1; l < el; l++)
        {
            binomial = 1;
            for (int s = 0; s < k4 - el + l; s++)
            {
                boundarySum += binomial * Math.Pow(2.0, -l);
                binomial = binomial * (l - s) / (s + 1);
            }
        }
        // Boundary terms are doubled for the two overlap orientations and scaled by the number of
        // word pairs; for the example above with n=3 this gives (0.3125+0.25)·3 = 1.6875, and n
        // below 2 gives 0.
        return (innerSum + 2.0 * boundarySum) * combinations(n, 2);
    }

    /// <summary>
    /// Find the first value of l such that 
    /// the expected number of stickers in an optimal library of n words for 
    /// an l-length DNA sequence is &lt; 1.
    /// If l_star &lt; k4, return -1.
    /// </summary>
    public static int findOptimalL(int n, int l_star, int k1, int k4)
    {
        if (l_star < k4)
        {
            IssueError("l_star must be greater than or equal to k4");
            return -1;
        }
        if (l_star <= 0)
        {
            IssueError("l_star must be greater than 0");
            return -1;
        }
        if (n < 0)
        {
            IssueError("n cannot be negative");
            return -1;
        }
        if (k1 < 0 || k4 < 0)
        {
            IssueError("k1 and k4, the constraints, cannot be negative");
            return -1;
        }
        // Binary search between k4 and l_star, which treats ExpCount2 as falling as l grows.
        int low = k4;
        int high = l_star;
        // The midpoint rounds up, so it exceeds low whenever low < high; for k4=2 and l_star=10
        // the first probe is 6.
        int middle = (low + high + 1) / 2;
        int previous = 0;
        double threshold = 1.0;
        // The loop stops once a probe repeats the previous midpoint; if no probe falls below 1,
        // low climbs to l_star and l_star is returned.
        while (middle != previous)
        {
            previous = middle;
            if (ExpCount2(n, middle, k1, k4) < threshold)
            {
                // A probe below the threshold becomes the new upper bound and stays a candidate
                // answer.
                high = middle;
            }
            else
            {
                low = middle;
            }
            middle = (low + high + 1) / 2;
        }
        return middle;
    }

    /// <summary>
    ///  Find the first value of l such that 
    /// the expected number of stickers in an optimal library of n words for 
    /// an l-length DNA sequence is &lt; 1.
    /// If l_star &lt; k4, return -1.
    /// </summary>
    public static int findExhuastiveOptimalL(int n, int l_star, int k1, int k4)
    {
        if (l_star < k4)
        {
            IssueError("l_star must be greater than or equal to k4");
            return -1;
        }
        if (l_star <= 0)
        {
            IssueError("l_star must be greater than 0");
            return -1;
        }
        if (n < 0)
        {
            IssueError("n cannot be negative");
            return -1;
        }
        if (k1 < 0 || k4 < 0)
        {
            IssueError("k1 and k4, the constraints, cannot be negative");
            return -1;
        }
        // Linear scan from k4 upward that prints each length with its expected count.
        int optimalL = k4;
        double initial = ExpCount2(n, optimalL, k1, k4);
        double threshold = 1.0;
        FSharpFunc<int, FSharpFunc<double, Unit>> printer = ExtraTopLevelOperators.PrintFormatLine<FSharpFunc<int, FSharpFunc<double, Unit>>>(new PrintfFormat<FSharpFunc<int, FSharpFunc<double, Unit>>, TextWriter, Unit, Unit, Tuple<int, double>>("OptimalL %d:%f"));
        printer.Invoke(optimalL).Invoke(ExpCount2(n, optimalL, k1, k4));
        // The scan has no upper bound and stops at the first length whose count is below 1; when n
        // is below 2 the count is 0, so k4 is returned at once.
        while (ExpCount2(n, optimalL, k1, k4) >= threshold)
        {
            optimalL = optimalL + 1;
            FSharpFunc<int, FSharpFunc<double, Unit>> stepPrinter = ExtraTopLevelOperators.PrintFormatLine<FSharpFunc<int, FSharpFunc<double, Unit>>>(new PrintfFormat<FSharpFunc<int, FSharpFunc<double, Unit>>, TextWriter, Unit, Unit, Tuple<int, double>>("OptimalL %d:%f"));
            stepPrinter.Invoke(optimalL).Invoke(ExpCount2(n, optimalL, k1, k4));
        }
        return optimalL;
    }

    [Serializable]
    internal class UnknownCharInitializer : OptimizedClosures.FSharpFunc<int, int, char>
    {
        internal UnknownCharInitializer()
        {
        }

        /// <summary>
        /// Every cell of the new matrix gets the same value, regardless of its coordinates.
        /// </summary>
        public override char Invoke(int i, int j)
        {
            return unknown;
        }
    }

    [Serializable]
    internal class IntActionWrapper : FSharpFunc<int, Unit>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<int, Unit> inner;
        internal IntActionWrapper(FSharpFunc<int, Unit> inner)
        {
            this.inner = inner;
        }

        /// <summary>
        /// Forwards the second integer to the printer closure that already holds the first.
        /// </summary>
        public override Unit Invoke(int second)
        {
            return inner.Invoke(second);
        }
    }

    [Serializable]
    internal class IntPrintClosure : FSharpFunc<int, FSharpFunc<int, Unit>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<int, FSharpFunc<int, Unit>> printer;
        internal IntPrintClosure(FSharpFunc<int, FSharpFunc<int, Unit>> printer)
        {
            this.printer = printer;
        }

        public override FSharpFunc<int, Unit> Invoke(int first)
        {
            // Partially applies the printer to the first integer and wraps the result, so
            // InvokeFast can supply the second.
            FSharpFunc<int, Unit> applied = printer.Invoke(first);
            return new IntActionWrapper(applied);
        }
    }

    [Serializable]
    internal class DoubleActionWrapper : FSharpFunc<double, Unit>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<double, Unit> inner;
        internal DoubleActionWrapper(FSharpFunc<double, Unit> inner)
        {
            this.inner = inner;
        }

        public override Unit Invoke(double second)
        {
            return inner.Invoke(second);
        }
    }

    [Serializable]
    internal class CharDoublePrintClosure : FSharpFunc<char, FSharpFunc<double, Unit>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<char, FSharpFunc<double, Unit>> printer;
        internal CharDoublePrintClosure(FSharpFunc<char, FSharpFunc<double, Unit>> printer)
        {
            this.printer = printer;
        }

        public override FSharpFunc<double, Unit> Invoke(char first)
        {
            // Same partial application as IntPrintClosure, for a glue character followed by its
            // score.
            FSharpFunc<double, Unit> applied = printer.Invoke(first);
            return new DoubleActionWrapper(applied);
        }
    }
}
