/*
 * Function objects, each an FSharpFunc subclass that keeps its captured values as public fields,
 * do the point and grid work for RectangulateOld. They cover orientation tests, picking the lowest
 * and leftmost vertices, cosines from a pivot, padding a 0/1 tile grid with a zero border,
 * counting filled cells at a lattice vertex and walking a shape's perimeter. Curried factories
 * hand out the next closure with values captured: CrossProductSign gives OrientationPartial, which
 * gives OrientationTest; BlockSumFactory gives BlockSum; TupleAdderFactory gives TupleAdder.
 * PerimeterTracer holds functions of exactly those factory types plus a padded grid, and uses them
 * to step from vertex to vertex. No Invoke writes to an array it captured.
 */
using System;
using System.Linq;

using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

public static partial class RectangulateOld
{
    /// <summary>
    /// Reorders an array by index: it builds the indices 0..n-1, maps each through a SwapPairValues
    /// made from the two int arguments, then reads items at the mapped indices into a new array.
    /// </summary>
    [Serializable]
    internal class IndexedArrayMapper<T> : OptimizedClosures.FSharpFunc<int, int, T[], T[]>
    {
        public GenericSwap Owner;

        internal IndexedArrayMapper(GenericSwap owner)
        {
            Owner = owner;
        }

        public override T[] Invoke(int firstValue, int secondValue, T[] items)
        {
            // The indices come from the item count, so the output has one entry per input item,
            // and an empty items array gives an empty result.
            int[] indices = Enumerable.Range(0, ArrayModule.Length(items)).ToArray();
            FSharpFunc<int, int> swap = new SwapPairValues(firstValue, secondValue);
            int[] swapped = ArrayModule.Map(swap, indices);
            FSharpFunc<int, T> indexer = new ArrayIndexer<T>(items);
            return ArrayModule.Map(indexer, swapped);
        }
    }

    /// <summary>
    /// Cross product of (end − start) and (point − start), in int arithmetic: positive on one side
    /// of the directed line from start to end, negative on the other, zero when collinear. Example:
    /// start (0,0), end (2,0) and point (1,3) give 2*3 − 0*1 = 6; point (1,−3) gives −6; point
    /// (5,0) gives 0.
    /// </summary>
    [Serializable]
    internal class OrientationTest : FSharpFunc<Tuple<int, int>, int>
    {
        public int EndX;
        public int EndY;
        public int StartX;
        public int StartY;

        /// <summary>
        /// The end coordinates come before the start coordinates, and OrientationPartial passes
        /// them in that order.
        /// </summary>
        internal OrientationTest(int endX, int endY, int startX, int startY)
        {
            EndX = endX;
            EndY = endY;
            StartX = startX;
            StartY = startY;
        }

        public override int Invoke(Tuple<int, int> point)
        {
            return (EndX - StartX) * (point.Item2 - StartY) - (EndY - StartY) * (point.Item1 - StartX);
        }
    }

    /// <summary>
    /// Second stage of the curried cross product: it keeps start and, given end, returns the
    /// OrientationTest for the segment from start to end.
    /// </summary>
    [Serializable]
    internal class OrientationPartial : FSharpFunc<Tuple<int, int>, FSharpFunc<Tuple<int, int>, int>>
    {
        public int StartX;
        public int StartY;

        internal OrientationPartial(int startX, int startY)
        {
            StartX = startX;
            StartY = startY;
        }

        public override FSharpFunc<Tuple<int, int>, int> Invoke(Tuple<int, int> end)
        {
            return new OrientationTest(end.Item1, end.Item2, StartX, StartY);
        }
    }

    /// <summary>
    /// Curried entry point: applying start, then end, then a point yields OrientationTest's value,
    /// and each stage copies the coordinates it needs out of its tuple.
    /// </summary>
    [Serializable]
    internal class CrossProductSign : FSharpFunc<Tuple<int, int>, FSharpFunc<Tuple<int, int>, FSharpFunc<Tuple<int, int>, int>>>
    {
        internal CrossProductSign()
        {
        }

        public override FSharpFunc<Tuple<int, int>, FSharpFunc<Tuple<int, int>, int>> Invoke(Tuple<int, int> start)
        {
            return new OrientationPartial(start.Item1, start.Item2);
        }
    }

    [Serializable]
    internal class SecondComponent : FSharpFunc<Tuple<int, int>, int>
    {
        internal SecondComponent()
        {
        }

