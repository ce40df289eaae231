/*
 * Converts between tile matrices, vertex grids and point lists, and derives outlines from them.
 * TracePerimeter chains the pieces: the tile matrix becomes a vertex grid
 * (TileMatrixToVertexMatrix), then a flat point list (MatrixToVertexList), whose hull from
 * GrahamScan supplies the corners between which each side is traced on a bordered copy of the
 * tiles. FindConcaveVetices reuses the same vertex list and bordered matrix to test each point of
 * a traced perimeter. SplitPathBetweenPoints, pointIsInList and pointIsInRectangle query such
 * point paths, and ListToMatrix turns a point list back into a 0/1 matrix. The class keeps no
 * fields of its own.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using DnaTiling;

public static partial class RectangulateOld
{
  /// <summary>
  /// Returns BoundaryTable.BoundaryPath as it is; no tracing is done here.
  /// </summary>
  public static Tuple<int, int>[] testPerimeter
  {
    get
    {
      return BoundaryTable.BoundaryPath;
    }
  }


  /// <summary>
  /// Builds one point array per row index through RowCellsBuilder and concatenates them in row
  /// order, so row 0's points come first; a matrix with zero rows yields an empty list.
  /// </summary>
  public static Tuple<int, int>[] MatrixToVertexList(int[,] shape)
  {
    int[] rows = SeqModule.ToArray<int>(Operators.CreateSequence<int>(Operators.OperatorIntrinsics.RangeInt32(0, 1, shape.GetLength(0) - 1)));
    Tuple<int, int>[][] rowCells = ArrayModule.Map<int, Tuple<int, int>[]>(new RowCellsBuilder(shape), rows);
    return ArrayModule.Collect<Tuple<int, int>[], Tuple<int, int>>(new IdentityPath(), rowCells);
  }

  /// <summary>
  /// Sizes the matrix from the largest first and second items, then writes 1 at each listed point
  /// and leaves every other cell 0; for example [(0,2),(1,0)] gives a 2x3 matrix with ones at [0,2]
  /// and [1,0]. An empty list throws ArgumentException, coordinates must be non-negative to index
  /// the matrix, and duplicate points just set the same cell again.
  /// </summary>
  public static int[,] ListToMatrix(Tuple<int, int>[] list)
  {
    int[] firstItems = ArrayModule.Map<Tuple<int, int>, int>(new FirstItemSelector(), list);
    if (firstItems == null)
      throw new ArgumentNullException("array");
    if (firstItems.Length == 0)
      throw new ArgumentException(LanguagePrimitives.ErrorStrings.InputArrayEmptyString, "array");
    int rows = firstItems[0];
    for (int index = 1; index < firstItems.Length; ++index)
    {
      int item = firstItems[index];
      if (item > rows)
        rows = item;
    }
    int[] secondItems = ArrayModule.Map<Tuple<int, int>, int>(new SecondItemSelector(), list);
    if (secondItems == null)
      throw new ArgumentNullException("array");
    if (secondItems.Length == 0)
      throw new ArgumentException(LanguagePrimitives.ErrorStrings.InputArrayEmptyString, "array");
    int columns = secondItems[0];
    for (int index = 1; index < secondItems.Length; ++index)
    {
      int item = secondItems[index];
      if (item > columns)
        columns = item;
    }


    // Adding one turns the largest index into a length, since index k needs k+1 slots.
    int[,] matrix = Array2DModule.ZeroCreate<int>(rows + 1, columns + 1);
    for (int index = 0; index < list.Length; ++index)
    {
      Tuple<int, int> point = list[index];
      matrix[Operators.Fst<int, int>(point), Operators.Snd<int, int>(point)] = 1;
    }
    return matrix;
  }

  /// <summary>
  /// A grid of R by C tiles has R+1 by C+1 corner positions, so the result is one larger in each
  /// dimension (a 3x4 shape gives 4x5); TileVertexInitializer computes each entry from the shape
  /// and its two last indices.
  /// </summary>
  public static int[,] TileMatrixToVertexMatrix(int[,] shape)
  {
    int lastRow = shape.GetLength(0) - 1;
    int lastColumn = shape.GetLength(1) - 1;

    return Array2DModule.Initialize<int>(lastRow + 2, lastColumn + 2,
      new TileVertexInitializer(shape, lastRow, lastColumn));
  }

  /// <summary>
  /// The outer loop walks the second index, so each printed line holds one value of j with all
  /// first-index values side by side and no separators; a 2x3 array prints three lines of two
  /// digits.
  /// </summary>
  public static void print2D(int[,] ls)
  {
    for (var j = 0; j < ls.GetLength(1); ++j)
    {
      for (var i = 0; i < ls.GetLength(0); ++i)
      {
        Console.Write(ls[i, j]);
      }
      Console.WriteLine();
    }

  }
  /// <summary>
  /// Applies MatrixPrinter to each inner array in order; the result holds one Unit per inner array.
  /// </summary>
  public static Unit[] printVertexArrayList(Tuple<int, int>[][] list)
  {
    return ArrayModule.Map<Tuple<int, int>[], Unit>(new MatrixPrinter(), list);
  }

  /// <summary>
  /// Graham scan: the pivot comes from the points at minimum Y narrowed to minimum X, the rest are
  /// ordered by AngleFromPivot, and a stack kept at the front of points is popped while
  /// CrossProductSign gives zero or more, so collinear middle points are dropped too.
  /// </summary>
  public static Tuple<int, int>[] GrahamScan(Tuple<int, int>[] vertexList)
  {
    FSharpTypeFunc swapItems = new GenericSwap();
    FSharpFunc<Tuple<int, int>, FSharpFunc<Tuple<int, int>, FSharpFunc<Tuple<int, int>, int>>> crossProduct = new CrossProductSign();

    // Get lowest point
    Tuple<int, int>[] lowest = ArrayModule.Filter<Tuple<int, int>>(new IsAtMinimumY(vertexList), vertexList);

    // head stays an array; if the pivot point occurs more than once, every copy is prepended and
    // appended below.
    Tuple<int, int>[] head = ArrayModule.Filter<Tuple<int, int>>(new IsAtMinimumX(lowest), lowest);

    // Indices 0 to n-1 that pass IsNotHead are ordered by the double key from AngleFromPivot, then
    // mapped back to points.
    int[] sortedIndices = ArrayModule.SortBy<int, double>(
                                    new AngleFromPivot(vertexList, head),
                                    ArrayModule.Filter<int>(
                                                           new IsNotHead(vertexList, head),
                                                           SeqModule.ToArray<int>(
                                                                                   Operators.CreateSequence<int>(Operators.OperatorIntrinsics.RangeInt32(0, 1, vertexList.Length - 1))
                                                                                 )
                                    )
    ) ;

    Tuple<int, int>[] sortedVertices = ArrayModule.Map<int, Tuple<int, int>>(new VertexAt(vertexList), sortedIndices);

    // The pivot goes first and again last so the scan closes back to its start; the final push
    // normally moves that closing copy into the last hull slot, making the result start and end at
    // the same point, which lets Pairwise in TracePerimeter yield the closing side as well.
    Tuple<int, int>[] points = ArrayModule.Append<Tuple<int, int>>(ArrayModule.Append<Tuple<int, int>>(head, sortedVertices), head);

    // points[0..top] is the hull so far and next is the first unprocessed entry; starting with top
    // at 2 takes the first three entries as the initial hull, so points needs at least three
    // entries.
    int next = 3;
    int top = 2;
    while (next < points.Length)
    {
      while (FSharpFunc<Tuple<int, int>, Tuple<int, int>>.InvokeFast<Tuple<int, int>, int>(crossProduct, points[top - 1], points[top], points[next]) >= 0)
      {
        // With top at 1 only the pivot lies below, so instead of popping further the candidate is
        // swapped into slot 1 and skipped past.
        if (top == 1)
        {
          points = FSharpFunc<int, int>.InvokeFast<Tuple<int, int>[], Tuple<int, int>[]>(
            (FSharpFunc<int, FSharpFunc<int, FSharpFunc<Tuple<int, int>[], Tuple<int, int>[]>>>)swapItems.Specialize<Tuple<int, int>>(),
            top, next, points);
          ++next;
        }
        else
          --top;
      }
      // Pushes the candidate by swapping it into the slot after the stack top; entries beyond top
      // serve as scratch space.
      ++top;
      points = FSharpFunc<int, int>.InvokeFast<Tuple<int, int>[], Tuple<int, int>[]>(
        (FSharpFunc<int, FSharpFunc<int, FSharpFunc<Tuple<int, int>[], Tuple<int, int>[]>>>)swapItems.Specialize<Tuple<int, int>>(),
        top, next, points);
      ++next;
    }
    // Entries 0 through top form the hull.
    int hullSize = top + 1;
    Tuple<int, int>[] hull = new Tuple<int, int>[hullSize];
    for (int k = 0; k < hullSize; ++k)
      hull[k] = points[k];
    return hull;
  }
  public static Tuple<int, int>[] TracePerimeter(int[,] polygon)
  {
    FSharpFunc<Tuple<int, int>, FSharpFunc<int[,] , int>> categorizePoint = new BlockSumFactory();
    FSharpFunc<Tuple<int, int>, FSharpFunc<Tuple<int, int>, Tuple<int, int>>> addPoints = new TupleAdderFactory();
    // These hold rows+1 and columns+1, and the matrix adds one more to each, so a 3x4 tile becomes
    // 5x6.
    int paddedWidth = polygon.GetLength(0) + 1;
    int paddedLength = polygon.GetLength(1) + 1;
    int[,] paddedPolygon = Array2DModule.Initialize<int>(paddedWidth + 1, paddedLength + 1,
      new ExpandedTileInitializer(polygon, paddedWidth, paddedLength));

    // IncrementPoint is applied before the hull and DecrementPoint after tracing, so corners are
    // matched against paddedPolygon rather than polygon, and the returned path is mapped back
    // through DecrementPoint.
    Tuple<int, int>[] vertexList = RectangulateOld.GrahamScan(
      ArrayModule.Map<Tuple<int, int>, Tuple<int, int>>(new IncrementPoint(),
      RectangulateOld.MatrixToVertexList(
      RectangulateOld.TileMatrixToVertexMatrix(polygon)))
      );

    // Pairwise turns corners [h, p, q, h] into (h,p), (p,q) and (q,h); PerimeterTracer produces
    // the points of each side from paddedPolygon using BlockSumFactory and TupleAdderFactory.
    Tuple<int, int>[][] sides = SeqModule.ToArray<Tuple<int, int>[]>(
      SeqModule.Map<Tuple<Tuple<int, int>, Tuple<int, int>>, Tuple<int, int>[]>(
        new PerimeterTracer(categorizePoint, addPoints, paddedPolygon),
        SeqModule.Pairwise<Tuple<int, int>>(vertexList)));

    Tuple<int, int>[] path = ArrayModule.Collect<Tuple<int, int>[], Tuple<int, int>>(new IdentityPoints(), sides);
    return ArrayModule.Map<Tuple<int, int>, Tuple<int, int>>(new DecrementPoint(), path);
  }

  /// <summary>
  /// The attribute records the curried grouping: a as a pair, b as a pair, then list. The first
  /// result runs forward from b around to a and the second forward from a to b, both ends included,
  /// in either branch.
  /// </summary>
  [CompilationArgumentCounts(new int[] { 2, 2, 1})]
  public static Tuple<Tuple<int, int>[], Tuple<int, int>[]> SplitPathBetweenPoints(int a_0, int a_1, int b_0, int b_1, Tuple<int, int>[] list)
  {
    Tuple<int, int> a = new Tuple<int, int>(a_0, a_1);
    Tuple<int, int> b =new Tuple<int, int>(b_0, b_1);
    // Lookup which index value corresponds to a
    int indexA = ArrayModule.Fold<int, int>(new FindPointIndex(a, list), -1,
                                            SeqModule.ToArray<int>(Operators.CreateSequence<int>(Operators.OperatorIntrinsics.RangeInt32(0, 1, list.Length - 1))));

    int indexB = ArrayModule.Fold<int, int>(new EndIndexOfPoint(b, list), -1, 
                                            SeqModule.ToArray<int>(Operators.CreateSequence<int>(Operators.OperatorIntrinsics.RangeInt32(0, 1, list.Length - 1))));

    // Copies list[start..finish] with both ends included, so finish - start + 1 entries; slice(2,
    // 2) gives one point.
    Func<int, int, Tuple<int, int>[]> slice = (start, finish) =>
    {
      Tuple<int, int>[] part = new Tuple<int, int>[finish - start + 1];
      for (int k = 0; k < part.Length; ++k)
        part[k] = list[start + k];
      return part;
    };

    // With six points, indexA 1 and indexB 4, part1 is indices [4,5,0,1] and part2 is [1,2,3,4];
    // swapping the indices swaps which branch builds the wrap-around part, not the tuple order.
    if (indexA < indexB)
    {
      Tuple<int, int>[] part1 = ArrayModule.Append<Tuple<int, int>>(slice(indexB, list.Length - 1), slice(0, indexA));
      Tuple<int, int>[] part2 = slice(indexA, indexB);

      return new Tuple<Tuple<int, int>[], Tuple<int, int>[]>(part1, part2);
    }

    Tuple<int, int>[] part3 = slice(indexB, indexA);
    Tuple<int, int>[] part4 = ArrayModule.Append<Tuple<int, int>>(slice(indexA, list.Length - 1), slice(0, indexB));

    return new Tuple<Tuple<int, int>[], Tuple<int, int>[]>(part3, part4);
  }
  [CompilationArgumentCounts(new int[] { 1, 2 })]
  public static bool pointIsInList(Tuple<int, int>[] list, int point_0, int point_1)
  {
    Tuple<int, int> point = new Tuple<int, int>(point_0, point_1);
    // Find the point. If the result is -1, -1 it is not in the list.
    Tuple<int, int> match = ArrayModule.Fold<Tuple<int, int>, Tuple<int, int>>(new FindMatchingPoint(point), new Tuple<int, int>(-1, -1), list);
    Tuple<int, int> missing = new Tuple<int, int>(-1, -1);

    // Items are compared one by one because == on Tuple compares references, and the sentinel
    // built above is never the same object as the fold result.
    bool isMissing = match.Item1 == missing.Item1 && match.Item2 == missing.Item2;
    return !isMissing;
  }

  /// <summary>
  /// Returns, in ascending order, the indices of rectangles accepted by IsInsideRectangle, given
  /// the flag PointInListPredicate computed from each rectangle's point array; no rectangles gives
  /// an empty array.
  /// </summary>
  [CompilationArgumentCounts(new int[] { 1, 2})]
  public static int[] pointIsInRectangle(Tuple<int, int>[][] rectangles, int point_0, int point_1)
  {
    
    Tuple<int, int> point = new Tuple<int, int>(point_0, point_1);
    bool[] containsPoint = ArrayModule.Map<Tuple<int, int>[], bool>(new PointInListPredicate(point), rectangles);

    return ArrayModule.Filter<int>(new IsInsideRectangle(containsPoint)
              , SeqModule.ToArray<int>(Operators.CreateSequence<int>(Operators.OperatorIntrinsics.RangeInt32(0, 1, rectangles.Length - 1))) );


  }




  /// <summary>
  /// Filters perimeter indices through DiagonalValidator, which receives the vertex list (not
  /// passed through IncrementPoint, unlike in TracePerimeter), IndexWrapper for wrap-around access,
  /// point addition and subtraction, and the bordered tile matrix; kept indices are mapped back to
  /// points, so results keep perimeter order.
  /// </summary>
  [CompilationArgumentCounts(new int[]{1, 1})]
  public static Tuple<int, int>[] FindConcaveVetices(int[,] tileShape, Tuple<int, int>[] perimeter)
  {
    Tuple<int, int>[] vertexList = RectangulateOld.MatrixToVertexList(RectangulateOld.TileMatrixToVertexMatrix(tileShape));
    FSharpFunc<int, int> wrapIndex = new IndexWrapper(perimeter);
    FSharpFunc<Tuple<int, int>, FSharpFunc<Tuple<int, int>, Tuple<int, int>>> addPoints = new PointAdderFactory();
    FSharpFunc<Tuple<int, int>, FSharpFunc<Tuple<int, int>, Tuple<int, int>>> subtractPoints = new PointSubtractorFactory();
    int[] concaveIndices = ArrayModule.Filter<int>(
      new DiagonalValidator(perimeter, vertexList, wrapIndex, addPoints, subtractPoints, // the tile matrix with a border of empty cells, as TracePerimeter pads it
        Array2DModule.Initialize<int>(tileShape.GetLength(0) + 2, tileShape.GetLength(1) + 2, new ExpandedTileInitializer(tileShape, tileShape.GetLength(0) + 1, tileShape.GetLength(1) + 1))),
      SeqModule.ToArray<int>(Operators.CreateSequence<int>(Operators.OperatorIntrinsics.RangeInt32(0, 1, perimeter.Length - 1))));
    return ArrayModule.Map<int, Tuple<int, int>>(new PerimeterPointAt(perimeter), concaveIndices);
  }
}
