/*
 * Counts how the sum of glue energies between neighbouring letters is spread over all letter
 * strings that fit a template, and checks or reshapes a generated set of DNA words by that energy.
 * getFE scores one string of glue indices against glueMatrix. CountFreePairs turns a template
 * whose unknown2 entries are free into an energy polynomial, using PolyAdd and PolyMultiply as
 * coefficient arithmetic; Poly1, Poly2 and Poly3 only build those templates. FastDWD takes words
 * from dnaTools, maps letters to indices with ConvertToIntMatrix, and compares the spread of row
 * energies with three times getD. When that spread is too wide, it searches base-4 strings for one
 * whose energy is close to each row's energy. The nested classes are F# function objects passed to
 * the ArrayModule and Array2DModule builders, and each keeps the data it reads in its own fields.
 */
using System;
using System.IO;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

//This code will configure it for special poly templates

public static partial class FreeEnergy
{
    /// <summary>
    /// Filler char for the empty matrix that FastDWD returns when the glue matrix is not 4 by 4;
    /// its value comes from ExpCount.
    /// </summary>
    public const char unknown = ExpCount.unknown;
    // an open glue index, outside the glue indices 0..3 (GlueSetIndexOf also gives -1 for an unknown char)
    public const int unknown2 = -1;

    /// <summary>
    /// Forwards the message to ExpCount.IssueError; each caller here then returns an empty array
    /// itself, so callers of Poly1 to Poly3 and FastDWD should check for an empty result.
    /// </summary>
    private static void IssueError(string message)
    {
        ExpCount.IssueError(message);
    }

    // the free-energy polynomial of a template: element E counts the fillings of its unknown2 slots with energy E
    public static int[] CountFreePairs(int[] template, int[,] glueMatrix)
    {
        // isSlot returns 1 for an unknown2 entry and 0 for any fixed glue index.
        FSharpFunc<int, int> isSlot = new MatchesUnknownFlag();
        // g is taken from the row count only, but glueMatrix[p, h] is read with both p and h below
        // g, so the matrix needs at least g columns, and every entry must be non-negative because
        // it is used as a polynomial degree.
        int g = glueMatrix.GetLength(0);
        // polys[h]: energy polynomial of the filled prefix that ends in glue h
        int[][] polys = new int[g][];
        for (int h = 0; h < g; h++)
        {
            // A one-position prefix has no pair yet, so its polynomial is the constant 1 (energy
            // 0) when the first position can be glue h, and 0 otherwise; an empty template throws
            // here.
            polys[h] = new int[] { isSlot.Invoke(template[0]) == 1 || template[0] == h ? 1 : 0 };
        }
        // Each pass extends every prefix by one position: ending in glue h after glue p adds
        // glueMatrix[p, h] to the energy, which shifts the polynomial up by that many degrees.
        for (int i = 1; i < template.Length; i++)
        {
            int[][] next = new int[g][];
            for (int h = 0; h < g; h++)
            {
                next[h] = new int[] { 0 };
                // A fixed position can only end in its own glue, so every other h keeps the zero
                // polynomial; a fixed value outside 0..g-1 zeroes them all, and no coefficient of
                // the result is nonzero.
                if (isSlot.Invoke(template[i]) == 0 && template[i] != h)
                {
                    continue;
                }
                for (int p = 0; p < g; p++)
                {
                    // step is the monomial x^e with e = glueMatrix[p, h]: e zeros and then a 1, so
                    // e = 2 gives [0, 0, 1].
                    int[] step = ArrayModule.Initialize<int>(glueMatrix[p, h] + 1, new StepZero());
                    step[glueMatrix[p, h]] = 1;
                    next[h] = PolyAdd(next[h], PolyMultiply(polys[p], step));
                }
            }
            // The whole table is replaced at once, so every h in a pass reads only the previous
            // pass's polynomials.
            polys = next;
        }
        int[] total = new int[] { 0 };
        // Summing over the last glue counts each filling once. Example: template [0, -1] with
        // glueMatrix {{0,1},{1,2}} gives [1, 1, 0], because filling 0,0 has energy 0 and filling
        // 0,1 has energy 1; the trailing zero comes from the untrimmed degree-2 shift of the zero
        // polynomial.
        for (int h = 0; h < g; h++)
        {
            total = PolyAdd(total, polys[h]);
        }
        return total;
    }

