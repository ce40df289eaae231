using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using RectLibrary;
using Xunit;

// The Structurizer's two rectangulations, from drawn cells to tiles (and the console window).
public class RectLibraryTilingTests
{
    // plain shapes (rectangle, L, T, Z, H, U, plus, bar), a double H (four cuts) and a left column with a gap above its bottom cell (the hull's first side),
    // as picture rows top to bottom ('1' = drawn cell); one-cell notches (the outline's side between two inner corners
    // is no chord), an S step and two chords naming one partner (the independent set), a convex corner under an overhang;
    // steps whose fewest rectangles need chords of both lists
    static readonly Dictionary<string, string> Shapes = new Dictionary<string, string> {
        ["rectangle"] = "111/111", ["L"] = "110/110/111/111", ["mirrored L"] = "011/011/111", ["T"] = "111/010/010",
        ["Z"] = "110/010/011", ["H"] = "101/111/101", ["U"] = "101/101/111", ["plus"] = "010/111/010",
        ["single cell"] = "1", ["bar"] = "1111", ["bottom-left empty"] = "11/01", ["double H"] = "10101/11111/10101",
        ["notched left column"] = "010/110/011/011/111", ["C opening right"] = "111/100/111", ["C opening left"] = "111/001/111",
        ["notched column"] = "001/011/001/111/011", ["S"] = "011/110", ["six rows"] = "0000100/0010100/0111110/1111111/0111111/0000100",
        ["overhang"] = "0000111/0010011/0011111/1111111", ["steps"] = "01001/01111/11110/01000/11111" };

    // as the Structurizer builds it: cells "_XxY" (y counted up from the bottom row) -> updateTile -> produceBinMatrix
    static int[,] Matrix(string picture)
    {
        string[] rows = picture.Split('/');
        // Picture rows run top to bottom, so row r becomes y = rows - 1 - r and the top row gets
        // the largest y.
        var cells = new Tuple<int, int>[0];
        for (int r = 0; r < rows.Length; r++)
            for (int x = 0; x < rows[r].Length; x++)
                if (rows[r][x] == '1') cells = Wrapper.updateTile("_" + x + "x" + (rows.Length - 1 - r), cells);
        return Wrapper.produceBinMatrix(cells);
    }

    /// <summary>
    /// The matrix is indexed [x, y], with the first dimension being x.
    /// </summary>
    static IEnumerable<Tuple<int, int>> Cells(int[,] m) =>
        from x in Enumerable.Range(0, m.GetLength(0)) from y in Enumerable.Range(0, m.GetLength(1)) where m[x, y] == 1 select Tuple.Create(x, y);

    static string Walk(IEnumerable<Tuple<int, int>> points) => string.Join(" ", points.Select(p => p.Item1 + "," + p.Item2));

    static Tuple<int, int>[] Points(string walk) =>
        walk.Split(' ').Select(p => p.Split(',')).Select(p => Tuple.Create(int.Parse(p[0]), int.Parse(p[1]))).ToArray();

    // runs the job on every shape, each within seconds
    static void OnEveryShape<T>(Func<int[,], T> job, Action<int[,], T> check)
    {
        foreach (var shape in Shapes)
        {
            int[,] m = Matrix(shape.Value);
            // A job that loops fails after 10 s rather than hanging the run, but the task itself
            // keeps running.
            Task<T> run = Task.Run(() => job(m));
            // A failure is rethrown with the shape's name so the message shows which picture
            // broke.
            try { Assert.True(run.Wait(TimeSpan.FromSeconds(10)), "no result in 10 s"); check(m, run.Result); }
            catch (Exception e) { throw new Exception(shape.Key + ": " + e.Message, e); }
        }
    }