        public override int Invoke(Tuple<int, int> point)
        {
            return point.Item2;
        }
    }

    /// <summary>
    /// True when the point's y equals the smallest y in vertexList. The minimum is recomputed on
    /// every call, so filtering n points costs about n² steps, and an empty vertexList makes
    /// ArrayModule.Min throw. Example: for (0,2), (3,1), (5,1) both (3,1) and (5,1) pass.
    /// </summary>
    [Serializable]
    internal class IsAtMinimumY : FSharpFunc<Tuple<int, int>, bool>
    {
        public Tuple<int, int>[] vertexList;

        internal IsAtMinimumY(Tuple<int, int>[] vertexList)
        {
            this.vertexList = vertexList;
        }

        public override bool Invoke(Tuple<int, int> point)
        {
            int value = point.Item2;
            int[] secondValues = ArrayModule.Map(new SecondComponent(), vertexList);
            return value == ArrayModule.Min(secondValues);
        }
    }

    [Serializable]
    internal class FirstComponent : FSharpFunc<Tuple<int, int>, int>
    {
        internal FirstComponent()
        {
        }

        public override int Invoke(Tuple<int, int> point)
        {
            return point.Item1;
        }
    }

    /// <summary>
    /// Same test on x, against the points in lowest; ties all pass, so several points can be kept.
    /// </summary>
    [Serializable]
    internal class IsAtMinimumX : FSharpFunc<Tuple<int, int>, bool>
    {
        public Tuple<int, int>[] lowest;

        internal IsAtMinimumX(Tuple<int, int>[] lowest)
        {
            this.lowest = lowest;
        }

        public override bool Invoke(Tuple<int, int> point)
        {
            int value = point.Item1;
            int[] firstValues = ArrayModule.Map(new FirstComponent(), lowest);
            return value == ArrayModule.Min(firstValues);
        }
    }

    /// <summary>
    /// Returns the cosine of the angle between the x axis and the vector from head[0] to vertex i,
    /// as dx over the length. Example: head (0,0) and vertex (3,4) give 3/5 = 0.6, and (−3,4) gives
    /// −0.6. Values lie in [−1,1] and fall as the angle grows from 0 to π. A vertex equal to
    /// head[0] gives 0/0, which is NaN. Only head[0] is read.
    /// </summary>
    [Serializable]
    internal class AngleFromPivot : FSharpFunc<int, double>
    {
        public Tuple<int, int>[] vertexList;
        public Tuple<int, int>[] head;

        internal AngleFromPivot(Tuple<int, int>[] vertexList, Tuple<int, int>[] head)
        {
            this.vertexList = vertexList;
            this.head = head;
        }

        public override double Invoke(int i)
        {
            int dx = vertexList[i].Item1 - head[0].Item1;
            int dy = vertexList[i].Item2 - head[0].Item2;
            // The squares and their sum are computed in int before the result is stored as a
            // double.
            double lengthSquared = dx * dx + dy * dy;
            return dx / Math.Sqrt(lengthSquared);
        }
    }

    /// <summary>
    /// Keeps index i when its vertex differs from head[0]. The comparison is by coordinates, so
    /// copies of the pivot elsewhere in vertexList are dropped too.
    /// </summary>
    [Serializable]
    internal class IsNotHead : FSharpFunc<int, bool>
    {
        public Tuple<int, int>[] vertexList;
        public Tuple<int, int>[] head;

        internal IsNotHead(Tuple<int, int>[] vertexList, Tuple<int, int>[] head)
        {
            this.vertexList = vertexList;
            this.head = head;
        }

        public override bool Invoke(int i)
        {
            Tuple<int, int> vertex = vertexList[i];
            Tuple<int, int> first = head[0];
            return !(vertex.Item1 == first.Item1 && vertex.Item2 == first.Item2);
        }
    }

    /// <summary>
    /// Maps an index to its vertex; i must be a valid index into vertexList.
    /// </summary>
    [Serializable]
    internal class VertexAt : FSharpFunc<int, Tuple<int, int>>
    {
        public Tuple<int, int>[] vertexList;

        internal VertexAt(Tuple<int, int>[] vertexList)
        {
            this.vertexList = vertexList;
        }

        public override Tuple<int, int> Invoke(int i)
        {
            return vertexList[i];
        }
    }