    /// <summary>
    /// Adds coefficient by coefficient; the result is as long as the longer input and trailing
    /// zeros are kept, so lengths only grow inside CountFreePairs.
    /// </summary>
    private static int[] PolyAdd(int[] a, int[] b)
    {
        int[] sum = ArrayModule.Initialize<int>(Math.Max(a.Length, b.Length), new SumZero());
        for (int i = 0; i < a.Length; i++)
        {
            sum[i] = sum[i] + a[i];
        }
        for (int j = 0; j < b.Length; j++)
        {
            sum[j] = sum[j] + b[j];
        }
        return sum;
    }

    /// <summary>
    /// Copies each row of M into its own array, scores each one with getFE as a chain of glue
    /// indices, and returns the highest score; an M with no rows makes ArrayModule.Max throw.
    /// </summary>
    public static int getMaxLocalFE(int[,] M, int[,] glueMatrix)
    {
        int[][] rows = ArrayModule.Initialize<int[]>(M.GetLength(0), new MaxLocalFERowsBuilder(M));
        return ArrayModule.Max<int>(ArrayModule.Map<int[], int>(new MaxLocalFEOfRow(glueMatrix), rows));
    }

    /// <summary>
    /// Uses the same row split as getMaxLocalFE but returns the lowest row energy; FastDWD treats
    /// the pair as the energy spread of its word set.
    /// </summary>
    public static int getMinLocalFE(int[,] M, int[,] glueMatrix)
    {
        int[][] rows = ArrayModule.Initialize<int[]>(M.GetLength(0), new MinLocalFERowsBuilder(M));
        return ArrayModule.Min<int>(ArrayModule.Map<int[], int>(new MinLocalFEOfRow(glueMatrix), rows));
    }

    /// <summary>
    /// Returns the range of single glue energies, the largest entry minus the smallest over the
    /// whole matrix: {{0,1},{1,2}} gives 2 - 0 = 2.
    /// </summary>
    public static int getD(int[,] glueMatrix)
    {
        int[][] rowsForMax = ArrayModule.Initialize<int[]>(glueMatrix.GetLength(0), new GlueRowBuilderForMax(glueMatrix));
        int[][] rowsForMin = ArrayModule.Initialize<int[]>(glueMatrix.GetLength(0), new GlueRowBuilderForMin(glueMatrix));
        return ArrayModule.Max<int>(ArrayModule.Map<int[], int>(new GlueRowMax(), rowsForMax)) - ArrayModule.Min<int>(ArrayModule.Map<int[], int>(new GlueRowMin(), rowsForMin));
    }

    /// <summary>
    /// Reads a in row-major order into a width by length matrix, so element (i, j) is a[i * length
    /// + j] and a must hold at least width * length values; for example [1,2,3,4,5,6] with width 2
    /// and length 3 gives rows [1,2,3] and [4,5,6].
    /// </summary>
    public static int[,] ConvertArray2DInt(int[] a, int width, int length)
    {
        return Array2DModule.Initialize<int>(width, length, new FlatIntMatrixInitializer(a, length));
    }

    /// <summary>
    /// Char version of ConvertArray2DInt with the same row-major layout.
    /// </summary>
    public static char[,] ConvertArray2DChar(char[] a, int width, int length)
    {
        return Array2DModule.Initialize<char>(width, length, new FlatCharMatrixInitializer(a, length));
    }

    //computes freeEnergy given a poly configured as an int
    //generates the sum of the energies over whole string
    public static int getFE(int[] a, int[,] glueMatrix)
    {
        // Strings of length 0 or 1 have no adjacent pair and score 0. For example [0,1,1] with
        // {{0,1},{1,2}} scores glueMatrix[0,1] + glueMatrix[1,1] = 1 + 2 = 3; every value must be
        // a valid index into glueMatrix.
        int sum = 0;
        for (int i = 0; i <= a.Length - 2; i++)
        {
            sum = sum + glueMatrix[a[i], a[i + 1]];
        }
        return sum;
    }

    //written to take in an integer and convert it to a certain base
    public static int[] convertToBase(int x, int b)
    {
        // Digits come out least significant first, so x = 6 with b = 4 gives [2, 1], and an x of 0
        // or below gives an empty array. b must be at least 2: with 1 the loop never ends, and
        // with 0 the division throws.
        int i = x;
        int[] digits = new int[0];
        while (i > 0)
        {
            digits = ArrayModule.Append<int>(digits, new int[] { i % b });
            i = i / b;
        }
        return digits;
    }

