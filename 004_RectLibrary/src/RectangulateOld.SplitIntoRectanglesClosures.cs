/*
 * Closure objects for splitting a rectilinear outline, held as an array of integer points, into
 * rectangles. For each point, a candidate sorter keeps the points that share its key coordinate,
 * drops its neighbours in the outline walk and points whose span fails a per-coordinate test, and
 * sorts the rest by the other coordinate. Groups with more than one point are then deduplicated by
 * keeping only the first occurrence of each structurally equal group. A second family pairs each
 * segment of one list with the indices of perpendicular segments of another list that it touches.
 * Further helpers offset indices into a combined horizontal-then-vertical array, build points
 * along a line, and fold over index lists to test membership or find a containing rectangle.
 */
using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

public static partial class RectangulateOld
{
    internal partial class EdgeFilterClosure<T> : FSharpFunc<T, bool>
    {
        /// <summary>
        /// Decides whether till is a partner of the captured from point on from's line. The
        /// selectors turn each point into a key, naming the shared line, and a coordinate along it,
        /// and rect is treated as a closed walk. When till is from itself, the index difference is
        /// 0 and the coordinate range is empty, so the fold returns its seed true and from stays in
        /// its own group.
        /// </summary>
        public override bool Invoke(T till)
        {
            // With Item1 as key and Item2 as coordinate, from (4,2) and till (4,7) give key 4,
            // start 2 and end 7. Both points then equal (key, start) and (key, end), so rect is
            // used as is; otherwise every rect point is mirrored, so points on the line read as
            // (key, coordinate) in both orientations.
            int key = KeyA.Invoke(from);
            int start = CoordSelector.Invoke(from);
            int end = CoordSelector.Invoke(till);
            // along a line of one y the points to test are (coord, key): test them against the rect with x and y swapped
            Tuple<int, int>[] line = from.Equals(new Tuple<int, int>(key, start)) && till.Equals(new Tuple<int, int>(key, end)) ? rect : ArrayModule.Map(FSharpFunc<Tuple<int, int>, Tuple<int, int>>.FromConverter(p => new Tuple<int, int>(p.Item2, p.Item1)), rect);
            // two inner corners next to each other on the outline walk have the outline's own side between them, not a chord
            int steps = Math.Abs(Array.IndexOf(rect, from) - Array.IndexOf(rect, till));
            // Array.IndexOf matches by Equals, so positions are found by value. A difference of 1,
            // or of rect.Length - 1 for the last and first entries, means the two points are
            // consecutive in the walk; in a 6-point rect, indices 5 and 0 give 5 and are rejected.
            if (steps == 1 || steps == rect.Length - 1)
                return false;

            // Only coordinates strictly between the ends are tested, so start 2 and end 7 check 3,
            // 4, 5 and 6. With ends one apart the range is empty and the fold keeps its seed true.
            if (start < end)
                return ArrayModule.Fold<int, bool>(new RectPointExclusion(line, key), true,
                                                   SeqModule.ToArray(Operators.OperatorIntrinsics.RangeInt32(start + 1, 1, end - 1)));

            // When till lies below from, the range is taken from end upward instead, so the result
            // does not depend on which point was captured.
            return ArrayModule.Fold<int, bool>(new RectPointExclusionCheck(line, key), true,
                                               SeqModule.ToArray(Operators.OperatorIntrinsics.RangeInt32(end + 1, 1, start - 1)));
        }
    }

    /// <summary>
    /// Keeps the points whose key equals the captured from point's key, from itself included, so
    /// the edge filter only sees points on from's line.
    /// </summary>
    [Serializable]
    internal class SameKeyPredicate<a> : FSharpFunc<a, bool>
    {
        public FSharpFunc<a, int> KeySelector;
        public a from;

        internal SameKeyPredicate(FSharpFunc<a, int> keySelector, a from)
        {
            this.KeySelector = keySelector;
            this.from = from;
        }

        public override bool Invoke(a till)
        {
            return KeySelector.Invoke(from) == KeySelector.Invoke(till);
        }
    }

