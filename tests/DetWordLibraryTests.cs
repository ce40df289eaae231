extern alias DetWord;
using System;
using System.IO;
using System.Linq;
using Xunit;
using G = DetWord::DetWordGenerator;
using E = DetWord::ExpCount;
using D = DetWord::dnaTools;

public class DetWordLibraryTests
{
    static string Row(char[,] m, int i) => new string(Enumerable.Range(0, m.GetLength(1)).Select(j => m[i, j]).ToArray());
    static int H(string a, string b) => a.Zip(b, (x, y) => x != y ? 1 : 0).Sum();
    // n words of length l over the alphabet, pairwise Hamming >= k1, every shift s < k4 keeps H + s >= k4
    static void Designed(char[,] m, int n, int l, int k1, int k4, string alphabet)
    {
        Assert.Equal(new[] { n, l }, new[] { m.GetLength(0), m.GetLength(1) });
        for (int i = 0; i < n; i++)
        {
            Assert.All(Row(m, i), c => Assert.Contains(c, alphabet));
            for (int j = 0; j < n; j++)
            {
                if (i == j) continue;
                Assert.True(H(Row(m, i), Row(m, j)) >= k1, Row(m, i) + " " + Row(m, j));
                for (int s = 1; s < k4; s++)
                    Assert.True(H(Row(m, i).Substring(0, l - s), Row(m, j).Substring(s)) + s >= k4);
            }
        }
    }
    static char[,] M(params string[] rows) { var m = new char[rows.Length, rows[0].Length]; for (int i = 0; i < rows.Length; i++) for (int j = 0; j < rows[0].Length; j++) m[i, j] = rows[i][j]; return m; }

    // word design jobs (k1 > k4 guards the max(k1,k4) pair constraint of TotalProbability)
    [Fact] public void DetWords() { Designed(G.DetWords(3, 6, 2, 2), 3, 6, 2, 2, "01"); Designed(G.DetWords(4, 8, 3, 3), 4, 8, 3, 3, "01"); Designed(G.DetWords(4, 8, 3, 2), 4, 8, 3, 2, "01"); }
    [Fact] public void DetWordsDNA() { Designed(G.DetWordsDNA(3, 6, 2, 2), 3, 6, 2, 2, "ACGT"); Designed(G.DetWordsDNA(4, 8, 3, 2), 4, 8, 3, 2, "ACGT"); }
    [Fact] public void DetWordsReal() { Designed(G.DetWordsReal(4, 6, 3, 2, "ACG".ToCharArray()), 4, 6, 3, 2, "ACG"); }

    // dnaTools conversions
    [Fact] public void ConvertAT() { var b = G.DetWords(3, 6, 2, 2); var a = D.convertAT(3, 6, 2, 2); for (int i = 0; i < 3; i++) Assert.Equal(Row(b, i).Replace('0', 'A').Replace('1', 'T'), Row(a, i)); }
    [Fact] public void AppendC() { var a = D.convertAT(3, 6, 2, 2); var c = D.appendC(a, 1, 2, 0, 1); for (int i = 0; i < 3; i++) Assert.Equal("CC" + Row(a, i), Row(c, i)); }
    [Fact] public void AppendK() { var b = G.DetWords(3, 6, 2, 2); var k = D.appendK(3, 6, 2, 1, 2, 2, 0, 1); for (int i = 0; i < 3; i++) Assert.Equal("11" + Row(b, i) + "11", Row(k, i)); }
    [Fact] public void ConvertACG()
    {
        // the bases at y, 2y, ... ('1' below) turn C/G, the rest A/T; a fractional y is truncated after multiplying
        var b = G.DetWords(3, 6, 2, 2);
        foreach (var (y, cg) in new[] { (3.0, "001001"), (2.5, "010010"), (0.5, "111111") })
        {
            var c = D.convertACG(G.DetWords(3, 6, 2, 2), y);
            for (int i = 0; i < 3; i++) for (int j = 0; j < 6; j++)
                Assert.Equal(cg[j] == '1' ? (b[i, j] == '0' ? 'C' : 'G') : (b[i, j] == '0' ? 'A' : 'T'), c[i, j]);
        }
    }

    // expectations; a met constraint counts 1.0, C(0,0) = 1
    [Fact] public void Exp1()
    {
        Assert.Equal(1.0, E.Exp1("0101".ToCharArray(), "1010".ToCharArray(), 2, 2));
        Assert.Equal(0.0, E.Exp1("0100".ToCharArray(), "0000".ToCharArray(), 2, 2));
        Assert.Equal(0.75, E.Exp1("0??".ToCharArray(), "0??".ToCharArray(), 1, 2));
        // thirty unknown positions: the binomial terms of k = 0 sum to 1
        Assert.Equal(1.0, E.Exp1(new string('?', 30).ToCharArray(), new string('?', 30).ToCharArray(), 0, 2), 12);
    }
    [Fact] public void Exp4() { Assert.Equal(2.0, E.Exp4("0011".ToCharArray(), "0110".ToCharArray(), 3, 2)); Assert.Equal(0.875, E.Exp4("????".ToCharArray(), "????".ToCharArray(), 2, 2)); }
    [Fact] public void TotalProbability() { Assert.Equal(2.0, E.TotalProbability(M("0000", "1100"), 3, 2, 2)); }
    [Fact] public void Counting() { Assert.Equal(new[] { 120, 1, 0 }, new[] { E.factorial(5), E.factorial(0), E.factorial(-1) }); Assert.Equal(new[] { 1, 10, 0 }, new[] { E.combinations(0, 0), E.combinations(5, 2), E.combinations(2, 3) }); Assert.Equal(155117520, E.combinations(30, 15)); }
    [Fact] public void ExpCount2() { Assert.Equal(1.015625, E.ExpCount2(5, 10, 3, 3)); Assert.Equal(0.000339774127496639, E.ExpCount2(2, 40, 10, 1), 15); }
    [Fact] public void FindOptimalL() { Assert.Equal(11, E.findOptimalL(5, 30, 3, 3)); }
    [Fact] public void FindExhuastiveOptimalL() { Assert.Equal(11, E.findExhuastiveOptimalL(5, 30, 3, 3)); }
    [Fact] public void ErrorPathPrintsAndReturnsMinusOne()
    {
        var o = Console.Out; var w = new StringWriter(); Console.SetOut(w);
        try { Assert.Equal(-1, E.findOptimalL(5, 2, 3, 3)); Assert.Equal(-1, E.findExhuastiveOptimalL(5, 2, 3, 3)); Assert.Equal(-1.0, E.Exp1(new[] { '0' }, new char[2], 1, 2)); }
        finally { Console.SetOut(o); }
        Assert.Contains("l_star must be greater than or equal to k4", w.ToString());
        Assert.Contains("different lengths", w.ToString());
    }

    // tile constants and FSvars
    [Fact] public void Tester() { Assert.Equal(Tuple.Create('A', 'G', 'C', 'T'), DetWord::tester.TileSet[0]); Assert.Equal(1, DetWord::tester.TileSize); Assert.Equal(new[] { 0, 1, 2 }, DetWord::tester.CheckE1); Assert.Equal(new[] { 2, 3, 4, 5, 6, 7 }, DetWord::tester.ExpCounting(1, 2, 2, 3)); }
    [Fact] public void FSvars() { Assert.Contains(DetWord::FSvars.genBinary, new[] { 0, 1 }); Assert.Equal(15.0, DetWord::FSvars.LStar.Invoke(16.0).Invoke(3.0).Invoke(2.5).Invoke(1.5)); }
}
