/*
 * Closure classes that act as F# function values over integer triples (x, y, tag), for use with F#
 * array and fold functions. Each class stores what it captures in public fields set by its
 * constructor, and `Invoke` reads only those fields and its arguments. `PointAlignmentComparer`,
 * `OrientationPartial` and `OrientationCheck` form a curried chain: each `Invoke` captures one
 * more point and returns the next stage. Of the tag values, `PathAccumulator` treats 1 and 3 as
 * turn codes, several predicates select tag 3, and `PointWithX`/`PointWithY` stamp new points with
 * tag 2.
 */
using System;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

public static partial class Rectangulate
{
    /// <summary>
    /// Returns the x component of a triple and ignores y and tag; it has no state, so one instance
    /// can serve any number of calls.
    /// </summary>
    [Serializable]
    internal class TripleFirst : FSharpFunc<System.Tuple<int, int, int>, int>
    {
        internal TripleFirst()
        {
        }

        public override int Invoke(System.Tuple<int, int, int> point)
        {
            return point.Item1;
        }
    }

    /// <summary>
    /// Returns the y component of a triple and ignores x and tag.
    /// </summary>
    [Serializable]
    internal class TripleSecond : FSharpFunc<System.Tuple<int, int, int>, int>
    {
        internal TripleSecond()
        {
        }

        public override int Invoke(System.Tuple<int, int, int> point)
        {
            return point.Item2;
        }
    }

    /// <summary>
    /// Predicate that is true only when a triple's x and y both equal `nextLoc`; the tag is not
    /// compared, so triples with different tags at the same cell all match.
    /// </summary>
    [Serializable]
    internal class LocationMatcher : FSharpFunc<System.Tuple<int, int, int>, bool>
    {
        /// <summary>
        /// Cell that `Invoke` compares against, given as (x, y).
        /// </summary>
        public System.Tuple<int, int> nextLoc;

        internal LocationMatcher(System.Tuple<int, int> nextLoc)
        {
            this.nextLoc = nextLoc;
        }

        public override bool Invoke(System.Tuple<int, int, int> t)
        {
            if (t.Item1 == Microsoft.FSharp.Core.Operators.Fst(nextLoc))
            {
                return t.Item2 == Microsoft.FSharp.Core.Operators.Snd(nextLoc);
            }
            return false;
        }
    }

    /// <summary>
    /// Fold-style step `(acc, i) -&gt; acc` that extends a path by one cell. It reads `acc[i-1]`
    /// and `acc[i]`, so `i` must be at least 1 and below `acc.Length`, or `ArrayModule.Get` throws.
    /// </summary>
    [Serializable]
    internal class PathAccumulator : OptimizedClosures.FSharpFunc<System.Tuple<int, int, int>[], int, System.Tuple<int, int, int>[]>
    {
        /// <summary>
        /// Pool of triples searched for the next cell; it is filtered on each call and never
        /// changed.
        /// </summary>
        public System.Tuple<int, int, int>[] unorderedPerimeter;

        internal PathAccumulator(System.Tuple<int, int, int>[] unorderedPerimeter)
        {
            this.unorderedPerimeter = unorderedPerimeter;
        }

