/*
 * Turns rectangles given as integer corner points into a table of unit cells with a labelled glue
 * on each of the four sides of every cell, logging progress to a console window and to standard
 * output. sortVertices orders each rectangle's corners clockwise from top-left and pulls the
 * maximum edges in by one, so corners name cells rather than boundary lines. createTiles walks
 * each rectangle's four edges with BorderBuilder, fills the cells between the top and bottom edges
 * with GridProducer, and asks GlueTypeDetector, for every side of every cell, whether the
 * neighbouring cell lies in another rectangle (2N), in the same rectangle at its rim (2B), in the
 * same rectangle's interior (1F) or nowhere (0X). A second pass pairs each glue with the facing
 * glue of the neighbouring cell and gives both ends one numbered label. The many small nested
 * classes are the predicates, sequences and builders that these passes hand to the F# Array, List
 * and Seq functions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

[CompilationMapping(SourceConstructFlags.Module)]
public static partial class tilingTools
{
    /// <summary>
    /// Evaluated on every access, so it returns whatever DnaTiling.TileLayouts.Console holds at
    /// that moment; every addText call in this class goes through this getter.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static consoleApp.consoleWindow conWindow
    {
        get
        {
            return DnaTiling.TileLayouts.Console;
        }
    }

    /// <summary>
    /// Adds one text entry to the console window; sortVertices, BorderBuilder and GridProducer use
    /// it for their progress and debug output.
    /// </summary>
    public static void conTextAdd(string text)
    {
        tilingTools.conWindow.addText(text);
    }

    /// <summary>
    /// Returns, for each rectangle, its four corners as cell coordinates in the order top-left,
    /// top-right, bottom-right, bottom-left (y grows upward). Each rectangle must be a non-empty
    /// point array whose sorted form holds a (minX, maxY) and a (maxX, minY) point, or
    /// ArrayModule.Find throws. Example: corners (0,0),(0,2),(3,2),(3,0) come back as
    /// (0,1),(2,1),(2,0),(0,0).
    /// </summary>
    public static Tuple<int, int>[][] sortVertices(Tuple<int, int>[][] rectangles)
    {
        // Number of rectangles; with zero, both loops are skipped and two empty arrays are logged
        // and returned.
        int count = rectangles.GetLength(0);
        // Grows by one entry per rectangle through ArrayModule.Append, which builds a new outer
        // array on each call.
        Tuple<int, int>[][] cornerSets = new Tuple<int, int>[0][];
        for (int i = 0; i <= count - 1; i++)
        {
            // F# structural comparison orders the tuples by x and then by y, so sorted[0] is the
            // lowest-x point (lowest y among ties) and the last entry is the highest-x point
            // (highest y among ties); for an axis-aligned rectangle these are (minX, minY) and
            // (maxX, maxY).
            Tuple<int, int>[] sorted = ArrayModule.Sort<Tuple<int, int>>(rectangles[i]);
            // Corners in clockwise order: (minX, maxY) found by TopLeftCornerTest, (maxX, maxY),
            // (maxX, minY) found by BottomRightCornerTest, then (minX, minY).
            Tuple<int, int>[] corners = new Tuple<int, int>[] { ArrayModule.Find<Tuple<int, int>>(new tilingTools.TopLeftCornerTest(sorted), sorted), sorted[sorted.GetLength(0) - 1], ArrayModule.Find<Tuple<int, int>>(new tilingTools.BottomRightCornerTest(sorted), sorted), sorted[0] };
            cornerSets = ArrayModule.Append<Tuple<int, int>[]>(cornerSets, new Tuple<int, int>[][] { corners });
        }
        Tuple<int, int>[][] cornerCells = new Tuple<int, int>[0][];
        for (int i = 0; i <= count - 1; i++)
        {
            // This is the same array object that cornerSets holds, so the in-place edits below
            // also change cornerSets, and the newArray log line prints the adjusted values too.
            Tuple<int, int>[] corners = cornerSets[i];
            // Extremes of this rectangle's corners; every coordinate equal to maxX or maxY is
            // lowered by one so it names the last cell inside the rectangle, not the outer
            // boundary line.
            int maxX = (from el in corners select el.Item1).Max();
            int maxY = (from el in corners select el.Item2).Max();
            // All four corners are visited; with the example (0,2),(3,2),(3,0),(0,0) and maxX = 3,
            // maxY = 2, the corners become (0,1),(2,1),(2,0),(0,0).
            for (int j = 0; j < 4; j++)
            {
                // The first branch lowers both coordinates of the (maxX, maxY) corner, so the
                // separate y check that follows no longer sees maxY for it and does not lower y a
                // second time.
                if (Operators.Fst(corners[j]) == maxX && Operators.Snd(corners[j]) == maxY)
                    corners[j] = new Tuple<int, int>(Operators.Fst(corners[j]) - 1, Operators.Snd(corners[j]) - 1);
                else if (Operators.Fst(corners[j]) == maxX)
                    corners[j] = new Tuple<int, int>(Operators.Fst(corners[j]) - 1, Operators.Snd(corners[j]));
                // Runs after the x branches on the possibly updated corner, so the (minX, maxY)
                // corner, which no x branch touches, loses one on y here.
                if (Operators.Snd(corners[j]) == maxY)
                    corners[j] = new Tuple<int, int>(Operators.Fst(corners[j]), Operators.Snd(corners[j]) - 1);
            }
            cornerCells = ArrayModule.Append<Tuple<int, int>[]>(cornerCells, new Tuple<int, int>[][] { corners });
        }
        // %A is the F# structured printer, so the whole nested array is written as one text entry.
        conTextAdd(string.Concat("newArray: ", ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Tuple<int, int>[][], string>>(new PrintfFormat<FSharpFunc<Tuple<int, int>[][], string>, Unit, string, string, Tuple<int, int>[][]>("%A")).Invoke(cornerSets)));
        conTextAdd(string.Concat("finishedArray: ", ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Tuple<int, int>[][], string>>(new PrintfFormat<FSharpFunc<Tuple<int, int>[][], string>, Unit, string, string, Tuple<int, int>[][]>("%A")).Invoke(cornerCells)));
        // The returned inner arrays are the same objects held by cornerSets.
        return cornerCells;
    }

    /// <summary>
    /// Builds one seven-column row per cell of every rectangle, then appends a statistics row.
    /// Columns are the rectangle name B&lt;index&gt;, x, y and the North, East, South and West glue
    /// labels. Each rectangle needs at least four axis-aligned vertices with edges 0 and 2
    /// horizontal, as sortVertices produces them; if a glue's facing partner cannot be found,
    /// ArrayModule.FindIndex throws.
    /// </summary>
    public static string[][] createTiles(Tuple<int, int>[][] rectangles)
    {
        int count = rectangles.GetLength(0);
        // Reassigned on every iteration, so it only ever holds the rows of the rectangle being
        // processed.
        string[][] rectangleTiles = new string[0][];

        // Curried detector: direction and cell first, then the cell's own grid and the other
        // rectangles' grids, returning 2N, 2B, 1F or 0X.
        FSharpFunc<string, FSharpFunc<Tuple<int, int>, FSharpFunc<Tuple<int, int>[], FSharpFunc<Tuple<int, int>[][], string>>>> detGlueType = new tilingTools.GlueTypeDetectorFactory();
        // Both builders return every integer between their two arguments inclusive, highest first,
        // whichever argument is larger.
        FSharpFunc<int, FSharpFunc<int, FSharpList<int>>> createXside = new tilingTools.XRangeBuilder();
        FSharpFunc<int, FSharpFunc<int, FSharpList<int>>> createYside = new tilingTools.YRangeBuilder();
        // Turns four or more vertices into four arrays of edge points, one per edge of the first
        // four edges.
        FSharpFunc<Tuple<int, int>[], Tuple<int, int>[][]> drawBorders = new tilingTools.BorderBuilder(createXside, createYside);
        // Fills the cells between the first (top) and third (bottom) border into a flat cell list.
        FSharpFunc<Tuple<int, int>[][], Tuple<int, int>[]> produceGrid = new tilingTools.GridProducer(createYside);

        string[][] allTiles = new string[0][];
        for (int i = 0; i <= count - 1; i++)
        {
            // All cells of rectangle i, listed column by column from its highest x, each column
            // from its highest y.
            Tuple<int, int>[] grid = produceGrid.Invoke(drawBorders.Invoke(rectangles[i]));
            // Structural array equality drops every rectangle equal to rectangle i, so an exact
            // duplicate of it is also left out and can never yield a 2N glue against it.
            Tuple<int, int>[][] otherRectangles = ArrayModule.Filter<Tuple<int, int>[]>(new tilingTools.NotEqualToRowFilter(rectangles, i), rectangles);
            FSharpFunc<Tuple<int, int>[], Tuple<int, int>[]> bordersToGrid = new tilingTools.BorderToGridPipeline(drawBorders, produceGrid);
            // The other rectangles' grids are rebuilt on every iteration, so each rectangle's
            // borders and grid are computed once per rectangle in the input, each time with its
            // own log output.
            Tuple<int, int>[][] otherGrids = ArrayModule.Map<Tuple<int, int>[], Tuple<int, int>[]>(bordersToGrid, otherRectangles);
            FSharpFunc<Tuple<int, int>, string[]> buildTileRow = new tilingTools.TileRowBuilder(detGlueType, i, grid, otherGrids);
            // Each cell of this rectangle becomes one row whose four glue types are decided
            // against its own grid and the other grids.
            rectangleTiles = ArrayModule.Map<Tuple<int, int>, string[]>(buildTileRow, grid);
            allTiles = ArrayModule.Append<string[]>(allTiles, rectangleTiles);
        }

        // Takes a side, the cell's x and y strings, its glue type and the full tile table, and
        // returns the index of the facing tile.
        FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string[][], int>>>>> findTile = new tilingTools.MatchingTileIndexFinder();

        // ArrayModule.Copy copies only the outer array, so finalTiles shares its row arrays with
        // allTiles; the loop below only reads finalTiles.
        string[][] finalTiles = ArrayModule.Copy<string[]>(allTiles);
        // Parallel table with the same name, x and y per row and empty strings in the four glue
        // columns; an empty string marks a side not yet labelled, which is how a side already
        // labelled from its neighbour is skipped.
        string[][] tileGlues = ArrayModule.Initialize<string[]>(ArrayModule.Length<string[]>(finalTiles), new tilingTools.TileRowFromCoordinates(finalTiles));
        int countA = 0;
        int countB = 0;
        // Counters number the A (2N), B (2B) and F (1F) labels; countF is never increased below,
        // so every F pair carries F0 and F0c.
        int countF = 0;

        // Rows are visited in allTiles order; for each facing pair, the tile reached first creates
        // the label and writes its complement, ending in c, into the partner's opposite column.
        // Example: in a column where (0,1) comes before (0,0) and the first 2B pair is between
        // them, (0,1)'s South becomes B0 and (0,0)'s North becomes B0c, so (0,0)'s North is
        // skipped later.
        for (int j = 0; j <= ArrayModule.Length<string[]>(tileGlues) - 1; j++)
        {
            // Only a side with some neighbour that no earlier tile has labelled yet is searched
            // for.
            if (!string.Equals(finalTiles[j][3], "0X") && string.Equals(tileGlues[j][3], ""))
            {
                // Written to standard output through printfn, not to the console window;
                // Convert.ToInt32 parses the stored x and y strings.
                ExtraTopLevelOperators.PrintFormatLine<FSharpFunc<int, FSharpFunc<int, FSharpFunc<string, Unit>>>>(new PrintfFormat<FSharpFunc<int, FSharpFunc<int, FSharpFunc<string, Unit>>>, TextWriter, Unit, Unit, Tuple<int, int, string>>("searching for a tile north of %d, %d with similar glue type of %s")).Invoke(Convert.ToInt32(finalTiles[j][1])).Invoke(Convert.ToInt32(finalTiles[j][2])).Invoke(finalTiles[j][3]);
                // Index of the tile directly above whose South glue type equals this tile's North
                // glue type, searched across all rectangles; FindIndex throws if there is none.
                int northIndex = FSharpFunc<string, string>.InvokeFast<string, string, string[][], int>(findTile, "North", tileGlues[j][1], tileGlues[j][2], finalTiles[j][3], finalTiles);
                // The label prefix follows the glue type: 2N gives A, 2B gives B, 1F gives F; this
                // tile's North column gets the plain label and the tile above gets the complement
                // in its South column.
                if (string.Equals(finalTiles[j][3], "2N"))
                {
                    tileGlues[j][3] = string.Concat("A", countA.ToString());
                    tileGlues[northIndex][5] = string.Concat("A", countA.ToString(), "c");
                    // Increased only after both ends are written, so the two ends of a pair share
                    // one number and the next pair gets the next one.
                    countA = countA + 1;
                }
                else if (string.Equals(finalTiles[j][3], "2B"))
                {
                    tileGlues[j][3] = string.Concat("B", countB.ToString());
                    tileGlues[northIndex][5] = string.Concat("B", countB.ToString(), "c");
                    countB = countB + 1;
                }
                else if (string.Equals(finalTiles[j][3], "1F"))
                {
                    tileGlues[j][3] = string.Concat("F", countF.ToString());
                    // countF is not increased here, so every North 1F pair gets F0 and F0c.
                    tileGlues[northIndex][5] = string.Concat("F", countF.ToString(), "c");
                }
            }
            else if (string.Equals(finalTiles[j][3], "0X") && string.Equals(tileGlues[j][3], ""))
            {
                // A side with no neighbour gets N0X and no partner label.
                tileGlues[j][3] = "N0X";
            }
            // Same procedure as for North, but with the tile to the right, whose West column
            // receives the complement.
            if (!string.Equals(finalTiles[j][4], "0X") && string.Equals(tileGlues[j][4], ""))
            {
                ExtraTopLevelOperators.PrintFormatLine<FSharpFunc<int, FSharpFunc<int, FSharpFunc<string, Unit>>>>(new PrintfFormat<FSharpFunc<int, FSharpFunc<int, FSharpFunc<string, Unit>>>, TextWriter, Unit, Unit, Tuple<int, int, string>>("searching for a tile east of %d, %d with similar glue type of %s")).Invoke(Convert.ToInt32(finalTiles[j][1])).Invoke(Convert.ToInt32(finalTiles[j][2])).Invoke(finalTiles[j][4]);
                // Index of the tile directly to the right whose West glue type equals this tile's
                // East glue type; FindIndex throws if there is none.
                int eastIndex = FSharpFunc<string, string>.InvokeFast<string, string, string[][], int>(findTile, "East", tileGlues[j][1], tileGlues[j][2], finalTiles[j][4], finalTiles);
                if (string.Equals(finalTiles[j][4], "2N"))
                {
                    tileGlues[j][4] = string.Concat("A", countA.ToString());
                    tileGlues[eastIndex][6] = string.Concat("A", countA.ToString(), "c");
                    countA = countA + 1;
                }
                else if (string.Equals(finalTiles[j][4], "2B"))
                {
                    tileGlues[j][4] = string.Concat("B", countB.ToString());
                    tileGlues[eastIndex][6] = string.Concat("B", countB.ToString(), "c");
                    countB = countB + 1;
                }
                else if (string.Equals(finalTiles[j][4], "1F"))
                {
                    tileGlues[j][4] = string.Concat("F", countF.ToString());
                    tileGlues[eastIndex][6] = string.Concat("F", countF.ToString(), "c");
                }
            }
            else if (string.Equals(finalTiles[j][4], "0X") && string.Equals(tileGlues[j][4], ""))
            {
                // East side with no neighbour gets N0X.
                tileGlues[j][4] = "N0X";
            }
            // Same procedure with the tile below, whose North column receives the complement.
            if (!string.Equals(finalTiles[j][5], "0X") && string.Equals(tileGlues[j][5], ""))
            {
                ExtraTopLevelOperators.PrintFormatLine<FSharpFunc<int, FSharpFunc<int, FSharpFunc<string, Unit>>>>(new PrintfFormat<FSharpFunc<int, FSharpFunc<int, FSharpFunc<string, Unit>>>, TextWriter, Unit, Unit, Tuple<int, int, string>>("searching for a tile south of %d, %d with similar glue type of %s")).Invoke(Convert.ToInt32(finalTiles[j][1])).Invoke(Convert.ToInt32(finalTiles[j][2])).Invoke(finalTiles[j][5]);
                // Index of the tile directly below whose North glue type equals this tile's South
                // glue type; FindIndex throws if there is none.
                int southIndex = FSharpFunc<string, string>.InvokeFast<string, string, string[][], int>(findTile, "South", tileGlues[j][1], tileGlues[j][2], finalTiles[j][5], finalTiles);
                if (string.Equals(finalTiles[j][5], "2N"))
                {
                    tileGlues[j][5] = string.Concat("A", countA.ToString());
                    tileGlues[southIndex][3] = string.Concat("A", countA.ToString(), "c");
                    countA = countA + 1;
                }
                else if (string.Equals(finalTiles[j][5], "2B"))
                {
                    tileGlues[j][5] = string.Concat("B", countB.ToString());
                    tileGlues[southIndex][3] = string.Concat("B", countB.ToString(), "c");
                    countB = countB + 1;
                }
                else if (string.Equals(finalTiles[j][5], "1F"))
                {
                    tileGlues[j][5] = string.Concat("F", countF.ToString());
                    tileGlues[southIndex][3] = string.Concat("F", countF.ToString(), "c");
                }
            }
            else if (string.Equals(finalTiles[j][5], "0X") && string.Equals(tileGlues[j][5], ""))
            {
                // South side with no neighbour gets N0X.
                tileGlues[j][5] = "N0X";
            }
            // Same procedure with the tile to the left, whose East column receives the complement.
            if (!string.Equals(finalTiles[j][6], "0X") && string.Equals(tileGlues[j][6], ""))
            {
                ExtraTopLevelOperators.PrintFormatLine<FSharpFunc<int, FSharpFunc<int, FSharpFunc<string, Unit>>>>(new PrintfFormat<FSharpFunc<int, FSharpFunc<int, FSharpFunc<string, Unit>>>, TextWriter, Unit, Unit, Tuple<int, int, string>>("searching for a tile west of %d, %d with similar glue type of %s")).Invoke(Convert.ToInt32(finalTiles[j][1])).Invoke(Convert.ToInt32(finalTiles[j][2])).Invoke(finalTiles[j][6]);
                // Index of the tile directly to the left whose East glue type equals this tile's
                // West glue type; FindIndex throws if there is none.
                int westIndex = FSharpFunc<string, string>.InvokeFast<string, string, string[][], int>(findTile, "West", tileGlues[j][1], tileGlues[j][2], finalTiles[j][6], finalTiles);
                if (string.Equals(finalTiles[j][6], "2N"))
                {
                    tileGlues[j][6] = string.Concat("A", countA.ToString());
                    tileGlues[westIndex][4] = string.Concat("A", countA.ToString(), "c");
                    countA = countA + 1;
                }
                else if (string.Equals(finalTiles[j][6], "2B"))
                {
                    tileGlues[j][6] = string.Concat("B", countB.ToString());
                    tileGlues[westIndex][4] = string.Concat("B", countB.ToString(), "c");
                    countB = countB + 1;
                }
                else if (string.Equals(finalTiles[j][6], "1F"))
                {
                    tileGlues[j][6] = string.Concat("F", countF.ToString());
                    tileGlues[westIndex][4] = string.Concat("F", countF.ToString(), "c");
                }
            }
            else if (string.Equals(finalTiles[j][6], "0X") && string.Equals(tileGlues[j][6], ""))
            {
                // West side with no neighbour gets N0X.
                tileGlues[j][6] = "N0X";
            }
        }
        // Seven cells like a tile row: the numbers of A and B pairs made, and countF + 1 for F,
        // which with countF left at zero is always 1.
        string[][] statistics = new string[][] {
        new string[] { "Statistics:", "A = ", countA.ToString(), "B = ", countB.ToString(), "F = ", (countF + 1).ToString() }, };

        // The statistics row comes last, after every tile row.
        return ArrayModule.Append<string[]>(tileGlues, statistics);
    }

    /// <summary>
    /// Evaluated on every access and returns DnaTiling.TileLayouts.Polygons; nothing in this class
    /// reads it.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static Tuple<int, int>[][] TestTiles
    {
        get
        {
            return DnaTiling.TileLayouts.Polygons;
        }
    }

    /// <summary>
    /// Matches the point whose y equals that of the last sorted point and whose x equals that of
    /// the first, which is (minX, maxY) for an axis-aligned rectangle's sorted corners.
    /// </summary>
    [Serializable]
    internal class TopLeftCornerTest : FSharpFunc<Tuple<int, int>, bool>
    {
        /// <summary>
        /// Must be sorted and non-empty, since Invoke reads its first and last entries.
        /// </summary>
        public Tuple<int, int>[] sortedV;

        internal TopLeftCornerTest(Tuple<int, int>[] sortedV)
        {
            this.sortedV = sortedV;
        }

        public override bool Invoke(Tuple<int, int> elem)
        {
            return Operators.Snd(elem) == Operators.Snd(sortedV[sortedV.GetLength(0) - 1]) && Operators.Fst(elem) == Operators.Fst(sortedV[0]);
        }
    }

    /// <summary>
    /// Matches the point whose x equals that of the last sorted point and whose y equals that of
    /// the first, which is (maxX, minY) for an axis-aligned rectangle's sorted corners.
    /// </summary>
    [Serializable]
    internal class BottomRightCornerTest : FSharpFunc<Tuple<int, int>, bool>
    {
        /// <summary>
        /// Must be sorted and non-empty, since Invoke reads its first and last entries.
        /// </summary>
        public Tuple<int, int>[] sortedV;

        internal BottomRightCornerTest(Tuple<int, int>[] sortedV)
        {
            this.sortedV = sortedV;
        }

        public override bool Invoke(Tuple<int, int> elem)
        {
            return Operators.Fst(elem) == Operators.Fst(sortedV[sortedV.GetLength(0) - 1]) && Operators.Snd(elem) == Operators.Snd(sortedV[0]);
        }
    }

    /// <summary>
    /// True for the cell directly above point; a hit in another rectangle's grid makes the North
    /// glue 2N.
    /// </summary>
    [Serializable]
    internal class NorthNeighbourTestFor2N : FSharpFunc<Tuple<int, int>, bool>
    {
        public Tuple<int, int> point;

        internal NorthNeighbourTestFor2N(Tuple<int, int> point)
        {
            this.point = point;
        }

        public override bool Invoke(Tuple<int, int> elem)
        {
            return Operators.Snd(elem) == Operators.Snd(point) + 1 && Operators.Fst(elem) == Operators.Fst(point);
        }
    }

    /// <summary>
    /// True for the cell directly right of point in the same row; one half of the rim test for a
    /// North 2B glue against the cell's own grid.
    /// </summary>
    [Serializable]
    internal class EastNeighbourTestForNorth2B : FSharpFunc<Tuple<int, int>, bool>
    {
        public Tuple<int, int> point;

        internal EastNeighbourTestForNorth2B(Tuple<int, int> point)
        {
            this.point = point;
        }

        public override bool Invoke(Tuple<int, int> elem)
        {
            return Operators.Fst(elem) == Operators.Fst(point) + 1 && !elem.Equals(point) && Operators.Snd(point) == Operators.Snd(elem);
        }
    }

    /// <summary>
    /// True for the cell directly left of point in the same row; the other half of the rim test for
    /// a North 2B glue.
    /// </summary>
    [Serializable]
    internal class WestNeighbourTestForNorth2B : FSharpFunc<Tuple<int, int>, bool>
    {
        public Tuple<int, int> point;

        internal WestNeighbourTestForNorth2B(Tuple<int, int> point)
        {
            this.point = point;
        }

        public override bool Invoke(Tuple<int, int> elem)
        {
            return Operators.Fst(elem) == Operators.Fst(point) - 1 && !elem.Equals(point) && Operators.Snd(point) == Operators.Snd(elem);
        }
    }

    /// <summary>
    /// True for the cell directly above point; together with a failed rim half it makes the North
    /// glue 2B.
    /// </summary>
    [Serializable]
    internal class NorthNeighbourTestFor2B : FSharpFunc<Tuple<int, int>, bool>
    {
        public Tuple<int, int> point;

        internal NorthNeighbourTestFor2B(Tuple<int, int> point)
        {
            this.point = point;
        }

        public override bool Invoke(Tuple<int, int> elem)
        {
            return Operators.Snd(elem) == Operators.Snd(point) + 1 && !elem.Equals(point) && Operators.Fst(point) == Operators.Fst(elem);
        }
    }

    /// <summary>
    /// True for the cell directly above point; reached only after the 2N and 2B tests fail, it
    /// makes the North glue 1F.
    /// </summary>
    [Serializable]
    internal class NorthNeighbourTestFor1F : FSharpFunc<Tuple<int, int>, bool>
    {
        public Tuple<int, int> point;

        internal NorthNeighbourTestFor1F(Tuple<int, int> point)
        {
            this.point = point;
        }

        public override bool Invoke(Tuple<int, int> elem)
        {
            return Operators.Snd(elem) == Operators.Snd(point) + 1 && Operators.Fst(elem) == Operators.Fst(point) && !elem.Equals(point);
        }
    }

    /// <summary>
    /// True for the cell directly right of point; a hit in another rectangle's grid makes the East
    /// glue 2N.
    /// </summary>
    [Serializable]
    internal class EastNeighbourTestFor2N : FSharpFunc<Tuple<int, int>, bool>
    {
        public Tuple<int, int> point;

        internal EastNeighbourTestFor2N(Tuple<int, int> point)
        {
            this.point = point;
        }

        public override bool Invoke(Tuple<int, int> elem)
        {
            return Operators.Fst(elem) == Operators.Fst(point) + 1 && Operators.Snd(elem) == Operators.Snd(point);
        }
    }

    /// <summary>
    /// True for the cell directly above point; one half of the rim test for an East 2B glue.
    /// </summary>
    [Serializable]
    internal class NorthNeighbourTestForEast2B : FSharpFunc<Tuple<int, int>, bool>
    {
        public Tuple<int, int> point;

        internal NorthNeighbourTestForEast2B(Tuple<int, int> point)
        {
            this.point = point;
        }

        public override bool Invoke(Tuple<int, int> elem)
        {
            return Operators.Snd(elem) == Operators.Snd(point) + 1 && !elem.Equals(point) && Operators.Fst(point) == Operators.Fst(elem);
        }
    }

    /// <summary>
    /// True for the cell directly below point; the other half of the rim test for an East 2B glue.
    /// </summary>
    [Serializable]
    internal class SouthNeighbourTestForEast2B : FSharpFunc<Tuple<int, int>, bool>
    {
        public Tuple<int, int> point;

        internal SouthNeighbourTestForEast2B(Tuple<int, int> point)
        {
            this.point = point;
        }

        public override bool Invoke(Tuple<int, int> elem)
        {
            return Operators.Snd(elem) == Operators.Snd(point) - 1 && !elem.Equals(point) && Operators.Fst(point) == Operators.Fst(elem);
        }
    }

    /// <summary>
    /// True for the cell directly right of point in the own grid; with a failed rim half it makes
    /// the East glue 2B.
    /// </summary>
    [Serializable]
    internal class EastNeighbourTestFor2B : FSharpFunc<Tuple<int, int>, bool>
    {
        public Tuple<int, int> point;

        internal EastNeighbourTestFor2B(Tuple<int, int> point)
        {
            this.point = point;
        }

        public override bool Invoke(Tuple<int, int> elem)
        {
            return Operators.Fst(elem) == Operators.Fst(point) + 1 && !elem.Equals(point) && Operators.Snd(point) == Operators.Snd(elem);
        }
    }

    /// <summary>
    /// True for the cell directly right of point in the own grid; reached after the 2N and 2B tests
    /// fail, it makes the East glue 1F.
    /// </summary>
    [Serializable]
    internal class EastNeighbourTestFor1F : FSharpFunc<Tuple<int, int>, bool>
    {
        public Tuple<int, int> point;

        internal EastNeighbourTestFor1F(Tuple<int, int> point)
        {
            this.point = point;
        }

        public override bool Invoke(Tuple<int, int> elem)
        {
            return Operators.Fst(elem) == Operators.Fst(point) + 1 && Operators.Snd(elem) == Operators.Snd(point) && !elem.Equals(point);
        }
    }

    /// <summary>
    /// True for the cell directly below point; a hit in another rectangle's grid makes the South
    /// glue 2N.
    /// </summary>
    [Serializable]
    internal class SouthNeighbourTestFor2N : FSharpFunc<Tuple<int, int>, bool>
    {
        public Tuple<int, int> point;

        internal SouthNeighbourTestFor2N(Tuple<int, int> point)
        {
            this.point = point;
        }

        public override bool Invoke(Tuple<int, int> elem)
        {
            return Operators.Snd(elem) == Operators.Snd(point) - 1 && Operators.Fst(elem) == Operators.Fst(point);
        }
    }

    /// <summary>
    /// True for the cell directly right of point; one half of the rim test for a South 2B glue.
    /// </summary>
    [Serializable]
    internal class EastNeighbourTestForSouth2B : FSharpFunc<Tuple<int, int>, bool>
    {
        public Tuple<int, int> point;

        internal EastNeighbourTestForSouth2B(Tuple<int, int> point)
        {
            this.point = point;
        }

        public override bool Invoke(Tuple<int, int> elem)
        {
            return Operators.Fst(elem) == Operators.Fst(point) + 1 && !elem.Equals(point) && Operators.Snd(point) == Operators.Snd(elem);
        }
    }

    /// <summary>
    /// True for the cell directly left of point; the other half of the rim test for a South 2B
    /// glue.
    /// </summary>
    [Serializable]
    internal class WestNeighbourTestForSouth2B : FSharpFunc<Tuple<int, int>, bool>
    {
        public Tuple<int, int> point;

        internal WestNeighbourTestForSouth2B(Tuple<int, int> point)
        {
            this.point = point;
        }

        public override bool Invoke(Tuple<int, int> elem)
        {
            return Operators.Fst(elem) == Operators.Fst(point) - 1 && !elem.Equals(point) && Operators.Snd(point) == Operators.Snd(elem);
        }
    }

    /// <summary>
    /// True for the cell directly below point in the own grid; with a failed rim half it makes the
    /// South glue 2B.
    /// </summary>
    [Serializable]
    internal class SouthNeighbourTestFor2B : FSharpFunc<Tuple<int, int>, bool>
    {
        public Tuple<int, int> point;

        internal SouthNeighbourTestFor2B(Tuple<int, int> point)
        {
            this.point = point;
        }

        public override bool Invoke(Tuple<int, int> elem)
        {
            return Operators.Snd(elem) == Operators.Snd(point) - 1 && !elem.Equals(point) && Operators.Fst(point) == Operators.Fst(elem);
        }
    }

    /// <summary>
    /// True for the cell directly below point in the own grid; reached after the other tests fail,
    /// it makes the South glue 1F.
    /// </summary>
    [Serializable]
    internal class SouthNeighbourTestFor1F : FSharpFunc<Tuple<int, int>, bool>
    {
        public Tuple<int, int> point;

        internal SouthNeighbourTestFor1F(Tuple<int, int> point)
        {
            this.point = point;
        }

        public override bool Invoke(Tuple<int, int> elem)
        {
            return Operators.Snd(elem) == Operators.Snd(point) - 1 && Operators.Fst(elem) == Operators.Fst(point) && !elem.Equals(point);
        }
    }

    /// <summary>
    /// True for the cell directly left of point; a hit in another rectangle's grid makes the West
    /// glue 2N.
    /// </summary>
    [Serializable]
    internal class WestNeighbourTestFor2N : FSharpFunc<Tuple<int, int>, bool>
    {
        public Tuple<int, int> point;

        internal WestNeighbourTestFor2N(Tuple<int, int> point)
        {
            this.point = point;
        }

        public override bool Invoke(Tuple<int, int> elem)
        {
            return Operators.Fst(elem) == Operators.Fst(point) - 1 && Operators.Snd(elem) == Operators.Snd(point);
        }
    }

    /// <summary>
    /// True for the cell directly above point; one half of the rim test for a West 2B glue.
    /// </summary>
    [Serializable]
    internal class NorthNeighbourTestForWest2B : FSharpFunc<Tuple<int, int>, bool>
    {
        public Tuple<int, int> point;

        internal NorthNeighbourTestForWest2B(Tuple<int, int> point)
        {
            this.point = point;
        }

        public override bool Invoke(Tuple<int, int> elem)
        {
            return Operators.Snd(elem) == Operators.Snd(point) + 1 && !elem.Equals(point) && Operators.Fst(point) == Operators.Fst(elem);
        }
    }

    /// <summary>
    /// True for the cell directly below point; the other half of the rim test for a West 2B glue.
    /// </summary>
    [Serializable]
    internal class SouthNeighbourTestForWest2B : FSharpFunc<Tuple<int, int>, bool>
    {
        public Tuple<int, int> point;

        internal SouthNeighbourTestForWest2B(Tuple<int, int> point)
        {
            this.point = point;
        }

        public override bool Invoke(Tuple<int, int> elem)
        {
            return Operators.Snd(elem) == Operators.Snd(point) - 1 && !elem.Equals(point) && Operators.Fst(point) == Operators.Fst(elem);
        }
    }

    /// <summary>
    /// True for the cell directly left of point in the own grid; with a failed rim half it makes
    /// the West glue 2B.
    /// </summary>
    [Serializable]
    internal class WestNeighbourTestFor2B : FSharpFunc<Tuple<int, int>, bool>
    {
        public Tuple<int, int> point;

        internal WestNeighbourTestFor2B(Tuple<int, int> point)
        {
            this.point = point;
        }

        public override bool Invoke(Tuple<int, int> elem)
        {
            return Operators.Fst(elem) == Operators.Fst(point) - 1 && !elem.Equals(point) && Operators.Snd(point) == Operators.Snd(elem);
        }
    }

    /// <summary>
    /// True for the cell directly left of point in the own grid; reached after the other tests
    /// fail, it makes the West glue 1F.
    /// </summary>
    [Serializable]
    internal class WestNeighbourTestFor1F : FSharpFunc<Tuple<int, int>, bool>
    {
        public Tuple<int, int> point;

        internal WestNeighbourTestFor1F(Tuple<int, int> point)
        {
            this.point = point;
        }

        public override bool Invoke(Tuple<int, int> elem)
        {
            return Operators.Fst(elem) == Operators.Fst(point) - 1 && Operators.Snd(elem) == Operators.Snd(point) && !elem.Equals(point);
        }
    }

    /// <summary>
    /// Same test as EastNeighbourTestForNorth2B, used when there are no other rectangles.
    /// </summary>
    [Serializable]
    internal class EastNeighbourTestForNorth2BAlone : FSharpFunc<Tuple<int, int>, bool>
    {
        public Tuple<int, int> point;

        internal EastNeighbourTestForNorth2BAlone(Tuple<int, int> point)
        {
            this.point = point;
        }

        public override bool Invoke(Tuple<int, int> elem)
        {
            return Operators.Fst(elem) == Operators.Fst(point) + 1 && !elem.Equals(point) && Operators.Snd(point) == Operators.Snd(elem);
        }
    }

    /// <summary>
    /// Same test as WestNeighbourTestForNorth2B, used when there are no other rectangles.
    /// </summary>
    [Serializable]
    internal class WestNeighbourTestForNorth2BAlone : FSharpFunc<Tuple<int, int>, bool>
    {
        public Tuple<int, int> point;

        internal WestNeighbourTestForNorth2BAlone(Tuple<int, int> point)
        {
            this.point = point;
        }

        public override bool Invoke(Tuple<int, int> elem)
        {
            return Operators.Fst(elem) == Operators.Fst(point) - 1 && !elem.Equals(point) && Operators.Snd(point) == Operators.Snd(elem);
        }
    }

    /// <summary>
    /// Same test as NorthNeighbourTestFor2B, used when there are no other rectangles.
    /// </summary>
    [Serializable]
    internal class NorthNeighbourTestFor2BAlone : FSharpFunc<Tuple<int, int>, bool>
    {
        public Tuple<int, int> point;

        internal NorthNeighbourTestFor2BAlone(Tuple<int, int> point)
        {
            this.point = point;
        }

        public override bool Invoke(Tuple<int, int> elem)
        {
            return Operators.Snd(elem) == Operators.Snd(point) + 1 && !elem.Equals(point) && Operators.Fst(point) == Operators.Fst(elem);
        }
    }

    /// <summary>
    /// Same test as NorthNeighbourTestFor1F, used when there are no other rectangles.
    /// </summary>
    [Serializable]
    internal class NorthNeighbourTestFor1FAlone : FSharpFunc<Tuple<int, int>, bool>
    {
        public Tuple<int, int> point;

        internal NorthNeighbourTestFor1FAlone(Tuple<int, int> point)
        {
            this.point = point;
        }

        public override bool Invoke(Tuple<int, int> elem)
        {
            return Operators.Snd(elem) == Operators.Snd(point) + 1 && Operators.Fst(elem) == Operators.Fst(point) && !elem.Equals(point);
        }
    }

    /// <summary>
    /// Same test as NorthNeighbourTestForEast2B, used when there are no other rectangles.
    /// </summary>
    [Serializable]
    internal class NorthNeighbourTestForEast2BAlone : FSharpFunc<Tuple<int, int>, bool>
    {
        public Tuple<int, int> point;

        internal NorthNeighbourTestForEast2BAlone(Tuple<int, int> point)
        {
            this.point = point;
        }

        public override bool Invoke(Tuple<int, int> elem)
        {
            return Operators.Snd(elem) == Operators.Snd(point) + 1 && !elem.Equals(point) && Operators.Fst(point) == Operators.Fst(elem);
        }
    }

    /// <summary>
    /// Same test as SouthNeighbourTestForEast2B, used when there are no other rectangles.
    /// </summary>
    [Serializable]
    internal class SouthNeighbourTestForEast2BAlone : FSharpFunc<Tuple<int, int>, bool>
    {
        public Tuple<int, int> point;

        internal SouthNeighbourTestForEast2BAlone(Tuple<int, int> point)
        {
            this.point = point;
        }

        public override bool Invoke(Tuple<int, int> elem)
        {
            return Operators.Snd(elem) == Operators.Snd(point) - 1 && !elem.Equals(point) && Operators.Fst(point) == Operators.Fst(elem);
        }
    }

    /// <summary>
    /// Same test as EastNeighbourTestFor2B, used when there are no other rectangles.
    /// </summary>
    [Serializable]
    internal class EastNeighbourTestFor2BAlone : FSharpFunc<Tuple<int, int>, bool>
    {
        public Tuple<int, int> point;

        internal EastNeighbourTestFor2BAlone(Tuple<int, int> point)
        {
            this.point = point;
        }

        public override bool Invoke(Tuple<int, int> elem)
        {
            return Operators.Fst(elem) == Operators.Fst(point) + 1 && !elem.Equals(point) && Operators.Snd(point) == Operators.Snd(elem);
        }
    }

    /// <summary>
    /// Same test as EastNeighbourTestFor1F, used when there are no other rectangles.
    /// </summary>
    [Serializable]
    internal class EastNeighbourTestFor1FAlone : FSharpFunc<Tuple<int, int>, bool>
    {
        public Tuple<int, int> point;

        internal EastNeighbourTestFor1FAlone(Tuple<int, int> point)
        {
            this.point = point;
        }

        public override bool Invoke(Tuple<int, int> elem)
        {
            return Operators.Fst(elem) == Operators.Fst(point) + 1 && Operators.Snd(elem) == Operators.Snd(point) && !elem.Equals(point);
        }
    }

    /// <summary>
    /// Same test as EastNeighbourTestForSouth2B, used when there are no other rectangles.
    /// </summary>
    [Serializable]
    internal class EastNeighbourTestForSouth2BAlone : FSharpFunc<Tuple<int, int>, bool>
    {
        public Tuple<int, int> point;

        internal EastNeighbourTestForSouth2BAlone(Tuple<int, int> point)
        {
            this.point = point;
        }

        public override bool Invoke(Tuple<int, int> elem)
        {
            return Operators.Fst(elem) == Operators.Fst(point) + 1 && !elem.Equals(point) && Operators.Snd(point) == Operators.Snd(elem);
        }
    }

    /// <summary>
    /// Same test as WestNeighbourTestForSouth2B, used when there are no other rectangles.
    /// </summary>
    [Serializable]
    internal class WestNeighbourTestForSouth2BAlone : FSharpFunc<Tuple<int, int>, bool>
    {
        public Tuple<int, int> point;

        internal WestNeighbourTestForSouth2BAlone(Tuple<int, int> point)
        {
            this.point = point;
        }

        public override bool Invoke(Tuple<int, int> elem)
        {
            return Operators.Fst(elem) == Operators.Fst(point) - 1 && !elem.Equals(point) && Operators.Snd(point) == Operators.Snd(elem);
        }
    }

    /// <summary>
    /// Same test as SouthNeighbourTestFor2B, used when there are no other rectangles.
    /// </summary>
    [Serializable]
    internal class SouthNeighbourTestFor2BAlone : FSharpFunc<Tuple<int, int>, bool>
    {
        public Tuple<int, int> point;

        internal SouthNeighbourTestFor2BAlone(Tuple<int, int> point)
        {
            this.point = point;
        }

        public override bool Invoke(Tuple<int, int> elem)
        {
            return Operators.Snd(elem) == Operators.Snd(point) - 1 && !elem.Equals(point) && Operators.Fst(point) == Operators.Fst(elem);
        }
    }

    /// <summary>
    /// Same test as SouthNeighbourTestFor1F, used when there are no other rectangles.
    /// </summary>
    [Serializable]
    internal class SouthNeighbourTestFor1FAlone : FSharpFunc<Tuple<int, int>, bool>
    {
        public Tuple<int, int> point;

        internal SouthNeighbourTestFor1FAlone(Tuple<int, int> point)
        {
            this.point = point;
        }

        public override bool Invoke(Tuple<int, int> elem)
        {
            return Operators.Snd(elem) == Operators.Snd(point) - 1 && Operators.Fst(elem) == Operators.Fst(point) && !elem.Equals(point);
        }
    }

    /// <summary>
    /// Same test as NorthNeighbourTestForWest2B, used when there are no other rectangles.
    /// </summary>
    [Serializable]
    internal class NorthNeighbourTestForWest2BAlone : FSharpFunc<Tuple<int, int>, bool>
    {
        public Tuple<int, int> point;

        internal NorthNeighbourTestForWest2BAlone(Tuple<int, int> point)
        {
            this.point = point;
        }

        public override bool Invoke(Tuple<int, int> elem)
        {
            return Operators.Snd(elem) == Operators.Snd(point) + 1 && !elem.Equals(point) && Operators.Fst(point) == Operators.Fst(elem);
        }
    }

    /// <summary>
    /// Same test as SouthNeighbourTestForWest2B, used when there are no other rectangles.
    /// </summary>
    [Serializable]
    internal class SouthNeighbourTestForWest2BAlone : FSharpFunc<Tuple<int, int>, bool>
    {
        public Tuple<int, int> point;

        internal SouthNeighbourTestForWest2BAlone(Tuple<int, int> point)
        {
            this.point = point;
        }

        public override bool Invoke(Tuple<int, int> elem)
        {
            return Operators.Snd(elem) == Operators.Snd(point) - 1 && !elem.Equals(point) && Operators.Fst(point) == Operators.Fst(elem);
        }
    }

    /// <summary>
    /// Same test as WestNeighbourTestFor2B, used when there are no other rectangles.
    /// </summary>
    [Serializable]
    internal class WestNeighbourTestFor2BAlone : FSharpFunc<Tuple<int, int>, bool>
    {
        public Tuple<int, int> point;

        internal WestNeighbourTestFor2BAlone(Tuple<int, int> point)
        {
            this.point = point;
        }

        public override bool Invoke(Tuple<int, int> elem)
        {
            return Operators.Fst(elem) == Operators.Fst(point) - 1 && !elem.Equals(point) && Operators.Snd(point) == Operators.Snd(elem);
        }
    }

    /// <summary>
    /// Same test as WestNeighbourTestFor1F, used when there are no other rectangles.
    /// </summary>
    [Serializable]
    internal class WestNeighbourTestFor1FAlone : FSharpFunc<Tuple<int, int>, bool>
    {
        public Tuple<int, int> point;

        internal WestNeighbourTestFor1FAlone(Tuple<int, int> point)
        {
            this.point = point;
        }

        public override bool Invoke(Tuple<int, int> elem)
        {
            return Operators.Fst(elem) == Operators.Fst(point) - 1 && Operators.Snd(elem) == Operators.Snd(point) && !elem.Equals(point);
        }
    }

    /// <summary>
    /// Decides the glue type of one side of one cell from the neighbouring cell in that direction:
    /// 2N if another rectangle's grid holds it, 2B if the own grid holds it and the cell lacks at
    /// least one of its two perpendicular neighbours, 1F if the own grid holds it otherwise, else
    /// 0X.
    /// </summary>
    [Serializable]
    internal class GlueTypeDetector : OptimizedClosures.FSharpFunc<Tuple<int, int>[], Tuple<int, int>[][], string>
    {
        /// <summary>
        /// Must be exactly North, East, South or West; any other text leaves the result at 0X.
        /// </summary>
        public string direction;
        public int OriginX;
        public int OriginY;

        internal GlueTypeDetector(string direction, int originX, int originY)
        {
            this.direction = direction;
            this.OriginX = originX;
            this.OriginY = originY;
        }

        /// <summary>
        /// F# represents None as null, so a non-null TryFind result means at least one point passed
        /// the test.
        /// </summary>
        private static bool Exists(FSharpFunc<Tuple<int, int>, bool> test, Tuple<int, int>[] points)
        {
            return ArrayModule.TryFind<Tuple<int, int>>(test, points) != null;
        }

        public override string Invoke(Tuple<int, int>[] grid, Tuple<int, int>[][] otherGrids)
        {
            Tuple<int, int> point = new Tuple<int, int>(OriginX, OriginY);
            // Result when no test succeeds, meaning no cell lies next to this side.
            string glueType = "0X";
            int count = otherGrids.GetLength(0);
            // With other rectangles present, the 2N test runs first; with none, only the 2B and 1F
            // tests apply.
            if (otherGrids.GetLength(0) != 0)
            {
                // Each pass overwrites glueType only when one of its tests succeeds. The 2B and 1F
                // tests read only grid, so they give the same answer on every pass, and a 2N found
                // against one rectangle stays unless grid itself also holds the neighbour cell.
                for (int polygonIndex = 0; polygonIndex <= count - 1; polygonIndex++)
                {
                    if (string.Equals(direction, "North"))
                    {
                        // Example in a 3 by 2 grid with x 0..2 and y 0..1: cell (1,0) has (1,1)
                        // above and both (0,0) and (2,0), so North is 1F; cell (0,0) lacks (-1,0),
                        // so North is 2B; cell (0,1) has nothing above, so North stays 0X.
                        if (Exists(new NorthNeighbourTestFor2N(point), otherGrids[polygonIndex]))
                            glueType = "2N";
                        else if ((!Exists(new EastNeighbourTestForNorth2B(point), grid) || !Exists(new WestNeighbourTestForNorth2B(point), grid)) && Exists(new NorthNeighbourTestFor2B(point), grid))
                            glueType = "2B";
                        else if (Exists(new NorthNeighbourTestFor1F(point), grid))
                            glueType = "1F";
                    }
                    else if (string.Equals(direction, "East"))
                    {
                        if (Exists(new EastNeighbourTestFor2N(point), otherGrids[polygonIndex]))
                            glueType = "2N";
                        else if ((!Exists(new NorthNeighbourTestForEast2B(point), grid) || !Exists(new SouthNeighbourTestForEast2B(point), grid)) && Exists(new EastNeighbourTestFor2B(point), grid))
                            glueType = "2B";
                        else if (Exists(new EastNeighbourTestFor1F(point), grid))
                            glueType = "1F";
                    }
                    else if (string.Equals(direction, "South"))
                    {
                        if (Exists(new SouthNeighbourTestFor2N(point), otherGrids[polygonIndex]))
                            glueType = "2N";
                        else if ((!Exists(new EastNeighbourTestForSouth2B(point), grid) || !Exists(new WestNeighbourTestForSouth2B(point), grid)) && Exists(new SouthNeighbourTestFor2B(point), grid))
                            glueType = "2B";
                        else if (Exists(new SouthNeighbourTestFor1F(point), grid))
                            glueType = "1F";
                    }
                    else if (string.Equals(direction, "West"))
                    {
                        if (Exists(new WestNeighbourTestFor2N(point), otherGrids[polygonIndex]))
                            glueType = "2N";
                        else if ((!Exists(new NorthNeighbourTestForWest2B(point), grid) || !Exists(new SouthNeighbourTestForWest2B(point), grid)) && Exists(new WestNeighbourTestFor2B(point), grid))
                            glueType = "2B";
                        else if (Exists(new WestNeighbourTestFor1F(point), grid))
                            glueType = "1F";
                    }
                }
            }
            else
            {
                // Same order of tests as above without the 2N case, using the Alone predicates.
                if (string.Equals(direction, "North"))
                {
                    if ((!Exists(new EastNeighbourTestForNorth2BAlone(point), grid) || !Exists(new WestNeighbourTestForNorth2BAlone(point), grid)) && Exists(new NorthNeighbourTestFor2BAlone(point), grid))
                        glueType = "2B";
                    else if (Exists(new NorthNeighbourTestFor1FAlone(point), grid))
                        glueType = "1F";
                }
                else if (string.Equals(direction, "East"))
                {
                    if ((!Exists(new NorthNeighbourTestForEast2BAlone(point), grid) || !Exists(new SouthNeighbourTestForEast2BAlone(point), grid)) && Exists(new EastNeighbourTestFor2BAlone(point), grid))
                        glueType = "2B";
                    else if (Exists(new EastNeighbourTestFor1FAlone(point), grid))
                        glueType = "1F";
                }
                else if (string.Equals(direction, "South"))
                {
                    if ((!Exists(new EastNeighbourTestForSouth2BAlone(point), grid) || !Exists(new WestNeighbourTestForSouth2BAlone(point), grid)) && Exists(new SouthNeighbourTestFor2BAlone(point), grid))
                        glueType = "2B";
                    else if (Exists(new SouthNeighbourTestFor1FAlone(point), grid))
                        glueType = "1F";
                }
                else if (string.Equals(direction, "West"))
                {
                    if ((!Exists(new NorthNeighbourTestForWest2BAlone(point), grid) || !Exists(new SouthNeighbourTestForWest2BAlone(point), grid)) && Exists(new WestNeighbourTestFor2BAlone(point), grid))
                        glueType = "2B";
                    else if (Exists(new WestNeighbourTestFor1FAlone(point), grid))
                        glueType = "1F";
                }
            }
            // Always one of 0X, 2N, 2B or 1F.
            return glueType;
        }
    }

    /// <summary>
    /// Partially applies direction and cell and returns a detector waiting for the grid and the
    /// other grids; TileRowBuilder supplies all four arguments at once through InvokeFast.
    /// </summary>
    [Serializable]
    internal class GlueTypeDetectorFactory : OptimizedClosures.FSharpFunc<string, Tuple<int, int>, FSharpFunc<Tuple<int, int>[], FSharpFunc<Tuple<int, int>[][], string>>>
    {
        internal GlueTypeDetectorFactory()
        {
        }

        public override FSharpFunc<Tuple<int, int>[], FSharpFunc<Tuple<int, int>[][], string>> Invoke(string direction, Tuple<int, int> point)
        {
            return new GlueTypeDetector(direction, point.Item1, point.Item2);
        }
    }

    /// <summary>
    /// Yields BaseX, BaseX - 1, and so on down to BaseX - |Distance|, which is |Distance| + 1
    /// values.
    /// </summary>
    [Serializable]
    internal sealed class DescendingXSequenceFromX0 : IEnumerable<int>
    {
        public int BaseX;
        public int Distance;

        internal DescendingXSequenceFromX0(int baseX, int distance)
        {
            this.BaseX = baseX;
            this.Distance = distance;
        }

        public IEnumerator<int> GetEnumerator()
        {
            // Math.Abs makes the count independent of Distance's sign; XRangeBuilder passes a
            // negative Distance here.
            for (int index = 0; index <= Math.Abs(Distance); index++)
                yield return BaseX - index;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// Yields BaseX down to BaseX - |Distance|; XRangeBuilder uses it with x1 and a non-negative
    /// Distance.
    /// </summary>
    [Serializable]
    internal sealed class DescendingXSequenceFromX1 : IEnumerable<int>
    {
        public int BaseX;
        public int Distance;

        internal DescendingXSequenceFromX1(int baseX, int distance)
        {
            this.BaseX = baseX;
            this.Distance = distance;
        }

        public IEnumerator<int> GetEnumerator()
        {
            for (int index = 0; index <= Math.Abs(Distance); index++)
                yield return BaseX - index;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    [Serializable]
    internal class XRangeBuilder : OptimizedClosures.FSharpFunc<int, int, FSharpList<int>>
    {
        internal XRangeBuilder()
        {
        }

        /// <summary>
        /// Always yields the larger end first. Example: x0 = 0, x1 = 3 gives [3,2,1,0]; x0 = 3, x1
        /// = 0 gives distance -3, starts at x0 and also gives [3,2,1,0]; x0 equal to x1 gives that
        /// single value.
        /// </summary>
        public override FSharpList<int> Invoke(int x0, int x1)
        {
            int distance = x1 - x0;
            if (distance < 0)
                return SeqModule.ToList<int>(new DescendingXSequenceFromX0(x0, distance));
            return SeqModule.ToList<int>(new DescendingXSequenceFromX1(x1, distance));
        }
    }

    /// <summary>
    /// Yields BaseY down to BaseY - |Distance|, |Distance| + 1 values; YRangeBuilder uses it with
    /// y0 when Distance is negative.
    /// </summary>
    [Serializable]
    internal sealed class DescendingYSequenceFromY0 : IEnumerable<int>
    {
        public int BaseY;
        public int Distance;

        internal DescendingYSequenceFromY0(int baseY, int distance)
        {
            this.BaseY = baseY;
            this.Distance = distance;
        }

        public IEnumerator<int> GetEnumerator()
        {
            for (int index = 0; index <= Math.Abs(Distance); index++)
                yield return BaseY - index;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// Yields BaseY down to BaseY - |Distance|; YRangeBuilder uses it with y1 and a non-negative
    /// Distance.
    /// </summary>
    [Serializable]
    internal sealed class DescendingYSequenceFromY1 : IEnumerable<int>
    {
        public int BaseY;
        public int Distance;

        internal DescendingYSequenceFromY1(int baseY, int distance)
        {
            this.BaseY = baseY;
            this.Distance = distance;
        }

        public IEnumerator<int> GetEnumerator()
        {
            for (int index = 0; index <= Math.Abs(Distance); index++)
                yield return BaseY - index;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    [Serializable]
    internal class YRangeBuilder : OptimizedClosures.FSharpFunc<int, int, FSharpList<int>>
    {
        internal YRangeBuilder()
        {
        }

        /// <summary>
        /// Always yields the larger end first. Example: y0 = 1, y1 = 4 gives [4,3,2,1]; y0 = 4, y1
        /// = 1 gives the same list.
        /// </summary>
        public override FSharpList<int> Invoke(int y0, int y1)
        {
            int distance = y1 - y0;
            if (distance < 0)
                return SeqModule.ToList<int>(new DescendingYSequenceFromY0(y0, distance));
            return SeqModule.ToList<int>(new DescendingYSequenceFromY1(y1, distance));
        }
    }

    /// <summary>
    /// Maps an index to the edge point (side[index], FixedY); indexing an F# list walks from its
    /// head, so building a whole edge costs time that grows with the square of its length.
    /// </summary>
    [Serializable]
    internal class HorizontalEdgePoint : FSharpFunc<int, Tuple<int, int>>
    {
        public int FixedY;
        public FSharpList<int> side;

        internal HorizontalEdgePoint(int fixedY, FSharpList<int> side)
        {
            this.FixedY = fixedY;
            this.side = side;
        }

        public override Tuple<int, int> Invoke(int index)
        {
            return new Tuple<int, int>(side[index], FixedY);
        }
    }

    /// <summary>
    /// Maps an index to the edge point (FixedX, side[index]) for a vertical edge.
    /// </summary>
    [Serializable]
    internal class VerticalEdgePoint : FSharpFunc<int, Tuple<int, int>>
    {
        public int FixedX;
        public FSharpList<int> side;

        internal VerticalEdgePoint(int fixedX, FSharpList<int> side)
        {
            this.FixedX = fixedX;
            this.side = side;
        }

        public override Tuple<int, int> Invoke(int index)
        {
            return new Tuple<int, int>(FixedX, side[index]);
        }
    }

    /// <summary>
    /// Splits a polygon into the points of its first four edges, each edge listed from its higher
    /// coordinate down.
    /// </summary>
    [Serializable]
    internal class BorderBuilder : FSharpFunc<Tuple<int, int>[], Tuple<int, int>[][]>
    {
        public FSharpFunc<int, FSharpFunc<int, FSharpList<int>>> createXside;
        public FSharpFunc<int, FSharpFunc<int, FSharpList<int>>> createYside;

        internal BorderBuilder(FSharpFunc<int, FSharpFunc<int, FSharpList<int>>> createXside, FSharpFunc<int, FSharpFunc<int, FSharpList<int>>> createYside)
        {
            this.createXside = createXside;
            this.createYside = createYside;
        }

        /// <summary>
        /// Needs at least four vertices, or reading closedVertices[4] throws; only the first four
        /// edges are walked, whatever the vertex count.
        /// </summary>
        public override Tuple<int, int>[][] Invoke(Tuple<int, int>[] vertices)
        {
            Tuple<int, int>[][] borders = new Tuple<int, int>[0][];
            // Repeating the first vertex at the end closes the polygon, so the fourth edge runs
            // from the fourth vertex back to the first.
            Tuple<int, int>[] closedVertices = ArrayModule.Append<Tuple<int, int>>(vertices, new Tuple<int, int>[] { vertices[0] });
            int count = closedVertices.Length;
            // count - 1 is the number of input vertices.
            tilingTools.conWindow.addText(string.Concat("Determining " + (count - 1).ToString(CultureInfo.InvariantCulture), " borders..."));
            Tuple<int, int>[] border = new Tuple<int, int>[0];
            for (int k = 1; k <= 4; k++)
            {
                tilingTools.conTextAdd(string.Concat("Determining border " + k.ToString(CultureInfo.InvariantCulture), "..."));
                int x0 = Operators.Fst(closedVertices[k - 1]);
                int y0 = Operators.Snd(closedVertices[k - 1]);
                int x1 = Operators.Fst(closedVertices[k]);
                int y1 = Operators.Snd(closedVertices[k]);
                // A horizontal edge gives points at y0 with x running from the larger end down,
                // e.g. (0,1) to (2,1) gives (2,1),(1,1),(0,1).
                if (x0 != x1 && y0 == y1)
                {
                    FSharpList<int> side = FSharpFunc<int, int>.InvokeFast<FSharpList<int>>(createXside, x0, x1);
                    border = ArrayModule.Initialize<Tuple<int, int>>(side.Length, new HorizontalEdgePoint(y0, side));
                }
                else if (x0 == x1)
                {
                    FSharpList<int> side = FSharpFunc<int, int>.InvokeFast<FSharpList<int>>(createYside, y0, y1);
                    border = ArrayModule.Initialize<Tuple<int, int>>(side.Length, new VerticalEdgePoint(x0, side));
                }
                // When an edge is neither horizontal nor vertical, border still holds the previous
                // edge's points (empty before the first), and that array is appended again.
                borders = ArrayModule.Append<Tuple<int, int>[]>(borders, new Tuple<int, int>[][] { border });
            }
            // Written to standard output through printfn, not to the console window.
            ExtraTopLevelOperators.PrintFormatLine<FSharpFunc<Tuple<int, int>[][], Unit>>(new PrintfFormat<FSharpFunc<Tuple<int, int>[][], Unit>, TextWriter, Unit, Unit, Tuple<int, int>[][]>("borders: %A")).Invoke(borders);
            return borders;
        }
    }

    /// <summary>
    /// Maps an index to the cell (FixedX, side[index]) within one grid column.
    /// </summary>
    [Serializable]
    internal class GridColumnPoint : FSharpFunc<int, Tuple<int, int>>
    {
        public int FixedX;
        public FSharpList<int> side;

        internal GridColumnPoint(int fixedX, FSharpList<int> side)
        {
            this.FixedX = fixedX;
            this.side = side;
        }

        public override Tuple<int, int> Invoke(int index)
        {
            return new Tuple<int, int>(FixedX, side[index]);
        }
    }

    /// <summary>
    /// Fills a rectangle column by column between its top and bottom borders; both must list x from
    /// high to low with equal lengths, as XRangeBuilder gives, or indexing borders[2] throws.
    /// </summary>
    [Serializable]
    internal class GridProducer : FSharpFunc<Tuple<int, int>[][], Tuple<int, int>[]>
    {
        public FSharpFunc<int, FSharpFunc<int, FSharpList<int>>> createYside;

        internal GridProducer(FSharpFunc<int, FSharpFunc<int, FSharpList<int>>> createYside)
        {
            this.createYside = createYside;
        }

        public override Tuple<int, int>[] Invoke(Tuple<int, int>[][] borders)
        {
            // One column per point on the top border.
            int count = borders[0].GetLength(0);
            Tuple<int, int>[] grid = new Tuple<int, int>[0];
            for (int d = 0; d <= count - 1; d++)
            {
                // Pairs the d-th bottom point with the d-th top point; for an axis-aligned
                // rectangle they share x.
                int x0 = Operators.Fst(borders[2][d]);
                int y0 = Operators.Snd(borders[2][d]);
                int x1 = Operators.Fst(borders[0][d]);
                int y1 = Operators.Snd(borders[0][d]);
                if (x0 == x1)
                {
                    // Example: bottom (2,0) and top (2,1) give the column (2,1),(2,0); a full 3 by
                    // 2 rectangle yields (2,1),(2,0),(1,1),(1,0),(0,1),(0,0).
                    FSharpList<int> side = FSharpFunc<int, int>.InvokeFast<FSharpList<int>>(createYside, y0, y1);
                    Tuple<int, int>[] column = ArrayModule.Initialize<Tuple<int, int>>(side.Length, new GridColumnPoint(x0, side));
                    grid = ArrayModule.Append<Tuple<int, int>>(grid, column);
                }
                else
                {
                    // A column whose ends differ in x is left out and only logged.
                    tilingTools.conTextAdd("error in assumption of order.");
                }
            }
            return grid;
        }
    }

    /// <summary>
    /// Keeps every row that is not structurally equal to Rows[Index]; F# generic equality compares
    /// arrays element by element, not by reference.
    /// </summary>
    [Serializable]
    internal class NotEqualToRowFilter : FSharpFunc<Tuple<int, int>[], bool>
    {
        public Tuple<int, int>[][] Rows;
        public int Index;

        internal NotEqualToRowFilter(Tuple<int, int>[][] rows, int index)
        {
            this.Rows = rows;
            this.Index = index;
        }

        public override bool Invoke(Tuple<int, int>[] elem)
        {
            return !LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<Tuple<int, int>[]>(elem, Rows[Index]);
        }
    }

    /// <summary>
    /// Composes BorderBuilder and GridProducer so each other rectangle can be mapped straight to
    /// its grid.
    /// </summary>
    [Serializable]
    internal class BorderToGridPipeline : FSharpFunc<Tuple<int, int>[], Tuple<int, int>[]>
    {
        public FSharpFunc<Tuple<int, int>[], Tuple<int, int>[][]> drawBorders;
        public FSharpFunc<Tuple<int, int>[][], Tuple<int, int>[]> produceGrid;

        internal BorderToGridPipeline(FSharpFunc<Tuple<int, int>[], Tuple<int, int>[][]> drawBorders, FSharpFunc<Tuple<int, int>[][], Tuple<int, int>[]> produceGrid)
        {
            this.drawBorders = drawBorders;
            this.produceGrid = produceGrid;
        }

        public override Tuple<int, int>[] Invoke(Tuple<int, int>[] elem)
        {
            return produceGrid.Invoke(drawBorders.Invoke(elem));
        }
    }

    /// <summary>
    /// Builds one tile row for a cell, holding the rectangle index, the cell's own grid and the
    /// other rectangles' grids for the glue tests.
    /// </summary>
    [Serializable]
    internal class TileRowBuilder : FSharpFunc<Tuple<int, int>, string[]>
    {
        public FSharpFunc<string, FSharpFunc<Tuple<int, int>, FSharpFunc<Tuple<int, int>[], FSharpFunc<Tuple<int, int>[][], string>>>> detGlueType;
        public int Index;
        public Tuple<int, int>[] grid;
        public Tuple<int, int>[][] otherGrids;

        internal TileRowBuilder(FSharpFunc<string, FSharpFunc<Tuple<int, int>, FSharpFunc<Tuple<int, int>[], FSharpFunc<Tuple<int, int>[][], string>>>> detGlueType, int index, Tuple<int, int>[] grid, Tuple<int, int>[][] otherGrids)
        {
            this.detGlueType = detGlueType;
            this.Index = index;
            this.grid = grid;
            this.otherGrids = otherGrids;
        }

        /// <summary>
        /// Layout: 0 is the name, 1 and 2 are x and y as invariant-culture strings, 3 to 6 are the
        /// North, East, South and West glue types.
        /// </summary>
        public override string[] Invoke(Tuple<int, int> point)
        {
            string[] row = new string[7];
            // Index is the rectangle's position in the input, giving names B0, B1, and so on;
            // these names are separate from the B glue labels.
            row[0] = string.Concat("B", Index.ToString(CultureInfo.InvariantCulture));
            row[1] = Operators.Fst(point).ToString(CultureInfo.InvariantCulture);
            row[2] = Operators.Snd(point).ToString(CultureInfo.InvariantCulture);
            // Four detector calls, one per direction, each scanning the grids again.
            row[3] = FSharpFunc<string, Tuple<int, int>>.InvokeFast<Tuple<int, int>[], Tuple<int, int>[][], string>(detGlueType, "North", point, grid, otherGrids);
            row[4] = FSharpFunc<string, Tuple<int, int>>.InvokeFast<Tuple<int, int>[], Tuple<int, int>[][], string>(detGlueType, "East", point, grid, otherGrids);
            row[5] = FSharpFunc<string, Tuple<int, int>>.InvokeFast<Tuple<int, int>[], Tuple<int, int>[][], string>(detGlueType, "South", point, grid, otherGrids);
            row[6] = FSharpFunc<string, Tuple<int, int>>.InvokeFast<Tuple<int, int>[], Tuple<int, int>[][], string>(detGlueType, "West", point, grid, otherGrids);
            return row;
        }
    }

    /// <summary>
    /// Matches the row directly above the cell whose South glue type equals the cell's North glue
    /// type; coordinates are compared as text, so they must be written the way TileRowBuilder
    /// writes them.
    /// </summary>
    [Serializable]
    internal class TileAboveMatcher : FSharpFunc<string[], bool>
    {
        public string currTileX;
        public string currTileY;
        public string currTileGlue;

        internal TileAboveMatcher(string currTileX, string currTileY, string currTileGlue)
        {
            this.currTileX = currTileX;
            this.currTileY = currTileY;
            this.currTileGlue = currTileGlue;
        }

        public override bool Invoke(string[] elem)
        {
            return string.Equals(elem[5], currTileGlue)
                && string.Equals(elem[1], currTileX)
                && string.Equals(elem[2], (LanguagePrimitives.ParseInt32(currTileY) + 1).ToString(CultureInfo.InvariantCulture));
        }
    }

    /// <summary>
    /// Matches the row directly to the right of the cell whose West glue type equals the cell's
    /// East glue type.
    /// </summary>
    [Serializable]
    internal class TileRightMatcher : FSharpFunc<string[], bool>
    {
        public string currTileX;
        public string currTileY;
        public string currTileGlue;

        internal TileRightMatcher(string currTileX, string currTileY, string currTileGlue)
        {
            this.currTileX = currTileX;
            this.currTileY = currTileY;
            this.currTileGlue = currTileGlue;
        }

        public override bool Invoke(string[] elem)
        {
            return string.Equals(elem[6], currTileGlue)
                && string.Equals(elem[1], (LanguagePrimitives.ParseInt32(currTileX) + 1).ToString(CultureInfo.InvariantCulture))
                && string.Equals(elem[2], currTileY);
        }
    }

    /// <summary>
    /// Matches the row directly below the cell whose North glue type equals the cell's South glue
    /// type.
    /// </summary>
    [Serializable]
    internal class TileBelowMatcher : FSharpFunc<string[], bool>
    {
        public string currTileX;
        public string currTileY;
        public string currTileGlue;

        internal TileBelowMatcher(string currTileX, string currTileY, string currTileGlue)
        {
            this.currTileX = currTileX;
            this.currTileY = currTileY;
            this.currTileGlue = currTileGlue;
        }

        public override bool Invoke(string[] elem)
        {
            return string.Equals(elem[3], currTileGlue)
                && string.Equals(elem[1], currTileX)
                && string.Equals(elem[2], (LanguagePrimitives.ParseInt32(currTileY) - 1).ToString(CultureInfo.InvariantCulture));
        }
    }

    /// <summary>
    /// Matches the row directly to the left of the cell whose East glue type equals the cell's West
    /// glue type.
    /// </summary>
    [Serializable]
    internal class TileLeftMatcher : FSharpFunc<string[], bool>
    {
        public string currTileX;
        public string currTileY;
        public string currTileGlue;

        internal TileLeftMatcher(string currTileX, string currTileY, string currTileGlue)
        {
            this.currTileX = currTileX;
            this.currTileY = currTileY;
            this.currTileGlue = currTileGlue;
        }

        public override bool Invoke(string[] elem)
        {
            return string.Equals(elem[4], currTileGlue)
                && string.Equals(elem[1], (LanguagePrimitives.ParseInt32(currTileX) - 1).ToString(CultureInfo.InvariantCulture))
                && string.Equals(elem[2], currTileY);
        }
    }

    /// <summary>
    /// Finds the row facing a cell's side with the matching opposite glue type, returning the first
    /// match in table order.
    /// </summary>
    [Serializable]
    internal class MatchingTileIndexFinder : OptimizedClosures.FSharpFunc<string, string, string, string, string[][], int>
    {
        internal MatchingTileIndexFinder()
        {
        }

        /// <summary>
        /// Returns 0 without searching when the glue is 0X; FindIndex throws KeyNotFoundException
        /// when no row matches, and an unknown side name raises an exception through failwith.
        /// </summary>
        public override int Invoke(string side, string currTileX, string currTileY, string currTileGlue, string[][] tiles)
        {
            int index = 0;
            if (!string.Equals(currTileGlue, "0X"))
            {
                if (string.Equals(side, "North"))
                    index = ArrayModule.FindIndex<string[]>(new TileAboveMatcher(currTileX, currTileY, currTileGlue), tiles);
                else if (string.Equals(side, "East"))
                    index = ArrayModule.FindIndex<string[]>(new TileRightMatcher(currTileX, currTileY, currTileGlue), tiles);
                else if (string.Equals(side, "South"))
                    index = ArrayModule.FindIndex<string[]>(new TileBelowMatcher(currTileX, currTileY, currTileGlue), tiles);
                else if (string.Equals(side, "West"))
                    index = ArrayModule.FindIndex<string[]>(new TileLeftMatcher(currTileX, currTileY, currTileGlue), tiles);
                else
                    Operators.FailWith<Unit>("No glue side specified.");
            }
            return index;
        }
    }

    /// <summary>
    /// Maps a row index to a fresh row with the name, x and y of finalTiles and empty strings for
    /// the four glue labels.
    /// </summary>
    [Serializable]
    internal class TileRowFromCoordinates : FSharpFunc<int, string[]>
    {
        public string[][] finalTiles;

        internal TileRowFromCoordinates(string[][] finalTiles)
        {
            this.finalTiles = finalTiles;
        }

        public override string[] Invoke(int elem)
        {
            // A new array per row, so writing glue labels into it leaves finalTiles unchanged.
            return new string[] { finalTiles[elem][0], finalTiles[elem][1], finalTiles[elem][2], "", "", "", "" };
        }
    }
}
