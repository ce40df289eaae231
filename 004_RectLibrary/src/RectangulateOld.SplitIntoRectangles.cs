/*
 * Splits a tiled outline into rectangles. It finds the outline's concave vertices, builds
 * candidate horizontal and vertical chords from them, and chooses a non-conflicting chord set with
 * a minimum independent set over their pairwise conflicts. It then cuts the polygon along each
 * chosen chord in turn. The polygon list substituteRect is the shared state, and each cut replaces
 * one polygon with its two halves. The remaining pieces are rectangulated without chords and
 * flattened into one result.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Module)]
public static partial class RectangulateOld
{
  [global::Microsoft.FSharp.Core.CompilationArgumentCountsAttribute(new int[] {1, 1})]
  public static Tuple<int, int>[][] SplitIntoRectangles(Tuple<int, int>[] rect, int[,] tiledShape) {
    var concaveVertlist = FindConcaveVetices(tiledShape, rect);
    FSharpTypeFunc chordSearch = new ChordSearchFunc(rect);
    var concaveToConvexList = (FSharpFunc<Tuple<int, int>[], FSharpFunc<FSharpFunc<Tuple<int, int>, int>, FSharpFunc<FSharpFunc<Tuple<int, int>, int>, Tuple<int, int>[][]>>>)chordSearch.Specialize<Tuple<int, int>>();
    // The same chord search runs twice with different key functions, giving the horizontal and the
    // vertical candidate chords.
    var horizontalSplit = FSharpFunc<Tuple<int, int>[], FSharpFunc<Tuple<int, int>, int>>.InvokeFast<FSharpFunc<Tuple<int, int>, int>, Tuple<int, int>[][]>(concaveToConvexList, concaveVertlist, new FirstItemOf(), new PointYKeyFunc());
    var verticalSplit = FSharpFunc<Tuple<int, int>[], FSharpFunc<Tuple<int, int>, int>>.InvokeFast<FSharpFunc<Tuple<int, int>, int>, Tuple<int, int>[][]>(concaveToConvexList, concaveVertlist, new SecondItemOf(), new FirstItemOfPair());
    FSharpTypeFunc lineConflictFactory = new NestedSpecializerFactory();
    var createLineConflictList = (FSharpFunc<Tuple<int, int>[][], FSharpFunc<Tuple<int, int>[][], FSharpFunc<FSharpFunc<Tuple<int, int>, int>, FSharpFunc<FSharpFunc<Tuple<int, int>, int>, int[][]>>>>)((FSharpTypeFunc)lineConflictFactory.Specialize<int>()).Specialize<int>();
    // Conflicts are built in both directions by swapping the argument order and key functions, and
    // both lists feed the independent-set step.
    var rectConflictingList = FSharpFunc<Tuple<int, int>[][], Tuple<int, int>[][]>.InvokeFast<FSharpFunc<Tuple<int, int>, int>, FSharpFunc<Tuple<int, int>, int>, int[][]>(createLineConflictList, horizontalSplit, verticalSplit, new BoundaryXKeyFunc(), new BoundaryYKeyFunc());
    var rectConflicts = FSharpFunc<Tuple<int, int>[][], Tuple<int, int>[][]>.InvokeFast<FSharpFunc<Tuple<int, int>, int>, FSharpFunc<Tuple<int, int>, int>, int[][]>(createLineConflictList, verticalSplit, horizontalSplit, new CornerYKeyFunc(), new CornerXKeyFunc());
    var rectSolution = Rectangulate.MinimumIndependentSet(rectConflictingList, rectConflicts);
    // The solver returns indices, and this maps them back to chords drawn from both the horizontal
    // and vertical lists.
    var solution = ArrayModule.Map<int, Tuple<int, int>[]>(new CombinedLineLookup(horizontalSplit, verticalSplit), rectSolution);
    var substituteRect = new Tuple<int, int>[][] { rect };
    foreach (var chord in solution) {
      var upperLeft = chord[0];
      var lowerRight = chord[1];
      Tuple<int, int>[] lineList = null;
      // Equal first coordinates mean the chord runs along the second coordinate. Only interior
      // points are listed: endpoints (3,2) and (3,6) give the range 3..5, three points, while
      // adjacent endpoints give an empty range.
      if (lowerRight.Item1 - upperLeft.Item1 == 0) {
        var formattedRange = SeqModule.ToArray<int>(Operators.CreateSequence<int>(Operators.OperatorIntrinsics.RangeInt32(upperLeft.Item2 + 1, 1, lowerRight.Item2 - 1)));
        lineList = ArrayModule.Map<int, Tuple<int, int>>(new PairWithRowIndex(upperLeft), formattedRange);
      } else {
        var formattedRange = SeqModule.ToArray<int>(Operators.CreateSequence<int>(Operators.OperatorIntrinsics.RangeInt32(upperLeft.Item1 + 1, 1, lowerRight.Item1 - 1)));
        lineList = ArrayModule.Map<int, Tuple<int, int>>(new PairWithColumnIndex(upperLeft), formattedRange);
      }
      int theIndex = -1;
      int[] indexList = pointIsInRectangle(substituteRect, upperLeft.Item1, upperLeft.Item2);
      // Among the polygons containing the upper-left endpoint, the fold picks the one that also
      // matches the lower-right endpoint.
      theIndex = ArrayModule.Fold<int, int>(new ContainingRectangleFold(lowerRight, substituteRect), theIndex, indexList);
      var splitPath = SplitPathBetweenPoints(upperLeft.Item1, upperLeft.Item2, lowerRight.Item1, lowerRight.Item2, substituteRect[theIndex]);
      substituteRect = ArrayModule.Append<Tuple<int, int>[]>(substituteRect, new Tuple<int, int>[][] { ArrayModule.Append<Tuple<int, int>>(splitPath.Item1, lineList) });
      // The second half receives the chord's interior points in reverse order.
      substituteRect = ArrayModule.Append<Tuple<int, int>[]>(substituteRect, new Tuple<int, int>[][] { ArrayModule.Append<Tuple<int, int>>(splitPath.Item2, ArrayModule.Reverse<Tuple<int, int>>(lineList)) });
      int first = theIndex + 1;
      int last = substituteRect.Length - 1;
      int count = last - first + 1;
      // Drops the polygon that was split. With 3 polygons and theIndex 1, appending makes 5, and
      // this keeps index 0 plus 2..4, leaving 4.
      substituteRect = ArrayModule.Append<Tuple<int, int>[]>(ArrayModule.GetSubArray<Tuple<int, int>[]>(substituteRect, 0, theIndex), ArrayModule.GetSubArray<Tuple<int, int>[]>(substituteRect, first, count));
    }
    var pieces = ArrayModule.Map<Tuple<int, int>[], Tuple<int, int>[][]>(new ChordlessRectangulateMapper(tiledShape), substituteRect);
    // Collect flattens each polygon's rectangle array into one array.
    return ArrayModule.Collect<Tuple<int, int>[][], Tuple<int, int>[]>(new IdentityTupleGrid(), pieces);
  }
}