        public override System.Tuple<int, int, int>[] Invoke(System.Tuple<int, int, int>[] acc, int i)
        {
            System.Tuple<int, int, int> previous = ArrayModule.Get(acc, i - 1);
            System.Tuple<int, int, int> current = ArrayModule.Get(acc, i);
            // `step` is the vector from the previous cell to the current one, for example (1,0)
            // from (0,0) to (1,0).
            System.Tuple<int, int> step = new System.Tuple<int, int>(current.Item1 - previous.Item1, current.Item2 - previous.Item2);
            System.Tuple<int, int> turned;
            // Tag 1 rotates `step` from (dx,dy) to (-dy,dx), tag 3 rotates it to (dy,-dx), and any
            // other tag keeps it. For current (1,0,1) after (0,0), step (1,0) turns to (0,1) and
            // `nextLoc` is (1,1); with tag 3 it turns to (0,-1) and `nextLoc` is (1,-1).
            if (current.Item3 == 1)
            {
                turned = new System.Tuple<int, int>(-Microsoft.FSharp.Core.Operators.Snd(step), Microsoft.FSharp.Core.Operators.Fst(step));
            }
            else
            {
                turned = current.Item3 != 3 ? step : new System.Tuple<int, int>(Microsoft.FSharp.Core.Operators.Snd(step), -Microsoft.FSharp.Core.Operators.Fst(step));
            }
            System.Tuple<int, int> nextLoc = new System.Tuple<int, int>(current.Item1 + Microsoft.FSharp.Core.Operators.Fst(turned), current.Item2 + Microsoft.FSharp.Core.Operators.Snd(turned));
            // Every pool triple at `nextLoc` is appended in pool order, whatever its tag. The
            // result is a new array: it grows by the number of matches and keeps its length when
            // none match.
            System.Tuple<int, int, int>[] first = ArrayModule.Filter<System.Tuple<int, int, int>>(new LocationMatcher(nextLoc), unorderedPerimeter);
            return ArrayModule.Append(acc, first);
        }
    }

    /// <summary>
    /// Fold step over indices that returns `elem` when `list[elem]` equals `target` in all three
    /// components, and `acc` otherwise. Later matches replace earlier ones, so a full fold yields
    /// the last matching index, or the initial accumulator if nothing matches. An index outside
    /// `list` throws.
    /// </summary>
    [Serializable]
    internal class BoundaryIndexFolder : OptimizedClosures.FSharpFunc<int, int, int>
    {
        public System.Tuple<int, int, int> target;

        public System.Tuple<int, int, int>[] list;

        internal BoundaryIndexFolder(System.Tuple<int, int, int> target, System.Tuple<int, int, int>[] list)
        {
            this.target = target;
            this.list = list;
        }

        public override int Invoke(int acc, int elem)
        {
            System.Tuple<int, int, int> candidate = list[elem];
            if (target.Item1 == candidate.Item1 && target.Item2 == candidate.Item2 && target.Item3 == candidate.Item3)
            {
                return elem;
            }
            return acc;
        }
    }

    /// <summary>
    /// Same matching rule as `BoundaryIndexFolder`: the last index whose triple equals `target` in
    /// x, y and tag wins, and `acc` passes through unchanged otherwise.
    /// </summary>
    [Serializable]
    internal class OppositeBoundaryIndexFolder : OptimizedClosures.FSharpFunc<int, int, int>
    {
        public System.Tuple<int, int, int> target;

        public System.Tuple<int, int, int>[] list;

        internal OppositeBoundaryIndexFolder(System.Tuple<int, int, int> target, System.Tuple<int, int, int>[] list)
        {
            this.target = target;
            this.list = list;
        }

        public override int Invoke(int acc, int elem)
        {
            System.Tuple<int, int, int> candidate = list[elem];
            if (target.Item1 == candidate.Item1 && target.Item2 == candidate.Item2 && target.Item3 == candidate.Item3)
            {
                return elem;
            }
            return acc;
        }
    }

    /// <summary>
    /// Final stage of the curried orientation test: the 2D cross product of (Point2 - Point1) and
    /// (point - Point1), using x and y only.
    /// </summary>
    [Serializable]
    internal class OrientationCheck : FSharpFunc<System.Tuple<int, int, int>, int>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Point2X;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Point2Y;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Point2Z;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Point1X;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Point1Y;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Point1Z;

        internal OrientationCheck(int Point2X, int Point2Y, int Point2Z, int Point1X, int Point1Y, int Point1Z)
        {
            this.Point2X = Point2X;
            this.Point2Y = Point2Y;
            this.Point2Z = Point2Z;
            this.Point1X = Point1X;
            this.Point1Y = Point1Y;
            this.Point1Z = Point1Z;
        }