    // each rectangle is the closed unit-step walk around a box; together they cover the drawn cells exactly once
    static void CoverOnce(int[,] m, Tuple<int, int>[][] rects)
    {
        var covered = new List<Tuple<int, int>>();
        foreach (var r in rects)
        {
            int x0 = r.Min(p => p.Item1), x1 = r.Max(p => p.Item1), y0 = r.Min(p => p.Item2), y1 = r.Max(p => p.Item2);
            // The box needs positive width and height, and its walk visits each boundary point
            // once: a 3 by 2 box has 2 * (3 + 2) = 10 points.
            Assert.True(x1 > x0 && y1 > y0 && r.Length == 2 * (x1 - x0 + y1 - y0) && r.Distinct().Count() == r.Length, Walk(r));
            // Every step, including the wrap from the last point back to the first, is one unit
            // long and stays on the box edge.
            Assert.True(r.Select((p, i) => Tuple.Create(p, r[(i + 1) % r.Length])).All(s => Math.Abs(s.Item1.Item1 - s.Item2.Item1) + Math.Abs(s.Item1.Item2 - s.Item2.Item2) == 1
                && (s.Item1.Item1 == x0 || s.Item1.Item1 == x1 || s.Item1.Item2 == y0 || s.Item1.Item2 == y1)), Walk(r));
            // Corners are lattice points, so cell x,y spans x..x+1 and a box covers x0..x1-1 by
            // y0..y1-1.
            covered.AddRange(from x in Enumerable.Range(x0, x1 - x0) from y in Enumerable.Range(y0, y1 - y0) select Tuple.Create(x, y));
        }
        // Comparing the sorted lists catches both gaps and double cover, because a cell covered
        // twice appears twice.
        Assert.Equal(Walk(Cells(m).OrderBy(c => c)), Walk(covered.OrderBy(c => c)));
    }

    // one tile per drawn cell at its x,y (fields 1, 2), then the statistics row; each N, E, S, W glue (fields 3-6) is N0X
    // where no tile lies beyond, else an A/B/F glue whose complement (suffix c) faces it on the neighbouring tile
    static void TileOnce(int[,] m, string[][] tiles)
    {
        // ToDictionary throws on a duplicate key, so two tiles on one cell fail the test.
        var at = tiles.Take(tiles.Length - 1).ToDictionary(t => Tuple.Create(int.Parse(t[1]), int.Parse(t[2])));
        Assert.Equal(Walk(Cells(m).OrderBy(c => c)), Walk(at.Keys.OrderBy(c => c)));
        // Sides are numbered N, E, S, W, matching glue fields 3 to 6.
        int[] dx = { 0, 1, 0, -1 }, dy = { 1, 0, -1, 0 };
        foreach (var tile in at)
            for (int side = 0; side < 4; side++)
            {
                string glue = tile.Value[3 + side];
                string[] next;
                if (!at.TryGetValue(Tuple.Create(tile.Key.Item1 + dx[side], tile.Key.Item2 + dy[side]), out next))
                    Assert.Equal("N0X", glue);
                else
                {
                    Assert.Matches("^[ABF][0-9]+c?$", glue);
                    // The neighbour's facing side is (side + 2) % 4, and its glue differs from
                    // this one only by the trailing c.
                    Assert.Equal(glue.EndsWith("c") ? glue.TrimEnd('c') : glue + "c", next[3 + (side + 2) % 4]);
                }
            }
        var glues = at.Values.SelectMany(t => t.Skip(3)).Select(g => g.TrimEnd('c')).Distinct().ToArray();
        // Only the A and B counts are compared: Take(6) stops at the "F = " label.
        Assert.Equal(new[] { "Statistics:", "A = ", glues.Count(g => g[0] == 'A') + "", "B = ", glues.Count(g => g[0] == 'B') + "", "F = " }, tiles.Last().Take(6));
    }

    [Fact]
    public void ProduceTilesTilesEveryShape() => OnEveryShape(m => Wrapper.produceTiles(m, 2), TileOnce);

    [Fact]
    public void ProduceAutoTilesTilesEveryShape() => OnEveryShape(Wrapper.produceAutoTiles, TileOnce);

    [Fact]
    public void SplitIntoRectanglesCoversEveryShape() =>
        OnEveryShape(m => RectangulateOld.SplitIntoRectangles(producePolygon.giftWrap(findVertices.VertexFind(m), 2), m), CoverOnce);