    /// <summary>
    /// Sums the four cells that share lattice vertex (x,y): [x−1,y−1], [x−1,y], [x,y−1] and [x,y].
    /// On a 0/1 grid this counts filled neighbours: 0 outside, 4 inside, 2 along a straight edge or
    /// with two diagonal cells, 1 at an outer corner, 3 at an inner corner. Both coordinates must
    /// be at least 1 and below the grid's bounds. Example: only [x,y] filled gives 1.
    /// </summary>
    [Serializable]
    internal class BlockSum : FSharpFunc<int[,], int>
    {
        public int PointX;
        public int PointY;

        internal BlockSum(int pointX, int pointY)
        {
            PointX = pointX;
            PointY = pointY;
        }

        public override int Invoke(int[,] tileFormMatrix)
        {
            int x = PointX;
            int y = PointY;

            return tileFormMatrix[x - 1, y - 1] + tileFormMatrix[x - 1, y] + tileFormMatrix[x, y - 1] + tileFormMatrix[x, y];
        }
    }

    /// <summary>
    /// Curried form of BlockSum: apply a vertex, then a grid.
    /// </summary>
    [Serializable]
    internal class BlockSumFactory : FSharpFunc<Tuple<int, int>, FSharpFunc<int[,], int>>
    {
        internal BlockSumFactory()
        {
        }

        public override FSharpFunc<int[,], int> Invoke(Tuple<int, int> vertexFormPoint)
        {
            return new BlockSum(vertexFormPoint.Item1, vertexFormPoint.Item2);
        }
    }

    /// <summary>
    /// Translates a point by the captured offset, adding OffsetX to Item1 and OffsetY to Item2.
    /// </summary>
    [Serializable]
    internal class TupleAdder : FSharpFunc<Tuple<int, int>, Tuple<int, int>>
    {
        public int OffsetX;
        public int OffsetY;

        internal TupleAdder(int offsetX, int offsetY)
        {
            OffsetX = offsetX;
            OffsetY = offsetY;
        }

        public override Tuple<int, int> Invoke(Tuple<int, int> point)
        {
            return new Tuple<int, int>(OffsetX + point.Item1, OffsetY + point.Item2);
        }
    }

    /// <summary>
    /// Curried addition: add(a)(b) gives a + b componentwise, so the order of the two points does
    /// not change the result.
    /// </summary>
    [Serializable]
    internal class TupleAdderFactory : FSharpFunc<Tuple<int, int>, FSharpFunc<Tuple<int, int>, Tuple<int, int>>>
    {
        internal TupleAdderFactory()
        {
        }

        public override FSharpFunc<Tuple<int, int>, Tuple<int, int>> Invoke(Tuple<int, int> offset)
        {
            return new TupleAdder(offset.Item1, offset.Item2);
        }
    }

    /// <summary>
    /// Cell initializer for a padded grid. Index 0 and index paddedWidth or paddedLength return 0,
    /// and every other cell copies polygon shifted by one. Example: (1,1) reads polygon[0,0], while
    /// (0,j) or (paddedWidth,j) yields 0.
    /// </summary>
    [Serializable]
    internal class ExpandedTileInitializer : OptimizedClosures.FSharpFunc<int, int, int>
    {
        public int[,] polygon;
        public int paddedWidth;
        public int paddedLength;

        internal ExpandedTileInitializer(int[,] polygon, int paddedWidth, int paddedLength)
        {
            this.polygon = polygon;
            this.paddedWidth = paddedWidth;
            this.paddedLength = paddedLength;
        }

        public override int Invoke(int i, int j)
        {
            bool widthCheck = (i == 0) || (j == 0);
            bool lengthCheck = (i == paddedWidth) || (j == paddedLength);

            if (widthCheck || lengthCheck)
                return 0;
            else
                return polygon[i - 1, j - 1];
        }
    }

    /// <summary>
    /// Shifts a point by (1,1), the same offset ExpandedTileInitializer puts between polygon cells
    /// and padded cells.
    /// </summary>
    [Serializable]
    internal class IncrementPoint : FSharpFunc<Tuple<int, int>, Tuple<int, int>>
    {
        internal IncrementPoint()
        {
        }

        public override Tuple<int, int> Invoke(Tuple<int, int> point)
        {
            return new Tuple<int, int>(point.Item1 + 1, point.Item2 + 1);
        }
    }