    public static int[] Poly1(int el, int a, int b, int[,] glueMatrix)
    {
        // A length below 1 is reported, and the method returns an empty array instead of a
        // polynomial.
        if (el < 1)
        {
            IssueError("The length of the poly is less than 1");
            return new int[0];
        }
        int[] p;
        if (el == 1) //this checks if el is 1 for cases where only one glue in the poly
        {
            p = new int[] { a };
        }
        else
        {
            // For el of 2 or more the template is a, then el - 2 free slots, then b, so el = 4
            // gives [a, -1, -1, b]; for el = 1 b is not used.
            int[] body = ArrayModule.Initialize<int>(el - 2, new Poly1BodySlot());
            p = ArrayModule.Append<int>(ArrayModule.Append<int>(new int[] { a }, body), new int[] { b });
        }
        return CountFreePairs(p, glueMatrix);
    }

    public static int[] Poly2(int el, int a, int b, int d1, int d2, int[,] glueMatrix)
    {
        //a1'a2'a3'...a1d1bd2b'an'...a3'a2'a1'
        if (el < 1)
        {
            IssueError("The length of the poly is less than 1");
            return new int[0];
        }
        int[] template;
        if (el == 1) //this checks if el is 1 for cases where only one glue in the poly
        {
            template = new int[] { a };
        }
        else
        {
            // Each free run has max(el / 2 - 2, 0) slots, so the template length is 4 + 2 * max(el
            // / 2 - 2, 0): el = 10 gives 10 ([a, 3 slots, d1, d2, 3 slots, b]), el = 9 gives 8,
            // and el of 2 or 3 gives 4.
            int[] body1 = ArrayModule.Initialize<int>(Math.Max(el / 2 - 2, 0), new Poly2FirstBodySlot());
            int[] firstHalf = ArrayModule.Append<int>(ArrayModule.Append<int>(new int[] { a }, body1), new int[] { d1 });
            int[] secondStart = new int[] { d2 };
            int[] body2 = ArrayModule.Initialize<int>(Math.Max(el / 2 - 2, 0), new Poly2SecondBodySlot());
            template = ArrayModule.Append<int>(firstHalf, ArrayModule.Append<int>(ArrayModule.Append<int>(secondStart, body2), new int[] { b }));
        }
        return CountFreePairs(template, glueMatrix);
    }

    public static int[] Poly3(int el, int a, int b, int d1, int d3, int d2, int[,] glueMatrix)
    {
        //a1'a2'a3'a4'...a2d1b1bb2di...b4'a3'a2'a1' 
        if (el < 1)
        {
            IssueError("The length of the poly is less than 1");
            return new int[0];
        }
        int[] template;
        if (el == 1) //this checks if el is 1 for cases where only one glue in the poly
        {
            template = new int[] { a };
        }
        else
        {
            // Same layout as Poly2 with d3 placed after d1, for a length of 5 + 2 * max(el / 2 -
            // 2, 0): el = 10 gives 11, and el = 2 gives [a, d1, d3, d2, b].
            int[] body1 = ArrayModule.Initialize<int>(Math.Max(el / 2 - 2, 0), new Poly3FirstBodySlot());
            int[] firstHalf = ArrayModule.Append<int>(ArrayModule.Append<int>(ArrayModule.Append<int>(new int[] { a }, body1), new int[] { d1 }), new int[] { d3 });
            int[] secondStart = new int[] { d2 };
            int[] body2 = ArrayModule.Initialize<int>(Math.Max(el / 2 - 2, 0), new Poly3SecondBodySlot());
            template = ArrayModule.Append<int>(firstHalf, ArrayModule.Append<int>(ArrayModule.Append<int>(secondStart, body2), new int[] { b }));
        }
        return CountFreePairs(template, glueMatrix);
    }

    public static int[] PolyMultiply(int[] a, int[] b)
    {
        // Multiplies by convolution: coefficient i of a times coefficient j of b adds into degree
        // i + j, so [1, 1] times [0, 1] gives [0, 1, 1].
        int[] prod = ArrayModule.Initialize<int>(a.Length + b.Length - 1, new ProductZero());
        for (int i = 0; i < a.Length; i++)
        {
            for (int j = 0; j < b.Length; j++)
            {
                prod[i + j] = prod[i + j] + a[i] * b[j];
            }
        }
        return prod;
    }

    public static double l_star(int n, int k1, int k4, double delta)
    {
        // c exceeds 2 by delta, so c - 2 in A's denominator is delta itself, and delta must be
        // positive for A to be finite.
        double c = 2d + delta;
        double A = c / ((c - 2d) * Math.Log(2d));
        double B = c / 2d * (Math.Log(A) / Math.Log(2d)) + 2.5 - 1d / Math.Log(2d);
        // Example: delta = 2, n = 16 and k1 = k4 = 1 give c = 4, A ≈ 2.885, B ≈ 4.115 and lpart1 =
        // 16, so the result is ceil(20.115) = 21.
        double lpart1 = c * (Math.Log(n) / Math.Log(2d));
        int lpart3 = Math.Max(k1, k4);
        return Math.Ceiling(lpart1 + B * lpart3);
    }

