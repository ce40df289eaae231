/*
 * Holds fixed integer-coordinate shapes and, on first use of the class, runs a pipeline once. It
 * finds vertices in Wrapper.inputBinMatrix, prints Wrapper.vertices, gift-wraps those with
 * Wrapper.threshold, splits Wrapper.giftVerts into rectangles, and sorts Wrapper.rects before
 * building tiles. Each step reads its input from Wrapper, not from the results stored here.
 */
using System;
using System.IO;
using Microsoft.FSharp.Core;

namespace DnaTiling
{
    // precomputed shape data for the tiling pipeline
    internal static class TilingData
    {
        /// <summary>
        /// Twenty vertices; each one differs from the next in exactly one coordinate, so every edge
        /// is axis-aligned. The last point (0,5) closes back to (0,0).
        /// </summary>
        internal static readonly Tuple<int, int>[] GiftWrapVertices = new Tuple<int, int>[]
        {
            Tuple.Create(0, 0),
            Tuple.Create(1, 0),
            Tuple.Create(1, 1),
            Tuple.Create(2, 1),
            Tuple.Create(2, 2),
            Tuple.Create(3, 2),
            Tuple.Create(3, 1),
            Tuple.Create(4, 1),
            Tuple.Create(4, 2),
            Tuple.Create(5, 2),
            Tuple.Create(5, 0),
            Tuple.Create(6, 0),
            Tuple.Create(6, 2),
            Tuple.Create(7, 2),
            Tuple.Create(7, 3),
            Tuple.Create(6, 3),
            Tuple.Create(6, 4),
            Tuple.Create(7, 4),
            Tuple.Create(7, 5),
            Tuple.Create(0, 5)
        };

        /// <summary>
        /// Each rectangle is four corners in no shared order. The first spans x 0..5 and y 0..4,
        /// the second x 0..5 and y 5..9, and the third x 6..9 and y 0..6.
        /// </summary>
        internal static readonly Tuple<int, int>[][] CreateTilesRectangles = new Tuple<int, int>[][]
        {
            new Tuple<int, int>[] { Tuple.Create(5, 4), Tuple.Create(5, 0), Tuple.Create(0, 0), Tuple.Create(0, 4) },
            new Tuple<int, int>[] { Tuple.Create(0, 9), Tuple.Create(5, 5), Tuple.Create(5, 9), Tuple.Create(0, 5) },
            new Tuple<int, int>[] { Tuple.Create(6, 6), Tuple.Create(6, 0), Tuple.Create(9, 6), Tuple.Create(9, 0) }
        };

        /// <summary>
        /// These span x 0..10 with y 0..4, and x 0..3 with y 5..11.
        /// </summary>
        internal static readonly Tuple<int, int>[][] LRectangles = new Tuple<int, int>[][]
        {
            new Tuple<int, int>[] { Tuple.Create(10, 4), Tuple.Create(10, 0), Tuple.Create(0, 0), Tuple.Create(0, 4) },
            new Tuple<int, int>[] { Tuple.Create(3, 5), Tuple.Create(0, 5), Tuple.Create(0, 11), Tuple.Create(3, 11) }
        };

        internal static readonly int[,] BinMatrix = new int[,] { { 1, 1 }, { 1, 1 } };

        internal static readonly Tuple<int, int>[] FoundVertices;
        internal static readonly Tuple<int, int>[] WrappedPolygon;
        internal static readonly Tuple<int, int>[][] RectangleSet;
        internal static readonly string[][] TileSet;
        internal static int PendingCount;

        static TilingData()
        {
            // The static constructor runs before any member is first used. If any step throws,
            // every later access to TilingData fails with TypeInitializationException.
            FoundVertices = RectLibrary.findVertices.VertexFind(Wrapper.inputBinMatrix);

            // print the vertices found for the input matrix
            ExtraTopLevelOperators.PrintFormatLine<FSharpFunc<Tuple<int, int>[], Unit>>(
                new PrintfFormat<FSharpFunc<Tuple<int, int>[], Unit>, TextWriter, Unit, Unit, Tuple<int, int>[]>("%A"))
                .Invoke(Wrapper.vertices);

            WrappedPolygon = producePolygon.giftWrap(Wrapper.vertices, Wrapper.threshold);
            RectangleSet = RectangulateOld.SplitIntoRectangles(Wrapper.giftVerts, Wrapper.inputBinMatrix);
            // Tiles are built from the sorted vertex order, not from Wrapper.rects directly.
            TileSet = tilingTools.createTiles(tilingTools.sortVertices(Wrapper.rects));
        }
    }
}
