/*
 * Provides the function objects used to check polygon outlines made of integer (x, y) tuples and
 * to list the integer points inside a bounding box. CrossProductComputer is a curried three-point
 * orientation function that ClassifyVertices takes as findOrientation and passes to
 * PointClassifier, which tags each vertex with a turn code from its wrapped-around neighbours.
 * ContainsCodeThree then scans those tags for any negative turn, and TripleToPair strips a tag
 * back off. ExtremeCoordinates builds a two-corner box, which GridPointsPerDimension expands
 * through GridRowPoints and PointGridEnumerable into the grid points of a half-open range.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Microsoft.FSharp.Collections;
using System.Collections.Generic;
using System;
using System.Diagnostics;
using System.Linq;

public static partial class Rectangulate
{
  /// <summary>
  /// Drops the third component of a triple, so a classified vertex such as (3, 4, 1) becomes (3,
  /// 4).
  /// </summary>
  [Serializable]
  internal class TripleToPair : FSharpFunc<Tuple<int, int, int>, Tuple<int, int>>
  {
    public override Tuple<int, int> Invoke(Tuple<int, int, int> point)
    {
      return Tuple.Create<int, int>(point.Item1, point.Item2);
    }
  }

  /// <summary>
  /// Returns true for arrays of zero to three points, so an empty array counts as too few; a null
  /// array throws when Length is read.
  /// </summary>
  [Serializable]
  internal class TooFewPoints : FSharpFunc<Tuple<int, int>[], bool>
  {
    public override bool Invoke(Tuple<int, int>[] r)
    {
      return r.Length < 4;
    }
  }

  /// <summary>
  /// Final stage of the curried orientation function: it already holds the first and second points
  /// and receives the third in Invoke.
  /// </summary>
  [Serializable]
  internal class OrientationCross : FSharpFunc<Tuple<int, int>, int>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public int SecondX;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public int SecondY;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public int FirstX;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public int FirstY;

    /// <summary>
    /// The second point comes before the first in the parameter list, which is the order
    /// CrossFromPoint passes them in.
    /// </summary>
    internal OrientationCross(int secondX, int secondY, int firstX, int firstY)
    {
      this.SecondX = secondX;
      this.SecondY = secondY;
      this.FirstX = firstX;
      this.FirstY = firstY;
    }

    public override int Invoke(Tuple<int, int> point)
    {
      int x = point.Item1;
      int y = point.Item2;
      var first = Tuple.Create(FirstX, FirstY);
      var second = Tuple.Create(SecondX, SecondY);
      var third = Tuple.Create(x, y);
      // Computes (x2 - x1) * (y3 - y1) - (y2 - y1) * (x3 - x1): for (0,0), (1,0), (1,1) this gives
      // 1*1 - 0*1 = 1, and for collinear (0,0), (1,0), (2,0) it gives 0. The int arithmetic is
      // unchecked, so very large coordinates can wrap.
      return ((Operators.Fst(second) - Operators.Fst(first)) * (Operators.Snd(third) - Operators.Snd(first)) - (Operators.Snd(second) - Operators.Snd(first)) * (Operators.Fst(third) - Operators.Fst(first)));
    }
  }

  /// <summary>
  /// Middle stage of the curried orientation function: it holds the first point and, given the
  /// second, returns an OrientationCross waiting for the third.
  /// </summary>
  [Serializable]
  internal class CrossFromPoint : FSharpFunc<Tuple<int, int>, FSharpFunc<Tuple<int, int>, int>>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public int FirstX;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public int FirstY;

    internal CrossFromPoint(int firstX, int firstY)
    {
      this.FirstX = firstX;
      this.FirstY = firstY;
    }

    public override FSharpFunc<Tuple<int, int>, int> Invoke(Tuple<int, int> point)
    {
      int x = point.Item1;
      int y = point.Item2;
      return new OrientationCross(x, y, FirstX, FirstY);
    }
  }

  /// <summary>
  /// Entry stage of the curried orientation function; invoking it with three points in turn yields
  /// their cross product.
  /// </summary>
  [Serializable]
  internal class CrossProductComputer : FSharpFunc<Tuple<int, int>, FSharpFunc<Tuple<int, int>, FSharpFunc<Tuple<int, int>, int>>>
  {
    public override FSharpFunc<Tuple<int, int>, FSharpFunc<Tuple<int, int>, int>> Invoke(Tuple<int, int> point)
    {
      int x = point.Item1;
      int y = point.Item2;
      return new CrossFromPoint(x, y);
    }
  }

  /// <summary>
  /// Identity mapper, so Collect with it just concatenates the inner arrays in order.
  /// </summary>
  [Serializable]
  internal class IdentityPoints : FSharpFunc<Tuple<int, int>[], Tuple<int, int>[]>
  {
    public override Tuple<int, int>[] Invoke(Tuple<int, int>[] x)
    {
      return x;
    }
  }

  /// <summary>
  /// Turns a padded index into a tagged original vertex, using the orientation of that vertex with
  /// its previous and next neighbours.
  /// </summary>
  [Serializable]
  internal class PointClassifier : FSharpFunc<int, Tuple<int, int, int>>
  {
    public FSharpFunc<Tuple<int, int>, FSharpFunc<Tuple<int, int>, FSharpFunc<Tuple<int, int>, int>>> findOrientation;

    public Tuple<int, int>[] OriginalPoints;

    /// <summary>
    /// Padded copy with the last vertex in front and the first vertex at the end, so padded index i
    /// holds original vertex i - 1.
    /// </summary>
    public Tuple<int, int>[] PolygonPoints;

    internal PointClassifier(FSharpFunc<Tuple<int, int>, FSharpFunc<Tuple<int, int>, FSharpFunc<Tuple<int, int>, int>>> findOrientation, Tuple<int, int>[] originalPoints, Tuple<int, int>[] polygonPoints)
    {
      this.findOrientation = findOrientation;
      this.OriginalPoints = originalPoints;
      this.PolygonPoints = polygonPoints;
    }

    public override Tuple<int, int, int> Invoke(int i)
    {
      // Evaluates previous, current and next vertex; valid indices run from 1 to the original
      // length, so i - 1 and i + 1 stay inside the padded array.
      int orientation = FSharpFunc<Tuple<int, int>, Tuple<int, int>>.InvokeFast(findOrientation, PolygonPoints[i - 1], PolygonPoints[i], PolygonPoints[i + 1]);
      int x = Operators.Fst(OriginalPoints[i - 1]);
      int y = Operators.Snd(OriginalPoints[i - 1]);
      int code;
      // Tags a positive cross product as 1, zero (collinear) as 2 and negative as 3.
      if (orientation > 0)
      {
        code = 1;
      }
      else
      {
        if (orientation == 0)
        {
          code = 2;
        }
        else
        {
          code = 3;
        }
      }
      return Tuple.Create<int, int, int>(x, y, code);
    }
  }

  /// <summary>
  /// Classifies every vertex of a closed outline, treating the last and first points as neighbours
  /// of each other.
  /// </summary>
  [Serializable]
  internal class ClassifyVertices : FSharpFunc<Tuple<int, int>[], Tuple<int, int, int>[]>
  {
    public FSharpFunc<Tuple<int, int>, FSharpFunc<Tuple<int, int>, FSharpFunc<Tuple<int, int>, int>>> findOrientation;

    internal ClassifyVertices(FSharpFunc<Tuple<int, int>, FSharpFunc<Tuple<int, int>, FSharpFunc<Tuple<int, int>, int>>> findOrientation)
    {
      this.findOrientation = findOrientation;
    }

    public override Tuple<int, int, int>[] Invoke(Tuple<int, int>[] r)
    {
      // Builds [last] ++ r ++ [first]; for the square (0,0), (1,0), (1,1), (0,1) this gives (0,1),
      // (0,0), (1,0), (1,1), (0,1), (0,0). An empty r throws here because r[-1] is read.
      Tuple<int, int>[] p = ArrayModule.Collect<Tuple<int, int>[], Tuple<int, int>>(new IdentityPoints(), new Tuple<int, int>[][]
      {
        new Tuple<int, int>[]
        {
          r[r.Length - 1]
        },
        r,
        new Tuple<int, int>[]
        {
          r[0]
        }
      });
      // Indices 1 through r.Length inclusive, one per original vertex; for the square above, index
      // 1 checks (0,1), (0,0), (1,0), which gives 1 and tags (0,0) with code 1.
      int[] indices = SeqModule.ToArray<int>(Operators.CreateSequence<int>(Operators.OperatorIntrinsics.RangeInt32(1, 1, r.Length)));
      PointClassifier classify = new PointClassifier(findOrientation, r, p);
      int count = indices.Length;
      Tuple<int, int, int>[] classified = new Tuple<int, int, int>[count];
      // Fills results in index order, so the output keeps the input vertex order.
      for (int i = 0; i <= count - 1; i = i + 1)
      {
        classified[i] = classify.Invoke(indices[i]);
      }
      return classified;
    }

  }

  [Serializable]
  internal class IsCodeThree : FSharpFunc<Tuple<int, int, int>, bool>
  {
    public override bool Invoke(Tuple<int, int, int> point)
    {
      return point.Item3 == 3;
    }
  }

  /// <summary>
  /// True when at least one vertex has code 3, i.e. a negative cross product; an empty array gives
  /// false.
  /// </summary>
  [Serializable]
  internal class ContainsCodeThree : FSharpFunc<Tuple<int, int, int>[], bool>
  {
    public override bool Invoke(Tuple<int, int, int>[] r)
    {
      return ArrayModule.Exists<Tuple<int, int, int>>(new IsCodeThree(), r);
    }
  }

  [Serializable]
  internal class FirstCoordinate : FSharpFunc<Tuple<int, int>, int>
  {
    public override int Invoke(Tuple<int, int> t)
    {
      return Operators.Fst(t);
    }
  }

  [Serializable]
  internal class SecondCoordinate : FSharpFunc<Tuple<int, int>, int>
  {
    public override int Invoke(Tuple<int, int> t)
    {
      return Operators.Snd(t);
    }
  }

  /// <summary>
  /// Returns the bounding box as [[minX, minY], [maxX, maxY]]; for (3,1), (0,5), (2,2) it returns
  /// [[0,1],[3,5]].
  /// </summary>
  [Serializable]
  internal class ExtremeCoordinates : FSharpFunc<Tuple<int, int>[], FSharpList<FSharpList<int>>>
  {
    public override FSharpList<FSharpList<int>> Invoke(Tuple<int, int>[] r)
    {
      // Sorts by x and by y separately, so a corner can mix coordinates from different points; an
      // empty array throws at byX[0].
      Tuple<int, int>[] byX = ArrayModule.SortBy<Tuple<int, int>, int>(new FirstCoordinate(), r);
      Tuple<int, int>[] byY = ArrayModule.SortBy<Tuple<int, int>, int>(new SecondCoordinate(), r);
      return ListModule.OfArray(new FSharpList<int>[]
      {
        ListModule.OfArray(new int[]
        {
          Operators.Fst(byX[0]),
          Operators.Snd(byY[0])
        }),
        ListModule.OfArray(new int[]
        {
          Operators.Fst(byX[byX.Length - 1]),
          Operators.Snd(byY[byY.Length - 1])
        })
      });
    }
  }

  /// <summary>
  /// Reads maxX from the box shape built by ExtremeCoordinates.
  /// </summary>
  [Serializable]
  internal class ExtractFirstOfSecond : FSharpFunc<FSharpList<FSharpList<int>>, int>
  {
    public override int Invoke(FSharpList<FSharpList<int>> x)
    {
      return x[1][0];
    }
  }

  /// <summary>
  /// Reads maxY from the box shape built by ExtremeCoordinates.
  /// </summary>
  [Serializable]
  internal class ExtractSecondOfSecond : FSharpFunc<FSharpList<FSharpList<int>>, int>
  {
    public override int Invoke(FSharpList<FSharpList<int>> x)
    {
      return x[1][1];
    }
  }

  /// <summary>
  /// Identity mapper that lets Collect flatten the per-column arrays.
  /// </summary>
  [Serializable]
  internal class PassThroughPoints : FSharpFunc<Tuple<int, int>[], Tuple<int, int>[]>
  {
    public override Tuple<int, int>[] Invoke(Tuple<int, int>[] x)
    {
      return x;
    }
  }

  /// <summary>
  /// Lazy sequence of (FixedX, y) for y from min[1] up to max[1] - 1; with min [0,0], max [3,2] and
  /// FixedX 1 it yields (1,0), (1,1), and nothing when max[1] &lt;= min[1].
  /// </summary>
  [CompilationMapping(SourceConstructFlags.Closure)]
  [Serializable]
  internal sealed class PointGridEnumerable : GeneratedSequenceBase<Tuple<int, int>>
  {
    public FSharpList<int> min;

    public FSharpList<int> max;

    public int FixedX;

    public int CurrentY;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public IEnumerator<int> @enum;

    /// <summary>
    /// 0 means not started, 2 means an item has just been yielded and 3 means finished; 1 is set
    /// only inside GenerateNext.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public int State;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public Tuple<int, int> current;

    public PointGridEnumerable(FSharpList<int> min, FSharpList<int> max, int fixedX, int currentY, IEnumerator<int> @enum, int state, Tuple<int, int> current)
    {
      this.min = min;
      this.max = max;
      this.FixedX = fixedX;
      this.CurrentY = currentY;
      this.@enum = @enum;
      this.State = state;
      this.current = current;
    }

    public override int GenerateNext(ref IEnumerable<Tuple<int, int>> next)
    {
      // Whether to advance is decided before State changes, so the first call, which moves State
      // from 0 to 1, still advances.
      bool advance = this.State == 0 || this.State == 2;
      if (this.State == 0)
      {
        // The range stops at max[1] - 1, so the upper y bound is excluded.
        this.@enum = Operators.OperatorIntrinsics.RangeInt32(this.min[1], 1, this.max[1] - 1).GetEnumerator();
        this.State = 1;
      }
      else if (this.State == 2)
      {
        this.CurrentY = 0;
      }
      if (advance && this.@enum.MoveNext())
      {
        this.CurrentY = this.@enum.Current;
        this.State = 2;
        this.current = Tuple.Create<int, int>(this.FixedX, this.CurrentY);
        return 1;
      }
      // Disposes the inner enumerator once and marks the sequence finished; later calls skip
      // straight to returning 0.
      if (this.State != 3)
      {
        this.State = 3;
        LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<int>>(this.@enum);
        this.@enum = null;
      }
      this.current = null;
      return 0;
    }

    /// <summary>
    /// Disposes the inner enumerator if enumeration had started, ends in state 3, and rethrows the
    /// last exception caught while disposing.
    /// </summary>
    public override void Close()
    {
      Exception error = null;
      while (this.State != 3)
      {
        try
        {
          if (this.State != 0)
          {
            this.State = 3;
            LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<int>>(this.@enum);
          }
          this.State = 3;
          this.current = null;
        }
        catch (Exception e)
        {
          error = e;
        }
      }
      if (error != null)
      {
        throw error;
      }
    }

    public override bool CheckClose
    {
      get
      {
        // Only a started, unfinished sequence holds an enumerator that needs closing.
        return this.State != 0 && this.State != 3;
      }
    }

    public override Tuple<int, int> LastGenerated
    {
      [DebuggerNonUserCode]
      get
      {
        return this.current;
      }
    }

    [DebuggerNonUserCode]
    public override IEnumerator<Tuple<int, int>> GetFreshEnumerator()
    {
      // Each new enumeration restarts from state 0 with only the bounds and FixedX copied, so the
      // sequence can be enumerated more than once.
      return new PointGridEnumerable(this.min, this.max, this.FixedX, 0, null, 0, null);
    }
  }

  /// <summary>
  /// Materialises the column of grid points at one x within the stored box.
  /// </summary>
  [Serializable]
  internal class GridRowPoints : FSharpFunc<int, Tuple<int, int>[]>
  {
    public FSharpList<int> min;

    public FSharpList<int> max;

    internal GridRowPoints(FSharpList<int> min, FSharpList<int> max)
    {
      this.min = min;
      this.max = max;
    }

    public override Tuple<int, int>[] Invoke(int x)
    {
      return new PointGridEnumerable(this.min, this.max, x, 0, null, 0, null).ToArray<Tuple<int, int>>();
    }
  }

  /// <summary>
  /// For box i, lists every integer point with minX &lt;= x &lt; maxX and minY &lt;= y &lt; maxY;
  /// lower [0,0] and upper [2,2] give (0,0), (0,1), (1,0), (1,1).
  /// </summary>
  [Serializable]
  internal class GridPointsPerDimension : FSharpFunc<int, Tuple<int, int>[]>
  {
    public FSharpList<FSharpList<int>>[] dimensions;

    internal GridPointsPerDimension(FSharpList<FSharpList<int>>[] dimensions)
    {
      this.dimensions = dimensions;
    }
    
    public override Tuple<int, int>[] Invoke(int i)
    {
      FSharpList<int> lower = dimensions[i][0];
      FSharpList<int> upper = dimensions[i][1];
      PassThroughPoints selector = new PassThroughPoints ();
      // The x range also excludes the upper bound and is empty when upper[0] <= lower[0].
      int[] xs = SeqModule.ToArray<int>(Operators.CreateSequence<int>(Operators.OperatorIntrinsics.RangeInt32(lower[0], 1, upper[0] - 1)));
      GridRowPoints rowPoints = new GridRowPoints(lower, upper);
      Tuple<int, int>[][] rows = new Tuple<int, int>[xs.Length][];
      for (int j = 0; j <= xs.Length - 1; j = j + 1)
      {
        rows[j] = rowPoints.Invoke(xs[j]);
      }
      // Concatenates the columns in x order, so points are ordered by x and then by y.
      return ArrayModule.Collect<Tuple<int, int>[], Tuple<int, int>>(selector, rows);
    }
  }
}