    /// <summary>
    /// Builds, for one from point, the group of list points that share its key and pass
    /// EdgeFilterClosure, ordered by the value ProjectedKey takes from CoordSelector. Since from
    /// passes both filters, every group holds from, and a group of one has no partner. Filtering by
    /// key first limits the costlier edge test to points on the same line.
    /// </summary>
    [Serializable]
    internal class CandidateSorter<a> : FSharpFunc<a, a[]>
    {
        public Tuple<int, int>[] rect;
        public a[] list;
        public FSharpFunc<a, int> KeySelector;
        public FSharpFunc<a, int> CoordSelector;

        internal CandidateSorter(Tuple<int, int>[] rect, a[] list, FSharpFunc<a, int> keySelector, FSharpFunc<a, int> coordSelector)
        {
            this.rect = rect;
            this.list = list;
            this.KeySelector = keySelector;
            this.CoordSelector = coordSelector;
        }

        public override a[] Invoke(a from)
        {
            return ArrayModule.SortBy<a, int>(new ProjectedKey<a>(CoordSelector),
                       ArrayModule.Filter<a>(new EdgeFilterClosure<a>(rect, KeySelector, CoordSelector, from),
                           ArrayModule.Filter<a>(new SameKeyPredicate<a>(KeySelector, from), list)));
        }
    }

    /// <summary>
    /// Fold step that stays true only while the group at Index differs from each visited earlier
    /// group, and once false it no longer compares. GenericEquality compares arrays element by
    /// element, so two separately built groups with the same points count as equal.
    /// </summary>
    [Serializable]
    internal class DistinctPairFold<a> : OptimizedClosures.FSharpFunc<bool, int, bool>
    {
        public a[][] likelyMatchPairs;
        public int Index;

        internal DistinctPairFold(a[][] likelyMatchPairs, int index)
        {
            this.likelyMatchPairs = likelyMatchPairs;
            this.Index = index;
        }

        public override bool Invoke(bool acc, int elem)
        {
            if (!acc)
                return false;

            return !LanguagePrimitives.GenericEquality<a[]>(likelyMatchPairs[Index], likelyMatchPairs[elem]);
        }
    }

    /// <summary>
    /// Returns true when group i equals none of groups 0..i-1, that is, when i is the first
    /// occurrence; for i = 0 the range is empty and the result is true. Groups [A,B], [A,B], [C,D]
    /// give true, false, true. Each call scans all earlier groups, so n groups cost about n²/2
    /// comparisons.
    /// </summary>
    [Serializable]
    internal class HasDistinctEarlierPair<a> : FSharpFunc<int, bool>
    {
        public a[][] likelyMatchPairs;

        internal HasDistinctEarlierPair(a[][] likelyMatchPairs)
        {
            this.likelyMatchPairs = likelyMatchPairs;
        }

        public override bool Invoke(int i)
        {
            return ArrayModule.Fold<int, bool>(new DistinctPairFold<a>(likelyMatchPairs, i), true,
                                               SeqModule.ToArray(Operators.OperatorIntrinsics.RangeInt32(0, 1, i - 1)));
        }
    }

    /// <summary>
    /// Maps a surviving index back to its group, completing the index-based deduplication.
    /// </summary>
    [Serializable]
    internal class PairLookup<a> : FSharpFunc<int, a[]>
    {
        public a[][] likelyMatchPairs;

        internal PairLookup(a[][] likelyMatchPairs)
        {
            this.likelyMatchPairs = likelyMatchPairs;
        }

        public override a[] Invoke(int i)
        {
            return likelyMatchPairs[i];
        }
    }

    /// <summary>
    /// Type function that, when specialized to a point type, yields a PairGroupBuilder sharing this
    /// object; the builder reads rect through Owner.
    /// </summary>
    [Serializable]
    internal class ChordSearchFunc : FSharpTypeFunc
    {
        public Tuple<int, int>[] rect;

        internal ChordSearchFunc(Tuple<int, int>[] rect)
        {
            this.rect = rect;
        }

        public override object Specialize<a>()
        {
            return new PairGroupBuilder<a>(rect, this);
        }
    }

    /// <summary>
    /// Three-argument closure producing the deduplicated point groups of list for the line
    /// orientation chosen by f0 as key and f1 as coordinate.
    /// </summary>
    [Serializable]
    internal class PairGroupBuilder<a> : OptimizedClosures.FSharpFunc<a[], FSharpFunc<a, int>, FSharpFunc<a, int>, a[][]>
    {
        public Tuple<int, int>[] rect;
        public ChordSearchFunc Owner;