    /// <summary>
    /// Returns the same array instance it was given, without copying.
    /// </summary>
    [Serializable]
    internal class IdentityPoints : FSharpFunc<Tuple<int, int>[], Tuple<int, int>[]>
    {
        internal IdentityPoints()
        {
        }

        public override Tuple<int, int>[] Invoke(Tuple<int, int>[] points)
        {
            return points;
        }
    }

    /// <summary>
    /// Walks lattice vertices along the boundary of the filled cells in paddedPolygon, from start
    /// toward end. The returned vertices are in visiting order and include start but not end.
    /// </summary>
    [Serializable]
    internal class PerimeterTracer : FSharpFunc<Tuple<Tuple<int, int>, Tuple<int, int>>, Tuple<int, int>[]>
    {
        public FSharpFunc<Tuple<int, int>, FSharpFunc<int[,], int>> CategorizePoint;
        public FSharpFunc<Tuple<int, int>, FSharpFunc<Tuple<int, int>, Tuple<int, int>>> add;
        public int[,] paddedPolygon;

        internal PerimeterTracer(FSharpFunc<Tuple<int, int>, FSharpFunc<int[,], int>> CategorizePoint, FSharpFunc<Tuple<int, int>, FSharpFunc<Tuple<int, int>, Tuple<int, int>>> add, int[,] paddedPolygon)
        {
            this.CategorizePoint = CategorizePoint;
            this.add = add;
            this.paddedPolygon = paddedPolygon;
        }

        /// <summary>
        /// Returns list of the vertices of the perimeter of the shape, walking from the start point until the end point is reached.
        /// </summary>
        /// <param name="tuple">Start point and end point of the walk</param>
        /// <returns></returns>
        public override Tuple<int, int>[] Invoke(Tuple<Tuple<int, int>, Tuple<int, int>> tuple)
        {
            Tuple<int, int> start = tuple.Item1;
            Tuple<int, int> end = tuple.Item2;
            int x = start.Item1;
            int y = start.Item2;

            //The following if statement decides the direction to move from a corner of a square.

            Tuple<int, int> offset;
            Tuple<int, int> toEnd = new Tuple<int, int>(end.Item1 - x, end.Item2 - y);

            // The first matching case sets the first unit step. It checks the cells [x−1,y−1],
            // [x−1,y], [x,y−1] and [x,y] in that order, each paired with the sign of toEnd's x or
            // y, and falls back to (0,1). Example: start (2,2), end (1,5) with [1,1] filled gives
            // toEnd (−1,3), so the step is (−1,0). Reading [x−1,y−1] needs x and y of at least 1.
            if (paddedPolygon[x - 1, y - 1] == 1 && toEnd.Item1 < 0)
                offset = new Tuple<int, int>(-1, 0);

            else if (paddedPolygon[x - 1, y - 1] == 1 && toEnd.Item2 < 0)
                offset = new Tuple<int, int>(0, -1);

            else if (paddedPolygon[x - 1, y] == 1 && toEnd.Item1 < 0)
                offset = new Tuple<int, int>(-1, 0);

            else if (paddedPolygon[x - 1, y] == 1 && toEnd.Item2 > 0)
                offset = new Tuple<int, int>(0, 1);

            else if (paddedPolygon[x, y - 1] == 1 && toEnd.Item1 > 0)
                offset = new Tuple<int, int>(1, 0);

            else if (paddedPolygon[x, y - 1] == 1 && toEnd.Item2 < 0)
                offset = new Tuple<int, int>(0, -1);

            else if (paddedPolygon[x, y] == 1 && toEnd.Item1 > 0)
                offset = new Tuple<int, int>(1, 0);

            else
                offset = new Tuple<int, int>(0, 1);

            // The first step is taken before the loop, so start is recorded once and never
            // re-tested against end.
            Tuple<int, int> next = add.Invoke(start).Invoke(offset);
            Tuple<int, int>[] output = { start };

            Tuple<int, int> current = offset;

            // Stops only when a step lands exactly on end. When start equals end, the first step
            // has already moved away, so the loop runs until it returns to start.
            while (!(next.Item1 == end.Item1 && next.Item2 == end.Item2))
            {
                // The count of filled cells around the new vertex decides whether the walk turns.
                int cellsAround = CategorizePoint.Invoke(next).Invoke(paddedPolygon);

                switch (cellsAround)
                { //cases for if going around a corner
                    // One filled cell turns (a,b) into (b,−a), so (1,0) becomes (0,−1); three
                    // cells give the opposite quarter turn, (1,0) to (0,1). With 0 or 2 the
                    // direction is kept, and 4 prints a message but also keeps going the same way.
                    case 1:
                        current = new Tuple<int, int>(current.Item2, -current.Item1);
                        break;

                    case 3:
                        current = new Tuple<int, int>(-current.Item2, current.Item1);
                        break;

                    case 4:
                        Console.WriteLine("Error: TracePerimeter has entered into the shape");
                        break;
                }

                // Append builds a new array on every step, so the total copying grows with the
                // square of the perimeter length.
                output = ArrayModule.Append(output, new Tuple<int, int>[] { next });
                next = add.Invoke(next).Invoke(current);
            }

            return output;
        }
    }

