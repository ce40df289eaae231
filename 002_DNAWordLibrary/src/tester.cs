/*
 * Checks a set of DNA words, held as char arrays, against sequence-design constraints and throws
 * on the first word or neighbouring pair that breaks one. Each test builds an F# function object
 * from the nested classes and applies it across the array, raising an exception through F#
 * Operators.FailWith that names the failing index or indices. Pairwise tests compare only
 * neighbours (i-1, i), while self tests examine each word alone. Reverse-complement distances all
 * build on getComplement and generateComplement, and substrings are cut with the inclusive slice
 * helper.
 */
using System;
using System.Linq;
using App.Diagnostics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

public static partial class tester
{
    /// <summary>
    /// Both properties only forward the alphabet and tile count held by NucleotideAlphabet.
    /// </summary>
    public static char[] TileSet { get { return NucleotideAlphabet.Bases; } }
    public static int TileSize { get { return NucleotideAlphabet.TileCount; } }

    /// <summary>
    /// Returns the numbers 2 through k1*k2+1; for example, k1=2 and k2=3 give the range 1..6, which
    /// IncrementInt maps to 2..7. The type parameters and the n and l arguments take no part in the
    /// result.
    /// </summary>
    public static int[] ExpCounting<TN, TL>(TN n, TL l, int k1, int k2)
    {
        FSharpFunc<int, int> increment = new IncrementInt();

        // RangeInt32(1, 1, k1*k2) counts from 1 in steps of 1, so a product below 1 yields an
        // empty array and an empty result.
        int[] range = SeqModule.ToArray<int>(Operators.CreateSequence<int>(Operators.OperatorIntrinsics.RangeInt32(1, 1, k1 * k2)));
        if(range == null){ Operators.Raise<Unit>(new ArgumentNullException("array")); }

        int count = range.Length;
        int[] result = new int[count];
        for (int i = 0; i < count; i++)
            result[i] = increment.Invoke(range[i]);
        return result;
    }

// COMPLEMENTS
    public static char getComplement(char dnaBase)
    {
        // Maps A to T, G to C and T to A through the nested switch, while C falls out of the outer
        // switch through break and reaches the final return of G. Any other character, including
        // lowercase letters, gives 'F'.
        switch (dnaBase)
        {
            case 'A':
                return 'T';

            case 'C':
                break;
            default:
                switch (dnaBase)
                {
                    case 'G':
                        return 'C';

                    case 'T':
                        return 'A';

                    default:
                        return 'F';
                }
        }
        return 'G';
    }

    /// <summary>
    /// Complements a word base by base and keeps the order; reversing is left to the callers that
    /// need a reverse complement.
    /// </summary>
    public static char[] generateComplement(char[] word)
    {
        FSharpFunc<char, char> complement = new ComplementFunction();

        // Operators.Raise throws the ArgumentNullException, so a null word never reaches the loop.
        if(word == null){ Operators.Raise<Unit>(new ArgumentNullException("array")); }

        int count = word.Length;
        char[] result = new char[count];
        for (int i = 0; i < count; i++)
            result[i] = complement.Invoke(word[i]);
        return result;
    }

    /// <summary>
    /// Copies array[start..finish] with both ends inclusive, so slice(w, 2, 4) returns w[2], w[3]
    /// and w[4]. Passing finish = start - 1 gives an empty array, which the shifting distances rely
    /// on when the overlap length is 0.
    /// </summary>
    private static char[] slice(char[] array, int start, int finish)
    {
        int count = finish - start + 1;
        char[] result = new char[count];
        for (int n = 0; n < count; n++)
            result[n] = array[start + n];
        return result;
    }

// CONSTRAINTS
    public static int hammingDistance(char[] x, char[] y)
    {
        int sum = 0;

        // The loop runs over x.Length only, so y must be at least as long as x or indexing throws.
        // Extra characters in y are ignored.
        for (int i = 0; i < x.Length; i++)
        {
            if (x[i] != y[i])
            {
                sum += 1;
            }
        }

        return sum;
    }

