using System;
using System.IO;
using System.Linq;
using Microsoft.FSharp.Core;

// This class is for generating DNA sequences, orthogonal codes, etc.
public static partial class dnaTools
{
    // This function converts a binary word matrix to an AT-Rich-only matrix
    // by replacing all zeros by A and all ones by T.
    public static char[,] convertAT(int n, int l, int k1, int k4)
    {
        // DetWords gives l rows by n columns, one word per column.
        char[,] P = WordDesigner.DetWords(n, l, k1, k4, WordDesigner.BIN_GLUE_SET);
        for (int i = 0; i < P.GetLength(0); i++) {
            for (int j = 0; j < P.GetLength(1); j++) {
                if (P[i, j] == '0') {
                    P[i, j] = 'A';
                }
                else {
                    P[i, j] = 'T';
                } // CLOSE if
            } // NEXT j
        } // NEXT i
        return P;
    } // END convertAT()

    // This function returns the AT-rich words of convertAT, one per column of its matrix.
    public static char[][] outputAT(int n, int l, int k1, int k4)
    {
        return toWords(convertAT(n, l, k1, k4), false);
    } // END outputAT()

    // This function returns the words of a matrix, one per row (byRow) or one per column.
    public static char[][] toWords(char[,] M, bool byRow)
    {
        // byRow picks which dimension counts the words; the other dimension gives each word's
        // length. A 2 by 3 matrix gives two words of 3 by row, or three words of 2 by column.
        char[][] words = new char[M.GetLength(byRow ? 0 : 1)][];
        for (int i = 0; i < words.Length; i++) {
            words[i] = new char[M.GetLength(byRow ? 1 : 0)];
            for (int j = 0; j < words[i].Length; j++) {
                words[i][j] = byRow ? M[i, j] : M[j, i];
            } // NEXT j
        } // NEXT i
        return words;
    } // END toWords()

    // This function lays the AT-rich words one per row and appends the column of C's to their left.
    public static char[,] FastDWD1to6(int n, int l, int k1, int k2, int k3, int k4, int k5, int k6)
    {
        char[,] P = convertAT(n, l, k1, k4);
        // Transposed into n rows of length l so that appendC sees one word per row.
        char[,] words = new char[n, l];
        for (int i = 0; i < n; i++) {
            char[] word = utils.getColumn<char>(i, P);
            for (int j = 0; j < l; j++) {
                words[i, j] = word[j];
            } // NEXT j
        } // NEXT i
        return appendC(words, k2, k3, k5, k6);
    } // END FastDWD1to6()


    // This function appends a column of C's to the left of the matrix.
    public static char[,] appendC(char[,] M, int k2, int k3, int k5, int k6) 
    {
        // Compute the size of the column
        int f = 0;
        // The four passes give the same value, and in every branch f ends up as the largest of k2,
        // k3, k5 and k6. For example, k2 = 1, k3 = 2, k5 = 4, k6 = 3 fails the first test and
        // gives f = 4 from the second.
        for (int i = 0; i < 4; i++) {
            if (Math.Max(k2, k3) >= Math.Max(k5, k6)) {
                f = Math.Max(k2, k3);
                continue;
            }
            if (Math.Max(k3, k5) >= Math.Max(k2, k6)) {
                f = Math.Max(k3, k5);
                continue;
            }
            if (Math.Max(k5, k6) >= Math.Max(k2, k3)) {
                f = Math.Max(k5, k6);
            } // CLOSE if
        } // NEXT i
        
        // Compute a matrix of this size + the size of the original matrix
        int rows = M.GetLength(0);
        int cols = M.GetLength(1);
        char[,] M2 = new char[rows, f + cols];
        for (int i = 0; i < rows; i++)
        {
            for (int j = 0; j < f + cols; j++)
            {
                M2[i, j] = 'B';
            } // NEXT j
        } // NEXT i
        // Set crucial entries
        for (int i = 0; i < rows; i++)
        {
            // Every pass of this loop writes the same cells, so afterwards columns 0 to f - 1 hold
            // 'C'.
            int j = 0;
            while (j < f) {
                for (int k = 0; k < f; k++)
                {
                    M2[i, k] = 'C';
                } // NEXT k
                j++;
            } // END while
            while (j < cols + f)
            {
                // Copies the word shifted right by f, so with f = 2, M[i, 0] lands in column 2.
                for (int col = f; col < cols + f; col++)
                {
                    M2[i, col] = M[i, col - f];
                } // NEXT col
                j++;
            } // END while
        } // NEXT i
        
        // return the new matrix
        return M2;
    } // END appendC()
    