    public static int[,] ConvertToIntMatrix(char[,] a, char[] glueSet)
    {
        // convert maps every char code from 0 to 255 to its position in glueSet, or -1 if the char
        // is absent; for ACGT, 'A', 'C', 'G' and 'T' map to 0 to 3.
        int[] convert = ArrayModule.Initialize<int>(256, new GlueSetIndexOf(glueSet));
        // A char with a code of 256 or more falls outside the table and makes the lookup throw.
        return Array2DModule.Initialize<int>(a.GetLength(0), a.GetLength(1), new ConvertedCharMatrixLookup(a, convert));
    }

    public static int[] SpecialConcatenate(int[] x, int[] y)
    {
        int takeIndex = 0;
        // y is split at y.Length / 2 and x goes between the two halves, so for odd y the second
        // half is one longer: x = [9] and y = [1, 2, 3] give [1, 9, 2, 3]. An empty y returns x
        // alone.
        int takeEndIndex = y.Length / 2 - 1;
        int[] take = new int[takeEndIndex - takeIndex + 1];
        for (int i = 0; i < take.Length; i++)
        {
            take[i] = y[takeIndex + i];
        }
        int[] concat = ArrayModule.Append<int>(take, x);

        int takeIndex2 = y.Length / 2;
        int takeEndIndex2 = y.Length - 1;
        int[] take2 = new int[takeEndIndex2 - takeIndex2 + 1];
        for (int i = 0; i < take2.Length; i++)
        {
            take2[i] = y[takeIndex2 + i];
        }
        return ArrayModule.Append<int>(concat, take2);
    }

