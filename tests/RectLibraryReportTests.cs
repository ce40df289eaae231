using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class RectLibraryReportTests
{
    // drawn shapes as the Structurizer passes them: cells "_XxY" -> updateTile -> produceBinMatrix -> produceAutoTiles
    // (a square has no A glues: automatic lengths must still give an empty A table)
    const string L = "0x0 1x0 2x0 3x0 0x1 1x1 2x1 3x1 0x2 1x2 0x3 1x3", U = L + " 4x0 5x0 4x1 5x1 4x2 5x2 4x3 5x3", Square = "0x0 1x0 0x1 1x1";

    /// <summary>
    /// Aggregate starts from an empty array, and each updateTile returns the list with the new cell
    /// added.
    /// </summary>
    static string[][] Draw(string cells) =>
        Wrapper.produceAutoTiles(Wrapper.produceBinMatrix(cells.Split(' ').Aggregate(new Tuple<int, int>[0], (l, c) => Wrapper.updateTile("_" + c, l))));

    static string Between(string s, string from, string to) { int i = s.IndexOf(from) + from.Length; return s.Substring(i, s.IndexOf(to, i) - i); }

    // one page with the map, the A/B/F glue tables (glue a at row 2a, its complement at 2a+1) and each tile's glues
    [Fact]
    public void ReportWrapperBuildsThePage()
    {
        foreach (string shape in new[] { L, U, Square })
        {
            string[] cells = shape.Split(' ');
            // The last entry of tiles is the statistics row, so rows holds only the tiles.
            string[][] tiles = Draw(shape), rows = tiles.Take(tiles.Length - 1).ToArray();
            // A length of 0 leaves the glue lengths automatic, so the words are then only required
            // to share one length.
            foreach (int len in new[] { 8, 0 })
            {
                string page = produceOutput.reportWrapper(tiles, len, len, len);
                Assert.StartsWith("<?xml", page);
                Assert.EndsWith("</html>\n", page);

                // map: top row (largest y) first, x left to right, a drawn cell shows x,y and its glues' colours, others empty
                string c(string g) => "4px solid " + produceOutput.detBorder(g);
                // s[0] and s[2] read a single digit each, so these shapes must keep x and y below
                // 10.
                string map = string.Concat(Enumerable.Range(0, cells.Max(s => s[2] - '0') + 1).Reverse().Select(y => "<tr>" + string.Concat(Enumerable.Range(0, cells.Max(s => s[0] - '0') + 1).Select(x =>
                    rows.Where(t => t[1] == x + "" && t[2] == y + "").Select(t => $"<td style=\"border-top: {c(t[3])}; border-right: {c(t[4])}; border-bottom: {c(t[5])}; border-left: {c(t[6])}; padding: .3em; color: black;\">{x},{y}</td>")
                        .DefaultIfEmpty("<td></td>").Single())) + "</tr>\n"));
                Assert.Equal(map, Between(page, "<h2>Tile map:</h2><table>", "</table>"));
                Assert.Equal(cells.Length, Regex.Matches(map, @">\d,\d<").Count);

                // glue tables: two rows per glue, nothing but A/C/G/T cells, the second the reverse complement of the first
                var glues = new[] { "A", "B", "F" }.Select((k, n) =>
                {
                    string table = Between(page, "<h3>Class " + k + " Glues:</h3><table>", "</table>");
                    var m = Regex.Matches(table, @"<tr><td>G\d+c?: &nbsp; 3'</td>((?:<td style=""[^""]*"">[ACGT]</td>)+)<td>5'</td></tr>").Cast<Match>().ToArray();
                    // The matched rows must rebuild the whole table, so no other row or text may
                    // appear in it.
                    Assert.Equal(table, string.Concat(m.Select(r => r.Value)));
                    // Statistics fields 2, 4 and 6 hold the A, B and F glue counts, and each glue
                    // takes two rows.
                    Assert.Equal(2 * int.Parse(tiles.Last()[2 + 2 * n]), m.Length);
                    string[] words = m.Select(r => Regex.Replace(r.Groups[1].Value, "<[^>]*>", "")).ToArray();
                    // An empty table (the square's A glues) leaves words empty, and All then
                    // passes without reading words[0].
                    Assert.All(words, w => Assert.Equal(len > 0 ? len : words[0].Length, w.Length));
                    for (int a = 0; a < m.Length / 2; a++)
                        Assert.Equal(new string(words[2 * a].Reverse().Select(b => "ACGT"["TGCA".IndexOf(b)]).ToArray()), words[2 * a + 1]);
                    return m.Select(r => r.Value).ToArray();
                }).ToArray();

                // tiles: each side's glue is its row of its class table (or "no glue")
                string[] blocks = Between(page, "<h2>Tiles needed:</h2><table>", "</table>\n\n</body>").Split(new[] { "<tr style=\"margin-bottom: 10px;\">" }, StringSplitOptions.RemoveEmptyEntries);
                Assert.Equal(rows.Length, blocks.Length);
                for (int i = 0; i < rows.Length; i++)
                {
                    string[] t = rows[i];
                    Assert.Contains($">{t[1]},{t[2]}</td>", blocks[i]);
                    for (int j = 3; j <= 6; j++)
                        Assert.Contains(new[] { "North", "East", "South", "West" }[j - 3] + ": <table>" + (t[j][0] == 'N' ? "<tr><td>No glue exists on this side.</td></tr>"
                            : glues["ABF".IndexOf(t[j][0])][2 * int.Parse(t[j].Substring(1).TrimEnd('c')) + (t[j].EndsWith("c") ? 1 : 0)]) + "</table>", blocks[i]);
                }
            }
        }
    }

    // outputReport writes that page to the file named
    [Fact]
    public void OutputReportWritesThePage()
    {
        string[][] tiles = Draw(U);
        string path = Path.GetTempFileName();
        produceOutput.outputReport(tiles, path, 8, 8, 8);
        Assert.Equal(produceOutput.reportWrapper(tiles, 8, 8, 8), File.ReadAllText(path));
        File.Delete(path);
    }
}