    // This function outputs a bipolar constant activity N-ary (rectangular) code in the form of a string that
    // can be embedded into an HTML file and displayed for human visualization, so that a human user could copy
    // and paste this HTML text into an HTML file and use it in HTML format to view the code to double-check that
    // it fulfills intended matematical and coding goals.
    public static string outputCA(int n, int l, int k1, int k2, int k3, int k4, int k5, int k6)
    {
        char[,] word = FastDWD1to6(n, l, k1, k2, k3, k4, k5, k6);
        string output = "";
        for (int i = 0; i < word.GetLength(0); i++) {
            output += "<tr><td>Word " + (i + 1) + ": &nbsp; 3'</td>";
            for (int j = 0; j < word.GetLength(1); j++) {
                if (word[i, j] == 'A') {
                    output += "<td style=\"background-color: #5050ff; padding: .3em; color: black;\">" + "A" + "</td>";
                }
                else if (word[i, j] == 'C') {
                    output += "<td style=\"background-color: #e00000; padding: .3em; color: black;\">" + "C" + "</td>";
                }
                else if (word[i, j] == 'T') {
                    output += "<td style=\"background-color: #e6e600; padding: .3em; color: black;\">" + "T" + "</td>";
                }
                else if (word[i, j] == 'G') {
                    output += "<td style=\"background-color: #00c000; padding: .3em; color: black;\">" + "G" + "</td>";
                } // CLOSE if
            } // NEXT j
            output += "<td>5'</td></tr><tr><td>&nbsp;</td></tr>";
        } // NEXT i
        return output;
    } // END outputCA()

    // This function appends a number of 1's to the left and to the right of the word matrix.
    public static char[,] appendK(int n, int l, int k1, int k2, int k3, int k4, int k5, int k6)
    {
        int m = 0;
        // Same choice as in appendC: m is the largest of k2, k3, k5 and k6.
        for (int i = 0; i < 4; i++) {
            if (Math.Max(k2, k3) >= Math.Max(k5, k6)) {
                m = Math.Max(k2, k3);
                continue;
            }
            if (Math.Max(k3, k5) >= Math.Max(k2, k6)) {
                m = Math.Max(k3, k5);
                continue;
            }
            if (Math.Max(k5, k6) >= Math.Max(k2, k3)) {
                m = Math.Max(k5, k6);
            } // CLOSE if
        } // NEXT i
        char[,] word = WordDesigner.DetWords(n, l, k1, k4, WordDesigner.BIN_GLUE_SET);
        // One word per row, transposed from the columns of DetWords, laid out as m '1's, the word,
        // then m '1's. l = 3 and m = 2 give width 7.
        char[,] c = new char[n, l + m + m];
        for (int i2 = 0; i2 < n; i2++) {
            for (int j2 = 0; j2 < l + m + m; j2++) {
                c[i2, j2] = '0';
            } // NEXT j2
        } // NEXT i2
        for (int i2 = 0; i2 < n; i2++) {
            int j2 = 0;
            while (j2 < m) {
                for (int c2 = 0; c2 < m; c2++) {
                    c[i2, c2] = '1';
                } // NEXT c2
                j2++;
            } // END while
            while (j2 < l + m) {
                for (int c3 = m; c3 < l + m; c3++) {
                    c[i2, c3] = word[c3 - m, i2];
                } // NEXT c3
                j2++;
            } // END while
            while (j2 < l + m + m) {
                for (int c4 = l + m; c4 < l + m + m; c4++) {
                    c[i2, c4] = '1';
                } // NEXT c4
                j2++;
            } // END while
        } // NEXT i2
        return c;
    } // END appendK()

