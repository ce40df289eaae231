/*
 * Function objects for the Rectangulate routines: each subclasses an F# function type, keeps its
 * captured values in public fields set by its constructor, and does its work in Invoke when handed
 * to ArrayModule Map, Filter, Fold or Collect. One group grows paths through an adjacency array
 * (possibleMatches). In that group, AugmentedPathExpander lists (pathIndex, candidateIndex) steps
 * and PathExtender turns each step into a longer path, so both must filter neighbours the same way
 * for the indices to agree. Another group reads flat arrays of matched pairs and picks one vertex
 * per pair. The rest scan integer grids: they list filled cells, combine or sum the cells around a
 * grid vertex, and split vertex tuples into corner, border and interior sets.
 */
using System;
using System.IO;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;

public static partial class Rectangulate
{
    internal partial class AugmentedPathExpander : FSharpFunc<int, Tuple<int, int>[]>
    {
        /// <summary>
        /// Lists the ways path i can grow by one vertex as pairs (i, k), where k indexes the
        /// neighbours of the path's last vertex that the path does not already contain. Example:
        /// path [0, 4] with possibleMatches[4] = [0, 2, 6] leaves candidates [2, 6] and yields (i,
        /// 0) and (i, 1). k is a position in the filtered array, not a vertex, so PathExtender must
        /// rebuild the same filtered array to read it.
        /// </summary>
        public override Tuple<int, int>[] Invoke(int i)
        {
            int[] route = this.paths[i];
            // An empty path has no last vertex, so it returns no steps instead of indexing
            // route[-1].
            if (route.Length <= 0)
            {
                return new Tuple<int, int>[0];
            }
            int last = route[route.Length - 1];
            int[] candidates = ArrayModule.Filter<int>(new Rectangulate.NotInRouteTest(route), this.possibleMatches[last]);
            // With no unvisited neighbour left, the path cannot be extended and contributes no
            // steps.
            if (candidates.Length <= 0)
            {
                return new Tuple<int, int>[0];
            }
            // The range runs from 0 to Length - 1 in steps of 1; the check above guarantees it
            // holds at least one index.
            return ArrayModule.Map<int, Tuple<int, int>>(new Rectangulate.PairWithFirst(i), SeqModule.ToArray<int>(Operators.CreateSequence<int>(Operators.OperatorIntrinsics.RangeInt32(0, 1, candidates.Length - 1))));
        }
    }

    [Serializable]
    internal class NonEmptyPathTest : FSharpFunc<int[], bool>
    {
        internal NonEmptyPathTest()
        {
        }

        /// <summary>
        /// True for any path that still has a vertex; PathExtender returns an empty array for an
        /// empty path.
        /// </summary>
        public override bool Invoke(int[] x)
        {
            return x.Length > 0;
        }
    }

    [Serializable]
    internal class RouteExclusionTest : FSharpFunc<int, bool>
    {
        /// <summary>
        /// Runs the same test as NotInRouteTest. PathExtender filters with this class while
        /// AugmentedPathExpander uses NotInRouteTest, and both negate pointIsInList over the same
        /// route, so their filtered arrays line up.
        /// </summary>
        internal RouteExclusionTest(int[] route)
        {
            this.route = route;
        }

        public override bool Invoke(int elem)
        {
            return !Rectangulate.pointIsInList<int>(elem, this.route);
        }

        public int[] route;
    }

    [Serializable]
    internal class PathExtender : FSharpFunc<Tuple<int, int>, int[]>
    {
        /// <summary>
        /// Turns a step (pathIndex, candidateIndex) into a new array holding the path followed by
        /// the chosen neighbour. It recomputes the filtered neighbour list from possibleMatches and
        /// paths, so it needs the same arrays the expander saw. With the example above, step (i, 1)
        /// gives [0, 4, 6]. Append builds a new array and leaves the stored path as it was.
        /// </summary>
        public override int[] Invoke(Tuple<int, int> step)
        {
            int[] route = this.paths[step.Item1];
            if (route.Length <= 0)
            {
                // The expander emits no step for an empty path, so this branch only covers steps
                // built elsewhere.
                return new int[0];
            }
            int last = route[route.Length - 1];
            int[] candidates = ArrayModule.Filter<int>(new Rectangulate.RouteExclusionTest(route), this.possibleMatches[last]);
            // A candidate index past the end of the filtered list throws IndexOutOfRangeException.
            return ArrayModule.Append<int>(route, new int[]
            {
                candidates[step.Item2]
            });
        }

