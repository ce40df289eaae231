/*
 * Cuts a rectilinear polygon, given as a perimeter of integer triples, into rectangles by drawing
 * axis-parallel split lines. ChordlessRectangulate walks the concave vertices in order and uses
 * pointIsInRectangle to find the current piece that holds each one. It then picks that piece's
 * nearest point on the same row or column in the vertex's edge direction and hands both ends to
 * DrawSplitLine. The two lists DrawSplitLine returns replace the split piece, so later vertices
 * search the updated pieces. The finished pieces are mapped to pairs at the end.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;

public static partial class Rectangulate
{
  public static Tuple<int, int, int>[][] DrawSplitLine(int a_0, int a_1, int a_2, int b_0, int b_1, int b_2, Tuple<int, int, int>[] list)
  {
    Tuple<int, int, int> a = new Tuple<int, int, int>(a_0, a_1, a_2);
    Tuple<int, int, int> b = new Tuple<int, int, int>(b_0, b_1, b_2);
    // Folds over every index 0..Length-1 from a seed of -1, which survives only if
    // BoundaryIndexFolder never returns another value; a -1 here later gives head a negative
    // length, and creating that array throws.
    int startIndex = ArrayModule.Fold<int, int>(new Rectangulate.BoundaryIndexFolder(a, list), -1, SeqModule.ToArray<int>(Operators.CreateSequence<int>(Operators.OperatorIntrinsics.RangeInt32(0, 1, list.Length - 1))));
    int endIndex = ArrayModule.Fold<int, int>(new Rectangulate.OppositeBoundaryIndexFolder(b, list), -1, SeqModule.ToArray<int>(Operators.CreateSequence<int>(Operators.OperatorIntrinsics.RangeInt32(0, 1, list.Length - 1))));
    FSharpFunc<Tuple<int, int, int>, FSharpFunc<Tuple<int, int, int>, FSharpFunc<Tuple<int, int, int>, int>>> alignment = new Rectangulate.PointAlignmentComparer();
    FSharpFunc<int, int> wrap = new Rectangulate.WrapIndexer(list);
    // Ordering the two indices lets the slicing below work whichever end of the line comes first
    // in list.
    Tuple<int, int> bounds = startIndex < endIndex ? new Tuple<int, int>(startIndex, endIndex) : new Tuple<int, int>(endIndex, startIndex);
    int high = bounds.Item2;
    int low = bounds.Item1;
    Tuple<int, int, int>[] between;
    // A zero X difference means a vertical line, so only Y varies, and the range is strictly
    // between the ends: a=(2,0,z), b=(2,4,z) gives y 1,2,3. The range is empty unless b's
    // coordinate exceeds a's by at least 2, which is why the caller orders the ends.
    if (b.Item1 - a.Item1 == 0)
    {
      int[] ys = SeqModule.ToArray<int>(Operators.CreateSequence<int>(Operators.OperatorIntrinsics.RangeInt32(a.Item2 + 1, 1, b.Item2 - 1)));
      between = ArrayModule.Map<int, Tuple<int, int, int>>(new Rectangulate.PointWithY(a), ys);
    }
    else
    {
      int[] xs = SeqModule.ToArray<int>(Operators.CreateSequence<int>(Operators.OperatorIntrinsics.RangeInt32(a.Item1 + 1, 1, b.Item1 - 1)));
      between = ArrayModule.Map<int, Tuple<int, int, int>>(new Rectangulate.PointWithX(a), xs);
    }
    // Reversing when a sits at the higher index makes path always run from the list[low] side
    // toward the list[high] side.
    Tuple<int, int, int>[] path = startIndex < endIndex ? between : ArrayModule.Reverse<Tuple<int, int, int>>(between);
    // When the ends are adjacent the path is empty, and list[high] stands in for both first and
    // last.
    Tuple<int, int, int> first = path.Length > 0 ? path[0] : list[high];
    Tuple<int, int, int> last = path.Length > 0 ? path[path.Length - 1] : list[high];
    // Each step is 2 when PointAlignmentComparer returns 0 for the neighbour, list[low] and first
    // or last, else 1; neighbours go through WrapIndexer, so low-1 and high+1 may lie past the
    // array ends.
    int lowBeforeStep = FSharpFunc<Tuple<int, int, int>, Tuple<int, int, int>>.InvokeFast<Tuple<int, int, int>, int>(alignment, list[wrap.Invoke(low - 1)], list[low], first) == 0 ? 2 : 1;
    int highAfterStep = FSharpFunc<Tuple<int, int, int>, Tuple<int, int, int>>.InvokeFast<Tuple<int, int, int>, int>(alignment, list[wrap.Invoke(high + 1)], list[low], last) == 0 ? 2 : 1;
    int lowAfterStep = FSharpFunc<Tuple<int, int, int>, Tuple<int, int, int>>.InvokeFast<Tuple<int, int, int>, int>(alignment, list[wrap.Invoke(low + 1)], list[low], first) == 0 ? 2 : 1;
    int highBeforeStep = FSharpFunc<Tuple<int, int, int>, Tuple<int, int, int>>.InvokeFast<Tuple<int, int, int>, int>(alignment, list[wrap.Invoke(high - 1)], list[low], last) == 0 ? 2 : 1;
    FSharpTypeFunc specializer = new Rectangulate.ListSpecializer(list);

    // The first piece keeps the outer boundary: points before low, the ListSpecializer output at
    // low, the path, the output at high, then points after high.
    Tuple<int, int, int>[][] firstParts = new Tuple<int, int, int>[5][];
    Tuple<int, int, int>[] head = new Tuple<int, int, int>[low];
    for (int k = 0; k < head.Length; ++k)
      head[k] = list[k];
    firstParts[0] = head;
    firstParts[1] = FSharpFunc<int, int>.InvokeFast<Tuple<int, int, int>[]>((FSharpFunc<int, FSharpFunc<int, Tuple<int, int, int>[]>>) specializer.Specialize<int>(), low, lowBeforeStep);
    firstParts[2] = path;
    firstParts[3] = FSharpFunc<int, int>.InvokeFast<Tuple<int, int, int>[]>((FSharpFunc<int, FSharpFunc<int, Tuple<int, int, int>[]>>) specializer.Specialize<int>(), high, highAfterStep);
    // Example: Length 8 and high 5 give 8-1-5 = 2 tail points, indices 6 and 7.
    Tuple<int, int, int>[] tail = new Tuple<int, int, int>[list.Length - 1 - high];
    for (int k = 0; k < tail.Length; ++k)
      tail[k] = list[high + 1 + k];
    firstParts[4] = tail;
    Tuple<int, int, int>[] firstRectangle = ArrayModule.Collect<Tuple<int, int, int>[], Tuple<int, int, int>>(new Rectangulate.IdentityArray(), firstParts);

    // The second piece uses the points strictly between low and high and closes by walking the
    // path backwards, from the high side to the low side.
    Tuple<int, int, int>[][] secondParts = new Tuple<int, int, int>[4][];
    secondParts[0] = FSharpFunc<int, int>.InvokeFast<Tuple<int, int, int>[]>((FSharpFunc<int, FSharpFunc<int, Tuple<int, int, int>[]>>) specializer.Specialize<int>(), low, lowAfterStep);
    // Example: low 1 and high 5 give 3 points, indices 2 to 4; if low equals high the length is -1
    // and creating the array throws.
    Tuple<int, int, int>[] middle = new Tuple<int, int, int>[high - low - 1];
    for (int k = 0; k < middle.Length; ++k)
      middle[k] = list[low + 1 + k];
    secondParts[1] = middle;
    secondParts[2] = FSharpFunc<int, int>.InvokeFast<Tuple<int, int, int>[]>((FSharpFunc<int, FSharpFunc<int, Tuple<int, int, int>[]>>) specializer.Specialize<int>(), high, highBeforeStep);
    secondParts[3] = ArrayModule.Reverse<Tuple<int, int, int>>(path);
    Tuple<int, int, int>[] secondRectangle = ArrayModule.Collect<Tuple<int, int, int>[], Tuple<int, int, int>>(new Rectangulate.PassThroughArray(), secondParts);
    return new Tuple<int, int, int>[][]
    {
      firstRectangle,
      secondRectangle
    };
  }

  /// <summary>
  /// Folds ContainsPointFold over list from false, so an empty list gives false.
  /// </summary>
  internal static bool pointIsInTripleList(Tuple<int, int, int>[] list, int point_0, int point_1, int point_2)
  {
    Tuple<int, int, int> point = new Tuple<int, int, int>(point_0, point_1, point_2);
    return ArrayModule.Fold<Tuple<int, int, int>, bool>(new Rectangulate.ContainsPointFold(point), false, list);
  }

  /// <summary>
  /// Returns, in ascending order, the index of every rectangle for which ContainsPointPredicate
  /// holds; an empty input gives an empty array because the range 0..-1 is empty.
  /// </summary>
  internal static int[] pointIsInRectangle(Tuple<int, int, int>[][] rectangles, int point_0, int point_1, int point_2)
  {
    Tuple<int, int, int> point = new Tuple<int, int, int>(point_0, point_1, point_2);
    FSharpFunc<Tuple<int, int, int>[], bool> containsPoint = new Rectangulate.ContainsPointPredicate(point);
    bool[] mask = ArrayModule.Map<Tuple<int, int, int>[], bool>(containsPoint, rectangles);
    return ArrayModule.Filter<int>(new Rectangulate.InsideRectangleFilter(mask), SeqModule.ToArray<int>(Operators.CreateSequence<int>(Operators.OperatorIntrinsics.RangeInt32(0, 1, rectangles.Length - 1))));
  }

  public static Tuple<int, int>[][] ChordlessRectangulate(Tuple<int, int, int>[] perimeter)
  {
    // concaveIndices, concaveVertices and directions share positions, so entry i of each describes
    // the same vertex.
    int[] concaveIndices = ArrayModule.Filter<int>(new Rectangulate.IsConcaveAt(perimeter), SeqModule.ToArray<int>(Operators.CreateSequence<int>(Operators.OperatorIntrinsics.RangeInt32(0, 1, perimeter.Length - 1))));
    Tuple<int, int, int>[] concaveVertices = ArrayModule.Map<int, Tuple<int, int, int>>(new Rectangulate.PerimeterItemAt(perimeter), concaveIndices);
    Tuple<int, int>[] directions = ArrayModule.Map<int, Tuple<int, int>>(new Rectangulate.EdgeVectorAt(perimeter), concaveIndices);
    // The working set starts as the single whole polygon and grows by one piece per split.
    Tuple<int, int, int>[][] rectangles = new Tuple<int, int, int>[][]
    {
      perimeter
    };
    for (int i = 0; i < concaveVertices.Length; ++i)
    {
      Tuple<int, int, int> point = concaveVertices[i];
      // Only the first matching piece is used; if no piece contains the point, indexing [0] throws
      // IndexOutOfRangeException.
      int rectangleIndex = Rectangulate.pointIsInRectangle(rectangles, point.Item1, point.Item2, point.Item3)[0];
      Tuple<int, int> direction = directions[i];
      Tuple<int, int, int>[] candidates;
      // A zero X component selects a search along the column, and sorting by absolute distance
      // puts the nearest candidate first; an empty candidate list makes candidates[0] throw.
      if (Operators.Fst<int, int>(direction) == 0)
        candidates = ArrayModule.SortBy<Tuple<int, int, int>, int>(new Rectangulate.AbsYDistance(point), ArrayModule.Filter<Tuple<int, int, int>>(new Rectangulate.InDirectionY(point, direction), ArrayModule.Filter<Tuple<int, int, int>>(new Rectangulate.SameXFilter(point), rectangles[rectangleIndex])));
      else
        candidates = ArrayModule.SortBy<Tuple<int, int, int>, int>(new Rectangulate.AbsXDistance(point), ArrayModule.Filter<Tuple<int, int, int>>(new Rectangulate.InDirectionX(point, direction), ArrayModule.Filter<Tuple<int, int, int>>(new Rectangulate.SameYFilter(point), rectangles[rectangleIndex])));
      Tuple<Tuple<int, int, int>, Tuple<int, int, int>> ends;
      // The ends are ordered so DrawSplitLine gets an ascending range: with direction (0,-1),
      // point (3,5) and candidate (3,1), from is (3,1) and to is (3,5), giving y 2,3,4.
      if (Operators.Fst<int, int>(direction) >= 0 && Operators.Snd<int, int>(direction) >= 0)
        ends = new Tuple<Tuple<int, int, int>, Tuple<int, int, int>>(point, candidates[0]);
      else
        ends = new Tuple<Tuple<int, int, int>, Tuple<int, int, int>>(candidates[0], point);
      Tuple<int, int, int> to = ends.Item2;
      Tuple<int, int, int> from = ends.Item1;
      // The two new pieces are appended before the old one is removed; they sit after
      // rectangleIndex, so they land in after, and the old piece is dropped.
      rectangles = ArrayModule.Append<Tuple<int, int, int>[]>(rectangles, Rectangulate.DrawSplitLine(from.Item1, from.Item2, from.Item3, to.Item1, to.Item2, to.Item3, rectangles[rectangleIndex]));
      Tuple<int, int, int>[][] before = new Tuple<int, int, int>[rectangleIndex][];
      for (int k = 0; k < before.Length; ++k)
        before[k] = rectangles[k];
      Tuple<int, int, int>[][] after = new Tuple<int, int, int>[rectangles.Length - 1 - rectangleIndex][];
      for (int k = 0; k < after.Length; ++k)
        after[k] = rectangles[rectangleIndex + 1 + k];
      rectangles = ArrayModule.Append<Tuple<int, int, int>[]>(before, after);
    }
    // ProjectAllToPlane turns each piece into an array of pairs for the result.
    return ArrayModule.Map<Tuple<int, int, int>[], Tuple<int, int>[]>(new Rectangulate.ProjectAllToPlane(), rectangles);
  }
}