        internal PairGroupBuilder(Tuple<int, int>[] rect, ChordSearchFunc owner)
        {
            this.rect = rect;
            Owner = owner;
        }

        /// <summary>
        /// One sorted candidate group is built per point, groups passing HasMoreThanOne are kept,
        /// then indices are filtered to first occurrences and mapped back. Groups built from two
        /// points on one line with the same partners come out sorted identically, so only the first
        /// survives. An empty list gives an empty index range and an empty result.
        /// </summary>
        public override a[][] Invoke(a[] list, FSharpFunc<a, int> f0, FSharpFunc<a, int> f1)
        {
            a[][] candidates = ArrayModule.Filter<a[]>(new HasMoreThanOne<a>(),
                                   ArrayModule.Map<a, a[]>(new CandidateSorter<a>(Owner.rect, list, f0, f1), list));

            int[] distinct = ArrayModule.Filter<int>(new HasDistinctEarlierPair<a>(candidates),
                                 SeqModule.ToArray(Operators.OperatorIntrinsics.RangeInt32(0, 1, candidates.Length - 1)));

            return ArrayModule.Map<int, a[]>(new PairLookup<a>(candidates), distinct);
        }
    }

    /// <summary>
    /// Projection to Item1, usable as a key or coordinate selector.
    /// </summary>
    [Serializable]
    internal class FirstItemOf : FSharpFunc<Tuple<int, int>, int>
    {
        internal FirstItemOf()
        {
        }

        public override int Invoke(Tuple<int, int> tuple)
        {
            return tuple.Item1;
        }
    }

    /// <summary>
    /// Projection to Item2.
    /// </summary>
    [Serializable]
    internal class PointYKeyFunc : FSharpFunc<Tuple<int, int>, int>
    {
        internal PointYKeyFunc()
        {
        }

        public override int Invoke(Tuple<int, int> tuple)
        {
            return tuple.Item2;
        }
    }

    [Serializable]
    internal class SecondItemOf : FSharpFunc<Tuple<int, int>, int>
    {
        internal SecondItemOf()
        {
        }

        public override int Invoke(Tuple<int, int> tuple)
        {
            return tuple.Item2;
        }
    }

    [Serializable]
    internal class FirstItemOfPair : FSharpFunc<Tuple<int, int>, int>
    {
        internal FirstItemOfPair()
        {
        }

        public override int Invoke(Tuple<int, int> tuple)
        {
            return tuple.Item1;
        }
    }

    /// <summary>
    /// Tests whether chord i of list2 touches the chord given by Pivot, MinCoord and MaxCoord.
    /// Chord i is read as lying at its first point's coordinate and spanning keys from its first to
    /// its second point, while the other chord lies at key Pivot and spans MinCoord to MaxCoord.
    /// </summary>
    [Serializable]
    internal class CrossingChordTest<T0, T1> : FSharpFunc<int, bool>
    {
        public Tuple<int, int>[][] list2;
        public FSharpFunc<Tuple<int, int>, T0> KeySelector;
        public FSharpFunc<Tuple<int, int>, T1> CoordSelector;
        public T0 Pivot;
        public T1 MinCoord;
        public T1 MaxCoord;

        internal CrossingChordTest(Tuple<int, int>[][] list2, FSharpFunc<Tuple<int, int>, T0> keySelector, FSharpFunc<Tuple<int, int>, T1> coordSelector, T0 pivot, T1 minCoord, T1 maxCoord)
        {
            this.list2 = list2;
            this.KeySelector = keySelector;
            this.CoordSelector = coordSelector;
            this.Pivot = pivot;
            this.MinCoord = minCoord;
            this.MaxCoord = maxCoord;
        }