        internal PathExtender(int[][] possibleMatches, int[][] paths)
        {
            this.possibleMatches = possibleMatches;
            this.paths = paths;
        }

        /// <summary>
        /// possibleMatches[v] holds the neighbours of vertex v; paths is indexed by a step's first
        /// component.
        /// </summary>
        public int[][] possibleMatches;

        public int[][] paths;
    }

    [Serializable]
    internal class OffsetByLeftLength : FSharpFunc<int, int>
    {
        /// <summary>
        /// Moves a right-side index past all left-side indices so the two share one range: with 3
        /// entries in left, right index 0 becomes 3.
        /// </summary>
        public override int Invoke(int j)
        {
            return j + this.left.Length;
        }

        internal OffsetByLeftLength(int[][] left)
        {
            this.left = left;
        }

        public int[][] left;
    }

    [Serializable]
    internal class LeftMatchMapper : FSharpFunc<int[], int[]>
    {
        public override int[] Invoke(int[] rightIndices)
        {
            // Builds a new shifted copy of one neighbour list; the input array is not changed.
            return ArrayModule.Map<int, int>(new Rectangulate.OffsetByLeftLength(this.left), rightIndices);
        }

        internal LeftMatchMapper(int[][] left)
        {
            this.left = left;
        }

        public int[][] left;
    }

    [Serializable]
    internal class IdentityIntPath : FSharpFunc<int[], int[]>
    {
        internal IdentityIntPath()
        {
        }

        /// <summary>
        /// Returns the same array instance, not a copy.
        /// </summary>
        public override int[] Invoke(int[] x)
        {
            return x;
        }
    }

    [Serializable]
    internal class MatchedPairsOfPath : FSharpFunc<int[], int[]>
    {
        internal MatchedPairsOfPath()
        {
        }

        /// <summary>
        /// Keeps an even-length prefix: a path of 5 vertices keeps its first 4, one of 4 keeps all,
        /// and one of 1 becomes empty.
        /// </summary>
        public override int[] Invoke(int[] x)
        {
            // the matched pairs are read within each path: an odd last vertex has no partner in it
            return ArrayModule.Truncate<int>(x.Length - x.Length % 2, x);
        }
    }

    [Serializable]
    internal class CollectAugmentedPaths : FSharpFunc<int, int[]>
    {
        public override int[] Invoke(int i)
        {
            // Truncates each path returned by FindLongestAugmentedPath for start i to even length
            // and concatenates the results. The flat array holds a pair at positions 2k and 2k +
            // 1, which is the layout FindMatchedPartner reads.
            return ArrayModule.Collect<int[], int>(new Rectangulate.MatchedPairsOfPath(), Rectangulate.FindLongestAugmentedPath(this.possibleMatches, i));
        }

        internal CollectAugmentedPaths(int[][] possibleMatches)
        {
            this.possibleMatches = possibleMatches;
        }

        public int[][] possibleMatches;
    }

    [Serializable]
    internal class NextMatchFold : OptimizedClosures.FSharpFunc<int, int, int>
    {
        /// <summary>
        /// elem is always an even position. When it holds the target and a slot follows, the
        /// partner is the next value; otherwise the accumulator is kept. A later match overwrites
        /// an earlier one, so the last occurrence wins. The length check covers an odd-length
        /// array, whose final slot has no partner.
        /// </summary>
        public override int Invoke(int acc, int elem)
        {
            if (this.matches[elem] == this.TargetValue && elem < this.matches.Length - 1)
            {
                return this.matches[elem + 1];
            }
            return acc;
        }

        internal NextMatchFold(int[] matches, int i)
        {
            this.matches = matches;
            this.TargetValue = i;
        }

        public int[] matches;

        public int TargetValue;
    }

    [Serializable]
    internal class FindMatchedPartner : FSharpFunc<int, int>
    {
        public override int Invoke(int i)
        {
            // Folds over positions 0, 2, 4, and so on, starting from -1, so -1 means i sits at no
            // even position. Example: matches [3, 7, 5, 9] with i = 5 finds 5 at position 2 and
            // returns 9, while i = 7 returns -1 because 7 sits at an odd position. An empty array
            // gives an empty range and returns -1.
            return ArrayModule.Fold<int, int>(new Rectangulate.NextMatchFold(this.matches, i), -1, SeqModule.ToArray<int>(Operators.CreateSequence<int>(Operators.OperatorIntrinsics.RangeInt32(0, 2, this.matches.Length - 1))));
        }