    // This function converts every n-th column of a binary matrix to 
    // be composed exclusively of either A's and T's or C's and G's.
    public static char[,] convertACG(char[,] B, double y) {
        // B is changed in place and also returned.
        int h = B.GetLength(0); // number of rows
        int w = B.GetLength(1); // number of columns
        // Marks every y-th column, 1-based. For example, w = 10 and y = 2.5 give count 4 and
        // positions 2, 5, 7 and 10, since 7.5 truncates to 7.
        int count = (int) Math.Floor(w / y);
        int[] e = new int[count];
        int j;
        for (int i = 0; i < count; i++) {
            // The floor of 1 keeps a product below 1 from becoming position 0, which would index
            // column -1.
            e[i] = Math.Max(1, (int) (y * (i + 1)));
        } // NEXT i
        for (int i = 0; i < h; i++) {
            for (j = 0; j < e.Length; j++) {
                // Marked columns are converted first. The A/T pass below only touches cells still
                // holding '0' or '1', so it leaves them as C or G.
                if (B[i, e[j] - 1] == '0') {
                    B[i, e[j] - 1] = 'C';
                }
                else if (B[i, e[j] - 1] == '1')
                {
                    B[i, e[j] - 1] = 'G';
                } // CLOSE if
            } // NEXT j
            for (j = 0; j < w; j++) {
                if (B[i, j] == '0') {
                    B[i, j] = 'A';
                }
                else if (B[i, j] == '1') {
                    B[i, j] = 'T';
                } // CLOSE if
            } // NEXT j
        } // NEXT i
        return B;
    } // END CONVERT ACG

    // This function outputs a bipolar variable-activity N-ary code, built from the padded words,
    // in the form of HTML table rows.
    public static string outputB(int n, int l, int k1, int k2, int k3, int k4, int k5, int k6, double y)
    {
        // appendK already gives one word per row, so the rows of b are printed as words.
        char[,] a = appendK(n, l, k1, k2, k3, k4, k5, k6);
        
        char[,] b = convertACG(a, y);

        string output = "";
        for (int i = 0; i < b.GetLength(0); i++) {
            output += "<tr><td>Word " + (i + 1) + ": &nbsp; 3'</td>";
            for (int j = 0; j < b.GetLength(1); j++) {
                if (b[i, j] == 'A') {
                    output += "<td style=\"background-color: #5050ff; padding: .3em; color: black;\">" + "A" + "</td>";
                }
                else if (b[i, j] == 'C') {
                    output += "<td style=\"background-color: #e00000; padding: .3em; color: black;\">" + "C" + "</td>";
                }
                else if (b[i, j] == 'T') {
                    output += "<td style=\"background-color: #e6e600; padding: .3em; color: black;\">" + "T" + "</td>";
                }
                else if (b[i, j] == 'G') {
                    output += "<td style=\"background-color: #00c000; padding: .3em; color: black;\">" + "G" + "</td>";
                } // CLOSE if
            } // NEXT j
            output += "<td>5'</td></tr><tr><td>&nbsp;</td></tr>";
        } // NEXT i

        return output;
    } // END outputB

