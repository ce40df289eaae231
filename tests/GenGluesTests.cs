using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

// tests capture Console.Out, which every part writes to, and RectLibrary's one console window is not
// safe to drive from parallel test classes: run them one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GenGluesTests
{
    static (int rc, string text) Run(params string[] args)
    {
        // Main is static and non-public, so only reflection can call it; the args array is wrapped
        // in an object[] so it arrives as the single string[] parameter.
        var main = typeof(genGlues.App).GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
        int rc = 0;
        // rc is set inside the lambda, so the exit code and the captured Console.Out text come
        // from the same call.
        string text = DNAWordLibraryTests.Capture(() => rc = (int)main.Invoke(null, new object[] { args }));
        return (rc, text);
    }
    /// <summary>
    /// This is the optimal L the program should print for delta 1.0, worked out from n, k1 and k4
    /// with the same FSvars and ExpCount calls.
    /// </summary>
    static int L(int n, int k1, int k4) { double c1 = FSvars.c1(1.0); return ExpCount.findOptimalL(n, FSvars.l_star(n, FSvars.k(k1, k4), c1, FSvars.c2(c1, FSvars.c_star(c1))), k1, k4); }
    // runs a mode (delta 1.0) with --console, then --html: its two lines, n words of A/C/G/T, the same words in output.html
    static string[] Words(string mode, int n, int k1, int k4, params string[] rest)
    {
        // The output flag sits at index 1, so swapping that one entry reruns the very same
        // arguments in html mode.
        var args = new[] { mode, "--console", n.ToString(), "1.0", k1.ToString() }.Concat(rest).ToArray();
        var (rc, text) = Run(args);
        Assert.Equal(0, rc);
        var lines = text.Split('\n').Select(l => l.Trim()).ToArray();
        Assert.Contains("number of words is: " + n, lines);
        Assert.Contains("optimal L is: " + L(n, k1, k4), lines);
        // A word is whatever follows the first ": " on a "Word " line.
        var words = lines.Where(l => l.StartsWith("Word ")).Select(l => l.Substring(l.IndexOf(": ") + 2)).ToArray();
        Assert.Equal(n, words.Length);
        Assert.All(words, w => Assert.Matches("^[ACGT]+$", w));
        // The html run must yield exactly the console run's words, so equal arguments have to give
        // equal words.
        args[1] = "--html";
        Assert.Equal(0, Run(args).rc);
        Assert.Equal(words, DNAWordLibraryTests.HtmlWords(File.ReadAllText("output.html")));
        // output.html lands in the working directory and is deleted so a later run cannot read a
        // stale page.
        File.Delete("output.html");
        return words;
    }

    [Fact]
    public void C1and4()
    {
        // The command-line k4 travels in rest ("3"), and Words uses its k4 only for L, so the two
        // must match.
        var w = Words("--c1and4", 6, 2, 3, "3");
        Assert.All(w, x => Assert.Matches("^[AT]{" + L(6, 2, 3) + "}$", x));
        tester.testBasicHammingConstraint(w.Select(x => x.ToCharArray()).ToArray(), 2);
    }

    // k2 = 1 < k4 = 3: L must follow k4
    [Fact]
    public void C1to6() => Assert.All(Words("--c1to6", 6, 2, 3, "1", "1", "3", "1", "1"), x => Assert.Matches("^C[AT]{" + L(6, 2, 3) + "}$", x));

    [Fact]
    public void C1to7() => Assert.All(Words("--c1to7", 5, 2, 3, "1", "1", "3", "1", "1", "2"), x =>
    {   // pads of '1' (T, or G at a C/G place), every 2nd base C or G
        Assert.Equal(L(5, 2, 3) + 2, x.Length);
        Assert.Matches("^T([CG][AT])*[CG]?$", x);
        Assert.Contains(x.Last(), "TG");
    });

    [Fact]
    public void C1to8A() => Assert.All(Words("--c1to8A", 5, 2, 3, "1", "1", "3", "1", "1", "2", "4"), x => Assert.Matches("^T[ACGT]{" + L(5, 2, 3) + "}T$", x));

    [Fact]
    public void C1to8B()
    {   // d = 3: a base after every 2 bits of a word, framed by 1 and 0 and a marker 110 on each side; the first half C/G, the rest A/T
        var w = Words("--c1to8B", 5, 2, 3, "1", "1", "3", "1", "1", "0.5", "3");
        // For example, l = 8 gives 3 + 1 + 8 + 4 + 1 + 3 = 20; (l + 1) / 2 rounds up, so l = 9
        // adds 5.
        int l = L(5, 2, 3), len = 3 + 1 + l + (l + 1) / 2 + 1 + 3;
        // The C/G count is rounded up as well: len 20 needs 10 and len 21 needs 11.
        Assert.All(w, x => { Assert.Matches("^GGCG[CG]*[AT]*ATTA$", x); Assert.Equal(len, x.Length); Assert.Equal((len + 1) / 2, x.Count(c => c == 'C' || c == 'G')); });
        tester.testBasicHammingConstraint(w.Select(x => x.ToCharArray()).ToArray(), 2);
        tester.testConsecutiveBaseConstraint(w.Select(x => x.ToCharArray()).ToArray(), 3);
    }

    [Fact]
    public void C12378()
    {
        var w = Words("--c12378", 6, 2, 3, "1", "1", "3", "3", "0.5");
        int l = L(6, 2, 3);
        // One pad on each side plus l / 2 C/G bases, rounded down: l = 8 gives 1 + 8 + 4 + 1 = 14.
        Assert.All(w, x => { Assert.Equal(1 + l + l / 2 + 1, x.Length); Assert.Matches("^T([CG][AT])*[CG]?$", x); });
        tester.testConsecutiveBaseConstraint(w.Select(x => x.ToCharArray()).ToArray(), 3);
    }

    [Fact]
    public void WrongArgumentsPrintHelpAndExit1()
    {
        // These are no arguments, an unknown output flag, an unknown mode and too few numbers;
        // each must exit 1 and print the usage.
        foreach (var a in new[] { new string[0], new[] { "--c1and4", "--txt", "6", "1.0", "2", "2" }, new[] { "--c9", "--console", "6", "1.0", "2", "2" }, new[] { "--c1and4", "--console", "6" } })
        {
            var (rc, text) = Run(a);
            Assert.Equal(1, rc);
            Assert.Contains("--c12378 --html n delta:float k1 k2 k3 k4 d gamma:float", text);
        }
    }
}
