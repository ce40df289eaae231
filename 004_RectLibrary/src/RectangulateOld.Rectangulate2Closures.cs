public static partial class RectangulateOld
{
  /// <summary>
  /// Type function capturing rect. Specializing it to an element type T yields a
  /// RectangleGrouper&lt;T&gt; that holds both rect and this instance, so the grouper can read rect
  /// back through Specializer.
  /// </summary>
  [System.Serializable]
  internal class PerimeterClosure : Microsoft.FSharp.Core.FSharpTypeFunc
  {
    public System.Tuple<int, int>[] rect;
    internal PerimeterClosure(System.Tuple<int, int>[] rect) {
      this.rect = rect;
    }
    public override object Specialize<T>() {
      return new RectangulateOld.RectangleGrouper<T>(rect, this);
    }
  }
  /// <summary>
  /// Three-argument closure over an array of T and two projections from T to int. It builds an
  /// array of arrays of T from list in three passes: map, filter, then pick by index.
  /// </summary>
  [System.Serializable]
  internal class RectangleGrouper<T> : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<T[], Microsoft.FSharp.Core.FSharpFunc<T, int>, Microsoft.FSharp.Core.FSharpFunc<T, int>, T[][]>
  {
    public System.Tuple<int, int>[] rect;
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    public RectangulateOld.PerimeterClosure Specializer;
    [System.Diagnostics.DebuggerNonUserCodeAttribute]
    internal RectangleGrouper(System.Tuple<int, int>[] rect, RectangulateOld.PerimeterClosure specializer) {
      this.rect = rect;
      this.Specializer = specializer;
    }
    [System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override T[][] Invoke(T[] list, Microsoft.FSharp.Core.FSharpFunc<T, int> f0, Microsoft.FSharp.Core.FSharpFunc<T, int> f1) {
        // Reads rect through the specializer rather than this.rect; Specialize sets both from the
        // same value.
        RectangulateOld.PerimeterClosure closure = this.Specializer;
        Microsoft.FSharp.Core.FSharpFunc<T[], bool> filter = new RectangulateOld.MultiCoordFilter<T>();
        Microsoft.FSharp.Core.FSharpFunc<T, T[]> sorter = new RectangulateOld.LineCandidateSorter<T>(closure.rect, list, f0, f1);
        // Each element of list is mapped to an array by the sorter, which also receives rect, the
        // whole list and both projections. Only mapped arrays that pass the filter are kept, in
        // list order.
        T[][] candidates = Microsoft.FSharp.Collections.ArrayModule.Filter<T[]>(filter, Microsoft.FSharp.Collections.ArrayModule.Map<T, T[]>(sorter, list));
        // Indices run from 0 to candidates.Length - 1 in steps of 1, so an empty candidates array
        // gives the range 0..-1, which is empty. The index predicate, built over all candidates,
        // decides which positions survive.
        int[] indices = Microsoft.FSharp.Collections.ArrayModule.Filter<int>(new RectangulateOld.IsFirstOccurrence<T>(candidates), Microsoft.FSharp.Collections.SeqModule.ToArray<int>(Microsoft.FSharp.Core.Operators.CreateSequence<int>(Microsoft.FSharp.Core.Operators.OperatorIntrinsics.RangeInt32(0, 1, candidates.Length - 1))));
        // Each kept index is turned back into its candidate array, so the output follows ascending
        // index order and has one entry per kept index.
        return Microsoft.FSharp.Collections.ArrayModule.Map<int, T[]>(new RectangulateOld.CandidateLookup<T>(candidates), indices);
    }
  }
  /// <summary>
  /// Returns Item1. FirstElementSelector, PointColumnKey, FirstElementProjection, ChordKeySecond,
  /// ChordVerticalKey and ChordHorizontalKeySecond all do this, whatever their names suggest.
  /// </summary>
  [System.Serializable]
  internal class FirstElementSelector : Microsoft.FSharp.Core.FSharpFunc<System.Tuple<int, int>, int>
  {
    internal FirstElementSelector() {}
    public override int Invoke(System.Tuple<int, int> tuple) {
      return Microsoft.FSharp.Core.Operators.Fst<int, int>(tuple);
    }
  }
  /// <summary>
  /// Returns Item2. SecondElementSelector, MatchKeySecond, ChordSearchKey, ChordVerticalKeySecond
  /// and ChordHorizontalKey do the same.
  /// </summary>
  [System.Serializable]
  internal class PointRowKey : Microsoft.FSharp.Core.FSharpFunc<System.Tuple<int, int>, int>
  {
    internal PointRowKey() {}
    public override int Invoke(System.Tuple<int, int> tuple) {
      return Microsoft.FSharp.Core.Operators.Snd<int, int>(tuple);
    }
  }
  [System.Serializable]
  internal class SecondElementSelector : Microsoft.FSharp.Core.FSharpFunc<System.Tuple<int, int>, int>
  {
    internal SecondElementSelector() {}
    public override int Invoke(System.Tuple<int, int> tuple) {
      return Microsoft.FSharp.Core.Operators.Snd<int, int>(tuple);
    }
  }
  [System.Serializable]
  internal class PointColumnKey : Microsoft.FSharp.Core.FSharpFunc<System.Tuple<int, int>, int>
  {
    internal PointColumnKey() {}
    public override int Invoke(System.Tuple<int, int> tuple) {
      return Microsoft.FSharp.Core.Operators.Fst<int, int>(tuple);
    }
  }
  /// <summary>
  /// Index predicate over list2 that tests whether entry list2[i] meets one fixed segment. That
  /// segment is described by Pivot, its first-selector value, and by the inclusive range
  /// FirstValue..SecondValue of its second-selector values. Only list2[i][0] and list2[i][1] are
  /// read, so every entry needs at least two points.
  /// </summary>
  [System.Serializable]
  internal class OrderedPairPredicate<T0, T1> : Microsoft.FSharp.Core.FSharpFunc<int, bool>
  {
    public System.Tuple<int, int>[][] list2;
    public Microsoft.FSharp.Core.FSharpFunc<System.Tuple<int, int>, T0> FirstSelector;
    public Microsoft.FSharp.Core.FSharpFunc<System.Tuple<int, int>, T1> SecondSelector;
    public T0 Pivot;
    public T1 FirstValue;
    public T1 SecondValue;
    internal OrderedPairPredicate(System.Tuple<int, int>[][] list2, Microsoft.FSharp.Core.FSharpFunc<System.Tuple<int, int>, T0> firstSelector, Microsoft.FSharp.Core.FSharpFunc<System.Tuple<int, int>, T1> secondSelector, T0 pivot, T1 firstValue, T1 secondValue) {
      this.list2 = list2;
      this.FirstSelector = firstSelector;
      this.SecondSelector = secondSelector;
      this.Pivot = pivot;
      this.FirstValue = firstValue;
      this.SecondValue = secondValue;
    }
    /// <summary>
    /// Comparisons use F# generic comparison, so T0 and T1 only need to be comparable, not int.
    /// </summary>
    public override bool Invoke(int i) {
        T1 rowKey = this.SecondSelector.Invoke(this.list2[i][0]);
        T0 start = this.FirstSelector.Invoke(this.list2[i][0]);
        T0 end = this.FirstSelector.Invoke(this.list2[i][1]);
        
        // chords that meet at an end (one inner corner) conflict too
        if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericLessOrEqualIntrinsic<T1>(this.FirstValue, rowKey) && Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericLessOrEqualIntrinsic<T1>(rowKey, this.SecondValue)) {
          
          // Reached only when rowKey lies in FirstValue..SecondValue inclusive; now Pivot must lie
          // in start..end inclusive. Example with Fst as first selector and Snd as second: fixed
          // segment (2,0)-(2,5) gives Pivot 2 and range 0..5. Entry (0,3)-(4,3) gives rowKey 3 and
          // span 0..4. Both 0<=3<=5 and 0<=2<=4 hold, so the result is true. An entry whose start
          // exceeds its end never matches.
          if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericLessOrEqualIntrinsic<T0>(start, this.Pivot)) {
            return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericLessOrEqualIntrinsic<T0>(this.Pivot, end);
          } else {
          return false;
          }
          
         } else {
        return false;
        }
    }
  }
  /// <summary>
  /// Given one segment, returns in ascending order the indices of every list2 entry that
  /// OrderedPairPredicate accepts against it.
  /// </summary>
  [System.Serializable]
  internal class IndexedFilter<T0, T1> : Microsoft.FSharp.Core.FSharpFunc<System.Tuple<int, int>[], int[]>
  {
    public System.Tuple<int, int>[][] list2;
    public Microsoft.FSharp.Core.FSharpFunc<System.Tuple<int, int>, T0> FirstSelector;
    public Microsoft.FSharp.Core.FSharpFunc<System.Tuple<int, int>, T1> SecondSelector;
    internal IndexedFilter(System.Tuple<int, int>[][] list2, Microsoft.FSharp.Core.FSharpFunc<System.Tuple<int, int>, T0> firstSelector, Microsoft.FSharp.Core.FSharpFunc<System.Tuple<int, int>, T1> secondSelector) {
      this.list2 = list2;
      this.FirstSelector = firstSelector;
      this.SecondSelector = secondSelector;
    }
    public override int[] Invoke(System.Tuple<int, int>[] tupleList) {
      // The segment's first point supplies the pivot and the low bound, and its second point the
      // high bound. The range is used as given, so low must not exceed high for any entry to
      // match.
      T0 pivot = this.FirstSelector.Invoke(tupleList[0]);
      T1 low = this.SecondSelector.Invoke(tupleList[0]);
      T1 high = this.SecondSelector.Invoke(tupleList[1]);
      // An empty list2 produces the empty range 0..-1 and therefore an empty index array.
      return Microsoft.FSharp.Collections.ArrayModule.Filter<int>(new RectangulateOld.OrderedPairPredicate<T0, T1>(this.list2, this.FirstSelector, this.SecondSelector, pivot, low, high), Microsoft.FSharp.Collections.SeqModule.ToArray<int>(Microsoft.FSharp.Core.Operators.CreateSequence<int>(Microsoft.FSharp.Core.Operators.OperatorIntrinsics.RangeInt32(0, 1, this.list2.Length - 1))));
    }
  }
  /// <summary>
  /// Two-stage type function. Specializing this to T0 gives a SpecializerWrapper&lt;T0&gt;, and
  /// specializing that to T1 gives a MapFilterIndices&lt;T0, T1&gt;. Both selector result types are
  /// thus fixed before the closure is invoked.
  /// </summary>
  [System.Serializable]
  internal class GenericSpecializerBase : Microsoft.FSharp.Core.FSharpTypeFunc
  {
    internal GenericSpecializerBase() {}
    public override object Specialize<T>() {
      return new RectangulateOld.SpecializerWrapper<T>(this);
    }
  }
  [System.Serializable]
  internal class SpecializerWrapper<T0> : Microsoft.FSharp.Core.FSharpTypeFunc
  {
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    public RectangulateOld.GenericSpecializerBase Outer;
    [System.Diagnostics.DebuggerNonUserCodeAttribute]
    internal SpecializerWrapper(RectangulateOld.GenericSpecializerBase outer) {
      this.Outer = outer;
    }
    [System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override object Specialize<T1>() {
      return new RectangulateOld.MapFilterIndices<T0, T1>(this.Outer, this);
    }
  }
  [System.Serializable]
  internal class MapFilterIndices<T0, T1> : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<System.Tuple<int, int>[][], System.Tuple<int, int>[][], Microsoft.FSharp.Core.FSharpFunc<System.Tuple<int, int>, T0>, Microsoft.FSharp.Core.FSharpFunc<System.Tuple<int, int>, T1>, int[][]>
  {
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    public RectangulateOld.GenericSpecializerBase Wrapper;
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    public RectangulateOld.SpecializerWrapper<T0> InnerSpecializer;
    [System.Diagnostics.DebuggerNonUserCodeAttribute]
    internal MapFilterIndices(RectangulateOld.GenericSpecializerBase wrapper, RectangulateOld.SpecializerWrapper<T0> innerSpecializer) {
      this.Wrapper = wrapper;
      this.InnerSpecializer = innerSpecializer;
    }
    [System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int[][] Invoke(System.Tuple<int, int>[][] list, System.Tuple<int, int>[][] list2, Microsoft.FSharp.Core.FSharpFunc<System.Tuple<int, int>, T0> f0, Microsoft.FSharp.Core.FSharpFunc<System.Tuple<int, int>, T1> f1) {
        // f0 and f1 become the first and second selectors of IndexedFilter. The result runs
        // parallel to list, holding one index array into list2 per entry of list, and an entry
        // that meets nothing gets an empty array.
        Microsoft.FSharp.Core.FSharpFunc<System.Tuple<int, int>[], int[]> filter = new RectangulateOld.IndexedFilter<T0, T1>(list2, f0, f1);
        return Microsoft.FSharp.Collections.ArrayModule.Map<System.Tuple<int, int>[], int[]>(filter, list);
    }
  }
  [System.Serializable]
  internal class FirstElementProjection : Microsoft.FSharp.Core.FSharpFunc<System.Tuple<int, int>, int>
  {
    internal FirstElementProjection() {}
    public override int Invoke(System.Tuple<int, int> tuple) {
      return Microsoft.FSharp.Core.Operators.Fst<int, int>(tuple);
    }
  }
  [System.Serializable]
  internal class MatchKeySecond : Microsoft.FSharp.Core.FSharpFunc<System.Tuple<int, int>, int>
  {
    internal MatchKeySecond() {}
    public override int Invoke(System.Tuple<int, int> tuple) {
      return Microsoft.FSharp.Core.Operators.Snd<int, int>(tuple);
    }
  }
  /// <summary>
  /// Shifts an index by horizontal.Length; with three horizontal entries, index 2 becomes 5.
  /// </summary>
  [System.Serializable]
  internal class OffsetByRowCount : Microsoft.FSharp.Core.FSharpFunc<int, int>
  {
    public System.Tuple<int, int>[][] horizontal;
    internal OffsetByRowCount(System.Tuple<int, int>[][] horizontal) {
      this.horizontal = horizontal;
    }
    public override int Invoke(int j) {
      return j + this.horizontal.Length;
    }
  }
  /// <summary>
  /// Shifts every index in an array by horizontal.Length. Indices counted within vertical then line
  /// up with positions in horizontal followed by vertical, the order AppendedRowSelector reads;
  /// with horizontal of length 3, [0, 2] becomes [3, 5].
  /// </summary>
  [System.Serializable]
  internal class MatchIndexMapper : Microsoft.FSharp.Core.FSharpFunc<int[], int[]>
  {
    public System.Tuple<int, int>[][] horizontal;
    internal MatchIndexMapper(System.Tuple<int, int>[][] horizontal) {
      this.horizontal = horizontal;
    }
    public override int[] Invoke(int[] indices) {
        Microsoft.FSharp.Core.FSharpFunc<int, int> offset = new RectangulateOld.OffsetByRowCount(this.horizontal);
        return Microsoft.FSharp.Collections.ArrayModule.Map<int, int>(offset, indices);
    }
  }
  [System.Serializable]
  internal class ChordSearchKey : Microsoft.FSharp.Core.FSharpFunc<System.Tuple<int, int>, int>
  {
    internal ChordSearchKey() {}
    public override int Invoke(System.Tuple<int, int> tuple) {
      return Microsoft.FSharp.Core.Operators.Snd<int, int>(tuple);
    }
  }
  [System.Serializable]
  internal class ChordKeySecond : Microsoft.FSharp.Core.FSharpFunc<System.Tuple<int, int>, int>
  {
    internal ChordKeySecond() {}
    public override int Invoke(System.Tuple<int, int> tuple) {
      return Microsoft.FSharp.Core.Operators.Fst<int, int>(tuple);
    }
  }
  [System.Serializable]
  internal class ChordVerticalKey : Microsoft.FSharp.Core.FSharpFunc<System.Tuple<int, int>, int>
  {
    internal ChordVerticalKey() {}
    public override int Invoke(System.Tuple<int, int> tuple) {
      return Microsoft.FSharp.Core.Operators.Fst<int, int>(tuple);
    }
  }
  [System.Serializable]
  internal class ChordVerticalKeySecond : Microsoft.FSharp.Core.FSharpFunc<System.Tuple<int, int>, int>
  {
    internal ChordVerticalKeySecond() {}
    public override int Invoke(System.Tuple<int, int> tuple) {
      return Microsoft.FSharp.Core.Operators.Snd<int, int>(tuple);
    }
  }
  [System.Serializable]
  internal class ChordHorizontalKey : Microsoft.FSharp.Core.FSharpFunc<System.Tuple<int, int>, int>
  {
    internal ChordHorizontalKey() {}
    public override int Invoke(System.Tuple<int, int> tuple) {
      return Microsoft.FSharp.Core.Operators.Snd<int, int>(tuple);
    }
  }
  [System.Serializable]
  internal class ChordHorizontalKeySecond : Microsoft.FSharp.Core.FSharpFunc<System.Tuple<int, int>, int>
  {
    internal ChordHorizontalKeySecond() {}
    public override int Invoke(System.Tuple<int, int> tuple) {
      return Microsoft.FSharp.Core.Operators.Fst<int, int>(tuple);
    }
  }
  [System.Serializable]
  internal class AppendedRowSelector : Microsoft.FSharp.Core.FSharpFunc<int, System.Tuple<int, int>[]>
  {
    public System.Tuple<int, int>[][] horizontal;
    public System.Tuple<int, int>[][] vertical;
    internal AppendedRowSelector(System.Tuple<int, int>[][] horizontal, System.Tuple<int, int>[][] vertical) {
      this.horizontal = horizontal;
      this.vertical = vertical;
    }
    /// <summary>
    /// horizontal comes first in the appended array. An i below horizontal.Length selects
    /// horizontal[i], a larger i selects vertical[i - horizontal.Length], and an i at or beyond the
    /// combined length throws IndexOutOfRangeException. The combined array is built anew on each
    /// call.
    /// </summary>
    public override System.Tuple<int, int>[] Invoke(int i) {
      return Microsoft.FSharp.Collections.ArrayModule.Append<System.Tuple<int, int>[]>(this.horizontal, this.vertical)[i];
    }
  }
  /// <summary>
  /// Keeps the captured pair's first component and replaces the second with i: pair (3,7) and i = 5
  /// give (3,5).
  /// </summary>
  [System.Serializable]
  internal class PairWithFirst : Microsoft.FSharp.Core.FSharpFunc<int, System.Tuple<int, int>>
  {
    public System.Tuple<int, int> Pair;
    internal PairWithFirst(System.Tuple<int, int> pair) {
      this.Pair = pair;
    }
    public override System.Tuple<int, int> Invoke(int i) {
      return new System.Tuple<int, int>(Microsoft.FSharp.Core.Operators.Fst<int, int>(this.Pair), i);
    }
  }
  /// <summary>
  /// Keeps the captured pair's second component and replaces the first with i: pair (3,7) and i = 5
  /// give (5,7).
  /// </summary>
  [System.Serializable]
  internal class ColumnPointMapper : Microsoft.FSharp.Core.FSharpFunc<int, System.Tuple<int, int>>
  {
    public System.Tuple<int, int> Pair;
    internal ColumnPointMapper(System.Tuple<int, int> pair) {
      this.Pair = pair;
    }
    public override System.Tuple<int, int> Invoke(int i) {
      return new System.Tuple<int, int>(i, Microsoft.FSharp.Core.Operators.Snd<int, int>(this.Pair));
    }
  }
  /// <summary>
  /// Fold step for membership: once the accumulator is true it stays true, otherwise it becomes
  /// whether elem2 equals the captured elem. Folding from false over an array therefore tells
  /// whether elem occurs in it, and the fold still visits every remaining element after a match.
  /// </summary>
  [System.Serializable]
  internal class ElementMatcher : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<bool, int, bool>
  {
    public int elem;
    internal ElementMatcher(int elem) {
      this.elem = elem;
    }
    public override bool Invoke(bool acc2, int elem2) {
      if (acc2) {
        return true;
      } else {
        return elem2 == this.elem;
      }
    }
  }
  /// <summary>
  /// Fold step that takes elem when it appears in the int array that pointIsInRectangle returns for
  /// rList and the captured point, and otherwise keeps acc. Folded over a sequence, it yields the
  /// last matching element, or the starting value if none match. If that array is [1, 4], folding
  /// [0, 1, 2, 4] from -1 yields 4.
  /// </summary>
  [System.Serializable]
  internal class ContainingElementFolder : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<int, int, int>
  {
    public System.Tuple<int, int> Pair;
    public System.Tuple<int, int>[][] rList;
    internal ContainingElementFolder(System.Tuple<int, int> pair, System.Tuple<int, int>[][] rList) {
      this.Pair = pair;
      this.rList = rList;
    }
    public override int Invoke(int acc, int elem) {
      // pointIsInRectangle is called again for every elem, each time with the same rList and
      // point.
      if (Microsoft.FSharp.Collections.ArrayModule.Fold<int, bool>(new RectangulateOld.ElementMatcher(elem), false, RectangulateOld.pointIsInRectangle(this.rList, this.Pair.Item1, this.Pair.Item2))) {
        return elem;
      } else {
        return acc;
      }
    }
  }
  /// <summary>
  /// Returns the very array it receives, not a copy.
  /// </summary>
  [System.Serializable]
  internal class IdentityRectangles : Microsoft.FSharp.Core.FSharpFunc<System.Tuple<int, int>[][], System.Tuple<int, int>[][]>
  {
    internal IdentityRectangles() {}
    public override System.Tuple<int, int>[][] Invoke(System.Tuple<int, int>[][] x) {
      return x;
    }
  }
  /// <summary>
  /// Passes each chordless rectangle, together with the tiledShape captured at construction, to
  /// ChordlessRectangulate and returns that call's result unchanged.
  /// </summary>
  [System.Serializable]
  internal class ChordlessRectangulator : Microsoft.FSharp.Core.FSharpFunc<System.Tuple<int, int>[], System.Tuple<int, int>[][]>
  {
    public int[,] tiledShape;
    internal ChordlessRectangulator(int[,] tiledShape) {
      this.tiledShape = tiledShape;
    }
    public override System.Tuple<int, int>[][] Invoke(System.Tuple<int, int>[] chordlessRect) {
      return RectangulateOld.ChordlessRectangulate(chordlessRect, this.tiledShape);
    }
  }
}