        public override bool Invoke(int i)
        {
            // With Item1 as key and Item2 as coordinate, chord (3,1)-(3,5) gives Pivot 3, MinCoord
            // 1, MaxCoord 5. Chord i = (0,4)-(6,4) gives coord 4 and keys 0 and 6; since 1<=4<=5
            // and 0<=3<=6, it is reported. If a chord's first point holds the larger value, its
            // range is empty and the test fails.
            T1 coord = CoordSelector.Invoke(list2[i][0]);
            T0 startKey = KeySelector.Invoke(list2[i][0]);
            T0 endKey = KeySelector.Invoke(list2[i][1]);

            // chords that meet at an end (one inner corner) conflict too
            return LanguagePrimitives.GenericLessOrEqual<T1>(MinCoord, coord)
                && LanguagePrimitives.GenericLessOrEqual<T1>(coord, MaxCoord)
                && LanguagePrimitives.GenericLessOrEqual<T0>(startKey, Pivot)
                && LanguagePrimitives.GenericLessOrEqual<T0>(Pivot, endKey);
        }
    }

    /// <summary>
    /// For one chord of list, returns in ascending order the indices of list2 chords that
    /// CrossingChordTest reports. The same selector fixes this chord's line and spans list2's
    /// chords, which makes the two chords perpendicular. An empty list2 gives an empty array.
    /// </summary>
    [Serializable]
    internal class CandidateIndexFilter<a, b> : FSharpFunc<Tuple<int, int>[], int[]>
    {
        public Tuple<int, int>[][] list2;
        public FSharpFunc<Tuple<int, int>, a> FirstSelector;
        public FSharpFunc<Tuple<int, int>, b> SecondSelector;

        internal CandidateIndexFilter(Tuple<int, int>[][] list2, FSharpFunc<Tuple<int, int>, a> firstSelector, FSharpFunc<Tuple<int, int>, b> secondSelector)
        {
            this.list2 = list2;
            this.FirstSelector = firstSelector;
            this.SecondSelector = secondSelector;
        }

        public override int[] Invoke(Tuple<int, int>[] tupleList)
        {
            // Only the first two points are read: the first fixes the line and the lower bound,
            // the second the upper bound.
            a pivot = FirstSelector.Invoke(tupleList[0]);
            b minCoord = SecondSelector.Invoke(tupleList[0]);
            b maxCoord = SecondSelector.Invoke(tupleList[1]);

            return ArrayModule.Filter<int>(new CrossingChordTest<a, b>(list2, FirstSelector, SecondSelector, pivot, minCoord, maxCoord),
                                           SeqModule.ToArray(Operators.OperatorIntrinsics.RangeInt32(0, 1, list2.Length - 1)));
        }
    }

    /// <summary>
    /// First stage of a two-step type function: specializing to a and then b yields a
    /// NestedGroupMapper&lt;a, b&gt;, so the two selectors may return different types.
    /// </summary>
    [Serializable]
    internal class NestedSpecializerFactory : FSharpTypeFunc
    {
        internal NestedSpecializerFactory()
        {
        }

        public override object Specialize<a>()
        {
            return new NestedSpecializer<a>(this);
        }
    }

    /// <summary>
    /// Second stage, carrying the factory into the mapper it creates for the chosen b.
    /// </summary>
    [Serializable]
    internal class NestedSpecializer<a> : FSharpTypeFunc
    {
        public NestedSpecializerFactory Factory;

        internal NestedSpecializer(NestedSpecializerFactory factory)
        {
            Factory = factory;
        }

        public override object Specialize<b>()
        {
            return new NestedGroupMapper<a, b>(Factory, this);
        }
    }

    [Serializable]
    internal class NestedGroupMapper<a, b> : OptimizedClosures.FSharpFunc<Tuple<int, int>[][], Tuple<int, int>[][], FSharpFunc<Tuple<int, int>, a>, FSharpFunc<Tuple<int, int>, b>, int[][]>
    {
        public NestedSpecializerFactory Factory;
        public NestedSpecializer<a> Specializer;

        internal NestedGroupMapper(NestedSpecializerFactory factory, NestedSpecializer<a> specializer)
        {
            Factory = factory;
            Specializer = specializer;
        }

        /// <summary>
        /// Returns one index array per chord of list, in list order, so result[k] lists the chords
        /// of list2 touching list[k].
        /// </summary>
        public override int[][] Invoke(Tuple<int, int>[][] list, Tuple<int, int>[][] list2, FSharpFunc<Tuple<int, int>, a> f0, FSharpFunc<Tuple<int, int>, b> f1)
        {
            return ArrayModule.Map<Tuple<int, int>[], int[]>(new CandidateIndexFilter<a, b>(list2, f0, f1), list);
        }
    }