    /// <summary>
    /// Only adjacent pairs are compared, so two non-neighbouring words may still lie closer than
    /// k1. An array with zero or one word passes with no comparison.
    /// </summary>
    public static void testBasicHammingConstraint(char[][] words, int k1)
    {
        FSharpFunc<char[], FSharpFunc<char[], int>> distance = new HammingDistanceFunction();

        for (int i = 1; i < words.Length; i++)
        {
            // InvokeFast passes both arguments in one call to the two-argument Invoke of the
            // optimized closure.
            int dist = FSharpFunc<char[], char[]>.InvokeFast<int>(distance, words[i - 1], words[i]);
            if (dist < k1)
            {
                Operators.FailWith<Unit>(string.Format("Basic Hamming Constraint failed on index {0} and {1}", i - 1, i));
            }
        }
    }

    /// <summary>
    /// Fails when the reverse complement of each word is fewer than k2 mismatches from the next
    /// word.
    /// </summary>
    public static void testReverseComplementaryConstraint(char[][] words, int k2)
    {
        FSharpFunc<char[], FSharpFunc<char[], int>> distance = new ReverseComplementaryDistance();

        for (int i = 1; i < words.Length; i++)
        {
            int dist = FSharpFunc<char[], char[]>.InvokeFast<int>(distance, words[i - 1], words[i]);
            if (dist < k2)
            {
                Operators.FailWith<Unit>(string.Format("Reverse Complementary Constraint failed on index {0} and {1}", i - 1, i));
            }
        }
    }

    /// <summary>
    /// Each word is compared with its own reverse complement, so a word that equals its reverse
    /// complement, such as ACGT, is compared against an identical array.
    /// </summary>
    public static void testSelfReverseComplementaryConstraint(char[][] words, int k3)
    {
        FSharpFunc<char[], int> distance = new SelfReverseComplementaryDistance();

        for (int i = 0; i < words.Length; i++)
        {
            int dist = distance.Invoke(words[i]);
            if (dist < k3)
            {
                Operators.FailWith<Unit>(string.Format("Self Reverse Complementary Constraint failed on index {0}", i));
            }
        }
    }

    public static void testShiftingHammingConstraint(char[][] words, int k4)
    {
        // words[0] must exist and sets the length for every word. The sweep covers overlaps from
        // length - k4 up to length.
        int length = words[0].GetLength(0);
        int upperLimit = words[0].GetLength(0) - k4;

        FSharpFunc<char[], FSharpFunc<char[], FSharpFunc<int, int>>> distance = new ShiftingHammingDistance(length);

        for (int i = 1; i < words.Length; i++)
        {
            for (int j = upperLimit; j <= length; j++)
            {
                int dist = FSharpFunc<char[], char[]>.InvokeFast<int, int>(distance, words[i - 1], words[i], j);
                // The allowed distance shrinks as the overlap shrinks: with length 10 and k4 4,
                // j=10 needs at least 3 mismatches, j=7 needs 0, and j=6 gives a threshold of -1
                // that can never fail.
                if (dist < k4 - (length - j) - 1)
                {
                    Operators.FailWith<Unit>(string.Format("Shifting Hammond Constraint failed on index {0} and {1}", i - 1, i));
                }
            }
        }
    }

