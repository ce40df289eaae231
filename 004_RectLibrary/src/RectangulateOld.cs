/*
 * Splits a piece outline into polygons by drawing one chord per vertex that FindConcaveVetices
 * returns. ChordlessRectangulate marks the piece's cells with PieceCellTest and turns each of
 * those vertices into a chord start and a step. It walks each chord until a point lands in a
 * listed polygon, then replaces that polygon with the two halves of its split vertex path.
 * DoesBetweenExist and IsOnRectangle are separate queries over the perimeter. The trace helpers
 * print progress to standard output through F# printf.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

using _UnitType = Microsoft.FSharp.Core.Unit;

public static partial class RectangulateOld {
  /// <summary>
  /// Returns true when at least one perimeter vertex passes the InsideBoxExcludingPoints filter
  /// built from a, b and their bounding box. An empty perimeter gives false.
  /// </summary>
  public static bool DoesBetweenExist(Tuple<int, int>[] perimeter, int a_0, int a_1, int b_0, int b_1) {
    var a = Tuple.Create(a_0, a_1);

    var b = Tuple.Create(b_0, b_1);

    // Each coordinate is ordered on its own, so a=(5,1) and b=(2,4) give x 2..5 and y 1..4,
    // whichever point comes first.
    int minX = Operators.Fst<int, int>(a) < Operators.Fst<int, int>(b) ? Operators.Fst<int, int>(a) : Operators.Fst<int, int>(b);

    int maxX = Operators.Fst<int, int>(a) < Operators.Fst<int, int>(b) ? Operators.Fst<int, int>(b) : Operators.Fst<int, int>(a);

    int minY = Operators.Snd<int, int>(a) < Operators.Snd<int, int>(b) ? Operators.Snd<int, int>(a) : Operators.Snd<int, int>(b);

    int maxY = Operators.Snd<int, int>(a) < Operators.Snd<int, int>(b) ? Operators.Snd<int, int>(b) : Operators.Snd<int, int>(a);
    return ArrayModule.Filter<Tuple<int, int>>(new InsideBoxExcludingPoints(a, b, minX, maxX, minY, maxY), perimeter).Length > 0;
  }

  public static bool IsOnRectangle(Tuple<int, int>[] perimeter, int point_0, int point_1) {
    var point = Tuple.Create(point_0, point_1);

    // The same type function is specialized twice and given different coordinate projections,
    // which yields two perimeter subsets. The point counts only when both subsets are non-empty.
    FSharpTypeFunc filter = new PerimeterRangeQuery(perimeter, point);
    var horizontalQuery = (FSharpFunc<FSharpFunc<Tuple<int, int>, int>, FSharpFunc<FSharpFunc<Tuple<int, int>, int>, Tuple<int, int>[]>>)filter.Specialize<int>();
    var horizontal = FSharpFunc<FSharpFunc<Tuple<int, int>, int>, FSharpFunc<Tuple<int, int>, int>>.InvokeFast(horizontalQuery, new FirstOfPoint(), new PointSecondCoordinate());
    var verticalQuery = (FSharpFunc<FSharpFunc<Tuple<int, int>, int>, FSharpFunc<FSharpFunc<Tuple<int, int>, int>, Tuple<int, int>[]>>)filter.Specialize<int>();
    var vertical = FSharpFunc<FSharpFunc<Tuple<int, int>, int>, FSharpFunc<Tuple<int, int>, int>>.InvokeFast(verticalQuery, new SecondOfPoint(), new PointFirstCoordinate());
    // Both subsets are printed to standard output on every call, before the test.
    var fmt = new PrintfFormat<FSharpFunc<Tuple<int, int>[], FSharpFunc<Tuple<int, int>[], _UnitType>>, TextWriter, _UnitType, _UnitType, Tuple<Tuple<int, int>[], Tuple<int, int>[]>>("%A\n%A");
    var printLine = ExtraTopLevelOperators.PrintFormatLine<FSharpFunc<Tuple<int, int>[], FSharpFunc<Tuple<int, int>[], _UnitType>>>(fmt);
    FSharpFunc<Tuple<int, int>[], Tuple<int, int>[]>.InvokeFast(printLine, horizontal, vertical);
    if (horizontal.Length > 0) {
      return vertical.Length > 0;
    }
    return false;
  }

  public static Tuple<int, int>[][] ChordlessRectangulate(Tuple<int, int>[] perimeter, int[,] shape) {
    // The cell grid only borrows shape's dimensions. Every value comes from PieceCellTest over the
    // perimeter, and shape's contents are never read.
    var concave_vertices = FindConcaveVetices(Array2DModule.Initialize<int>(shape.GetLength(0), shape.GetLength(1), new PieceCellTest(perimeter)), perimeter);

    FSharpFunc<int, int> wrapIndex = new CircularIndexWrapper(perimeter);
    FSharpFunc<Tuple<int, int>, FSharpFunc<Tuple<int, int>, Tuple<int, int>>> addPoints = new OffsetPointAdderFactory();
    // Each returned vertex becomes a pair. Item2 is where the chord starts, and Item1 is added to
    // the point once per step.
    FSharpFunc<Tuple<int, int>, Tuple<Tuple<int, int>, Tuple<int, int>>> computeChord = new ChordEndpointSplitter(perimeter, wrapIndex);
    var chords = ArrayModule.Map<Tuple<int, int>, Tuple<Tuple<int, int>, Tuple<int, int>>>(computeChord, concave_vertices);
    TraceFormat("begin drawing");
    // The whole perimeter is the first polygon, and each chord replaces one polygon in this list
    // with two.
    var rectangle_list = new Tuple<int, int>[][] { perimeter };
    for (var i = 0; i < chords.Length; i++) {
      var chord = chords[i];
      var point = FSharpFunc<Tuple<int, int>, Tuple<int, int>>.InvokeFast(addPoints, chord.Item2, chord.Item1);
      var rect = new Tuple<int, int>[0];
      TraceFormat("\nentering while loop");
      // Points that lie in no listed polygon are collected. The first point found inside a polygon
      // ends the walk and is not added. If the first step already lands inside, rect stays empty.
      while (pointIsInRectangle(rectangle_list, point.Item1, point.Item2).Length == 0) {
        rect = ArrayModule.Append<Tuple<int, int>>(rect, new Tuple<int, int>[] { point });
        point = FSharpFunc<Tuple<int, int>, Tuple<int, int>>.InvokeFast(addPoints, point, chord.Item1);
        TraceFormatValue("\n\tchord: %A", rect);
        TraceFormatValue("\n\tpoint: %A", point);
        TraceFormatValue("\n\trectangleLIst: %A", rectangle_list);
        TraceFormatValue("\n\tpointIsInRectangle: %A", pointIsInRectangle(rectangle_list, point.Item1, point.Item2));
        TraceFormatValue("\n\tlength: %d", pointIsInRectangle(rectangle_list, point.Item1, point.Item2).Length);
      }
      var startRects = pointIsInRectangle(rectangle_list, chord.Item2.Item1, chord.Item2.Item2);
      var endRects = pointIsInRectangle(rectangle_list, point.Item1, point.Item2);
      TraceFormat("\ndoing rectToSplit");
      // Only polygons that contain both the chord start and the end point are candidates, and the
      // first such index is split.
      var matches = ArrayModule.Filter<int>(new ConcaveIndexMatcher(endRects), startRects);
      if (matches.Length == 0) {
        IssueError("Rectangle with endpoint and concave start not found");
      }
      int rectToSplit = matches[0];
      var split = SplitPathBetweenPoints(chord.Item2.Item1, chord.Item2.Item2, point.Item1, point.Item2, rectangle_list[rectToSplit]);

      // One half is closed with the chord points in walking order, and the other with them
      // reversed.
      rectangle_list = ArrayModule.Append<Tuple<int, int>[]>(rectangle_list, new Tuple<int, int>[][] { ArrayModule.Append<Tuple<int, int>>(split.Item1, rect) });
      rectangle_list = ArrayModule.Append<Tuple<int, int>[]>(rectangle_list, new Tuple<int, int>[][] { ArrayModule.Append<Tuple<int, int>>(split.Item2, ArrayModule.Reverse<Tuple<int, int>>(rect)) });
      // The old polygon is removed only after both halves are appended at the end, so rectToSplit
      // still indexes it. For example, with 3 polygons and rectToSplit 1, the list grows to 5, and
      // the slices 0..0 and 2..4 leave 4.
      rectangle_list = ArrayModule.Append<Tuple<int, int>[]>(
        ArrayModule.GetSubArray<Tuple<int, int>[]>(rectangle_list, 0, rectToSplit),
        ArrayModule.GetSubArray<Tuple<int, int>[]>(rectangle_list, rectToSplit + 1, rectangle_list.Length - rectToSplit - 1));
    }
    return rectangle_list;
  }

  /// <summary>
  /// Prints a format that takes no arguments to standard output through F# printf, with no newline
  /// added.
  /// </summary>
  private static void TraceFormat(string format) {
    ExtraTopLevelOperators.PrintFormat<_UnitType>(new PrintfFormat<_UnitType, TextWriter, _UnitType, _UnitType, _UnitType>(format));
  }

  /// <summary>
  /// The format must take exactly one value of type T, such as %d with an int. The printer is built
  /// first and then applied to value.
  /// </summary>
  private static void TraceFormatValue<T>(string format, T value) {
    ExtraTopLevelOperators.PrintFormat<FSharpFunc<T, _UnitType>>(new PrintfFormat<FSharpFunc<T, _UnitType>, TextWriter, _UnitType, _UnitType, T>(format)).Invoke(value);
  }

  /// <summary>
  /// Passes the message unchanged to ExpCount.IssueError.
  /// </summary>
  public static void IssueError(string message) {
    ExpCount.IssueError(message);
  }

  // the piece's own tile matrix: a cell is in the piece when its row, walked to the left, crosses the piece's outline an odd number of times
  internal class PieceCellTest : OptimizedClosures.FSharpFunc<int, int, int> {
    /// <summary>
    /// Outline vertices in order, with the last vertex joining back to the first.
    /// </summary>
    public Tuple<int, int>[] perimeter;

    internal PieceCellTest(Tuple<int, int>[] perimeter) {
      this.perimeter = perimeter;
    }

    /// <summary>
    /// Counts edges whose endpoints share a first coordinate no greater than i and have second
    /// coordinates j and j+1. Longer edges add nothing, and the result is 1 inside or 0 outside.
    /// For the square (0,0),(0,1),(1,1),(1,0), cell (0,0) meets one such edge and gives 1, while
    /// cell (1,0) meets two and gives 0.
    /// </summary>
    public override int Invoke(int i, int j) {
      int crossings = 0;
      for (int k = 0; k < perimeter.Length; k++) {
        Tuple<int, int> p = perimeter[k];
        Tuple<int, int> q = perimeter[(k + 1) % perimeter.Length];
        if (p.Item1 == q.Item1 && p.Item1 <= i && Math.Min(p.Item2, q.Item2) == j && Math.Abs(p.Item2 - q.Item2) == 1) {
          crossings++;
        }
      }
      return crossings % 2;
    }
  }
}