    /// <summary>
    /// Reverses IncrementPoint by subtracting 1 from both coordinates.
    /// </summary>
    [Serializable]
    internal class DecrementPoint : FSharpFunc<Tuple<int, int>, Tuple<int, int>>
    {
        internal DecrementPoint()
        {
        }

        public override Tuple<int, int> Invoke(Tuple<int, int> point)
        {
            return new Tuple<int, int>(point.Item1 - 1, point.Item2 - 1);
        }
    }

    /// <summary>
    /// Fold step over indices: it returns elem when list[elem] equals Point by coordinates, else
    /// acc. Folded over ascending indices this yields the last matching index, and the initial
    /// accumulator passes through when nothing matches.
    /// </summary>
    [Serializable]
    internal class FindPointIndex : OptimizedClosures.FSharpFunc<int, int, int>
    {
        public Tuple<int, int> Point;
        public Tuple<int, int>[] list;

        internal FindPointIndex(Tuple<int, int> point, Tuple<int, int>[] list)
        {
            Point = point;
            this.list = list;
        }

        public override int Invoke(int acc, int elem)
        {
            Tuple<int, int> candidate = list[elem];
            return (Point.Item1 == candidate.Item1 && Point.Item2 == candidate.Item2) ? elem : acc;
        }
    }

    /// <summary>
    /// Same rule as FindPointIndex: the index of a coordinate match replaces the accumulator.
    /// </summary>
    [Serializable]
    internal class EndIndexOfPoint : OptimizedClosures.FSharpFunc<int, int, int>
    {
        public Tuple<int, int> Point;
        public Tuple<int, int>[] list;

        internal EndIndexOfPoint(Tuple<int, int> point, Tuple<int, int>[] list)
        {
            Point = point;
            this.list = list;
        }

        public override int Invoke(int acc, int elem)
        {
            Tuple<int, int> candidate = list[elem];
            return (Point.Item1 == candidate.Item1 && Point.Item2 == candidate.Item2) ? elem : acc;
        }
    }

    /// <summary>
    /// Fold step over points: it returns elem when it equals point by coordinates, else acc, so the
    /// result is a copy-equal point or the initial accumulator.
    /// </summary>
    [Serializable]
    internal class FindMatchingPoint : OptimizedClosures.FSharpFunc<Tuple<int, int>, Tuple<int, int>, Tuple<int, int>>
    {
        public Tuple<int, int> point;

        internal FindMatchingPoint(Tuple<int, int> point)
        {
            this.point = point;
        }

        public override Tuple<int, int> Invoke(Tuple<int, int> acc, Tuple<int, int> elem)
        {
            return (point.Item1 == elem.Item1 && point.Item2 == elem.Item2) ? elem : acc;
        }
    }

    /// <summary>
    /// Tests one rectangle's vertex list by passing the captured coordinates to pointIsInList.
    /// </summary>
    [Serializable]
    internal class PointInListPredicate : FSharpFunc<Tuple<int, int>[], bool>
    {
        public Tuple<int, int> point;

        internal PointInListPredicate(Tuple<int, int> point)
        {
            this.point = point;
        }

        public override bool Invoke(Tuple<int, int>[] rectangle)
        {
            return RectangulateOld.pointIsInList(rectangle, point.Item1, point.Item2);
        }
    }

    /// <summary>
    /// Looks up a precomputed flag by index, so i must be within matches.
    /// </summary>
    [Serializable]
    internal class IsInsideRectangle : FSharpFunc<int, bool>
    {
        public bool[] matches;

        internal IsInsideRectangle(bool[] matches)
        {
            this.matches = matches;
        }

        public override bool Invoke(int i)
        {
            return matches[i];
        }
    }
}