    [Serializable]
    internal class FirstCoordOf : FSharpFunc<Tuple<int, int>, int>
    {
        internal FirstCoordOf()
        {
        }

        public override int Invoke(Tuple<int, int> tuple)
        {
            return tuple.Item1;
        }
    }

    [Serializable]
    internal class PairYKeyFunc : FSharpFunc<Tuple<int, int>, int>
    {
        internal PairYKeyFunc()
        {
        }

        public override int Invoke(Tuple<int, int> tuple)
        {
            return tuple.Item2;
        }
    }

    /// <summary>
    /// Shifts an index by horizontal.Length to match CombinedLineLookup, where horizontal lines
    /// come first. With 3 horizontal lines, index 1 becomes 4, which CombinedLineLookup resolves to
    /// vertical[1].
    /// </summary>
    [Serializable]
    internal class RowOffsetMapper : FSharpFunc<int, int>
    {
        public Tuple<int, int>[][] horizontal;

        internal RowOffsetMapper(Tuple<int, int>[][] horizontal)
        {
            this.horizontal = horizontal;
        }

        public override int Invoke(int j)
        {
            return j + horizontal.Length;
        }
    }

    /// <summary>
    /// Applies that shift to every index in one array, so index lists into vertical can address the
    /// combined array; an empty array stays empty.
    /// </summary>
    [Serializable]
    internal class IndexedMapFunc : FSharpFunc<int[], int[]>
    {
        public Tuple<int, int>[][] horizontal;

        internal IndexedMapFunc(Tuple<int, int>[][] horizontal)
        {
            this.horizontal = horizontal;
        }

        public override int[] Invoke(int[] indices)
        {
            return ArrayModule.Map<int, int>(new RowOffsetMapper(horizontal), indices);
        }
    }

    [Serializable]
    internal class SecondCoordOfPair : FSharpFunc<Tuple<int, int>, int>
    {
        internal SecondCoordOfPair()
        {
        }

        public override int Invoke(Tuple<int, int> tuple)
        {
            return tuple.Item2;
        }
    }

    [Serializable]
    internal class FirstCoordOfPair : FSharpFunc<Tuple<int, int>, int>
    {
        internal FirstCoordOfPair()
        {
        }

        public override int Invoke(Tuple<int, int> tuple)
        {
            return tuple.Item1;
        }
    }

    [Serializable]
    internal class BoundaryXKeyFunc : FSharpFunc<Tuple<int, int>, int>
    {
        internal BoundaryXKeyFunc()
        {
        }

        public override int Invoke(Tuple<int, int> tuple)
        {
            return tuple.Item1;
        }
    }

    [Serializable]
    internal class BoundaryYKeyFunc : FSharpFunc<Tuple<int, int>, int>
    {
        internal BoundaryYKeyFunc()
        {
        }

        public override int Invoke(Tuple<int, int> tuple)
        {
            return tuple.Item2;
        }
    }

    [Serializable]
    internal class CornerYKeyFunc : FSharpFunc<Tuple<int, int>, int>
    {
        internal CornerYKeyFunc()
        {
        }

        public override int Invoke(Tuple<int, int> tuple)
        {
            return tuple.Item2;
        }
    }

    [Serializable]
    internal class CornerXKeyFunc : FSharpFunc<Tuple<int, int>, int>
    {
        internal CornerXKeyFunc()
        {
        }

        public override int Invoke(Tuple<int, int> tuple)
        {
            return tuple.Item1;
        }
    }

    /// <summary>
    /// Resolves index i in horizontal followed by vertical: i below horizontal.Length picks
    /// horizontal[i], and larger values pick vertical[i - horizontal.Length]. The concatenated
    /// array is rebuilt on each call, and an index past both lengths throws
    /// IndexOutOfRangeException.
    /// </summary>
    [Serializable]
    internal class CombinedLineLookup : FSharpFunc<int, Tuple<int, int>[]>
    {
        public Tuple<int, int>[][] horizontal;
        public Tuple<int, int>[][] vertical;

        internal CombinedLineLookup(Tuple<int, int>[][] horizontal, Tuple<int, int>[][] vertical)
        {
            this.horizontal = horizontal;
            this.vertical = vertical;
        }