    [Fact]
    public void Rectangulate2CoversEveryShape() => OnEveryShape(RectangulateOld.Rectangulate2, CoverOnce);

    // both rectangulations cut the fewest rectangles (chords that meet at an inner corner conflict, the set of
    // chords is a maximum one)
    [Fact]
    public void RectangulationsCutTheFewestRectangles()
    {
        var fewest = new Dictionary<string, int> { ["plus"] = 3, ["double H"] = 5, ["six rows"] = 6, ["steps"] = 5 };
        foreach (var shape in fewest)
        {
            int[,] m = Matrix(Shapes[shape.Key]);
            // Assert.True with a message is used so a failure names the shape.
            Assert.True(shape.Value == RectangulateOld.Rectangulate2(m).Length, shape.Key);
            Assert.True(shape.Value == RectangulateOld.SplitIntoRectangles(producePolygon.giftWrap(findVertices.VertexFind(m), 2), m).Length, shape.Key);
        }
    }

    // the corners on the far column (L) and far row (T), all four of one cell, and those of a column with a gap
    [Fact]
    public void VertexFindFindsEveryCorner()
    {
        // Corners are lattice points; in "1/0/1" the empty middle row stays in the matrix, so the
        // two cells' corners stay apart.
        string[,] cases = { { "110/110/111/111", "0,0 0,4 2,2 2,4 3,0 3,2" }, { "111/010/010", "0,2 0,3 1,0 1,2 2,0 2,2 3,2 3,3" },
                            { "1", "0,0 0,1 1,0 1,1" }, { "1/0/1", "0,0 0,1 0,2 0,3 1,0 1,1 1,2 1,3" } };
        for (int i = 0; i < cases.GetLength(0); i++)
            Assert.Equal(cases[i, 1], Walk(findVertices.VertexFind(Matrix(cases[i, 0])).OrderBy(p => p)));
    }

    // the unit-step walk through the corners: of a U, and of the built-in corner-only test polygon
    [Fact]
    public void GiftWrapWalksThroughTheCorners()
    {
        // The walk starts at 0,0, climbs the left side and steps one unit at a time.
        Assert.Equal("0,0 0,1 0,2 0,3 1,3 1,2 1,1 2,1 2,2 2,3 3,3 3,2 3,1 3,0 2,0 1,0",
            Walk(producePolygon.giftWrap(findVertices.VertexFind(Matrix("101/101/111")), 2)));
        Assert.Equal("0,0 0,1 0,2 0,3 0,4 0,5 1,5 2,5 3,5 4,5 5,5 6,5 7,5 7,4 6,4 6,3 7,3 7,2 6,2 6,1 6,0 5,0 5,1 5,2 4,2 4,1 3,1 3,2 2,2 2,1 1,1 1,0",
            Walk(producePolygon.giftWrap(Wrapper.testGiftWrap, 2)));
    }

    [Fact]
    public void TracePerimeterWalksTheOutline()
    {
        Assert.Equal("0,0 0,1 1,1 1,2 1,3 2,3 3,3 3,2 3,1 3,0 2,0 1,0", Walk(RectangulateOld.TracePerimeter(Matrix("011/011/111"))));
        Assert.Equal("1,0 1,1 1,2 0,2 0,3 1,3 2,3 3,3 3,2 2,2 2,1 2,0", Walk(RectangulateOld.TracePerimeter(Matrix("111/010/010"))));
    }

    // the vertices of a T's cells as TracePerimeter passes them (moved by 1, 1): the lowest point is not at x = 0
    [Fact]
    public void GrahamScanKeepsEveryHullCorner() =>
        Assert.Equal("2,1 1,3 1,4 4,4 4,3 3,1 2,1", Walk(RectangulateOld.GrahamScan(Points("1,3 1,4 2,1 2,2 2,3 2,4 3,1 3,2 3,3 3,4 4,3 4,4"))));

