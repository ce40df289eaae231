/*
 * Turns binary words from DetWordGenerator.DetWords into DNA letters and adds fixed-letter
 * margins. convertAT maps the bits straight to 'A' and 'T'. appendK pads a freshly generated word
 * grid with '1' columns on both sides, while appendC puts 'C' columns before an existing grid.
 * convertACG rewrites a binary grid in place, turning every y-th column into 'C'/'G' and the rest
 * into 'A'/'T'. In appendC and appendK the margin width works out to max(k2, k3, k5, k6).
 */
using System;
using System.Linq;

public static class dnaTools
{
    /// <summary>
    /// DetWords yields only '0' and '1', so this maps '0' to 'A' and '1' to 'T'.
    /// </summary>
    public static char[,] convertAT(int n, int l, int k1, int k4)
    {   
        char[,] sigma = DetWordGenerator.DetWords(n, l, k1, k4);
        foreach(int i in Enumerable.Range(0, sigma.GetLength(0))){
            foreach(int j in Enumerable.Range(0, sigma.GetLength(1))){
                if(sigma[i,j] == '0'){sigma[i,j] = 'A';}
                else{sigma[i,j] = 'T';}
            }
        }

        return sigma;
    }

    /// <summary>
    /// Traced case by case, cLim is always max(k2, k3, k5, k6). If max(k2, k3) ≥ max(k5, k6), the
    /// first test sets it. Otherwise the larger of k5 and k6 is the overall maximum, and either the
    /// second or the third test selects it. For example, k2 = 2, k3 = 5, k5 = 3, k6 = 4 gives cLim
    /// = 5.
    /// </summary>
    public static char[,] appendC(char[,] M, int k2, int k3, int k5, int k6)
    {
        int cLim = 0;
        for(int ii = 0; ii < 4; ii++){

        int lk = k2 < k3 ? k3 : k2;
        int wk = k5 < k6 ? k6 : k5;
        
        if(lk >= wk){cLim = lk; continue;}

        int lk2 = k3 < k5 ? k5 : k3;
        int wk2 = k2 < k6 ? k6 : k2;
        if(lk2 >= wk2){cLim = lk2; continue;}

        int lk3 = k5 < k6 ? k6 : k5;
        int wk3 = k2 < k3 ? k3 : k2;
        if(lk3 >= wk3){cLim = lk3;}
        }
        
        int rows = M.GetLength(0);
        int columns = M.GetLength(1);

        // The 'B' fill is a placeholder only, because the two loops below write every column.
        char[,] padded = Microsoft.FSharp.Collections.Array2DModule.Initialize(rows, columns + cLim, new FillWithB());

        foreach(int i in Enumerable.Range(0, rows)){
            for(int j = 0; j < cLim; j++){
                    padded[i,j] = 'C';    
                }
            // Columns cLim onward hold M shifted right by cLim, so padded[i, cLim] is M[i, 0].
            for(int j = Math.Max(cLim, 0); j < columns + cLim; j++){
                    padded[i,j] = M[i,j - cLim];    
                }
        }

        return padded;
    }

    /// <summary>
    /// The same margin rule as appendC gives padding = max(k2, k3, k5, k6). Rows are laid out as
    /// padding '1's, then the l-bit word from DetWords, then padding '1's. For example, l = 4 and
    /// padding = 2 give width 8, with columns 2–5 holding the word.
    /// </summary>
    public static char[,] appendK(int n, int l, int k1, int k2, int k3, int k4, int k5, int k6)
    {
        int padding= 0;
        for(int ii = 0; ii < 4; ii++){

            int lk = k2 < k3 ? k3 : k2;
            int wk = k5 < k6 ? k6 : k5;

            if(lk >= wk){padding = lk; continue;}

            int lk2 = k3 < k5 ? k5 : k3;
            int wk2 = k2 < k6 ? k6 : k2;
            if(lk2 >= wk2){padding = lk2; continue;}

            int lk3 = k5 < k6 ? k6 : k5;
            int wk3 = k2 < k3 ? k3 : k2;
            if(lk3 >= wk3){padding = lk3;}
        }
        
        char[,] sigma = DetWordGenerator.DetWords(n, l, k1, k4);

        // The '0' fill is overwritten by the three loops, which together cover every column.
        char[,] padded = Microsoft.FSharp.Collections.Array2DModule.Initialize(n, l + padding + padding, new FillWithZero());

        foreach(int i in Enumerable.Range(0, n)){
            for(int j = 0; j < padding; j++){
                    padded[i,j] = '1';    
                }
            for(int j = Math.Max(padding, 0); j < l + padding; j++){
                    padded[i,j] = sigma[i,j - padding];    
                }
            for(int j = Math.Max(l + padding, 0); j < l + padding + padding; j++){
                    padded[i,j] = '1';    
                }
        }

        return padded;
    }

    /// <summary>
    /// Mutates B and returns the same array. Cells other than '0' and '1' are left untouched.
    /// </summary>
    public static char[,] convertACG(char[,] B, double y)
    {
        int n = B.GetLength(0);
        int l = B.GetLength(1);
        // l / y is a floating-point division, and count is how many y-spaced positions fit. For
        // example, l = 10 and y = 3 give 3, and y > l gives 0, so nothing becomes 'C' or 'G'.
        int count = (int) Math.Floor(l/y);
        int[] rowInsert = Microsoft.FSharp.Collections.ArrayModule.Initialize(count, new ZeroIndexFunction());
        for (int i = 0; i < rowInsert.Length; i++)
        {
            // Positions are 1-based multiples of y, truncated and at least 1. For example, y = 2.5
            // gives 2, 5, 7, 10, which become indices 1, 4, 6, 9 after the j - 1 below. Repeated
            // positions do no harm, because a second visit finds 'C' or 'G'.
            rowInsert[i] = Math.Max(1, (int) (y * (i + 1)));
        }
        foreach (int i in Enumerable.Range(0, n))
        {
            foreach (int j in rowInsert)
            {
                if (B[i, j - 1] == '0')
                {
                    B[i, j - 1] = 'C';
                }
                else if (B[i, j - 1] == '1')
                {
                    B[i, j - 1] = 'G';
                }
            }
            // This must run after the C/G pass. Since it touches only '0' and '1', the columns
            // already rewritten keep their 'C' or 'G'.
            foreach (int j in Enumerable.Range(0, l))
            {
                if (B[i, j] == '0')
                {
                    B[i, j] = 'A';
                }
                else if (B[i, j] == '1')
                {
                    B[i, j] = 'T';
                }
            }
        }
        return B;
    }

    [Serializable]
    internal class FillWithB : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<int, int, char>
    {
        internal FillWithB()
        {
        }

        public override char Invoke(int i, int j)
        {
            return 'B';
        }
    }

    [Serializable]
    internal class FillWithZero : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<int, int, char>
    {
        internal FillWithZero()
        {
        }

        public override char Invoke(int i, int j)
        {
            return '0';
        }
    }

    [Serializable]
    internal class ZeroIndexFunction : Microsoft.FSharp.Core.FSharpFunc<int, int>
    {
        internal ZeroIndexFunction()
        {
        }

        public override int Invoke(int i)
        {
            return 0;
        }
    }
}