    // This function pads the word matrix above and below with rows of 1's and converts
    // each block of d rows to A's and T's or to C's and G's, depending on the parity of the block's end.
    public static char[,] transformC8A<TK4, TY>(char[,] B, int k2, int k3, TK4 k4, int k5, int k6, TY y, int d)
    {
        int rows = B.GetLength(0);
        int cols = B.GetLength(1);
        int m = 0;
        // Same choice as in appendC: m is the largest of k2, k3, k5 and k6.
        for (int i = 0; i < 4; i++) {
            if (Math.Max(k2, k3) >= Math.Max(k5, k6)) {
                m = Math.Max(k2, k3);
                continue;
            }
            if (Math.Max(k3, k5) >= Math.Max(k2, k6)) {
                m = Math.Max(k3, k5);
                continue;
            }
            if (Math.Max(k5, k6) >= Math.Max(k2, k3)) {
                m = Math.Max(k5, k6);
            } // CLOSE if
        } // NEXT i
        // Each column is padded above and below with m rows of '1'.
        char[,] c = new char[rows + m + m, cols];
        for (int i = 0; i < rows + m + m; i++) {
            for (int j = 0; j < cols; j++) {
                c[i, j] = '0';
            } // NEXT j
        } // NEXT i
        for (int j = 0; j < cols; j++) {
            for (int i = 0; i < m; i++) {
                c[i, j] = '1';
            } // NEXT i
            for (int i = m; i < rows + m; i++) {
                c[i, j] = B[i - m, j];
            } // NEXT i
            for (int i = rows + m; i < rows + m + m; i++) {
                c[i, j] = '1';
            } // NEXT i
        } // NEXT j
        int total = c.GetLength(0);
        // d must be at least 1, since zero makes this divide by zero. The last block may be
        // shorter and is clipped at total.
        int count = (total + d - 1) / d;
        int[] e = new int[count];
        for (int i = 0; i < count; i++) {
            e[i] = d * (i + 1);
        } // NEXT i
        // r is the next row not yet converted; it advances with i, so each block starts where the
        // previous one ended.
        int r = 0;
        // The parity of a block's end row picks the pair. With d = 3 the ends 3, 6, 9 give C/G,
        // A/T, C/G. With an even d every end is even, so every row becomes A or T.
        for (int b = 0; b < e.Length; b++) {
            if (e[b] % 2 == 0) {
                for (int i = r; i < e[b] && i < total; i++) {
                    for (int j = 0; j < cols; j++) {
                        if (c[i, j] == '0') {
                            c[i, j] = 'A';
                        }
                        else if (c[i, j] == '1') {
                            c[i, j] = 'T';
                        } // CLOSE if
                    } // NEXT j
                    r++;
                } // NEXT i
            }
            else if (e[b] % 2 == 1) {
                for (int i = r; i < e[b] && i < total; i++) {
                    for (int j = 0; j < cols; j++) {
                        if (c[i, j] == '0') {
                            c[i, j] = 'C';
                        }
                        else if (c[i, j] == '1') {
                            c[i, j] = 'G';
                        } // CLOSE if
                    } // NEXT j
                    r++;
                } // NEXT i
            } // CLOSE if
        } // NEXT b
        return c;
    } // END transformC8A

    // This function outputs the transformed DNA word matrix as HTML table rows, one word per column.
    public static string outputC8A<TY>(int n, int l, int k1, int k2, int k3, int k4, int k5, int k6, TY y, int d)
    {
        // M holds DNA letters, so transformC8A converts only the '1' padding rows to T or G. The
        // word cells keep their letters.
        char[,] M = WordDesigner.DetWords(n, l, k1, k4, WordDesigner.DNA_GLUE_SET);
        int cols = M.GetLength(1);
        char[][] mbox = new char[cols][];
        for (int i = 0; i < cols; i++) {
            mbox[i] = utils.getColumn<char>(i, M);
        } // NEXT i
        ExtraTopLevelOperators.PrintFormatLine<FSharpFunc<char[,], Unit>>(new PrintfFormat<FSharpFunc<char[,], Unit>, TextWriter, Unit, Unit, char[,]>("M: %A")).Invoke(M);
        ExtraTopLevelOperators.PrintFormatLine<FSharpFunc<char[][], Unit>>(new PrintfFormat<FSharpFunc<char[][], Unit>, TextWriter, Unit, Unit, char[][]>("mbox: %A")).Invoke(mbox);
        tester.testBasicHammingConstraint(mbox, k1);
        tester.testShiftingHammingConstraint(mbox, k4);
        char[,] c = transformC8A(M, k2, k3, k4, k5, k6, y, d);
        string output = "";
        // Each column of c is one word, so the table walks columns outward and rows inward.
        for (int j = 0; j < c.GetLength(1); j++) {
            output += "<tr><td>Word " + (j + 1) + ": &nbsp; 3'</td>";
            for (int i = 0; i < c.GetLength(0); i++) {
                if (c[i, j] == 'A') {
                    output += "<td style=\"background-color: #5050ff; padding: .3em; color: black;\">" + "A" + "</td>";
                }
                else if (c[i, j] == 'C') {
                    output += "<td style=\"background-color: #e00000; padding: .3em; color: black;\">" + "C" + "</td>";
                }
                else if (c[i, j] == 'T') {
                    output += "<td style=\"background-color: #e6e600; padding: .3em; color: black;\">" + "T" + "</td>";
                }
                else if (c[i, j] == 'G') {
                    output += "<td style=\"background-color: #00c000; padding: .3em; color: black;\">" + "G" + "</td>";
                } // CLOSE if
            } // NEXT i
            output += "<td>5'</td></tr><tr><td>&nbsp;</td></tr>";
        } // NEXT j
        return output;
    } // END outputC8A

