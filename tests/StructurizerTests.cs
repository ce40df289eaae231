using System;
using System.IO;
using System.Linq;
using Xunit;

// The Structurizer's jobs (WPF, Windows only) through the RectLibrary calls its window makes, in its order.
public class StructurizerTests
{
    // cells as the window names them: "_" + column + "x" + row counted from the bottom
    static Tuple<int, int>[] Click(params string[] cells) => cells.Aggregate(new Tuple<int, int>[0], (list, cell) => Wrapper.updateTile(cell, list));

    [Fact]
    public void UncheckingAndClearGridRemoveTiles()
    {
        Tuple<int, int>[] listTiles = Click("_3x5", "_4x5", "_3x6");
        listTiles = Wrapper.removeTile("_4x5", listTiles);
        // Removing a tile leaves the rest in their clicked order.
        Assert.Equal(new[] { Tuple.Create(3, 5), Tuple.Create(3, 6) }, listTiles);
        // Clear Grid unchecks every checked cell; each Unchecked handler removes its tile
        foreach (string cell in new[] { "_3x5", "_3x6" }) listTiles = Wrapper.removeTile(cell, listTiles);
        Assert.Empty(listTiles);
    }

    [Fact]
    public void GenerateOutputInBothModes()
    {
        int[,] matr = Wrapper.produceBinMatrix(Click("_3x5", "_4x5", "_5x5", "_3x6", "_3x7"));
        // The cells are moved to the origin: x 3..5 and y 5..7 both become 0..2, and the first
        // index is x.
        Assert.Equal(new[,] { { 1, 1, 1 }, { 1, 0, 0 }, { 1, 0, 0 } }, matr);
        string file = Path.Combine(Path.GetTempPath(), "structure_output.html");
        // Both tile modes must place tiles on the same five cells.
        foreach (string[][] matrout in new[] { Wrapper.produceTiles(matr, 0), Wrapper.produceAutoTiles(matr) })
        {
            Assert.Equal(new[] { "0,0", "0,1", "0,2", "1,0", "2,0" }, matrout.Take(matrout.Length - 1).Select(t => t[1] + "," + t[2]).OrderBy(s => s));
            // Glue lengths of 0 are passed, so the lengths are left automatic.
            File.WriteAllText(file, produceOutput.reportWrapper(matrout, 0, 0, 0));
            string page = File.ReadAllText(file);
            Assert.EndsWith("</html>\n", page);
            Assert.Contains("0,2", page);
        }
    }
}