    public static char[,] FastDWD(double delta, int n, int k1, int k2, int k3, int k4, int k5, int k6, int[,] glueMatrix)
    {
        char[] glueSet = new char[] { 'A', 'C', 'G', 'T' };
        // Only a 4 by 4 matrix fits the four letters; any other size is reported, and an empty 0
        // by 0 matrix is returned.
        if (glueMatrix.GetLength(0) != 4 || glueMatrix.GetLength(1) != 4)
        {
            IssueError("'glueMatrix must be a 4 by 4 matrix for DNA bases");
            return Array2DModule.Initialize<char>(0, 0, new UnknownCharFunc());
        }

        // The bound from l_star is truncated to int before ExpCount.findOptimalL picks l;
        // dnaTools.FastDWD1to6 then builds the words from n, l and k1 to k6.
        int l = ExpCount.findOptimalL(n, (int)l_star(n, k1, k4, delta), k1, k4);
        char[,] words = dnaTools.FastDWD1to6(n, l, k1, k2, k3, k4, k5, k6);
        // A letter outside ACGT becomes -1, and getFE then throws when it indexes glueMatrix, so
        // the generated words must use only these four letters.
        int[,] intConversion = ConvertToIntMatrix(words, glueSet);
        int ceiling = getMaxLocalFE(intConversion, glueMatrix);
        int floor = getMinLocalFE(intConversion, glueMatrix);
        FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, Unit>>> printer =
            ExtraTopLevelOperators.PrintFormatLine<FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, Unit>>>>(
                new PrintfFormat<FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, Unit>>>, TextWriter, Unit, Unit, Tuple<int, int, int>>("%d:%d=%d"));
        // Prints ceiling:floor=3D through the curried printf wrappers; the second call to getD
        // gives the same value that the test below uses.
        FSharpFunc<int, int>.InvokeFast<int, Unit>(new PrintStepOuter(printer), ceiling, floor, 3 * getD(glueMatrix));
        // If the spread of row energies is within three glue ranges, the words are returned
        // unchanged and nothing below runs.
        if (ceiling - floor <= 3 * getD(glueMatrix))
        {
            return words;
        }

        // factor = 4^k counts every string of k glue indices; it leaves the int range from k = 16
        // on, that is for l of 8 or more.
        int k = l * 2;
        int widthMatrix = glueMatrix.GetLength(0);
        int factor = 1;
        for (int i = 1; i <= k; i++)
        {
            factor = factor * widthMatrix;
        }

        int[][] rows = ArrayModule.Initialize<int[]>(intConversion.GetLength(0), new MintRowBuilder(intConversion));
        // Each output row holds k letters and starts as '?', and it stays that way if no string
        // with a close enough energy is found.
        char[,] prefix = Array2DModule.Initialize<char>(intConversion.GetLength(0), k, new PlaceholderCharFunc());
        // pad appends zeros up to the given length; convertToBase puts low digits first, so the
        // zeros become high digits and the value is unchanged.
        ArrayPadder pad = new ArrayPadder();

        // energies[i] is the energy of number i read as k base-4 digits, low digit first, so with
        // k = 2 number 6 is [2, 1] and its energy is glueMatrix[2, 1].
        int[] previous = pad.Invoke(convertToBase(0, widthMatrix), k);
        // The string for 1 needs k - 1 padding zeros, so k must be at least 1, or the padding
        // length goes negative.
        int[] current = pad.Invoke(convertToBase(1, widthMatrix), k);
        int[] energies = new int[] { getFE(previous, glueMatrix), getFE(current, glueMatrix) };
        // tolerance ends as the largest energy jump between consecutive numbers i - 1 and i over
        // the whole range.
        int tolerance = Math.Abs(getFE(current, glueMatrix) - getFE(previous, glueMatrix));
        for (int i = 2; i <= factor - 1; i++)
        {
            previous = current;
            current = pad.Invoke(convertToBase(i, widthMatrix), k);
            energies = ArrayModule.Append<int>(energies, new int[] { getFE(current, glueMatrix) });
            int step = Math.Abs(getFE(current, glueMatrix) - getFE(previous, glueMatrix));
            tolerance = tolerance < step ? step : tolerance;
        }

        for (int row = 0; row < rows.Length; row++)
        {
            int[] suffix = new int[0];
            // j is lowered before each test, so the search runs from factor - 2 down to 0 and
            // number factor - 1 is never a candidate; the first hit is the highest-numbered string
            // within tolerance of the row's energy.
            int j = factor - 1;
            bool searching = true;
            while (j > 0 && searching)
            {
                j = j - 1;
                if (Math.Abs(energies[j] - getFE(rows[row], glueMatrix)) <= tolerance)
                {
                    searching = false;
                    // The matching string's digits become the suffix, and WOOT is printed once for
                    // each row that finds a match.
                    suffix = pad.Invoke(convertToBase(j, widthMatrix), k);
                    ExtraTopLevelOperators.PrintFormatLine<Unit>(new PrintfFormat<Unit, TextWriter, Unit, Unit, Unit>("WOOT"));
                }
            }
            if (suffix.Length > 0)
            {
                // joined is the suffix's first l digits, then the row, then the rest of the
                // suffix; only its first k entries are kept, so a row of at least l letters yields
                // suffix digits 0 to l-1 followed by the row's first l letters.
                int[] joined = SpecialConcatenate(rows[row], suffix);
                for (int c = 0; c < k; c++)
                {
                    prefix[row, c] = glueSet[joined[c]];
                }
            }
        }

        FSharpFunc<int[][], Unit> dump = ExtraTopLevelOperators.PrintFormatLine<FSharpFunc<int[][], Unit>>(
            new PrintfFormat<FSharpFunc<int[][], Unit>, TextWriter, Unit, Unit, int[][]>("%A\n\n\n"));
        // Prints the integer rows with %A before returning; the result has one row per word, but k
        // columns rather than the width of the words.
        dump.Invoke(rows);
        return prefix;
    }

    /// <summary>
    /// Array2D initializer that reads (i, j) from a flat row-major array, with length as the row
    /// stride.
    /// </summary>
    [Serializable]
    internal class FlatIntMatrixInitializer : OptimizedClosures.FSharpFunc<int, int, int>
    {
        public int[] Values;
        public int length;

        internal FlatIntMatrixInitializer(int[] values, int length)
        {
            this.Values = values;
            this.length = length;
        }

        public override int Invoke(int i, int j)
        {
            return Values[i * length + j];
        }
    }

    [Serializable]
    internal class FlatCharMatrixInitializer : OptimizedClosures.FSharpFunc<int, int, char>
    {
        public char[] Values;
        public int length;

        internal FlatCharMatrixInitializer(char[] values, int length)
        {
            this.Values = values;
            this.length = length;
        }

        public override char Invoke(int i, int j)
        {
            return Values[i * length + j];
        }
    }

    /// <summary>
    /// Reads one row of a 2D matrix by column index; MaxLocalFERowsBuilder uses it to copy row i
    /// into its own array.
    /// </summary>
    [Serializable]
    internal class MaxLocalFERowLookup : FSharpFunc<int, int>
    {
        public int[,] Matrix;
        public int Row;

