/*
 * Splits a tiled shape into rectangles, checks perimeter ordering and rectangulations, and
 * rebuilds a labelled grid from rectangle outlines. SplitIntoRectangles traces the shape's
 * perimeter and builds candidate vertical and horizontal rectangle lists from a filtered subset of
 * its vertices. It chooses split lines from the index array returned by MinimumIndependentSet.
 * Each split line is cut into the polygon that holds it, and every resulting polygon is then
 * rectangulated. checkRectangulate relies on checkPerimeter, through EmptyEdgeListTest, before it
 * looks at vertex counts or vertex classes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

public static partial class Rectangulate
{
    /// <summary>
    /// Polygons are kept as arrays of integer triples until the last step, which maps each one
    /// through ChordlessRectangulateFunction and concatenates the results into pairs.
    /// </summary>
    public static Tuple<int, int>[][] SplitIntoRectangles(int[,] tiledShape)
    {
        Tuple<int, int, int>[] perimeterList = TracePerimeter(tiledShape);
        Tuple<int, int, int>[] concaveVertices = ArrayModule.Filter(new ConcaveVertexFilter(), perimeterList);
        FSharpTypeFunc getFullRectanglesList = new PerimeterSpecializer(perimeterList);
        // The perimeter-specialised function is specialised twice to int, then cast to a curried
        // function that takes the vertex array, two key functions and two direction triples.
        var fullRectanglesList = (FSharpFunc<Tuple<int, int, int>[], FSharpFunc<FSharpFunc<Tuple<int, int, int>, int>, FSharpFunc<FSharpFunc<Tuple<int, int, int>, int>, FSharpFunc<Tuple<int, int, int>, FSharpFunc<Tuple<int, int, int>, Tuple<int, int, int>[][]>>>>>)((FSharpTypeFunc)getFullRectanglesList.Specialize<int>()).Specialize<int>();
        // The vertical and horizontal passes use the same function, but the key functions are
        // swapped and the direction triples (0,1,0) and (1,0,0) are given in opposite order.
        Tuple<int, int, int>[][] verticalRectangleList = FSharpFunc<Tuple<int, int, int>[], FSharpFunc<Tuple<int, int, int>, int>>.InvokeFast(fullRectanglesList, concaveVertices, new ProjectionXKey(), new ProjectionYKey(), new Tuple<int, int, int>(0, 1, 0), new Tuple<int, int, int>(1, 0, 0));
        Tuple<int, int, int>[][] horizontalRectangleList = FSharpFunc<Tuple<int, int, int>[], FSharpFunc<Tuple<int, int, int>, int>>.InvokeFast(fullRectanglesList, concaveVertices, new ProjectionYSelector(), new ProjectionXSelector(), new Tuple<int, int, int>(1, 0, 0), new Tuple<int, int, int>(0, 1, 0));
        // Each list is re-expressed as int arrays computed against the other list, so both
        // mappings need the two full lists to exist first.
        int[][] newVerticalRectangleList = ArrayModule.Map(new OverlapCandidates(horizontalRectangleList, new ElementKeyX(), new ElementKeyY()), verticalRectangleList);
        int[][] newHorizontalRectangleList = ArrayModule.Map(new ColumnIndexMapper(verticalRectangleList, new ColumnKeySelector(), new ColumnValueSelector()), horizontalRectangleList);
        // The returned ints index the concatenation of the vertical and horizontal lists, and
        // ConcatenatedGrid turns each index back into a split line.
        int[] minimumIndependantList = MinimumIndependentSet(newVerticalRectangleList, newHorizontalRectangleList);
        Tuple<int, int, int>[][] splitLines = ArrayModule.Map(new ConcatenatedGrid(verticalRectangleList, horizontalRectangleList), minimumIndependantList);
        // Splitting starts with the whole perimeter as the only polygon and replaces one polygon
        // per split line.
        Tuple<int, int, int>[][] rectangles = new Tuple<int, int, int>[][] { perimeterList };
        foreach (Tuple<int, int, int>[] splitLine in splitLines)
        {
            Tuple<int, int, int> startPoint = splitLine[0];
            Tuple<int, int, int> endPoint = splitLine[1];
            Tuple<int, int, int>[][] currentRectangles = rectangles;
            // The fold starts at -1 and uses the end point to search the candidates that
            // pointIsInRectangle gives for the start point.
            int rectangleIndex = ArrayModule.Fold<int, int>(new FirstPointInRectangle(endPoint, currentRectangles), -1, pointIsInRectangle(currentRectangles, startPoint.Item1, startPoint.Item2, startPoint.Item3));
            // The pieces are appended before the old polygon is removed, so rectangleIndex still
            // points at that polygon during removal. For example, [A,B] split at index 0 becomes
            // [A,B,A1,A2] and then [B,A1,A2].
            rectangles = ArrayModule.Append(rectangles, DrawSplitLine(startPoint.Item1, startPoint.Item2, startPoint.Item3, endPoint.Item1, endPoint.Item2, endPoint.Item3, rectangles[rectangleIndex]));
            rectangles = ArrayModule.Append(ArrayModule.Sub(rectangles, 0, rectangleIndex), ArrayModule.Sub(rectangles, rectangleIndex + 1, rectangles.Length - rectangleIndex - 1));
        }
        return ArrayModule.Collect(new CollectFlattener(), ArrayModule.Map(new ChordlessRectangulateFunction(), rectangles));
    }

    /// <summary>
    /// Checks the perimeter of the rectangle for correct ordering to ensure program gives correct outputs
    /// </summary>
    /// <returns>true if correct ordering has been achieved, else false.</returns>
    public static bool checkPerimeter(Tuple<int, int>[] list)
    {
        // wrapIndex reads the list with wrapping, so the element after the last is the first.
        FSharpFunc<int, int> wrapIndex = new ListIndexReader(list);
        FSharpFunc<Tuple<int, int>, FSharpFunc<Tuple<int, int>, Tuple<int, int>>> differenceDimension = new CurryPoint();
        int minimumValue = ArrayModule.Min(ArrayModule.Map(new FirstItemSelector(), list));
        int[] minimumValueIndices = ArrayModule.Filter(new IndexAtMinimumFilter(list, minimumValue), Enumerable.Range(0, list.Length).ToArray());
        int minimumXValue = ArrayModule.Min(ArrayModule.Map(new PointX(list), minimumValueIndices));
        // When several indices share both minima, the first one in list order is taken as the
        // start vertex.
        int minimumValueIndex = ArrayModule.Filter(new IndexAtMinValueFilter(list, minimumXValue), minimumValueIndices)[0];
        bool greaterOrLess = ArrayModule.Fold<int, bool>(new AdjacencyFolder(list, wrapIndex, differenceDimension), true, Enumerable.Range(0, list.Length).ToArray());
        // With start (0,0) and next element (1,0), the difference 1 - 0 equals 1, so the list
        // counts as connected. A next element of (0,1) gives 0 and fails.
        bool isConnected = (list[wrapIndex.Invoke(minimumValueIndex + 1)].Item1 - list[minimumValueIndex].Item1) == 1;
        // Both messages can print for one list, and the method returns true only when both checks
        // pass.
        if (!greaterOrLess)
            Console.WriteLine("Elements are not spaced next to each other");
        if (!isConnected)
            Console.WriteLine("Some elements are ordered incorrectly");
        if (greaterOrLess)
            return isConnected;

        return false;
    }

    public static bool checkPerimeter2(Tuple<int, int, int>[] list)
    {
        return checkPerimeter(ArrayModule.Map(new TripleToPair(), list));
    }

    /// <summary>
    /// Takes a group of 2D coordinates written as loop back paths and compiles them into rectangles.
    /// </summary>
    /// <returns>A two-dimensional array of ints size n x m, such that each value is in a position corresponding to the rectangle which created it.</returns>
    public static int[,] reconstructRectangulation(Tuple<int, int>[][] perimeterList)
    {
        FSharpList<FSharpList<int>>[] listOfInterceptedXValues = ArrayModule.Map(new ExtremeCoordinates(), perimeterList);

        int numberOfRows = ArrayModule.Max(ArrayModule.Map(new ExtractFirstOfSecond(), listOfInterceptedXValues));
        int numberOfColumn = ArrayModule.Max(ArrayModule.Map(new ExtractSecondOfSecond(), listOfInterceptedXValues));

        Tuple<int, int>[][] rectangulationByColumn = ArrayModule.Map(new GridPointsPerDimension(listOfInterceptedXValues), Enumerable.Range(0, perimeterList.Length).ToArray());

        // The grid is zero-filled, so 0 marks cells no rectangle covers.
        int[,] rectangulation = Array2DModule.ZeroCreate<int>(numberOfRows, numberOfColumn);

        for (int i = 0; i < rectangulationByColumn.Length; ++i)
        {
            for (int j = 0; j < rectangulationByColumn[i].Length; ++j)
            {
                // Rectangle i is written as label i+1, keeping labels apart from the zero fill.
                // Where rectangles overlap, the one later in the array wins. Coordinates must be
                // below the row and column maxima, or the write throws.
                rectangulation[Operators.Fst(rectangulationByColumn[i][j]), Operators.Snd(rectangulationByColumn[i][j])] = (i + 1);
            }
        }

        return rectangulation;
    }

    /// <summary>
    /// Checks whether a list of positions within the board are a full rectangle without any breaks
    /// </summary>
    /// <returns>Returns true if rectangulation is successful within the function, otherwise returns false</returns>
    public static bool checkRectangulate(Tuple<int, int>[][] rectList)
    {
        // A list that fails checkPerimeter is rejected without calling IssueError, although
        // checkPerimeter itself prints its messages.
        if (ArrayModule.Exists(new EmptyEdgeListTest(), rectList))
            return false;
        if (ArrayModule.Exists(new TooFewPoints(), rectList))
        {
            IssueError("Less than 4 vertices");
            return false;
        }
        FSharpFunc<Tuple<int, int>, FSharpFunc<Tuple<int, int>, FSharpFunc<Tuple<int, int>, int>>> checkPointInsideRectangle = new CrossProductComputer();
        Tuple<int, int, int>[][] pointsInsideRectangle = ArrayModule.Map(new ClassifyVertices(checkPointInsideRectangle), rectList);
        // Any rectangle whose classified vertices include code three makes the whole
        // rectangulation fail.
        if (ArrayModule.Exists(new ContainsCodeThree(), pointsInsideRectangle))
        {
            IssueError("List contains a non-rectangle");
            return false;
        }

        return true;
    }

    /// <summary>
    /// Exists uses this to return true as soon as any outline fails checkPerimeter.
    /// </summary>
    [Serializable]
    internal class EmptyEdgeListTest : FSharpFunc<Tuple<int, int>[], bool>
    {
        public override bool Invoke(Tuple<int, int>[] r)
        {
            return !checkPerimeter(r);
        }
    }
}
