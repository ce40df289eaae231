using System;

namespace PSCWords {
    // Words for constraints 1, 2, 3, 7 and 8: the designed binary words with their runs broken,
    // padded with 1's at both ends and turned into DNA with about gamma of the bases C or G.
    public static class BreakRuns {

        public static char[][] RunBR(int n, int L, int k1, int k2, int k3, int k4, int d, double gamma) {
            char[,] M = WordDesigner.DetWords(n, L, k1, k4, WordDesigner.BIN_GLUE_SET);
            int m = Math.Max(k2, k3);
            char[,] B = new char[n, m + L + L / (d - 1) + m];
            for (int i = 0; i < n; i++) {
                int p = 0;
                for (int j = 0; j < m; j++) {
                    B[i, p++] = '1';
                }
                // after every d-1 bits, insert the complement of the bit before it
                for (int j = 0; j < L; j++) {
                    B[i, p++] = M[j, i];
                    if ((j + 1) % (d - 1) == 0) {
                        B[i, p++] = M[j, i] == '0' ? '1' : '0';
                    }
                }
                for (int j = 0; j < m; j++) {
                    B[i, p++] = '1';
                }
            }
            return dnaTools.toWords(dnaTools.convertACG(B, 1 / gamma), true);
        }
    }
}