    // This function inserts parity bits into each binary word (a column of B), frames it, surrounds it with
    // marker blocks and converts the result, one word per row, to C's and G's (its first gamma part) and A's and T's.
    public static char[,] transformC8B<TK4>(char[,] B, int k2, int k3, TK4 k4, int k5, int k6, double gamma, int d)
    {
        // Each column of B is one word and becomes one row here; cols is the word length.
        int rows = B.GetLength(1);
        int m = 0;
        for (int i = 0; i < 4; i++) {
            if (Math.Max(k2, k3) >= Math.Max(k5, k6)) {
                m = Math.Max(k2, k3);
                continue;
            }
            if (Math.Max(k3, k5) >= Math.Max(k2, k6)) {
                m = Math.Max(k3, k5);
                continue;
            }
            if (Math.Max(k5, k6) >= Math.Max(k2, k3)) {
                m = Math.Max(k5, k6);
            } // CLOSE if
        } // NEXT i
        int cols = B.GetLength(0);
        // One check bit follows each run of up to d - 1 data bits. For example, l = 5 and d = 3
        // give 3 check bits and width 8, laid out as b0 b1 p b2 b3 p b4 p.
        int parityCount = (int) Math.Ceiling((double) cols / (d - 1));
        int width = parityCount + cols;
        char[,] withParity = new char[rows, width];
        for (int r = 0; r < rows; r++) {
            for (int j = 0; j < width; j++) {
                withParity[r, j] = '0';
            } // NEXT j
        } // NEXT r
        for (int r = 0; r < rows; r++) {
            int pos = 0;
            for (int b = 0; b < parityCount; b++) {
                for (int j = pos; j - b < (d - 1) * (b + 1) && j - b < cols; j++) {
                    withParity[r, j] = B[j - b, r];
                    pos++;
                } // NEXT j
                // Because parityCount is a ceiling, every run holds at least one data bit, so pos
                // - 1 is always that run's last data bit.
                if (withParity[r, pos - 1] == '1') {
                    // The check bit is the opposite of the bit just before it.
                    withParity[r, pos] = '0';
                }
                else {
                    withParity[r, pos] = '1';
                } // CLOSE if
                pos++;
            } // NEXT b
        } // NEXT r
        // Each word is framed by a leading '1' and a trailing '0'.
        int framedWidth = width + 2;
        char[,] framed = new char[rows, framedWidth];
        for (int r = 0; r < rows; r++) {
            for (int j = 0; j < framedWidth; j++) {
                framed[r, j] = '0';
            } // NEXT j
        } // NEXT r
        for (int r = 0; r < rows; r++) {
            framed[r, 0] = '1';
            for (int j = 1; j <= framedWidth - 2; j++) {
                framed[r, j] = withParity[r, j - 1];
            } // NEXT j
            framed[r, framedWidth - 1] = '0';
        } // NEXT r
        // d must be greater than 2, because d - 1 and d - 2 are both divisors here. For example, m
        // = 4 and d = 4 give 2 marker blocks on each side, adding 16 columns.
        int blocks = (int) Math.Ceiling((double) m / (d - 2));
        int total = framedWidth + 2 * blocks * d;
        char[,] padded = new char[rows, total];
        for (int r = 0; r < rows; r++) {
            for (int j = 0; j < total; j++) {
                padded[r, j] = '0';
            } // NEXT j
        } // NEXT r
        // A marker is d - 1 '1's followed by one '0'.
        char[] marker = new char[d];
        for (int j = 0; j < d; j++) {
            marker[j] = '1';
        } // NEXT j
        marker[d - 1] = '0';
        for (int r = 0; r < rows; r++) {
            for (int b = 1; b <= blocks; b++) {
                for (int j = 0; j < d; j++) {
                    padded[r, (b - 1) * d + j] = marker[j];
                } // NEXT j
            } // NEXT b
            for (int j = blocks * d; j < total - blocks * d; j++) {
                padded[r, j] = framed[r, j - blocks * d];
            } // NEXT j
            for (int b = 1; b <= blocks; b++) {
                for (int j = 0; j < d; j++) {
                    // The right-hand markers start after the left markers and the framed word.
                    padded[r, (b - 1) * d + j + framedWidth + blocks * d] = marker[j];
                } // NEXT j
            } // NEXT b
        } // NEXT r
        // The first g columns become C/G and the rest A/T. For example, total = 20 and gamma =
        // 0.25 give g = 5. gamma above 1 makes g exceed total and the indexing below throws.
        int g = (int) Math.Ceiling(gamma * total);
        for (int r = 0; r < rows; r++) {
            for (int j = 0; j < g; j++) {
                if (padded[r, j] == '0') {
                    padded[r, j] = 'C';
                }
                else {
                    padded[r, j] = 'G';
                } // CLOSE if
            } // NEXT j
            for (int j = g; j < total; j++) {
                if (padded[r, j] == '0') {
                    padded[r, j] = 'A';
                }
                else {
                    padded[r, j] = 'T';
                } // CLOSE if
            } // NEXT j
        } // NEXT r
        return padded;
    } // END transformC8B