        public override Tuple<int, int>[] Invoke(int i)
        {
            return ArrayModule.Append<Tuple<int, int>[]>(horizontal, vertical)[i];
        }
    }

    /// <summary>
    /// Keeps the captured Item1 and puts i in Item2, so mapping a range of integers yields points
    /// of the line with that fixed Item1. Pair (2,9) with i = 5 gives (2,5).
    /// </summary>
    [Serializable]
    internal class PairWithRowIndex : FSharpFunc<int, Tuple<int, int>>
    {
        public Tuple<int, int> Pair;

        internal PairWithRowIndex(Tuple<int, int> pair)
        {
            this.Pair = pair;
        }

        public override Tuple<int, int> Invoke(int i)
        {
            return new Tuple<int, int>(Pair.Item1, i);
        }
    }

    /// <summary>
    /// Keeps the captured Item2 and puts i in Item1; pair (2,9) with i = 5 gives (5,9).
    /// </summary>
    [Serializable]
    internal class PairWithColumnIndex : FSharpFunc<int, Tuple<int, int>>
    {
        public Tuple<int, int> Pair;

        internal PairWithColumnIndex(Tuple<int, int> pair)
        {
            this.Pair = pair;
        }

        public override Tuple<int, int> Invoke(int i)
        {
            return new Tuple<int, int>(i, Pair.Item2);
        }
    }

    /// <summary>
    /// Membership test as a fold seeded with false: once a visited element equals elem, the
    /// accumulator stays true.
    /// </summary>
    [Serializable]
    internal class ContainsElementFold : OptimizedClosures.FSharpFunc<bool, int, bool>
    {
        public int elem;

        internal ContainsElementFold(int elem)
        {
            this.elem = elem;
        }

        public override bool Invoke(bool acc2, int elem2)
        {
            if (acc2)
                return true;

            return elem2 == elem;
        }
    }

    /// <summary>
    /// Fold step over candidate indices: returns elem when it appears in the index array
    /// pointIsInRectangle gives for Corner within rList, otherwise keeps the accumulator. A later
    /// match replaces an earlier one, so the fold ends with the last matching index, or the seed if
    /// none match. Folding [0,1,2] where the lookup holds 0 and 2 ends with 2.
    /// </summary>
    [Serializable]
    internal class ContainingRectangleFold : OptimizedClosures.FSharpFunc<int, int, int>
    {
        public Tuple<int, int> Corner;
        public Tuple<int, int>[][] rList;

        internal ContainingRectangleFold(Tuple<int, int> corner, Tuple<int, int>[][] rList)
        {
            this.Corner = corner;
            this.rList = rList;
        }

        public override int Invoke(int acc, int elem)
        {
            // The lookup is evaluated again for every visited element.
            if (ArrayModule.Fold<int, bool>(new ContainsElementFold(elem), false, pointIsInRectangle(rList, Corner.Item1, Corner.Item2)))
                return elem;

            return acc;
        }
    }

    /// <summary>
    /// Returns its argument unchanged, wherever a function value over arrays of point arrays is
    /// needed.
    /// </summary>
    [Serializable]
    internal class IdentityTupleGrid : FSharpFunc<Tuple<int, int>[][], Tuple<int, int>[][]>
    {
        internal IdentityTupleGrid()
        {
        }

        public override Tuple<int, int>[][] Invoke(Tuple<int, int>[][] x)
        {
            return x;
        }
    }

    /// <summary>
    /// Captures tiledShape so a map over outlines can call ChordlessRectangulate with one argument
    /// per outline.
    /// </summary>
    [Serializable]
    internal class ChordlessRectangulateMapper : FSharpFunc<Tuple<int, int>[], Tuple<int, int>[][]>
    {
        public int[,] tiledShape;

        internal ChordlessRectangulateMapper(int[,] tiledShape)
        {
            this.tiledShape = tiledShape;
        }

        public override Tuple<int, int>[][] Invoke(Tuple<int, int>[] chordlessRect)
        {
            return ChordlessRectangulate(chordlessRect, tiledShape);
        }
    }