    [Fact]
    public void FindConcaveVeticesFindsTheInnerCorners()
    {
        // A rectangle has no inner corners, and Walk of an empty list is "".
        string[,] cases = { { "101/111/101", "1,2 2,2 2,1 1,1" }, { "110/110/111/111", "2,2" }, { "111/111", "" } };
        for (int i = 0; i < cases.GetLength(0); i++)
        {
            int[,] m = Matrix(cases[i, 0]);
            Assert.Equal(cases[i, 1], Walk(RectangulateOld.FindConcaveVetices(m, RectangulateOld.TracePerimeter(m))));
        }
    }

    // left chord i conflicts with right chords j (numbered after the left ones): two free chords; a free chord beside
    // a crossing pair; two chords crossing two; two left chords crossing one right chord; a free chord of each list
    [Fact]
    public void MinimumIndependentSetIsAMaximumOne()
    {
        int[][][] left = { new[] { new int[0], new int[0] }, new[] { new int[0], new[] { 0 } }, new[] { new[] { 0, 1 }, new[] { 0, 1 } },
                           new[] { new[] { 0 }, new[] { 0 } }, new[] { new int[0] } };
        int[][][] right = { new int[0][], new[] { new[] { 1 } }, new[] { new[] { 0, 1 }, new[] { 0, 1 } }, new[] { new[] { 0, 1 } }, new[] { new int[0] } };
        // On a tie (the third case) the right chords 2,3 are expected; both implementations must
        // return the same indices in the same order.
        string[] expected = { "0,1", "0,2", "2,3", "0,1", "0,1" };
        for (int i = 0; i < expected.Length; i++)
        {
            Assert.Equal(expected[i], string.Join(",", Rectangulate.MinimumIndependentSet(left[i], right[i])));
            Assert.Equal(expected[i], string.Join(",", MinimumIndependentSet.FindIndependentSet(left[i], right[i])));
        }
    }

    // a corner of a unit square has one outline neighbour along x and one along y
    [Fact]
    public void IsOnRectangleTakesTheNearestNeighbours() =>
        Assert.True(RectangulateOld.IsOnRectangle(Points("0,0 0,1 1,1 1,0"), 0, 0));

    // issue 19: "x,y" pairs parted by ';', each pair kept, the last one too
    [Fact]
    public void ProduceVertArrayReadsEveryPair() =>
        Assert.Equal("0,0 3,0 3,2 0,2", Walk(Wrapper.produceVertArray("0,0;3,0;3,2;0,2")));

    // a 3x2 box and a one-wide column give their corner cells: top left, top right, bottom right, bottom left
    [Fact]
    public void SortVerticesGivesTheCornerCells() =>
        Assert.Equal(new[] { "0,1 2,1 2,0 0,0", "1,1 1,1 1,0 1,0" },
            tilingTools.sortVertices(new[] { Points("0,0 0,1 0,2 1,2 2,2 3,2 3,1 3,0 2,0 1,0"), Points("1,2 2,2 2,1 2,0 1,0 1,1") }).Select(Walk));

    // a one-wide column of two beside a single cell; the log lines go to the console window (read-only, multi-line)
    [Fact]
    public void CreateTilesTilesOneWideBlocks()
    {
        string[][] tiles = tilingTools.createTiles(new[] { Points("1,1 1,1 1,0 1,0"), Points("0,1 0,1 0,1 0,1") });
        // Cell 0,1 lies west of 1,1, so that pair shares A0/A0c, and the column's two cells share
        // B0/B0c.
        Assert.Equal(new[] { "B0,1,1,N0X,N0X,B0,A0", "B0,1,0,B0c,N0X,N0X,N0X", "B1,0,1,N0X,A0c,N0X,N0X", "Statistics:,A = ,1,B = ,1,F = ,1" },
            tiles.Select(t => string.Join(",", t)));
        // conWindow is one static window shared by every test, which is why the assembly turns off
        // parallel runs.
        Form window = tilingTools.conWindow;
        TextBox box = window.Controls.OfType<TextBox>().Single();
        Assert.True(window.Visible && box.ReadOnly && box.Multiline);
        Assert.Contains("Determining border 4...", box.Lines);
    }
}