        public override int Invoke(System.Tuple<int, int, int> point)
        {
            int dx = Point2X - Point1X;
            int dy = Point2Y - Point1Y;
            // The result is positive when `point` lies to the left of the directed line
            // Point1→Point2 (y axis up), negative to the right, and zero when collinear. With
            // Point1 (0,0) and Point2 (1,0), point (0,1) gives 1·1 - 0·0 = 1 and point (0,-1)
            // gives -1.
            return dx * (point.Item2 - Point1Y) - dy * (point.Item1 - Point1X);
        }
    }

    /// <summary>
    /// Second stage of the curry: it holds the first point, which becomes the origin Point1.
    /// `Invoke` takes the second point as Point2 and returns the `OrientationCheck` that waits for
    /// the third.
    /// </summary>
    [Serializable]
    internal class OrientationPartial : FSharpFunc<System.Tuple<int, int, int>, FSharpFunc<System.Tuple<int, int, int>, int>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Point1X;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Point1Y;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Point1Z;

        internal OrientationPartial(int Point1X, int Point1Y, int Point1Z)
        {
            this.Point1X = Point1X;
            this.Point1Y = Point1Y;
            this.Point1Z = Point1Z;
        }

        public override FSharpFunc<System.Tuple<int, int, int>, int> Invoke(System.Tuple<int, int, int> point)
        {
            return new OrientationCheck(point.Item1, point.Item2, point.Item3, Point1X, Point1Y, Point1Z);
        }
    }

    /// <summary>
    /// Entry of the curried chain: applied to p1, then p2, then p3, it yields the cross product of
    /// (p2 - p1) and (p3 - p1). Argument order matters, because swapping p1 and p2 flips the sign.
    /// </summary>
    [Serializable]
    internal class PointAlignmentComparer : FSharpFunc<System.Tuple<int, int, int>, FSharpFunc<System.Tuple<int, int, int>, FSharpFunc<System.Tuple<int, int, int>, int>>>
    {
        internal PointAlignmentComparer()
        {
        }

        public override FSharpFunc<System.Tuple<int, int, int>, FSharpFunc<System.Tuple<int, int, int>, int>> Invoke(System.Tuple<int, int, int> point)
        {
            return new OrientationPartial(point.Item1, point.Item2, point.Item3);
        }
    }

    /// <summary>
    /// Maps an index into the range of `list` by adding the length before taking the remainder. For
    /// length 4: -1 gives 3, 4 gives 0 and 2 gives 2. Inputs below -length stay negative, because
    /// C# `%` keeps the dividend's sign (-5 gives -1). An empty list makes the remainder a division
    /// by zero, which throws.
    /// </summary>
    [Serializable]
    internal class WrapIndexer : FSharpFunc<int, int>
    {
        public System.Tuple<int, int, int>[] list;

        internal WrapIndexer(System.Tuple<int, int, int>[] list)
        {
            this.list = list;
        }

        public override int Invoke(int a)
        {
            return (a + list.Length) % list.Length;
        }
    }

    /// <summary>
    /// Builds a new point that keeps the captured x, takes `i` as y and gets tag 2; the captured
    /// point's y and tag are not used.
    /// </summary>
    [Serializable]
    internal class PointWithY : FSharpFunc<int, System.Tuple<int, int, int>>
    {
        public System.Tuple<int, int, int> point;

        internal PointWithY(System.Tuple<int, int, int> point)
        {
            this.point = point;
        }

        public override System.Tuple<int, int, int> Invoke(int i)
        {
            return new System.Tuple<int, int, int>(point.Item1, i, 2);
        }
    }

    /// <summary>
    /// Builds a new point that keeps the captured y, takes `i` as x and gets tag 2.
    /// </summary>
    [Serializable]
    internal class PointWithX : FSharpFunc<int, System.Tuple<int, int, int>>
    {
        public System.Tuple<int, int, int> point;

        internal PointWithX(System.Tuple<int, int, int> point)
        {
            this.point = point;
        }

        public override System.Tuple<int, int, int> Invoke(int i)
        {
            return new System.Tuple<int, int, int>(i, point.Item2, 2);
        }
    }

    /// <summary>
    /// F# generic function value: each `Specialize&lt;T&gt;` call returns a new
    /// `TaggedPointFactory&lt;T&gt;` bound to the same `list`.
    /// </summary>
    [Serializable]
    internal class ListSpecializer : FSharpTypeFunc
    {
        public System.Tuple<int, int, int>[] list;

        internal ListSpecializer(System.Tuple<int, int, int>[] list)
        {
            this.list = list;
        }

        public override object Specialize<T>()
        {
            return new TaggedPointFactory<T>(list, this);
        }
    }

    /// <summary>
    /// Two-argument function `(i, tag)` that returns a one-element array holding the x and y of
    /// `list[i]` with its tag replaced by `tag` of any type.
    /// </summary>
    [Serializable]
    internal class TaggedPointFactory<T> : OptimizedClosures.FSharpFunc<int, T, System.Tuple<int, int, T>[]>
    {
        public System.Tuple<int, int, int>[] list;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public ListSpecializer Owner;

        [DebuggerNonUserCode]
        internal TaggedPointFactory(System.Tuple<int, int, int>[] list, ListSpecializer owner)
        {
            this.list = list;
            Owner = owner;
        }

        [DebuggerNonUserCode]
        public override System.Tuple<int, int, T>[] Invoke(int i, T tag)
        {
            // Reads through `Owner.list` rather than its own `list` field; `ListSpecializer` sets
            // both to the same array. An `i` outside the array throws.
            System.Tuple<int, int, int> point = Owner.list[i];
            return new System.Tuple<int, int, T>[] { new System.Tuple<int, int, T>(point.Item1, point.Item2, tag) };
        }
    }

    /// <summary>
    /// Returns the very array it receives; no copy is made, so later changes to either reference
    /// are seen through both.
    /// </summary>
    [Serializable]
    internal class IdentityArray : FSharpFunc<System.Tuple<int, int, int>[], System.Tuple<int, int, int>[]>
    {
        internal IdentityArray()
        {
        }

        public override System.Tuple<int, int, int>[] Invoke(System.Tuple<int, int, int>[] x)
        {
            return x;
        }
    }

    /// <summary>
    /// Same as `IdentityArray`: the input array reference is returned as is.
    /// </summary>
    [Serializable]
    internal class PassThroughArray : FSharpFunc<System.Tuple<int, int, int>[], System.Tuple<int, int, int>[]>
    {
        internal PassThroughArray()
        {
        }

        public override System.Tuple<int, int, int>[] Invoke(System.Tuple<int, int, int>[] x)
        {
            return x;
        }
    }

    /// <summary>
    /// Fold step that becomes true once any triple matches `point` on x and y; the tag is ignored.
    /// After the first match every later step returns true without comparing. Folding an empty
    /// array returns the initial accumulator.
    /// </summary>
    [Serializable]
    internal class ContainsPointFold : OptimizedClosures.FSharpFunc<bool, System.Tuple<int, int, int>, bool>
    {
        public System.Tuple<int, int, int> point;

        internal ContainsPointFold(System.Tuple<int, int, int> point)
        {
            this.point = point;
        }

        public override bool Invoke(bool acc, System.Tuple<int, int, int> p)
        {
            if (acc)
            {
                return true;
            }
            if (p.Item1 != point.Item1)
            {
                return false;
            }
            return p.Item2 == point.Item2;
        }
    }

    [Serializable]
    internal class ContainsPointPredicate : FSharpFunc<System.Tuple<int, int, int>[], bool>
    {
        public System.Tuple<int, int, int> point;

        internal ContainsPointPredicate(System.Tuple<int, int, int> point)
        {
            this.point = point;
        }

        /// <summary>
        /// Delegates to `pointIsInTripleList`, passing all three components of the captured point,
        /// including its tag.
        /// </summary>
        public override bool Invoke(System.Tuple<int, int, int>[] rectangle)
        {
            return pointIsInTripleList(rectangle, point.Item1, point.Item2, point.Item3);
        }
    }

    /// <summary>
    /// Index predicate backed by a precomputed flag array; each `i` must lie within `matches`.
    /// </summary>
    [Serializable]
    internal class InsideRectangleFilter : FSharpFunc<int, bool>
    {
        public bool[] matches;

        internal InsideRectangleFilter(bool[] matches)
        {
            this.matches = matches;
        }

        public override bool Invoke(int i)
        {
            return matches[i];
        }
    }

    /// <summary>
    /// True when the perimeter triple at index `i` has tag 3.
    /// </summary>
    [Serializable]
    internal class IsConcaveAt : FSharpFunc<int, bool>
    {
        public System.Tuple<int, int, int>[] perimeter;

        internal IsConcaveAt(System.Tuple<int, int, int>[] perimeter)
        {
            this.perimeter = perimeter;
        }

        public override bool Invoke(int i)
        {
            return perimeter[i].Item3 == 3;
        }
    }

    /// <summary>
    /// Index-to-triple lookup on the captured perimeter array; an index outside the array throws.
    /// </summary>
    [Serializable]
    internal class PerimeterItemAt : FSharpFunc<int, System.Tuple<int, int, int>>
    {
        public System.Tuple<int, int, int>[] perimeter;

        internal PerimeterItemAt(System.Tuple<int, int, int>[] perimeter)
        {
            this.perimeter = perimeter;
        }

        public override System.Tuple<int, int, int> Invoke(int i)
        {
            return perimeter[i];
        }
    }

    /// <summary>
    /// Edge vector from `perimeter[i-1]` to `perimeter[i]`, for example (0,2) from (2,3) to (2,5).
    /// Index 0 has no wrap-around and throws, so callers must start at 1.
    /// </summary>
    [Serializable]
    internal class EdgeVectorAt : FSharpFunc<int, System.Tuple<int, int>>
    {
        public System.Tuple<int, int, int>[] perimeter;

        internal EdgeVectorAt(System.Tuple<int, int, int>[] perimeter)
        {
            this.perimeter = perimeter;
        }

        public override System.Tuple<int, int> Invoke(int i)
        {
            System.Tuple<int, int, int> current = perimeter[i];
            System.Tuple<int, int, int> previous = perimeter[i - 1];
            return new System.Tuple<int, int>(current.Item1 - previous.Item1, current.Item2 - previous.Item2);
        }
    }

    /// <summary>
    /// Vertical distance from `start`, always non-negative, for example 3 for y 5 against start y
    /// 2.
    /// </summary>
    [Serializable]
    internal class AbsYDistance : FSharpFunc<System.Tuple<int, int, int>, int>
    {
        public System.Tuple<int, int, int> start;

        internal AbsYDistance(System.Tuple<int, int, int> start)
        {
            this.start = start;
        }

        public override int Invoke(System.Tuple<int, int, int> t)
        {
            return Math.Abs(t.Item2 - start.Item2);
        }
    }

    /// <summary>
    /// Keeps points strictly on one side of `start` along y. Only the sign of `dir`'s y is read: a
    /// positive value keeps larger y, and zero or negative keeps smaller y. Points level with
    /// `start` never pass.
    /// </summary>
    [Serializable]
    internal class InDirectionY : FSharpFunc<System.Tuple<int, int, int>, bool>
    {
        public System.Tuple<int, int, int> start;

        public System.Tuple<int, int> dir;

        internal InDirectionY(System.Tuple<int, int, int> start, System.Tuple<int, int> dir)
        {
            this.start = start;
            this.dir = dir;
        }

        public override bool Invoke(System.Tuple<int, int, int> t)
        {
            if (Microsoft.FSharp.Core.Operators.Snd(dir) > 0)
            {
                return t.Item2 - start.Item2 > 0;
            }
            return t.Item2 - start.Item2 < 0;
        }
    }

    /// <summary>
    /// Keeps triples in the same column as `start` (equal x), whatever their y or tag.
    /// </summary>
    [Serializable]
    internal class SameXFilter : FSharpFunc<System.Tuple<int, int, int>, bool>
    {
        public System.Tuple<int, int, int> start;

        internal SameXFilter(System.Tuple<int, int, int> start)
        {
            this.start = start;
        }

        public override bool Invoke(System.Tuple<int, int, int> t)
        {
            return t.Item1 == start.Item1;
        }
    }

    /// <summary>
    /// Horizontal distance from `start`, always non-negative.
    /// </summary>
    [Serializable]
    internal class AbsXDistance : FSharpFunc<System.Tuple<int, int, int>, int>
    {
        public System.Tuple<int, int, int> start;

        internal AbsXDistance(System.Tuple<int, int, int> start)
        {
            this.start = start;
        }

        public override int Invoke(System.Tuple<int, int, int> t)
        {
            return Math.Abs(t.Item1 - start.Item1);
        }
    }

    /// <summary>
    /// Horizontal counterpart of `InDirectionY`: the sign of `dir`'s x picks larger x when positive
    /// and smaller x otherwise, and equal x never passes.
    /// </summary>
    [Serializable]
    internal class InDirectionX : FSharpFunc<System.Tuple<int, int, int>, bool>
    {
        public System.Tuple<int, int, int> start;

        public System.Tuple<int, int> dir;

        internal InDirectionX(System.Tuple<int, int, int> start, System.Tuple<int, int> dir)
        {
            this.start = start;
            this.dir = dir;
        }

        public override bool Invoke(System.Tuple<int, int, int> t)
        {
            if (Microsoft.FSharp.Core.Operators.Fst(dir) > 0)
            {
                return t.Item1 - start.Item1 > 0;
            }
            return t.Item1 - start.Item1 < 0;
        }
    }

    /// <summary>
    /// Keeps triples in the same row as `start` (equal y).
    /// </summary>
    [Serializable]
    internal class SameYFilter : FSharpFunc<System.Tuple<int, int, int>, bool>
    {
        public System.Tuple<int, int, int> start;

        internal SameYFilter(System.Tuple<int, int, int> start)
        {
            this.start = start;
        }

        public override bool Invoke(System.Tuple<int, int, int> t)
        {
            return t.Item2 == start.Item2;
        }
    }

    /// <summary>
    /// Drops the tag and returns a new (x, y) pair.
    /// </summary>
    [Serializable]
    internal class PointProjector : FSharpFunc<System.Tuple<int, int, int>, System.Tuple<int, int>>
    {
        internal PointProjector()
        {
        }

        public override System.Tuple<int, int> Invoke(System.Tuple<int, int, int> point)
        {
            return new System.Tuple<int, int>(point.Item1, point.Item2);
        }
    }

    /// <summary>
    /// Projects every triple of an array to (x, y) in order, into a new array of the same length;
    /// an empty input gives an empty result.
    /// </summary>
    [Serializable]
    internal class ProjectAllToPlane : FSharpFunc<System.Tuple<int, int, int>[], System.Tuple<int, int>[]>
    {
        internal ProjectAllToPlane()
        {
        }

        public override System.Tuple<int, int>[] Invoke(System.Tuple<int, int, int>[] r)
        {
            FSharpFunc<System.Tuple<int, int, int>, System.Tuple<int, int>> mapping = new PointProjector();
            // The exception names the parameter "array", not `r`.
            if (r == null)
            {
                throw new ArgumentNullException("array");
            }
            System.Tuple<int, int>[] projected = new System.Tuple<int, int>[r.Length];
            for (int index = 0; index < r.Length; index++)
            {
                projected[index] = mapping.Invoke(r[index]);
            }
            return projected;
        }
    }

    /// <summary>
    /// Triple-based version of `IsConcaveAt`: true only for tag 3.
    /// </summary>
    [Serializable]
    internal class ConcaveVertexFilter : FSharpFunc<System.Tuple<int, int, int>, bool>
    {
        internal ConcaveVertexFilter()
        {
        }

        public override bool Invoke(System.Tuple<int, int, int> t)
        {
            return t.Item3 == 3;
        }
    }
}
