/*
 * Serializable F# function objects that RectangulateOld builds over a closed perimeter, an array
 * of integer (x, y) points in which the last point is followed by the first. Index wrappers turn
 * an out-of-range neighbour index into a real one, and curried adder and subtractor factories
 * supply point arithmetic. DiagonalValidator combines these with the shape's vertex list and a
 * padded grid to judge one vertex. NearestSliceBuilder, reached through
 * PerimeterRangeQuery.Specialize, picks up to two perimeter points that share a coordinate with a
 * given point. The fold-step classes are handed to ArrayModule.Fold, where the seed decides what
 * the fold returns; closures that capture an array keep a reference to it, not a copy.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

public static partial class RectangulateOld
{
  /// <summary>
  /// Maps a neighbour index onto the perimeter by adding the length before taking the remainder, so
  /// any index from -Length upward lands in 0..Length-1. With 8 points, -1 gives 7 and 8 gives 0.
  /// An index below -Length stays negative, and an empty perimeter makes the remainder divide by
  /// zero.
  /// </summary>
  [Serializable]
  internal class IndexWrapper : FSharpFunc<int, int>
  {
    public Tuple<int, int>[] perimeter;

    internal IndexWrapper(Tuple<int, int>[] perimeter)
    {
      this.perimeter = perimeter;
    }

    public override int Invoke(int index)
    {
      return (index + perimeter.Length) % perimeter.Length;
    }
  }

  /// <summary>
  /// Adds its stored base to each point it is applied to, so base (2, 0) and point (1, 3) give (3,
  /// 3). Instances come from PointAdderFactory, the curried form that fits DiagonalValidator's
  /// AddPoints field type.
  /// </summary>
  [Serializable]
  internal class PointAdder : FSharpFunc<Tuple<int, int>, Tuple<int, int>>
  {
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    public int BaseX;
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    public int BaseY;

    internal PointAdder(int baseX, int baseY)
    {
      this.BaseX = baseX;
      this.BaseY = baseY;
    }

    public override Tuple<int, int> Invoke(Tuple<int, int> point)
    {
      return new Tuple<int, int>(this.BaseX + point.Item1, this.BaseY + point.Item2);
    }
  }

  /// <summary>
  /// Curried addition: applying it to a base point unpacks the coordinates and returns a
  /// PointAdder, so InvokeFast(factory, a, b) yields a + b.
  /// </summary>
  [Serializable]
  internal class PointAdderFactory : FSharpFunc<Tuple<int, int>, FSharpFunc<Tuple<int, int>, Tuple<int, int>>>
  {
    internal PointAdderFactory()
    {
    }

    public override FSharpFunc<Tuple<int, int>, Tuple<int, int>> Invoke(Tuple<int, int> basePoint)
    {
      int x = basePoint.Item1;
      int y = basePoint.Item2;
      return new RectangulateOld.PointAdder(x, y);
    }
  }

  /// <summary>
  /// Returns the stored base minus the argument, not the argument minus the base: with base (2, 0),
  /// applying it to (0, 0) gives (2, 0). Callers that read the result as a direction depend on this
  /// operand order.
  /// </summary>
  [Serializable]
  internal class PointSubtractor : FSharpFunc<Tuple<int, int>, Tuple<int, int>>
  {
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    public int BaseX;
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    public int BaseY;

    internal PointSubtractor(int baseX, int baseY)
    {
      this.BaseX = baseX;
      this.BaseY = baseY;
    }

    public override Tuple<int, int> Invoke(Tuple<int, int> point)
    {
      return new Tuple<int, int>(this.BaseX - point.Item1, this.BaseY - point.Item2);
    }
  }

  /// <summary>
  /// Curried subtraction, so InvokeFast(factory, a, b) yields a - b; the first point given is the
  /// one subtracted from.
  /// </summary>
  [Serializable]
  internal class PointSubtractorFactory : FSharpFunc<Tuple<int, int>, FSharpFunc<Tuple<int, int>, Tuple<int, int>>>
  {
    internal PointSubtractorFactory()
    {
    }

    public override FSharpFunc<Tuple<int, int>, Tuple<int, int>> Invoke(Tuple<int, int> basePoint)
    {
      int x = basePoint.Item1;
      int y = basePoint.Item2;
      return new RectangulateOld.PointSubtractor(x, y);
    }
  }

  /// <summary>
  /// Decides whether the perimeter vertex at an index passes three tests. Its incoming and outgoing
  /// edges must not be the same vector. The point one incoming edge ahead and the point one
  /// outgoing edge behind must both appear in vertexShape. BlockSum on the padded grid must give 3.
  /// </summary>
  [Serializable]
  internal class DiagonalValidator : FSharpFunc<int, bool>
  {
    public Tuple<int, int>[] perimeter;
    public Tuple<int, int>[] vertexShape;
    /// <summary>
    /// Wraps index + 1 and index - 1 so the first and last vertices find their neighbours across
    /// the array's ends.
    /// </summary>
    public FSharpFunc<int, int> CorrectBounds;
    public FSharpFunc<Tuple<int, int>, FSharpFunc<Tuple<int, int>, Tuple<int, int>>> AddPoints;
    public FSharpFunc<Tuple<int, int>, FSharpFunc<Tuple<int, int>, Tuple<int, int>>> SubPoints;
    /// <summary>
    /// Read by BlockSum at the vertex coordinates plus one in each axis.
    /// </summary>
    public int[,] paddedShape;

    internal DiagonalValidator(Tuple<int, int>[] perimeter, Tuple<int, int>[] vertexShape, FSharpFunc<int, int> CorrectBounds, FSharpFunc<Tuple<int, int>, FSharpFunc<Tuple<int, int>, Tuple<int, int>>> AddPoints, FSharpFunc<Tuple<int, int>, FSharpFunc<Tuple<int, int>, Tuple<int, int>>> SubPoints, int[,] paddedShape)
    {
      this.perimeter = perimeter;
      this.vertexShape = vertexShape;
      this.CorrectBounds = CorrectBounds;
      this.AddPoints = AddPoints;
      this.SubPoints = SubPoints;
      this.paddedShape = paddedShape;
    }

    public override bool Invoke(int index)
    {
      Tuple<int, int> vertex = this.perimeter[index];
      // Neighbours are wrapped, so index 0 takes the last vertex as its previous one.
      int next = this.CorrectBounds.Invoke(index + 1);
      int previous = this.CorrectBounds.Invoke(index - 1);
      if (index < 0)
      {
        RectangulateOld.IssueError("Vertex not found");
      }
      // incoming is vertex minus previous and outgoing is next minus vertex, both as full edge
      // vectors rather than unit directions.
      Tuple<int, int> incoming = FSharpFunc<Tuple<int, int>, Tuple<int, int>>.InvokeFast<Tuple<int, int>>(this.SubPoints, vertex, this.perimeter[previous]);
      Tuple<int, int> outgoing = FSharpFunc<Tuple<int, int>, Tuple<int, int>>.InvokeFast<Tuple<int, int>>(this.SubPoints, this.perimeter[next], vertex);
      // Equal vectors mean the vertex sits midway on a straight run of two equal edges, so it is
      // no corner and is rejected. A straight run with edges of different lengths gives unequal
      // vectors and goes on to the later tests.
      if (outgoing.Item1 == incoming.Item1 && outgoing.Item2 == incoming.Item2)
      {
        return false;
      }
      // Example: previous (0, 0), vertex (2, 0) and next (2, 3) give incoming (2, 0) and outgoing
      // (0, 3), so ahead is (4, 0) and behind is (2, -3).
      Tuple<int, int> ahead = FSharpFunc<Tuple<int, int>, Tuple<int, int>>.InvokeFast<Tuple<int, int>>(this.AddPoints, vertex, incoming);
      // Checked before behind is computed, so an ahead point absent from vertexShape ends the test
      // early.
      if (!RectangulateOld.pointIsInList(this.vertexShape, ahead.Item1, ahead.Item2))
      {
        return false;
      }
      Tuple<int, int> behind = FSharpFunc<Tuple<int, int>, Tuple<int, int>>.InvokeFast<Tuple<int, int>>(this.SubPoints, vertex, outgoing);
      // across a notch the points ahead and behind a convex corner can be corners of other cells: an inner corner has three of its four cells drawn
      return RectangulateOld.pointIsInList(this.vertexShape, behind.Item1, behind.Item2) && new BlockSum(vertex.Item1 + 1, vertex.Item2 + 1).Invoke(this.paddedShape) == 3;
    }
  }

  /// <summary>
  /// Looks up a perimeter point by position with no wrapping, so the index must already be in
  /// range.
  /// </summary>
  [Serializable]
  internal class PerimeterPointAt : FSharpFunc<int, Tuple<int, int>>
  {
    public Tuple<int, int>[] perimeter;

    internal PerimeterPointAt(Tuple<int, int>[] perimeter)
    {
      this.perimeter = perimeter;
    }

    public override Tuple<int, int> Invoke(int i)
    {
      return this.perimeter[i];
    }
  }

  /// <summary>
  /// Tests whether a point lies in the closed box MinX..MaxX by MinY..MaxY while being neither
  /// PointA nor PointB, compared by coordinates. With (0, 0) and (4, 2) excluded and the box 0..4
  /// by 0..2, the points (2, 1) and (4, 0) pass, while (0, 0) and (5, 1) fail.
  /// </summary>
  [Serializable]
  internal class InsideBoxExcludingPoints : FSharpFunc<Tuple<int, int>, bool>
  {
    public Tuple<int, int> PointA;
    public Tuple<int, int> PointB;
    public int MinX;
    public int MaxX;
    public int MinY;
    public int MaxY;

    internal InsideBoxExcludingPoints(Tuple<int, int> pointA, Tuple<int, int> pointB, int minX, int maxX, int minY, int maxY)
    {
      this.PointA = pointA;
      this.PointB = pointB;
      this.MinX = minX;
      this.MaxX = maxX;
      this.MinY = minY;
      this.MaxY = maxY;
    }

    public override bool Invoke(Tuple<int, int> p)
    {
      if (p.Item1 == this.PointA.Item1 && p.Item2 == this.PointA.Item2)
      {
        return false;
      }
      if (p.Item1 == this.PointB.Item1 && p.Item2 == this.PointB.Item2)
      {
        return false;
      }
      // Bounds are inclusive, so a point on the box edge counts as inside.
      return this.MinX <= Microsoft.FSharp.Core.Operators.Fst<int, int>(p)
        && Microsoft.FSharp.Core.Operators.Fst<int, int>(p) <= this.MaxX
        && this.MinY <= Microsoft.FSharp.Core.Operators.Snd<int, int>(p)
        && Microsoft.FSharp.Core.Operators.Snd<int, int>(p) <= this.MaxY;
    }
  }

  /// <summary>
  /// Gives the absolute difference between the key of the captured point and the key of its
  /// argument. With a key that reads x and point (2, 0), the argument (5, 4) gives 3.
  /// </summary>
  [Serializable]
  internal class AbsKeyDistance : FSharpFunc<Tuple<int, int>, int>
  {
    public Tuple<int, int> point;
    public FSharpFunc<Tuple<int, int>, int> KeySelector;

    internal AbsKeyDistance(Tuple<int, int> point, FSharpFunc<Tuple<int, int>, int> keySelector)
    {
      this.point = point;
      this.KeySelector = keySelector;
    }

    public override int Invoke(Tuple<int, int> tuple)
    {
      int difference = this.KeySelector.Invoke(this.point) - this.KeySelector.Invoke(tuple);
      return Math.Abs(difference);
    }
  }

  /// <summary>
  /// True for points other than the captured one whose key equals its key, with keys compared by F#
  /// generic structural equality. A point with the same coordinates is excluded even when it is a
  /// different tuple object.
  /// </summary>
  [Serializable]
  internal class SameKeyOtherPoint<T> : FSharpFunc<Tuple<int, int>, bool>
  {
    public Tuple<int, int> point;
    public FSharpFunc<Tuple<int, int>, T> KeySelector;

    internal SameKeyOtherPoint(Tuple<int, int> point, FSharpFunc<Tuple<int, int>, T> keySelector)
    {
      this.point = point;
      this.KeySelector = keySelector;
    }

    public override bool Invoke(Tuple<int, int> tuple)
    {
      T key = this.KeySelector.Invoke(this.point);
      T otherKey = this.KeySelector.Invoke(tuple);
      if (!Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<T>(key, otherKey))
      {
        return false;
      }
      bool samePoint = this.point.Item1 == tuple.Item1 && this.point.Item2 == tuple.Item2;
      return !samePoint;
    }
  }

  /// <summary>
  /// Keeps a candidate only when DoesBetweenExist reports false for the pair made of the captured
  /// point and the candidate.
  /// </summary>
  [Serializable]
  internal class HasNoBetweenVertex : FSharpFunc<Tuple<int, int>, bool>
  {
    public Tuple<int, int>[] perimeter;
    public Tuple<int, int> point;

    internal HasNoBetweenVertex(Tuple<int, int>[] perimeter, Tuple<int, int> point)
    {
      this.perimeter = perimeter;
      this.point = point;
    }

    public override bool Invoke(Tuple<int, int> tuple)
    {
      return !RectangulateOld.DoesBetweenExist(this.perimeter, this.point.Item1, this.point.Item2, tuple.Item1, tuple.Item2);
    }
  }

  /// <summary>
  /// Generic entry point: Specialize fixes the key type T and returns a
  /// NearestSliceBuilder&lt;T&gt; that holds this object as Parent.
  /// </summary>
  [Serializable]
  internal class PerimeterRangeQuery : FSharpTypeFunc
  {
    public Tuple<int, int>[] perimeter;
    public Tuple<int, int> point;

    internal PerimeterRangeQuery(Tuple<int, int>[] perimeter, Tuple<int, int> point)
    {
      this.perimeter = perimeter;
      this.point = point;
    }

    public override object Specialize<T>()
    {
      return new RectangulateOld.NearestSliceBuilder<T>(this.perimeter, this.point, this);
    }
  }

  /// <summary>
  /// Filters the perimeter to points that share the f1 key with the captured point, sorts them by
  /// the absolute f2 difference, keeps at most the first two, then drops any that
  /// HasNoBetweenVertex rejects. Example: point (2, 0), f1 reading y and f2 reading x, with (0, 0),
  /// (5, 0) and (2, 0) on the perimeter. The filter leaves (0, 0) and (5, 0), at distances 2 and 3,
  /// and both go to the final filter.
  /// </summary>
  [Serializable]
  internal class NearestSliceBuilder<T> : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpFunc<Tuple<int, int>, T>, FSharpFunc<Tuple<int, int>, int>, Tuple<int, int>[]>
  {
    public Tuple<int, int>[] perimeter;
    public Tuple<int, int> point;
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    public RectangulateOld.PerimeterRangeQuery Parent;

    [System.Diagnostics.DebuggerNonUserCodeAttribute]
    internal NearestSliceBuilder(Tuple<int, int>[] perimeter, Tuple<int, int> point, RectangulateOld.PerimeterRangeQuery parent)
    {
      this.perimeter = perimeter;
      this.point = point;
      this.Parent = parent;
    }

    [System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override Tuple<int, int>[] Invoke(FSharpFunc<Tuple<int, int>, T> f1, FSharpFunc<Tuple<int, int>, int> f2)
    {
      // Reads the point and perimeter from Parent rather than from its own fields, which
      // Specialize sets from the same values.
      RectangulateOld.PerimeterRangeQuery parent = this.Parent;
      Tuple<int, int>[] sorted = ArrayModule.SortBy<Tuple<int, int>, int>(new RectangulateOld.AbsKeyDistance(parent.point, f2), ArrayModule.Filter<Tuple<int, int>>(new RectangulateOld.SameKeyOtherPoint<T>(parent.point, f1), parent.perimeter));
      FSharpFunc<Tuple<int, int>, bool> noBetween = new RectangulateOld.HasNoBetweenVertex(parent.perimeter, parent.point);
      // last is min(1, Length - 1), so count is 2 when two or more candidates exist, 1 for one and
      // 0 for none, and the copy never reads past the sorted array.
      int last = 1 < sorted.Length - 1 ? 1 : sorted.Length - 1;
      int count = last + 1;
      Tuple<int, int>[] slice = new Tuple<int, int>[count];
      for (int i = 0; i < count; i++)
      {
        slice[i] = sorted[i];
      }
      // The between check runs after the cut to two, so a nearer point it rejects is not replaced
      // by a farther one.
      return ArrayModule.Filter<Tuple<int, int>>(noBetween, slice);
    }
  }

  /// <summary>
  /// Reads the x coordinate; PointFirstCoordinate computes the same value.
  /// </summary>
  [Serializable]
  internal class FirstOfPoint : FSharpFunc<Tuple<int, int>, int>
  {
    internal FirstOfPoint()
    {
    }

    public override int Invoke(Tuple<int, int> tuple)
    {
      return Microsoft.FSharp.Core.Operators.Fst<int, int>(tuple);
    }
  }

  /// <summary>
  /// Reads the y coordinate, as SecondOfPoint does.
  /// </summary>
  [Serializable]
  internal class PointSecondCoordinate : FSharpFunc<Tuple<int, int>, int>
  {
    internal PointSecondCoordinate()
    {
    }

    public override int Invoke(Tuple<int, int> tuple)
    {
      return Microsoft.FSharp.Core.Operators.Snd<int, int>(tuple);
    }
  }

  [Serializable]
  internal class SecondOfPoint : FSharpFunc<Tuple<int, int>, int>
  {
    internal SecondOfPoint()
    {
    }

    public override int Invoke(Tuple<int, int> tuple)
    {
      return Microsoft.FSharp.Core.Operators.Snd<int, int>(tuple);
    }
  }

  [Serializable]
  internal class PointFirstCoordinate : FSharpFunc<Tuple<int, int>, int>
  {
    internal PointFirstCoordinate()
    {
    }

    public override int Invoke(Tuple<int, int> tuple)
    {
      return Microsoft.FSharp.Core.Operators.Fst<int, int>(tuple);
    }
  }

  /// <summary>
  /// Forwards a point array to the wrapped action and returns its Unit.
  /// </summary>
  [Serializable]
  internal class UnitArrayAction : FSharpFunc<Tuple<int, int>[], Unit>
  {
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    public FSharpFunc<Tuple<int, int>[], Unit> Action;

    internal UnitArrayAction(FSharpFunc<Tuple<int, int>[], Unit> action)
    {
      this.Action = action;
    }

    public override Unit Invoke(Tuple<int, int>[] points)
    {
      return this.Action.Invoke(points);
    }
  }

  /// <summary>
  /// Two-stage action over point arrays: the first array is handed to Stage, and the action that
  /// Stage returns is wrapped in UnitArrayAction to receive the second array.
  /// </summary>
  [Serializable]
  internal class ArrayActionCurry : FSharpFunc<Tuple<int, int>[], FSharpFunc<Tuple<int, int>[], Unit>>
  {
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    public FSharpFunc<Tuple<int, int>[], FSharpFunc<Tuple<int, int>[], Unit>> Stage;

    internal ArrayActionCurry(FSharpFunc<Tuple<int, int>[], FSharpFunc<Tuple<int, int>[], Unit>> stage)
    {
      this.Stage = stage;
    }

    public override FSharpFunc<Tuple<int, int>[], Unit> Invoke(Tuple<int, int>[] points)
    {
      FSharpFunc<Tuple<int, int>[], Unit> action = this.Stage.Invoke(points);
      return new RectangulateOld.UnitArrayAction(action);
    }
  }

  /// <summary>
  /// Each Specialize call returns a new zero-length array of the requested element type.
  /// </summary>
  [Serializable]
  internal class EmptyArrayFactory : FSharpTypeFunc
  {
    internal EmptyArrayFactory()
    {
    }

    public override object Specialize<T>()
    {
      return new T[0];
    }
  }

  /// <summary>
  /// Same wrap as IndexWrapper, (index + Length) % Length, valid for indices from -Length upward.
  /// </summary>
  [Serializable]
  internal class CircularIndexWrapper : FSharpFunc<int, int>
  {
    public Tuple<int, int>[] perimeter;

    internal CircularIndexWrapper(Tuple<int, int>[] perimeter)
    {
      this.perimeter = perimeter;
    }

    public override int Invoke(int index)
    {
      return (index + perimeter.Length) % perimeter.Length;
    }
  }

  /// <summary>
  /// Adds its stored base to a point with the same arithmetic as PointAdder;
  /// OffsetPointAdderFactory builds it from a base point.
  /// </summary>
  [Serializable]
  internal class OffsetPointAdder : FSharpFunc<Tuple<int, int>, Tuple<int, int>>
  {
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    public int BaseX;
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    public int BaseY;

    internal OffsetPointAdder(int baseX, int baseY)
    {
      this.BaseX = baseX;
      this.BaseY = baseY;
    }

    public override Tuple<int, int> Invoke(Tuple<int, int> point)
    {
      return new Tuple<int, int>(this.BaseX + point.Item1, this.BaseY + point.Item2);
    }
  }

  [Serializable]
  internal class OffsetPointAdderFactory : FSharpFunc<Tuple<int, int>, FSharpFunc<Tuple<int, int>, Tuple<int, int>>>
  {
    internal OffsetPointAdderFactory()
    {
    }

    public override FSharpFunc<Tuple<int, int>, Tuple<int, int>> Invoke(Tuple<int, int> basePoint)
    {
      int x = basePoint.Item1;
      int y = basePoint.Item2;
      return new RectangulateOld.OffsetPointAdder(x, y);
    }
  }

  /// <summary>
  /// Fold step that returns elem when the perimeter point at elem equals vertex, and otherwise
  /// keeps acc. Folded over 0..Length-1 from a seed of -1, it yields the last matching index, or -1
  /// when no point matches.
  /// </summary>
  [Serializable]
  internal class FindVertexIndex : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<int, int, int>
  {
    public Tuple<int, int>[] perimeter;
    public Tuple<int, int> vertex;

    internal FindVertexIndex(Tuple<int, int>[] perimeter, Tuple<int, int> vertex)
    {
      this.perimeter = perimeter;
      this.vertex = vertex;
    }

    public override int Invoke(int acc, int elem)
    {
      Tuple<int, int> candidate = this.perimeter[elem];
      if (this.vertex.Item1 == candidate.Item1 && this.vertex.Item2 == candidate.Item2)
      {
        return elem;
      }
      return acc;
    }
  }

  /// <summary>
  /// Pairs a vertex with the edge vector that arrives at it, the vertex's stored point minus the
  /// previous perimeter point. Example: perimeter (0, 0), (3, 0), (3, 2), (0, 2) with vertex (3, 2)
  /// gives index 2, previous index 1 and direction (0, 2). Vertex (0, 0) wraps back to (0, 2) and
  /// gets (0, -2).
  /// </summary>
  [Serializable]
  internal class ChordEndpointSplitter : FSharpFunc<Tuple<int, int>, Tuple<Tuple<int, int>, Tuple<int, int>>>
  {
    public Tuple<int, int>[] perimeter;
    public FSharpFunc<int, int> CorrectBounds;

    internal ChordEndpointSplitter(Tuple<int, int>[] perimeter, FSharpFunc<int, int> CorrectBounds)
    {
      this.perimeter = perimeter;
      this.CorrectBounds = CorrectBounds;
    }

    public override Tuple<Tuple<int, int>, Tuple<int, int>> Invoke(Tuple<int, int> vertex)
    {
      // Scans every index in 0..Length-1 from a seed of -1, so a point that appears twice resolves
      // to its last occurrence.
      int vertexIndex = ArrayModule.Fold<int, int>(new RectangulateOld.FindVertexIndex(this.perimeter, vertex), -1, Microsoft.FSharp.Collections.SeqModule.ToArray<int>(Microsoft.FSharp.Core.Operators.CreateSequence<int>(Microsoft.FSharp.Core.Operators.OperatorIntrinsics.RangeInt32(0, 1, this.perimeter.Length - 1))));
      int previous = this.CorrectBounds.Invoke(vertexIndex - 1);
      if (vertexIndex < 0)
      {
        RectangulateOld.IssueError("Vertex not found");
      }
      Tuple<int, int> direction = new Tuple<int, int>(Microsoft.FSharp.Core.Operators.Fst<int, int>(this.perimeter[vertexIndex]) - Microsoft.FSharp.Core.Operators.Fst<int, int>(this.perimeter[previous]), Microsoft.FSharp.Core.Operators.Snd<int, int>(this.perimeter[vertexIndex]) - Microsoft.FSharp.Core.Operators.Snd<int, int>(this.perimeter[previous]));
      return new Tuple<Tuple<int, int>, Tuple<int, int>>(direction, vertex);
    }
  }

  /// <summary>
  /// Fold step for membership: once acc is true it stays true, otherwise it becomes whether elem
  /// equals Index.
  /// </summary>
  [Serializable]
  internal class ContainsIndex : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<bool, int, bool>
  {
    public int Index;

    internal ContainsIndex(int index)
    {
      this.Index = index;
    }

    public override bool Invoke(bool acc, int elem)
    {
      if (acc)
      {
        return true;
      }
      return this.Index == elem;
    }
  }

  /// <summary>
  /// True when i occurs in Locations, found by folding ContainsIndex from false; an empty Locations
  /// gives false.
  /// </summary>
  [Serializable]
  internal class ConcaveIndexMatcher : FSharpFunc<int, bool>
  {
    public int[] Locations;

    internal ConcaveIndexMatcher(int[] locations)
    {
      this.Locations = locations;
    }

    public override bool Invoke(int i)
    {
      return ArrayModule.Fold<int, bool>(new RectangulateOld.ContainsIndex(i), false, this.Locations);
    }
  }

  /// <summary>
  /// True only for arrays with two or more elements; empty and single-element arrays give false.
  /// </summary>
  [Serializable]
  internal class HasMoreThanOne<T> : FSharpFunc<T[], bool>
  {
    internal HasMoreThanOne()
    {
    }

    public override bool Invoke(T[] coordList)
    {
      return coordList.Length > 1;
    }
  }

  /// <summary>
  /// Returns the Projection key for its argument, with nothing added.
  /// </summary>
  [Serializable]
  internal class ProjectedKey<T> : FSharpFunc<T, int>
  {
    public FSharpFunc<T, int> Projection;

    internal ProjectedKey(FSharpFunc<T, int> projection)
    {
      this.Projection = projection;
    }

    public override int Invoke(T tuple)
    {
      return this.Projection.Invoke(tuple);
    }
  }

  /// <summary>
  /// Fold step that passes TargetIndex and elem to pointIsInList as the two coordinates and stays
  /// true only while no such point is found in rect. After the first hit acc is false, and every
  /// later step returns false without calling pointIsInList.
  /// </summary>
  [Serializable]
  internal class RectPointExclusion : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<bool, int, bool>
  {
    public Tuple<int, int>[] rect;
    public int TargetIndex;

    internal RectPointExclusion(Tuple<int, int>[] rect, int targetIndex)
    {
      this.rect = rect;
      this.TargetIndex = targetIndex;
    }

    public override bool Invoke(bool acc, int elem)
    {
      if (acc)
      {
        return !RectangulateOld.pointIsInList(this.rect, this.TargetIndex, elem);
      }
      return false;
    }
  }

  /// <summary>
  /// Same step as RectPointExclusion, with the same fields and result.
  /// </summary>
  [Serializable]
  internal class RectPointExclusionCheck : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<bool, int, bool>
  {
    public Tuple<int, int>[] rect;
    public int TargetIndex;

    internal RectPointExclusionCheck(Tuple<int, int>[] rect, int targetIndex)
    {
      this.rect = rect;
      this.TargetIndex = targetIndex;
    }

    public override bool Invoke(bool acc, int elem)
    {
      if (acc)
      {
        return !RectangulateOld.pointIsInList(this.rect, this.TargetIndex, elem);
      }
      return false;
    }
  }

  [Serializable]
  internal partial class EdgeFilterClosure<T> : FSharpFunc<T, bool>
  {
    /// <summary>
    /// Captures rect, two integer key selectors over T and a value from of type T, all stored
    /// unchanged by the constructor.
    /// </summary>
    public Tuple<int, int>[] rect;
    public FSharpFunc<T, int> KeyA;
    public FSharpFunc<T, int> CoordSelector;
    public T from;

    internal EdgeFilterClosure(Tuple<int, int>[] rect, FSharpFunc<T, int> keyA, FSharpFunc<T, int> coordSelector, T from)
    {
      this.rect = rect;
      this.KeyA = keyA;
      this.CoordSelector = coordSelector;
      this.from = from;
    }
  }
}
