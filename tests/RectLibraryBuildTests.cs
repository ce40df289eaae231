using System.Linq;
using System.Windows.Forms;
using Xunit;

public class RectLibraryBuildTests
{
    // issue 6: createTiles on the rectangles of a 2x3 block returns its six tiles plus the statistics row,
    // while the console window (read-only multi-line text box) shows the log lines
    [Fact]
    public void CreateTilesLogsToConsoleWindow()
    {
        int[,] block = { { 1, 1, 1 }, { 1, 1, 1 } };
        string[][] tiles = tilingTools.createTiles(tilingTools.sortVertices(RectangulateOld.Rectangulate2(block)));
        Assert.Equal("Statistics:", tiles.Last()[0]);
        Assert.Equal(new[] { "0,0", "0,1", "0,2", "1,0", "1,1", "1,2" }, tiles.Take(tiles.Length - 1).Select(t => t[1] + "," + t[2]).OrderBy(s => s));
        Form window = tilingTools.conWindow;
        TextBox box = window.Controls.OfType<TextBox>().Single();
        Assert.True(window.Visible && box.ReadOnly && box.Multiline);
        Assert.Contains("Determining border 4...", box.Lines);
    }
}