        internal FindMatchedPartner(int[] matches)
        {
            this.matches = matches;
        }

        public int[] matches;
    }

    [Serializable]
    internal class IndependentSetLookup : FSharpFunc<int, int>
    {
        /// <summary>
        /// An unmatched i (partner below zero) is kept as itself. A matched i is kept or swapped
        /// for its partner depending on reached. Example: maxMatching[2] = 5 with reached[5] false
        /// returns 5. The || short-circuits, so reached is never indexed with a negative partner.
        /// </summary>
        public override int Invoke(int i)
        {
            // a pair keeps its left chord when the unmatched left chords reach its right chord (König)
            if (this.maxMatching[i] < 0 || this.reached[this.maxMatching[i]])
            {
                return i;
            }
            return this.maxMatching[i];
        }

        internal IndependentSetLookup(int[] maxMatching, bool[] reached)
        {
            this.maxMatching = maxMatching;
            this.reached = reached;
        }

        /// <summary>
        /// maxMatching[i] is i's partner or a negative value. reached is indexed by partner values,
        /// so it must be longer than the largest partner.
        /// </summary>
        public int[] maxMatching;

        public bool[] reached;
    }

    [Serializable]
    internal class IdentityTuplePaths : FSharpFunc<Tuple<int, int>[], Tuple<int, int>[]>
    {
        internal IdentityTuplePaths()
        {
        }

        public override Tuple<int, int>[] Invoke(Tuple<int, int>[] x)
        {
            return x;
        }
    }

    [Serializable]
    internal class FilledCellTest : FSharpFunc<int, bool>
    {
        public override bool Invoke(int j)
        {
            // Only the value 1 counts as filled; any other value, including other nonzero values,
            // is skipped.
            return this.shape[this.Row, j] == 1;
        }

        internal FilledCellTest(int[,] shape, int i)
        {
            this.shape = shape;
            this.Row = i;
        }

        public int[,] shape;

        public int Row;
    }

    [Serializable]
    internal class PairWithRow : FSharpFunc<int, Tuple<int, int>>
    {
        public override Tuple<int, int> Invoke(int j)
        {
            return new Tuple<int, int>(this.Row, j);
        }

        internal PairWithRow(int i)
        {
            this.Row = i;
        }

        public int Row;
    }

    [Serializable]
    internal class FilledCellsInRow : FSharpFunc<int, Tuple<int, int>[]>
    {
        public override Tuple<int, int>[] Invoke(int i)
        {
            // Scans columns 0 to GetLength(1) - 1 of row i and returns (i, j) for each filled cell
            // in increasing j. A grid with no columns gives an empty array.
            return ArrayModule.Map<int, Tuple<int, int>>(new Rectangulate.PairWithRow(i), ArrayModule.Filter<int>(new Rectangulate.FilledCellTest(this.shape, i), SeqModule.ToArray<int>(Operators.CreateSequence<int>(Operators.OperatorIntrinsics.RangeInt32(0, 1, this.shape.GetLength(1) - 1)))));
        }

        internal FilledCellsInRow(int[,] shape)
        {
            this.shape = shape;
        }

        public int[,] shape;
    }

    [Serializable]
    internal class RowIndexSelector : FSharpFunc<Tuple<int, int>, int>
    {
        public override int Invoke(Tuple<int, int> point)
        {
            return point.Item1;
        }

        internal RowIndexSelector()
        {
        }
    }

    [Serializable]
    internal class ColumnIndexSelector : FSharpFunc<Tuple<int, int>, int>
    {
        public override int Invoke(Tuple<int, int> point)
        {
            return point.Item2;
        }

        internal ColumnIndexSelector()
        {
        }
    }