        internal MaxLocalFERowLookup(int[,] matrix, int row)
        {
            this.Matrix = matrix;
            this.Row = row;
        }

        public override int Invoke(int j)
        {
            return Matrix[Row, j];
        }
    }

    /// <summary>
    /// Turns a row index into an int[] copy of that row of Matrix, with one entry per column.
    /// </summary>
    [Serializable]
    internal class MaxLocalFERowsBuilder : FSharpFunc<int, int[]>
    {
        public int[,] Matrix;

        internal MaxLocalFERowsBuilder(int[,] matrix)
        {
            this.Matrix = matrix;
        }

        public override int[] Invoke(int i)
        {
            return ArrayModule.Initialize<int>(Matrix.GetLength(1), new MaxLocalFERowLookup(Matrix, i));
        }
    }

    /// <summary>
    /// Scores one row with getFE; getMaxLocalFE maps it over every row before taking the maximum.
    /// </summary>
    [Serializable]
    internal class MaxLocalFEOfRow : FSharpFunc<int[], int>
    {
        public int[,] glueMatrix;

        internal MaxLocalFEOfRow(int[,] glueMatrix)
        {
            this.glueMatrix = glueMatrix;
        }

        public override int Invoke(int[] i)
        {
            return FreeEnergy.getFE(i, glueMatrix);
        }
    }

    /// <summary>
    /// Same row copy as MaxLocalFERowLookup, used for getMinLocalFE.
    /// </summary>
    [Serializable]
    internal class MinLocalFERowLookup : FSharpFunc<int, int>
    {
        public int[,] Matrix;
        public int Row;

        internal MinLocalFERowLookup(int[,] matrix, int row)
        {
            this.Matrix = matrix;
            this.Row = row;
        }

        public override int Invoke(int j)
        {
            return Matrix[Row, j];
        }
    }

    [Serializable]
    internal class MinLocalFERowsBuilder : FSharpFunc<int, int[]>
    {
        public int[,] Matrix;

        internal MinLocalFERowsBuilder(int[,] matrix)
        {
            this.Matrix = matrix;
        }

        public override int[] Invoke(int i)
        {
            return ArrayModule.Initialize<int>(Matrix.GetLength(1), new MinLocalFERowLookup(Matrix, i));
        }
    }

    /// <summary>
    /// Scores one row with getFE for getMinLocalFE's minimum.
    /// </summary>
    [Serializable]
    internal class MinLocalFEOfRow : FSharpFunc<int[], int>
    {
        public int[,] glueMatrix;

        internal MinLocalFEOfRow(int[,] glueMatrix)
        {
            this.glueMatrix = glueMatrix;
        }

        public override int Invoke(int[] i)
        {
            return FreeEnergy.getFE(i, glueMatrix);
        }
    }

    /// <summary>
    /// Copies one glue-matrix row for getD's maximum.
    /// </summary>
    [Serializable]
    internal class GlueRowLookupForMax : FSharpFunc<int, int>
    {
        public int[,] glueMatrix;
        public int Row;

        internal GlueRowLookupForMax(int[,] glueMatrix, int row)
        {
            this.glueMatrix = glueMatrix;
            this.Row = row;
        }

        public override int Invoke(int j)
        {
            return glueMatrix[Row, j];
        }
    }

    [Serializable]
    internal class GlueRowBuilderForMax : FSharpFunc<int, int[]>
    {
        public int[,] glueMatrix;

        internal GlueRowBuilderForMax(int[,] glueMatrix)
        {
            this.glueMatrix = glueMatrix;
        }

        public override int[] Invoke(int i)
        {
            return ArrayModule.Initialize<int>(glueMatrix.GetLength(1), new GlueRowLookupForMax(glueMatrix, i));
        }
    }

    /// <summary>
    /// Largest entry of one glue-matrix row; getD takes the maximum of these as the overall
    /// maximum.
    /// </summary>
    [Serializable]
    internal class GlueRowMax : FSharpFunc<int[], int>
    {
        internal GlueRowMax()
        {
        }

        public override int Invoke(int[] row)
        {
            return ArrayModule.Max<int>(row);
        }
    }

    /// <summary>
    /// Copies one glue-matrix row for getD's minimum.
    /// </summary>
    [Serializable]
    internal class GlueRowLookupForMin : FSharpFunc<int, int>
    {
        public int[,] glueMatrix;
        public int Row;

        internal GlueRowLookupForMin(int[,] glueMatrix, int row)
        {
            this.glueMatrix = glueMatrix;
            this.Row = row;
        }

        public override int Invoke(int j)
        {
            return glueMatrix[Row, j];
        }
    }