    /// <summary>
    /// Keeps arrays of two or more elements. For groups built by the sorters here, which always
    /// contain their from point, a length of one means no partner was found.
    /// </summary>
    [Serializable]
    internal class MultiCoordFilter<a> : FSharpFunc<a[], bool>
    {
        internal MultiCoordFilter()
        {
        }

        public override bool Invoke(a[] coordList)
        {
            return coordList.Length > 1;
        }
    }

    /// <summary>
    /// Forwards to the wrapped selector so SortBy orders by its value; LineCandidateSorter wraps
    /// CoordSelector, so groups come out ordered along the line.
    /// </summary>
    [Serializable]
    internal class SortKeySelector<a> : FSharpFunc<a, int>
    {
        public FSharpFunc<a, int> Selector;

        internal SortKeySelector(FSharpFunc<a, int> selector)
        {
            this.Selector = selector;
        }

        public override int Invoke(a tuple)
        {
            return Selector.Invoke(tuple);
        }
    }

    /// <summary>
    /// Fold step that stays true while pointIsInList reports false for (rect, Target, elem) at
    /// every visited coordinate, and stops calling it once false. With an empty range the seed true
    /// is returned.
    /// </summary>
    [Serializable]
    internal class NotInListFold : OptimizedClosures.FSharpFunc<bool, int, bool>
    {
        public Tuple<int, int>[] rect;
        public int Target;

        internal NotInListFold(Tuple<int, int>[] rect, int target)
        {
            this.rect = rect;
            this.Target = target;
        }

        public override bool Invoke(bool acc, int elem)
        {
            if (!acc)
                return false;

            return !pointIsInList(rect, Target, elem);
        }
    }

    /// <summary>
    /// Same step as NotInListFold, used for the range taken in the other direction.
    /// </summary>
    [Serializable]
    internal class ExcludeListFold : OptimizedClosures.FSharpFunc<bool, int, bool>
    {
        public Tuple<int, int>[] rect;
        public int Target;

        internal ExcludeListFold(Tuple<int, int>[] rect, int target)
        {
            this.rect = rect;
            this.Target = target;
        }

        public override bool Invoke(bool acc, int elem)
        {
            if (!acc)
                return false;

            return !pointIsInList(rect, Target, elem);
        }
    }

    [Serializable]
    internal class SpanRowFilter<a> : FSharpFunc<a, bool>
    {
        public Tuple<int, int>[] rect;
        public FSharpFunc<a, int> KeySelector;
        public FSharpFunc<a, int> CoordSelector;
        public a from;

        internal SpanRowFilter(Tuple<int, int>[] rect, FSharpFunc<a, int> keySelector, FSharpFunc<a, int> coordSelector, a from)
        {
            this.rect = rect;
            this.KeySelector = keySelector;
            this.CoordSelector = coordSelector;
            this.from = from;
        }

        /// <summary>
        /// Same partner test as EdgeFilterClosure, with the in-between coordinates checked by
        /// pointIsInList through NotInListFold and ExcludeListFold. Because the rect copy is
        /// mirrored when the key is Item2, the same (Target, elem) argument order fits both line
        /// orientations.
        /// </summary>
        public override bool Invoke(a till)
        {
            int key = KeySelector.Invoke(from);
            int start = CoordSelector.Invoke(from);
            int end = CoordSelector.Invoke(till);
            // along a line of one y the points to test are (coord, key): test them against the rect with x and y swapped
            Tuple<int, int>[] line = from.Equals(new Tuple<int, int>(key, start)) && till.Equals(new Tuple<int, int>(key, end)) ? rect : ArrayModule.Map(FSharpFunc<Tuple<int, int>, Tuple<int, int>>.FromConverter(p => new Tuple<int, int>(p.Item2, p.Item1)), rect);
            // two inner corners next to each other on the outline walk have the outline's own side between them, not a chord
            int steps = Math.Abs(Array.IndexOf(rect, from) - Array.IndexOf(rect, till));
            // With 8 points, index pairs (2,3) and (7,0) give 1 and 7 and are rejected, while
            // (1,4) gives 3 and goes on to the span test.
            if (steps == 1 || steps == rect.Length - 1)
                return false;

            // Start 7 and end 3 skip this branch and test 4, 5 and 6 below.
            if (start < end)
                return ArrayModule.Fold<int, bool>(new NotInListFold(line, key), true,
                                                   SeqModule.ToArray(Operators.OperatorIntrinsics.RangeInt32(start + 1, 1, end - 1)));

            return ArrayModule.Fold<int, bool>(new ExcludeListFold(line, key), true,
                                               SeqModule.ToArray(Operators.OperatorIntrinsics.RangeInt32(end + 1, 1, start - 1)));
        }
    }