    // This function outputs the transformed DNA word matrix as HTML table rows, one word per row.
    public static string outputC8B(int n, int l, int k1, int k2, int k3, int k4, int k5, int k6, double gamma, int d)
    {
        char[,] M = WordDesigner.DetWords(n, l, k1, k4, WordDesigner.BIN_GLUE_SET);
        int cols = M.GetLength(1);
        char[][] mbox = new char[cols][];
        for (int i = 0; i < cols; i++) {
            mbox[i] = utils.getColumn<char>(i, M);
        } // NEXT i
        ExtraTopLevelOperators.PrintFormatLine<FSharpFunc<char[,], Unit>>(new PrintfFormat<FSharpFunc<char[,], Unit>, TextWriter, Unit, Unit, char[,]>("M: %A")).Invoke(M);
        ExtraTopLevelOperators.PrintFormatLine<FSharpFunc<char[][], Unit>>(new PrintfFormat<FSharpFunc<char[][], Unit>, TextWriter, Unit, Unit, char[][]>("mbox: %A")).Invoke(mbox);
        tester.testBasicHammingConstraint(mbox, k1);
        tester.testShiftingHammingConstraint(mbox, k4);
        char[,] c = transformC8B(M, k2, k3, k4, k5, k6, gamma, d);
        string output = "";
        for (int i = 0; i < c.GetLength(0); i++) {
            output += "<tr><td>Word " + (i + 1) + ": &nbsp; 3'</td>";
            for (int j = 0; j < c.GetLength(1); j++) {
                if (c[i, j] == 'A') {
                    output += "<td style=\"background-color: #5050ff; padding: .3em; color: black;\">" + "A" + "</td>";
                }
                else if (c[i, j] == 'C') {
                    output += "<td style=\"background-color: #e00000; padding: .3em; color: black;\">" + "C" + "</td>";
                }
                else if (c[i, j] == 'T') {
                    output += "<td style=\"background-color: #e6e600; padding: .3em; color: black;\">" + "T" + "</td>";
                }
                else if (c[i, j] == 'G') {
                    output += "<td style=\"background-color: #00c000; padding: .3em; color: black;\">" + "G" + "</td>";
                } // CLOSE if
            } // NEXT j
            output += "<td>5'</td></tr><tr><td>&nbsp;</td></tr>";
        } // NEXT i
        return output;
    } // END outputC8B

    // This function returns the transformed DNA word matrix as an array, one word per row.
    public static char[,] outputC8BArray(int n, int l, int k1, int k2, int k3, int k4, int k5, int k6, double gamma, int d)
    {
        // A non-positive word length returns an empty matrix without running DetWords.
        if (l <= 0) {
            return new char[0, 0];
        } // CLOSE if
        Console.Write("\tGenerating DetWords Matrix...\n");
        char[,] M = WordDesigner.DetWords(n, l, k1, k4, WordDesigner.BIN_GLUE_SET);
        Console.Write("\tGenerating Output Array...\n");
        return transformC8B(M, k2, k3, k4, k5, k6, gamma, d);
    } // END outputC8BArray

}