    [Serializable]
    internal class GlueRowBuilderForMin : FSharpFunc<int, int[]>
    {
        public int[,] glueMatrix;

        internal GlueRowBuilderForMin(int[,] glueMatrix)
        {
            this.glueMatrix = glueMatrix;
        }

        public override int[] Invoke(int i)
        {
            return ArrayModule.Initialize<int>(glueMatrix.GetLength(1), new GlueRowLookupForMin(glueMatrix, i));
        }
    }

    /// <summary>
    /// Smallest entry of one glue-matrix row, feeding getD's overall minimum.
    /// </summary>
    [Serializable]
    internal class GlueRowMin : FSharpFunc<int[], int>
    {
        internal GlueRowMin()
        {
        }

        public override int Invoke(int[] row)
        {
            return ArrayModule.Min<int>(row);
        }
    }

    /// <summary>
    /// Returns 1 for the unknown2 slot marker and 0 otherwise, so CountFreePairs can test for slots
    /// as an int flag.
    /// </summary>
    [Serializable]
    internal class MatchesUnknownFlag : FSharpFunc<int, int>
    {
        internal MatchesUnknownFlag()
        {
        }

        public override int Invoke(int i)
        {
            if (i == FreeEnergy.unknown2)
            {
                return 1;
            }
            return 0;
        }
    }

    /// <summary>
    /// Zero filler for the monomial arrays in CountFreePairs; SumZero, ProductZero and PaddingZero
    /// do the same for PolyAdd, PolyMultiply and ArrayPadder.
    /// </summary>
    [Serializable]
    internal class StepZero : FSharpFunc<int, int>
    {
        internal StepZero()
        {
        }

        public override int Invoke(int i)
        {
            return 0;
        }
    }

    [Serializable]
    internal class SumZero : FSharpFunc<int, int>
    {
        internal SumZero()
        {
        }

        public override int Invoke(int i)
        {
            return 0;
        }
    }

    /// <summary>
    /// Fills the free run of a Poly1 template with unknown2; the Poly2 and Poly3 slot classes below
    /// do the same for their two runs.
    /// </summary>
    [Serializable]
    internal class Poly1BodySlot : FSharpFunc<int, int>
    {
        internal Poly1BodySlot()
        {
        }

        public override int Invoke(int i)
        {
            return FreeEnergy.unknown2;
        }
    }

    [Serializable]
    internal class Poly2FirstBodySlot : FSharpFunc<int, int>
    {
        internal Poly2FirstBodySlot()
        {
        }

        public override int Invoke(int i)
        {
            return FreeEnergy.unknown2;
        }
    }

    [Serializable]
    internal class Poly2SecondBodySlot : FSharpFunc<int, int>
    {
        internal Poly2SecondBodySlot()
        {
        }

        public override int Invoke(int i)
        {
            return FreeEnergy.unknown2;
        }
    }

    [Serializable]
    internal class Poly3FirstBodySlot : FSharpFunc<int, int>
    {
        internal Poly3FirstBodySlot()
        {
        }

        public override int Invoke(int i)
        {
            return FreeEnergy.unknown2;
        }
    }

    [Serializable]
    internal class Poly3SecondBodySlot : FSharpFunc<int, int>
    {
        internal Poly3SecondBodySlot()
        {
        }

        public override int Invoke(int i)
        {
            return FreeEnergy.unknown2;
        }
    }

    [Serializable]
    internal class ProductZero : FSharpFunc<int, int>
    {
        internal ProductZero()
        {
        }

        public override int Invoke(int i)
        {
            return 0;
        }
    }

    /// <summary>
    /// Maps a char code to its index in glueSet by scanning the whole set, so a repeated letter
    /// resolves to its last position, and an absent one gives -1.
    /// </summary>
    [Serializable]
    internal class GlueSetIndexOf : FSharpFunc<int, int>
    {
        public char[] glueSet;

        internal GlueSetIndexOf(char[] glueSet)
        {
            this.glueSet = glueSet;
        }

        public override int Invoke(int i)
        {
            int index = -1;
            for (int j = 0; j < glueSet.Length; j++)
            {
                if (i == glueSet[j])
                {
                    index = j;
                }
            }
            return index;
        }
    }

    /// <summary>
    /// Looks up each char of Chars in the code table that ConvertToIntMatrix builds.
    /// </summary>
    [Serializable]
    internal class ConvertedCharMatrixLookup : OptimizedClosures.FSharpFunc<int, int, int>
    {
        public char[,] Chars;
        public int[] convert;