    /// <summary>
    /// Same key test as SameKeyPredicate, used by LineCandidateSorter.
    /// </summary>
    [Serializable]
    internal class SameLinePredicate<a> : FSharpFunc<a, bool>
    {
        public FSharpFunc<a, int> KeySelector;
        public a from;

        internal SameLinePredicate(FSharpFunc<a, int> keySelector, a from)
        {
            this.KeySelector = keySelector;
            this.from = from;
        }

        public override bool Invoke(a till)
        {
            return KeySelector.Invoke(from) == KeySelector.Invoke(till);
        }
    }

    /// <summary>
    /// Counterpart of CandidateSorter built on SpanRowFilter. Each group holds from and its line
    /// partners that pass the pointIsInList checks, sorted by coordinate.
    /// </summary>
    [Serializable]
    internal class LineCandidateSorter<a> : FSharpFunc<a, a[]>
    {
        public Tuple<int, int>[] rect;
        public a[] list;
        public FSharpFunc<a, int> KeySelector;
        public FSharpFunc<a, int> CoordSelector;

        internal LineCandidateSorter(Tuple<int, int>[] rect, a[] list, FSharpFunc<a, int> keySelector, FSharpFunc<a, int> coordSelector)
        {
            this.rect = rect;
            this.list = list;
            this.KeySelector = keySelector;
            this.CoordSelector = coordSelector;
        }

        public override a[] Invoke(a from)
        {
            return ArrayModule.SortBy<a, int>(new SortKeySelector<a>(CoordSelector),
                       ArrayModule.Filter<a>(new SpanRowFilter<a>(rect, KeySelector, CoordSelector, from),
                           ArrayModule.Filter<a>(new SameLinePredicate<a>(KeySelector, from), list)));
        }
    }

    /// <summary>
    /// Same structural-inequality step as DistinctPairFold; it turns false at the first earlier
    /// group equal to the one at Index.
    /// </summary>
    [Serializable]
    internal class DiffersFromEarlierFold<a> : OptimizedClosures.FSharpFunc<bool, int, bool>
    {
        public a[][] likelyMatchPairs;
        public int Index;

        internal DiffersFromEarlierFold(a[][] likelyMatchPairs, int index)
        {
            this.likelyMatchPairs = likelyMatchPairs;
            this.Index = index;
        }

        public override bool Invoke(bool acc, int elem)
        {
            if (!acc)
                return false;

            return !LanguagePrimitives.GenericEquality<a[]>(likelyMatchPairs[Index], likelyMatchPairs[elem]);
        }
    }

    /// <summary>
    /// True when group i equals no group before it, so group 0 is always kept. Groups [P,Q], [R,S],
    /// [P,Q] give true, true, false, removing duplicates while the first copy keeps its place.
    /// </summary>
    [Serializable]
    internal class IsFirstOccurrence<a> : FSharpFunc<int, bool>
    {
        public a[][] likelyMatchPairs;

        internal IsFirstOccurrence(a[][] likelyMatchPairs)
        {
            this.likelyMatchPairs = likelyMatchPairs;
        }

        public override bool Invoke(int i)
        {
            return ArrayModule.Fold<int, bool>(new DiffersFromEarlierFold<a>(likelyMatchPairs, i), true,
                                               SeqModule.ToArray(Operators.OperatorIntrinsics.RangeInt32(0, 1, i - 1)));
        }
    }

    /// <summary>
    /// Maps a kept index back to its group, turning the filtered index list into the deduplicated
    /// groups.
    /// </summary>
    [Serializable]
    internal class CandidateLookup<a> : FSharpFunc<int, a[]>
    {
        public a[][] likelyMatchPairs;

        internal CandidateLookup(a[][] likelyMatchPairs)
        {
            this.likelyMatchPairs = likelyMatchPairs;
        }

        public override a[] Invoke(int i)
        {
            return likelyMatchPairs[i];
        }
    }
}