    [Serializable]
    internal class NeighborhoodOrCombiner : OptimizedClosures.FSharpFunc<int, int, int>
    {
        /// <summary>
        /// ORs the up to four cells that touch grid vertex (i, j): cells (i-1, j-1), (i, j-1),
        /// (i-1, j) and (i, j). Each index is clamped to 0 below and to lastX or lastY above, so
        /// vertices on the outer border reuse the nearest cell. Example: (0, 0) reads shape[0, 0]
        /// four times. For 0/1 cells the result is 1 when any touching cell is filled.
        /// </summary>
        public override int Invoke(int i, int j)
        {
            return this.shape[(i - 1 < 0) ? 0 : (i - 1), (j - 1 < 0) ? 0 : (j - 1)] | this.shape[(i < this.lastX) ? i : this.lastX, (j - 1 < 0) ? 0 : (j - 1)] | this.shape[(i - 1 < 0) ? 0 : (i - 1), (j < this.lastY) ? j : this.lastY] | this.shape[(i < this.lastX) ? i : this.lastX, (j < this.lastY) ? j : this.lastY];
        }

        /// <summary>
        /// lastX and lastY are the largest valid row and column indexes of shape. i and j may go
        /// one past them because of the clamping.
        /// </summary>
        internal NeighborhoodOrCombiner(int[,] shape, int lastX, int lastY)
        {
            this.shape = shape;
            this.lastX = lastX;
            this.lastY = lastY;
        }

        public int[,] shape;

        public int lastX;

        public int lastY;
    }

    [Serializable]
    internal partial class ShapeCellAt : OptimizedClosures.FSharpFunc<int, int, int>
    {
        public override int Invoke(int i, int j)
        {
            return this.shape[i, j];
        }

        internal ShapeCellAt(int[,] shape)
        {
            this.shape = shape;
        }

        public int[,] shape;
    }

    [Serializable]
    internal class PrintMatrixFromList : FSharpFunc<Tuple<int, int>[], Unit>
    {
        public override Unit Invoke(Tuple<int, int>[] points)
        {
            // ListToMatrix turns the points into a grid, which is printed with %A. The format's
            // own \n plus PrintFormatLine's newline leaves a blank line after the matrix.
            return ExtraTopLevelOperators.PrintFormatLine<FSharpFunc<int[,], Unit>>(new PrintfFormat<FSharpFunc<int[,], Unit>, TextWriter, Unit, Unit, int[,]>("%A\n")).Invoke(Rectangulate.ListToMatrix(points));
        }

        internal PrintMatrixFromList()
        {
        }
    }

    [Serializable]
    internal class TripleRowIndexSelector : FSharpFunc<Tuple<int, int, int>, int>
    {
        public override int Invoke(Tuple<int, int, int> point)
        {
            return point.Item1;
        }

        internal TripleRowIndexSelector()
        {
        }
    }

    [Serializable]
    internal class TripleColumnIndexSelector : FSharpFunc<Tuple<int, int, int>, int>
    {
        public override int Invoke(Tuple<int, int, int> point)
        {
            return point.Item2;
        }

        internal TripleColumnIndexSelector()
        {
        }
    }

    [Serializable]
    internal class ComparisonKeySelector<c, a> : FSharpFunc<a, c>
    {
        public override c Invoke(a t)
        {
            // Forwards to the captured function unchanged.
            return this.Inner.Invoke(t);
        }

        internal ComparisonKeySelector(FSharpFunc<a, c> fy)
        {
            this.Inner = fy;
        }

        public FSharpFunc<a, c> Inner;
    }

    [Serializable]
    internal class MinimalKeyFilter<a, c> : FSharpFunc<a, bool>
    {
        /// <summary>
        /// True when the projected key equals ystart under F# generic equality, which compares
        /// tuples by their components.
        /// </summary>
        public override bool Invoke(a t)
        {
            c key = this.Projection.Invoke(t);
            return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<c>(key, this.ystart);
        }

        internal MinimalKeyFilter(FSharpFunc<a, c> fy, c ystart)
        {
            this.Projection = fy;
            this.ystart = ystart;
        }

        public FSharpFunc<a, c> Projection;

        public c ystart;
    }

    [Serializable]
    internal class ForwardingMapper<b, a> : FSharpFunc<a, b>
    {
        public override b Invoke(a t)
        {
            return this.Inner.Invoke(t);
        }

        internal ForwardingMapper(FSharpFunc<a, b> fx)
        {
            this.Inner = fx;
        }

        public FSharpFunc<a, b> Inner;
    }