    /// <summary>
    /// Runs two sweeps over the same overlap range and thresholds: test A compares prefixes and
    /// test B compares suffixes of the reverse complement of the earlier word against the later
    /// word.
    /// </summary>
    public static void testShiftingReverseComplementaryConstraint(char[][] words, int k5)
    {
        int length = words[0].GetLength(0);
        int upperLimit = words[0].GetLength(0) - k5;

        // IMPLEMENT TEST A
        {
            FSharpFunc<char[], FSharpFunc<char[], FSharpFunc<int, int>>> distance = new ShiftingReverseComplementaryDistanceA();


            for (int i = 1; i < words.Length; i++)
            {
                for (int j = upperLimit; j <= length; j++)
                {
                    int dist = FSharpFunc<char[], char[]>.InvokeFast<int, int>(distance, words[i - 1], words[i], j);
                    if (dist < k5 - (length - j) - 1)
                    {
                        Operators.FailWith<Unit>(string.Format("Shifting Reverse Complementary Constraint failed test A on index {0} and {1}", i - 1, i));
                    }
                }
            }
        }

        // IMPLEMENT TEST B
        {
            FSharpFunc<char[], FSharpFunc<char[], FSharpFunc<int, int>>> distance = new ShiftingReverseComplementaryDistanceB();

            for (int i = 1; i < words.Length; i++)
            {
                for (int j = upperLimit; j <= length; j++)
                {
                    int dist = FSharpFunc<char[], char[]>.InvokeFast<int, int>(distance, words[i - 1], words[i], j);
                    if (dist < k5 - (length - j) - 1)
                    {
                        Operators.FailWith<Unit>(string.Format("Shifting Reverse Complementary Constraint failed test B on index {0} and {1}", i - 1, i));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Unlike the pairwise shifting tests, the threshold here has no extra -1, so at j = length a
    /// word needs at least k6 mismatches with its own reverse complement.
    /// </summary>
    public static void testShiftingSelfReverseComplementaryConstraint(char[][] words, int k6)
    {
        int length = words[0].GetLength(0);
        int upperLimit = words[0].GetLength(0) - k6;

        // IMPLEMENT TEST A
        {
            FSharpFunc<char[], FSharpFunc<int, int>> distance = new ShiftingSelfReverseComplementaryDistanceA();

            for (int i = 0; i < words.Length; i++)
            {
                for (int j = upperLimit; j <= length; j++)
                {
                    int dist = FSharpFunc<char[], int>.InvokeFast<int>(distance, words[i], j);

                    if (dist < k6 - (length - j))
                    {
                        Operators.FailWith<Unit>(string.Format("Shifting Self Reverse Complementary Constraint failed test A on index {0}", i));
                    }
                }
            }
        }

        // IMPLEMENT TEST B
        {
            // This distance keeps the length of words[0] and uses it to cut suffixes from every
            // word.
            FSharpFunc<char[], FSharpFunc<int, int>> distance = new ShiftingSelfReverseComplementaryDistanceB(length);

            for (int i = 0; i < words.Length; i++)
            {
                for (int j = upperLimit; j <= length; j++)
                {
                    int dist = FSharpFunc<char[], int>.InvokeFast<int>(distance, words[i], j);

                    if (dist < k6 - (length - j))
                    {
                        Operators.FailWith<Unit>(string.Format("Shifting Self Reverse Complementary Constraint failed test B on index {0}", i));
                    }
                }
            }
        }
    }

    public static void testGCContentConstraint(char[][] words, double gamma)
    {
        // Only values above 1 are rejected; negative gamma passes this check.
        if (gamma > 1d)
        {
            Operators.FailWith<Unit>("gamma must be a fractional float");
        }

        FSharpFunc<char[], Tuple<double, double>> gcContent = new GcContentFunction(words);

        for (int i = 0; i < words.Length; i++)
        {
            Tuple<double, double> fractions = gcContent.Invoke(words[i]);

            // Guanine and cytosine fractions are checked separately, not summed. For "GGCA" with
            // gamma 0.4, G is 0.5 and C is 0.25, so the word fails on G alone.
            if (Operators.Fst<double, double>(fractions) > gamma || Operators.Snd<double, double>(fractions) > gamma)
            {
                Operators.FailWith<Unit>(string.Format("GC Content Constraint failed test on index {0}", i));
            }
        }
    }

    /// <summary>
    /// Fails when any word has more than d equal characters in a row. If every word passes, it
    /// returns a fixed string.
    /// </summary>
    public static string testConsecutiveBaseConstraint(char[][] words, int d)
    {
        if (d < 2)
        {
            Operators.FailWith<Unit>("d must be 2 or greater");
        }

        for (int i = 0; i < words.Length; i++)
        {
            int run = 1;
            for (int j = 1; j < words[i].Length; j++)
            {
                // The run resets to 1 on any change of character. In "AAAT" with d=2, the run
                // reaches 3 at j=2 and fails there.
                run = words[i][j] == words[i][j - 1] ? run + 1 : 1;
                if (run > d)
                {
                    Operators.FailWith<Unit>(string.Format("Consecutive Base Constraint failed on index {0}", i));
                }
            }
        }

        return "blah";
    }

    /// <summary>
    /// Adds one to its argument; ExpCounting maps it over its range.
    /// </summary>
    internal class IncrementInt : FSharpFunc<int, int>
    {
        internal IncrementInt()
        {
        }

        public override int Invoke(int i)
        {
            return i + 1;
        }
    }

    /// <summary>
    /// Wraps getComplement as an F# function so generateComplement can invoke it per element.
    /// </summary>
    internal class ComplementFunction : FSharpFunc<char, char>
    {
        internal ComplementFunction()
        {
        }

        public override char Invoke(char elem)
        {
            return getComplement(elem);
        }
    }

    /// <summary>
    /// Two-argument closure over hammingDistance that InvokeFast can call directly.
    /// </summary>
    internal class HammingDistanceFunction : OptimizedClosures.FSharpFunc<char[], char[], int>
    {
        internal HammingDistanceFunction()
        {
        }

        public override int Invoke(char[] x, char[] y)
        {
            return hammingDistance(x, y);
        }
    }

    internal class ReverseComplementaryDistance : OptimizedClosures.FSharpFunc<char[], char[], int>
    {
        internal ReverseComplementaryDistance()
        {
        }

        public override int Invoke(char[] x, char[] y)
        {
            // ArrayModule.Reverse returns a new array, so x is left unchanged. For example, x =
            // ACG complements to TGC and reverses to CGT before it is compared with y.
            char[] reverseComplement = ArrayModule.Reverse<char>(tester.generateComplement(x));
            return ExpCount.HammingDistance(reverseComplement, y);
        }
    }

    internal class SelfReverseComplementaryDistance : FSharpFunc<char[], int>
    {
        internal SelfReverseComplementaryDistance()
        {
        }

        public override int Invoke(char[] y)
        {
            char[] reverseComplement = ArrayModule.Reverse<char>(tester.generateComplement(y));
            return ExpCount.HammingDistance(reverseComplement, y);
        }
    }

    /// <summary>
    /// Measures the overlap when y is placed after x: the first i characters of y are passed to
    /// ExpCount.HammingDistance with the last i characters of x, using the length fixed at
    /// construction.
    /// </summary>
    internal class ShiftingHammingDistance : OptimizedClosures.FSharpFunc<char[], char[], int, int>
    {
        public int length;

        internal ShiftingHammingDistance(int length)
        {
            this.length = length;
        }

        public override int Invoke(char[] x, char[] y, int i)
        {
            // This is basically the hamming distance of some substring; this substring is always from 0 to the index 'i'
            char[] yPrefix = slice(y, 0, i - 1);

            // This is this the same but everything is starting from 'upper' index 'i'
            char[] xSuffix = slice(x, length - i, length - 1);

            return ExpCount.HammingDistance(yPrefix, xSuffix);
        }
    }

    /// <summary>
    /// Pairs the first i characters of y with the first i characters of the reverse complement of
    /// x.
    /// </summary>
    internal class ShiftingReverseComplementaryDistanceA : OptimizedClosures.FSharpFunc<char[], char[], int, int>
    {
        internal ShiftingReverseComplementaryDistanceA()
        {
        }

        public override int Invoke(char[] x, char[] y, int i)
        {
            // First generate reverse complement
            char[] reverseComplement = ArrayModule.Reverse<char>(tester.generateComplement(x));

            // This is basically the hamming distance of some substring: this substring is always from 0 to the index 'i'
            char[] yPrefix = slice(y, 0, i - 1);

            // This is this the same but everything is starting from 'upper' index i, 
            char[] reversePrefix = slice(reverseComplement, 0, i - 1);

            return ExpCount.HammingDistance(yPrefix, reversePrefix);
        }
    }

    /// <summary>
    /// Pairs the last i characters of y with the last i characters of the reverse complement of x,
    /// using each array's own length.
    /// </summary>
    internal class ShiftingReverseComplementaryDistanceB : OptimizedClosures.FSharpFunc<char[], char[], int, int>
    {
        internal ShiftingReverseComplementaryDistanceB()
        {
        }

        public override int Invoke(char[] x, char[] y, int i)
        {
            // First generate reverse complement
            char[] reverseComplement = ArrayModule.Reverse<char>(tester.generateComplement(x));

            // This is basically the hamming distance of some substring:
            // the substring is always from 0 to the index 'i' where i is from the upper bound
            char[] ySuffix = slice(y, y.GetLength(0) - i, y.GetLength(0) - 1);

            // The same applies here for the reverse complement
            char[] reverseSuffix = slice(reverseComplement, reverseComplement.GetLength(0) - i, reverseComplement.GetLength(0) - 1);

            return ExpCount.HammingDistance(ySuffix, reverseSuffix);
        }
    }

    /// <summary>
    /// Pairs the first i characters of a word with the first i characters of its reverse
    /// complement.
    /// </summary>
    internal class ShiftingSelfReverseComplementaryDistanceA : OptimizedClosures.FSharpFunc<char[], int, int>
    {
        internal ShiftingSelfReverseComplementaryDistanceA()
        {
        }

        public override int Invoke(char[] word, int i)
        {
            // First generate reverse complement
            char[] reverseComplement = ArrayModule.Reverse<char>(tester.generateComplement(word));

            char[] wordPrefix = slice(word, 0, i - 1);
            char[] reversePrefix = slice(reverseComplement, 0, i - 1);

            return ExpCount.HammingDistance(wordPrefix, reversePrefix);
        }
    }

    /// <summary>
    /// Pairs the last i characters of a word with those of its reverse complement. The slice bounds
    /// come from the stored length rather than from the word itself.
    /// </summary>
    internal class ShiftingSelfReverseComplementaryDistanceB : OptimizedClosures.FSharpFunc<char[], int, int>
    {
        public int length;

        internal ShiftingSelfReverseComplementaryDistanceB(int length)
        {
            this.length = length;
        }

        public override int Invoke(char[] word, int i)
        {
            char[] reverseComplement = ArrayModule.Reverse<char>(tester.generateComplement(word));

            char[] wordSuffix = slice(word, length - i, length - 1);
            char[] reverseSuffix = slice(reverseComplement, length - i, length - 1);

            return ExpCount.HammingDistance(wordSuffix, reverseSuffix);
        }
    }

    internal class IsGuanine : FSharpFunc<char, int>
    {
        internal IsGuanine()
        {
        }

        public override int Invoke(char elem)
        {
            if (elem == 'G')
            {
                return 1;
            }
            return 0;
        }
    }

    internal class IsCytosine : FSharpFunc<char, int>
    {
        internal IsCytosine()
        {
        }

        public override int Invoke(char elem)
        {
            if (elem == 'C')
            {
                return 1;
            }
            return 0;
        }
    }

    internal class GcContentFunction : FSharpFunc<char[], Tuple<double, double>>
    {
        public char[][] words;

        internal GcContentFunction(char[][] words)
        {
            this.words = words;
        }

        /// <summary>
        /// Returns the guanine and cytosine fractions as a pair. An empty word divides 0 by 0 as a
        /// double, which gives NaN, so the comparisons against gamma are false and the word passes.
        /// </summary>
        public override Tuple<double, double> Invoke(char[] word)
        {
            // SumBy adds the 1 or 0 returned by IsGuanine for each character, which counts the 'G'
            // characters. Only uppercase letters are counted.
            double g = ArrayModule.SumBy<char, int>(new IsGuanine(), word);
            double c = ArrayModule.SumBy<char, int>(new IsCytosine(), word);
            return new Tuple<double, double>(g / word.Length, c / word.Length);
        }
    }
}