        internal ConvertedCharMatrixLookup(char[,] chars, int[] convert)
        {
            this.Chars = chars;
            this.convert = convert;
        }

        public override int Invoke(int i, int j)
        {
            return convert[Chars[i, j]];
        }
    }

    /// <summary>
    /// Cell filler returning FreeEnergy.unknown; FastDWD uses it only with a 0 by 0 size, so it is
    /// never called there.
    /// </summary>
    [Serializable]
    internal class UnknownCharFunc : OptimizedClosures.FSharpFunc<int, int, char>
    {
        internal UnknownCharFunc()
        {
        }

        public override char Invoke(int i, int j)
        {
            return FreeEnergy.unknown;
        }
    }

    /// <summary>
    /// Innermost of three wrappers around the curried printf closure; it applies the third argument
    /// and returns Unit.
    /// </summary>
    [Serializable]
    internal class PrintStepInner : FSharpFunc<int, Unit>
    {
        public FSharpFunc<int, Unit> InnerClosure;

        internal PrintStepInner(FSharpFunc<int, Unit> innerClosure)
        {
            this.InnerClosure = innerClosure;
        }

        public override Unit Invoke(int third)
        {
            return InnerClosure.Invoke(third);
        }
    }

    [Serializable]
    internal class PrintStepMiddle : FSharpFunc<int, FSharpFunc<int, Unit>>
    {
        public FSharpFunc<int, FSharpFunc<int, Unit>> MiddleClosure;

        internal PrintStepMiddle(FSharpFunc<int, FSharpFunc<int, Unit>> middleClosure)
        {
            this.MiddleClosure = middleClosure;
        }

        public override FSharpFunc<int, Unit> Invoke(int second)
        {
            FSharpFunc<int, Unit> applied = MiddleClosure.Invoke(second);
            return new PrintStepInner(applied);
        }
    }

    /// <summary>
    /// Outermost wrapper: it applies the first int to the printf closure and wraps the partial
    /// result in PrintStepMiddle, which does the same with the second int; FastDWD drives all three
    /// through InvokeFast.
    /// </summary>
    [Serializable]
    internal class PrintStepOuter : FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, Unit>>>
    {
        public FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, Unit>>> OuterClosure;

        internal PrintStepOuter(FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, Unit>>> outerClosure)
        {
            this.OuterClosure = outerClosure;
        }

        public override FSharpFunc<int, FSharpFunc<int, Unit>> Invoke(int first)
        {
            FSharpFunc<int, FSharpFunc<int, Unit>> applied = OuterClosure.Invoke(first);
            return new PrintStepMiddle(applied);
        }
    }

    [Serializable]
    internal class MintRowLookup : FSharpFunc<int, int>
    {
        public int[,] Mint;
        public int Row;

        internal MintRowLookup(int[,] mint, int row)
        {
            this.Mint = mint;
            this.Row = row;
        }

        public override int Invoke(int j)
        {
            return Mint[Row, j];
        }
    }

    /// <summary>
    /// Copies row i of the integer word matrix for FastDWD's row search.
    /// </summary>
    [Serializable]
    internal class MintRowBuilder : FSharpFunc<int, int[]>
    {
        public int[,] Mint;

        internal MintRowBuilder(int[,] mint)
        {
            this.Mint = mint;
        }

        public override int[] Invoke(int i)
        {
            return ArrayModule.Initialize<int>(Mint.GetLength(1), new MintRowLookup(Mint, i));
        }
    }

    /// <summary>
    /// Marks output cells that no matching string fills.
    /// </summary>
    [Serializable]
    internal class PlaceholderCharFunc : OptimizedClosures.FSharpFunc<int, int, char>
    {
        internal PlaceholderCharFunc()
        {
        }

        public override char Invoke(int i, int j)
        {
            return '?';
        }
    }

    [Serializable]
    internal class PaddingZero : FSharpFunc<int, int>
    {
        internal PaddingZero()
        {
        }

        public override int Invoke(int i)
        {
            return 0;
        }
    }

    /// <summary>
    /// Appends zeros up to desiredLength; the digit arrays FastDWD passes have at most k digits,
    /// because every number is below 4^k.
    /// </summary>
    [Serializable]
    internal class ArrayPadder : OptimizedClosures.FSharpFunc<int[], int, int[]>
    {
        internal ArrayPadder()
        {
        }

        public override int[] Invoke(int[] a, int desiredLength)
        {
            int[] padding = ArrayModule.Initialize<int>(desiredLength - a.Length, new PaddingZero());
            return ArrayModule.Append<int>(a, padding);
        }
    }
}