    [Serializable]
    internal class MinimalValueFilter<a, b> : FSharpFunc<a, bool>
    {
        public override bool Invoke(a t)
        {
            // Works like MinimalKeyFilter, but compares the projected value with xstart.
            b value = this.Projection.Invoke(t);
            return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<b>(value, this.xstart);
        }

        internal MinimalValueFilter(FSharpFunc<a, b> fx, b xstart)
        {
            this.Projection = fx;
            this.xstart = xstart;
        }

        public FSharpFunc<a, b> Projection;

        public b xstart;
    }

    [Serializable]
    internal class NotBoxCornerFilter : FSharpFunc<Tuple<int, int>, bool>
    {
        /// <summary>
        /// Rejects exactly the four box corners (0, 0), (xmax, 0), (0, ymax) and (xmax, ymax); each
        /// nested if passes only when t is not that corner. Example with xmax = 4 and ymax = 3: (4,
        /// 0) gives false and (4, 1) gives true.
        /// </summary>
        public override bool Invoke(Tuple<int, int> t)
        {
            if (t.Item1 != 0 || t.Item2 != 0)
            {
                if (t.Item1 != this.xmax || t.Item2 != 0)
                {
                    if (t.Item1 != 0 || t.Item2 != this.ymax)
                    {
                        return !(t.Item1 == this.xmax && t.Item2 == this.ymax);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The constructor takes ymax before xmax.
        /// </summary>
        internal NotBoxCornerFilter(int ymax, int xmax)
        {
            this.ymax = ymax;
            this.xmax = xmax;
        }

        public int ymax;

        public int xmax;
    }

    [Serializable]
    internal class CornerSumSelector : FSharpFunc<Tuple<int, int>, int>
    {
        public override int Invoke(Tuple<int, int> vertex)
        {
            // Sums the four cells that touch vertex (x, y). There is no clamping, so x and y must
            // each be at least 1 and less than the matching dimension of polygon, or the read
            // throws. With 0/1 cells the sum ranges from 0 to 4.
            return this.polygon[vertex.Item1 - 1, vertex.Item2 - 1] + this.polygon[vertex.Item1 - 1, vertex.Item2] + this.polygon[vertex.Item1, vertex.Item2 - 1] + this.polygon[vertex.Item1, vertex.Item2];
        }

        internal CornerSumSelector(int[,] polygon)
        {
            this.polygon = polygon;
        }

        public int[,] polygon;
    }

    [Serializable]
    internal class PredicateWrapper : FSharpFunc<Tuple<int, int>, bool>
    {
        public override bool Invoke(Tuple<int, int> t)
        {
            // Forwards to the captured test unchanged.
            return this.test.Invoke(t);
        }

        internal PredicateWrapper(FSharpFunc<Tuple<int, int>, bool> test)
        {
            this.test = test;
        }

        public FSharpFunc<Tuple<int, int>, bool> test;
    }

    [Serializable]
    internal class PointWithCornerValue : FSharpFunc<Tuple<int, int>, Tuple<int, int, int>>
    {
        public override Tuple<int, int, int> Invoke(Tuple<int, int> vertex)
        {
            // Tags the vertex with the sum of two cells at offsets (x0, y0) and (x1, y1) behind
            // it. Example: offsets (1, 0) and (1, 1) at vertex (3, 2) give polygon[2, 2] +
            // polygon[2, 1].
            return new Tuple<int, int, int>(vertex.Item1, vertex.Item2, this.polygon[vertex.Item1 - this.x0, vertex.Item2 - this.y0] + this.polygon[vertex.Item1 - this.x1, vertex.Item2 - this.y1]);
        }

        internal PointWithCornerValue(int[,] polygon, int x0, int y0, int x1, int y1)
        {
            this.polygon = polygon;
            this.x0 = x0;
            this.y0 = y0;
            this.x1 = x1;
            this.y1 = y1;
        }

        public int[,] polygon;

        public int x0;

        public int y0;

        public int x1;

        public int y1;
    }

    [Serializable]
    internal class FilterAndTagRest : OptimizedClosures.FSharpFunc<FSharpFunc<Tuple<int, int>, bool>, int, int, int, int, Tuple<int, int, int>[]>
    {
        public override Tuple<int, int, int>[] Invoke(FSharpFunc<Tuple<int, int>, bool> test, int x0, int y0, int x1, int y1)
        {
            // Keeps the points of rest that pass test, in order, and tags each with its two-cell
            // sum. The test and offsets come with each call, so one captured polygon and rest can
            // be filtered several ways. The offsets must keep both reads inside polygon.
            return ArrayModule.Map<Tuple<int, int>, Tuple<int, int, int>>(new Rectangulate.PointWithCornerValue(this.polygon, x0, y0, x1, y1), ArrayModule.Filter<Tuple<int, int>>(new Rectangulate.PredicateWrapper(test), this.rest));
        }

        internal FilterAndTagRest(int[,] polygon, Tuple<int, int>[] rest)
        {
            this.polygon = polygon;
            this.rest = rest;
        }

        public int[,] polygon;

        public Tuple<int, int>[] rest;
    }

    [Serializable]
    internal class XIsZeroTest : FSharpFunc<Tuple<int, int>, bool>
    {
        /// <summary>
        /// One of four border tests on (x, y): x at 0 or xmax, y at 0 or ymax. A corner passes two
        /// of them.
        /// </summary>
        public override bool Invoke(Tuple<int, int> t)
        {
            return Operators.Fst<int, int>(t) == 0;
        }

        internal XIsZeroTest()
        {
        }
    }

    [Serializable]
    internal class XIsMaxTest : FSharpFunc<Tuple<int, int>, bool>
    {
        public override bool Invoke(Tuple<int, int> t)
        {
            return Operators.Fst<int, int>(t) == this.xmax;
        }

        internal XIsMaxTest(int xmax)
        {
            this.xmax = xmax;
        }

        public int xmax;
    }

    [Serializable]
    internal class YIsZeroTest : FSharpFunc<Tuple<int, int>, bool>
    {
        public override bool Invoke(Tuple<int, int> t)
        {
            return Operators.Snd<int, int>(t) == 0;
        }

        internal YIsZeroTest()
        {
        }
    }

    [Serializable]
    internal class YIsMaxTest : FSharpFunc<Tuple<int, int>, bool>
    {
        public override bool Invoke(Tuple<int, int> t)
        {
            return Operators.Snd<int, int>(t) == this.ymax;
        }

        internal YIsMaxTest(int ymax)
        {
            this.ymax = ymax;
        }

        public int ymax;
    }

    [Serializable]
    internal class InteriorFilter : FSharpFunc<Tuple<int, int>, bool>
    {
        public override bool Invoke(Tuple<int, int> t)
        {
            // Strictly inside the box: any point with x or y at 0 or at its maximum, including the
            // corners, is rejected.
            return Operators.Fst<int, int>(t) > 0 && Operators.Fst<int, int>(t) < this.xmax && Operators.Snd<int, int>(t) > 0 && Operators.Snd<int, int>(t) < this.ymax;
        }

        internal InteriorFilter(int ymax, int xmax)
        {
            this.ymax = ymax;
            this.xmax = xmax;
        }

        public int ymax;

        public int xmax;
    }

    [Serializable]
    internal class PerimeterEdgeMapper : FSharpFunc<Tuple<int, int>, Tuple<int, int, int>>
    {
        public override Tuple<int, int, int> Invoke(Tuple<int, int> vertex)
        {
            // Keeps the point and appends categorizePoint's result as the third component.
            return new Tuple<int, int, int>(vertex.Item1, vertex.Item2, this.categorizePoint.Invoke(vertex));
        }

        internal PerimeterEdgeMapper(FSharpFunc<Tuple<int, int>, int> categorizePoint)
        {
            this.categorizePoint = categorizePoint;
        }

        public FSharpFunc<Tuple<int, int>, int> categorizePoint;
    }

    [Serializable]
    internal class PairFirstSelector : FSharpFunc<Tuple<int, int>, int>
    {
        public override int Invoke(Tuple<int, int> tuple)
        {
            return Operators.Fst<int, int>(tuple);
        }

        internal PairFirstSelector()
        {
        }
    }

    [Serializable]
    internal class PairSecondSelector : FSharpFunc<Tuple<int, int>, int>
    {
        public override int Invoke(Tuple<int, int> tuple)
        {
            return Operators.Snd<int, int>(tuple);
        }

        internal PairSecondSelector()
        {
        }
    }

    [Serializable]
    internal class PointMatchFold : OptimizedClosures.FSharpFunc<bool, Tuple<int, int>, bool>
    {
        public override bool Invoke(bool acc, Tuple<int, int> elem)
        {
            if (acc)
            {
                return true;
            }
            // Once true the result stays true, but Fold still visits every element. Only the first
            // two components of the target are compared; its third is ignored.
            return Operators.Fst<int, int>(elem) == this.Target.Item1 && Operators.Snd<int, int>(elem) == this.Target.Item2;
        }

        internal PointMatchFold(Tuple<int, int, int> t)
        {
            this.Target = t;
        }

        public Tuple<int, int, int> Target;
    }

    [Serializable]
    internal class HasMatchingVertex : FSharpFunc<Tuple<int, int, int>, bool>
    {
        public override bool Invoke(Tuple<int, int, int> t)
        {
            // A tuple whose third component is 4 is rejected before any search; && skips the fold
            // in that case.
            return t.Item3 != 4 && ArrayModule.Fold<Tuple<int, int>, bool>(new Rectangulate.PointMatchFold(t), false, this.vertexList);
        }

        internal HasMatchingVertex(Tuple<int, int>[] vertexList)
        {
            this.vertexList = vertexList;
        }

        public Tuple<int, int>[] vertexList;
    }

    [Serializable]
    internal class FilterByVertex : FSharpFunc<Tuple<int, int, int>[], Tuple<int, int, int>[]>
    {
        public override Tuple<int, int, int>[] Invoke(Tuple<int, int, int>[] x)
        {
            // Keeps the matching tuples in their original order.
            return ArrayModule.Filter<Tuple<int, int, int>>(new Rectangulate.HasMatchingVertex(this.vertexList), x);
        }

        internal FilterByVertex(Tuple<int, int>[] vertexList)
        {
            this.vertexList = vertexList;
        }

        public Tuple<int, int>[] vertexList;
    }

    [Serializable]
    internal class ContainsFolder<T> : OptimizedClosures.FSharpFunc<bool, T, bool>
    {
        public T Target;

        internal ContainsFolder(T target)
        {
            this.Target = target;
        }

        public override bool Invoke(bool acc, T elem)
        {
            // Once a match is found the accumulator stays true, though Fold still visits every
            // element. Elements are compared with F# generic equality.
            if (acc)
            {
                return true;
            }
            return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<T>(elem, this.Target);
        }
    }

    [Serializable]
    internal class IdentitySteps : FSharpFunc<Tuple<int, int>[], Tuple<int, int>[]>
    {
        internal IdentitySteps()
        {
        }

        public override Tuple<int, int>[] Invoke(Tuple<int, int>[] x)
        {
            return x;
        }
    }

    [Serializable]
    internal class NonEmptyStepsTest : FSharpFunc<Tuple<int, int>[], bool>
    {
        internal NonEmptyStepsTest()
        {
        }

        public override bool Invoke(Tuple<int, int>[] x)
        {
            return x.Length > 0;
        }
    }

    [Serializable]
    internal class NotInRouteTest : FSharpFunc<int, bool>
    {
        public int[] route;

        internal NotInRouteTest(int[] route)
        {
            this.route = route;
        }

        public override bool Invoke(int elem)
        {
            // Keeps a neighbour only when pointIsInList does not find it in the route, so a path
            // never revisits a vertex.
            return !pointIsInList(elem, route);
        }
    }

    [Serializable]
    internal class PairWithFirst : FSharpFunc<int, Tuple<int, int>>
    {
        public int FirstIndex;

        internal PairWithFirst(int firstIndex)
        {
            this.FirstIndex = firstIndex;
        }

        public override Tuple<int, int> Invoke(int j)
        {
            // Pairs the captured path index with a candidate position, giving the step format
            // PathExtender reads.
            return new Tuple<int, int>(FirstIndex, j);
        }
    }

    [Serializable]
    internal partial class AugmentedPathExpander : FSharpFunc<int, Tuple<int, int>[]>
    {
        /// <summary>
        /// Both arrays are read on every Invoke, so changing them between AugmentedPathExpander and
        /// PathExtender calls breaks the link between a step and its candidate.
        /// </summary>
        public int[][] possibleMatches;
        public int[][] paths;

        internal AugmentedPathExpander(int[][] possibleMatches, int[][] paths)
        {
            this.possibleMatches = possibleMatches;
            this.paths = paths;
        }
    }
}
