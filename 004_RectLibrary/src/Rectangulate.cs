/*
 * Provides grid and graph helpers for tile shapes held as 2D int arrays indexed [x, y].
 * TileMatrixToVertexMatrix widens a shape by one in each dimension, while MatrixToVertexList and
 * ListToMatrix convert between grids and coordinate lists. TracePerimeter chains these steps, tags
 * vertices with a third value and folds them from a seed chosen by GetInitialPoint.
 * MaximumMatching and MinimumIndependentSet run augmenting-path matching between two chord lists,
 * numbering right chords after the left ones. Small function objects passed to F# array operations
 * do most of the per-element work.
 */
using System;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

public static partial class Rectangulate
  {
    /// <summary>
    /// Calls f loops times, passing null as the F# unit value, then prints the milliseconds elapsed
    /// across all calls; with loops of zero or less nothing runs and the figure is about zero.
    /// </summary>
    public static void benchmark(FSharpFunc<Unit, Unit> f, int loops)
    {
      Stopwatch stopwatch = new Stopwatch();
      stopwatch.Start();
      for(int loop = 0; loop < loops; loop++)
        {
          f.Invoke(null);
        }
      Console.WriteLine($"Elapsed Time: {stopwatch.ElapsedMilliseconds}");
    }

    internal static bool pointIsInList<a>(a x, a[] list)
    {
      // Folds ContainsFolder over the list starting from false, so an empty list yields false.
      return ArrayModule.Fold<a, bool>(new ContainsFolder<a>(x), false, list);
    }

    /// <summary>
    /// Grows paths from vertex one generation per pass, for at most possibleMatches.Length passes.
    /// A pass that produces no steps ends the loop and leaves the previous generation as the
    /// result; an empty possibleMatches returns [[vertex]].
    /// </summary>
    public static int[][] FindLongestAugmentedPath(int[][] possibleMatches, int vertex)
    {
        int[][] fullPath = new int[][] { new int[] {vertex} };
        int i = possibleMatches.Length;
        bool continueLoop = true;
        while(continueLoop && i > 0)
        {
            i--;
            // Holds the generation from before this pass; the expander and PathExtender both index
            // into it, even after fullPath is replaced below.
            int[][] paths = fullPath;
            // Each index 0..paths.Length-1 becomes one step array; NonEmptyStepsTest filters those
            // arrays and Collect concatenates the survivors into one flat array.
            Tuple<int, int>[] steps =
              ArrayModule.Collect<Tuple<int, int>[], Tuple<int, int>>(
                new IdentitySteps(),
                ArrayModule.Filter<Tuple<int, int>[]>(
                    new NonEmptyStepsTest(),
                    ArrayModule.Map<int, Tuple<int, int>[]>(
                      new AugmentedPathExpander(possibleMatches, paths),
                      SeqModule.ToArray<int>(
                        Operators.CreateSequence<int>(
                          Operators.OperatorIntrinsics.RangeInt32(0, 1, paths.Length - 1))))));
            continueLoop = steps.Length > 0;
            if(steps.Length > 0)
            {
                fullPath =
                    ArrayModule.Filter<int[]>(
                      new NonEmptyPathTest(),
                      ArrayModule.Map<Tuple<int, int>, int[]>(
                        new PathExtender(possibleMatches, paths),
                        steps));
            }
        }
        return fullPath;
    }

    /// <summary>
    /// Entry i is left chord i's partner, stored as its right index plus left.Length, or -1 if it
    /// stays unmatched; right contributes only its length to the reached array.
    /// </summary>
    public static int[] MaximumMatching(int[][] left, int[][] right)
    {
        // the left chords take partners in turn, each along an augmenting path, so no right chord has two partners
        int[] matches = ArrayModule.Create<int>(left.Length, -1);
        for(int i = 0; i < left.Length; i++)
        {
            // A fresh reached array lets each search revisit chords that earlier searches marked.
            // With left = [[0],[0,1]] and two right chords: chord 0 takes 2; chord 1 finds 2 held
            // by chord 0, which cannot move, and takes 3, giving [2, 3].
            AugmentMatching(left, matches, i, new bool[left.Length + right.Length]);
        }
        return matches;
    }

    // a right chord not reached yet that is free, or whose partner finds another, becomes the partner of left chord i
    internal static bool AugmentMatching(int[][] left, int[] matches, int i, bool[] reached)
    {
        foreach(int j in left[i])
        {
            // Right chord j sits at j + left.Length in reached and in matches, keeping it apart
            // from the left indices.
            int r = j + left.Length;
            if(!reached[r])
            {
                // The chord is marked before recursing, so the nested search for the current
                // partner cannot pick it again, which bounds the recursion.
                reached[r] = true;
                // Linear scan for the left chord that holds r; -1 means r is free.
                int partner = Array.IndexOf(matches, r);
                if(partner < 0 || AugmentMatching(left, matches, partner, reached))
                {
                    // On this path each displaced partner has already been reassigned by its
                    // recursive call, so r now belongs only to chord i.
                    matches[i] = r;
                    return true;
                }
            }
        }
        // On a false return matches is unchanged, because writes happen only on the success path,
        // but reached keeps the marks this search made.
        return false;
    }

    /// <summary>
    /// Builds the matching, marks what the unmatched left chords reach, maps each left index
    /// through IndependentSetLookup and appends the right indices RouteExclusionTest keeps;
    /// Distinct and Sort make the result duplicate-free and ascending.
    /// </summary>
    public static int[] MinimumIndependentSet(int[][] left, int[][] right)
    {
      int[] matches = MaximumMatching(left, right);
      // the matching is maximum, so the searches from the unmatched left chords only mark the right chords they reach
      bool[] reached = new bool[left.Length + right.Length];
      for(int i = 0; i < left.Length; i++)
        {
          if(matches[i] < 0)
            {
              AugmentMatching(left, matches, i, reached);
            }
        }
      // each chosen chord once, with the chords of the right list that no left chord took
      return ArrayModule.Sort<int>(ArrayModule.Distinct<int>(ArrayModule.Append<int>(
        ArrayModule.Map<int, int>(
          new IndependentSetLookup(matches, reached),
          SeqModule.ToArray<int>(
            Operators.CreateSequence<int>(
              Operators.OperatorIntrinsics.RangeInt32(0, 1, matches.Length - 1)))),
        ArrayModule.Filter<int>(new RouteExclusionTest(matches), SeqModule.ToArray<int>(
          Operators.CreateSequence<int>(
            Operators.OperatorIntrinsics.RangeInt32(left.Length, 1, left.Length + right.Length - 1)))))));
    }

    public static Tuple<int, int>[] MatrixToVertexList(int[,] shape)
    {
      // FilledCellsInRow gives a pair array for each first-dimension index of shape, and Collect
      // joins those arrays in index order.
      return ArrayModule.Collect<Tuple<int, int>[], Tuple<int, int>>(new IdentityTuplePaths(),
        ArrayModule.Map<int, Tuple<int, int>[]>(new FilledCellsInRow(shape),
          SeqModule.ToArray<int>(
            Operators.CreateSequence<int>(
              Operators.OperatorIntrinsics.RangeInt32(0, 1, shape.GetLength(0) - 1)))));
    }

    public static int[,] ListToMatrix(Tuple<int, int>[] list)
    {
      // Array max throws on an empty array, so list needs at least one point.
      int maxX = ArrayModule.Max<int>(
        ArrayModule.Map<Tuple<int, int>, int>(
          new RowIndexSelector(),
          list));
      int maxY = ArrayModule.Max<int>(
        ArrayModule.Map<Tuple<int, int>, int>(
          new ColumnIndexSelector(),
          list));

      // Each dimension is one more than its largest selected value, so a coordinate equal to that
      // maximum is a valid index; maxima 2 and 1 give a 3 by 2 zero matrix, and the loop then sets
      // the listed cells to 1.
      int[,] matrix = Array2DModule.ZeroCreate<int>(maxX + 1, maxY + 1);
      for(int pointCount = 0; pointCount < list.Length; pointCount++)
        {
          matrix[
            Operators.Fst(list[pointCount]),
            Operators.Snd(list[pointCount])] = 1;
        }
      return matrix;
    }

    public static int[,] TileMatrixToVertexMatrix(int[,] shape)
    {
      // The result is one larger than shape in each dimension, so a 3 by 2 shape gives a 4 by 3
      // grid whose cells NeighborhoodOrCombiner fills.
      int lastX = shape.GetLength(0) - 1;
      int lastY = shape.GetLength(1) - 1;
      return Array2DModule.Initialize<int>(lastX + 2, lastY + 2,
        new NeighborhoodOrCombiner(shape, lastX, lastY));
    }

    public static void print2D(int[,] matrix)
    {
        // The outer loop walks the second index, so each printed line is one y value with x
        // running across; values have no separator, so multi-digit entries run together.
        for(int y = 0; y <= Array2DModule.Length2<int>(matrix) - 1; y++)
        {
            for(int x = 0; x <= Array2DModule.Length1<int>(matrix) - 1; x++)
            {
                Console.Write("{0}", matrix[x, y]);
            }
            Console.WriteLine("");
        }
    }

    public static Unit[] printVertexArrayList(Tuple<int, int>[][] list)
    {
        // Returns one unit value per vertex list; any output comes from PrintMatrixFromList.
        return
          ArrayModule.Map<Tuple<int, int>[], Unit>(
            new PrintMatrixFromList(),
            list);
    }

    /// <summary>
    /// Works like ListToMatrix but stores each triple's third value; when two triples share
    /// coordinates the later one wins, and an empty list throws.
    /// </summary>
    public static int[,] TripleListToMatrix(Tuple<int, int, int>[] list)
    {
      int maxX = ArrayModule.Max<int>(
        ArrayModule.Map<Tuple<int, int, int>, int>(
          new TripleRowIndexSelector(),
          list));
      int maxY = ArrayModule.Max<int>(
        ArrayModule.Map<Tuple<int, int, int>, int>(
          new TripleColumnIndexSelector(),
          list));

      int[,] matrix = Array2DModule.ZeroCreate<int>(maxX + 1, maxY + 1);
      for(int pointCount = 0; pointCount < list.Length; pointCount++)
        {
          matrix[list[pointCount].Item1, list[pointCount].Item2] = list[pointCount].Item3;
        }
      return matrix;
    }

    /// <summary>
    /// Works in two stages: the smallest fy value over all elements feeds MinimalKeyFilter, then
    /// the smallest fx among what remains feeds MinimalValueFilter, and the first survivor is
    /// returned. An empty vertList makes Min throw.
    /// </summary>
    public static a GetInitialPoint<a, b, c>(
      a[] vertList,
      FSharpFunc<a, b> fx,
      FSharpFunc<a, c> fy)
      {
        c minY =
          ArrayModule.Min<c>
          (
            ArrayModule.Map<a, c>(fy, vertList)
          );
        b minX =
          ArrayModule.Min<b>(ArrayModule.Map<a, b>(fx, ArrayModule.Filter<a>(new MinimalKeyFilter<a, c>(fy, minY), vertList)));

        return
          ArrayModule.Filter<a>(new MinimalValueFilter<a, b>(fx, minX), ArrayModule.Filter<a>(new MinimalKeyFilter<a, c>(fy, minY), vertList))[0];
      }

    public static Tuple<int, int, int>[] TracePerimeter(int[,] polygon)
    {

      // maxX and maxY are the tile counts, which are also the last indices of the widened vertex
      // grid in each dimension.
      Tuple<int, int>[] allVertices = MatrixToVertexList(TileMatrixToVertexMatrix(polygon));
      int maxX = polygon.GetLength(0);
      int maxY = polygon.GetLength(1);

      Tuple<int, int>[] nonCornerVertices = ArrayModule.Filter<Tuple<int, int>>(
        new NotBoxCornerFilter(maxY, maxX),
        allVertices);
      FSharpFunc<Tuple<int, int>, int> cornerCode = new CornerSumSelector(polygon);

      // Curried: a vertex test followed by four integers. Each InvokeFast below applies all five
      // arguments in one call.
      FSharpFunc<FSharpFunc<Tuple<int, int>, bool>, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, Tuple<int, int, int>[]>>>>>
        getLines
          = new FilterAndTagRest(polygon, nonCornerVertices);

      // The four side passes differ only in their boundary test and their four integer arguments.
      Tuple<int, int, int>[] xZeroSide = FSharpFunc<FSharpFunc<Tuple<int, int>, bool>, int>.InvokeFast<int, int, int, Tuple<int, int, int>[]>(
        getLines,
        new XIsZeroTest(),
        0,
        1,
        0,
        0);

      Tuple<int, int, int>[] xMaxSide = FSharpFunc<FSharpFunc<Tuple<int, int>, bool>, int>.InvokeFast<int, int, int, Tuple<int, int, int>[]>(
        getLines,
        new XIsMaxTest(maxX),
        1,
        1,
        1,
        0);

      Tuple<int, int, int>[] yZeroSide = FSharpFunc<FSharpFunc<Tuple<int, int>, bool>, int>.InvokeFast<int, int, int, Tuple<int, int, int>[]>(
        getLines,
        new YIsZeroTest(),
        1,
        0,
        0,
        0);

      Tuple<int, int, int>[] yMaxSide = FSharpFunc<FSharpFunc<Tuple<int, int>, bool>, int>.InvokeFast<int, int, int, Tuple<int, int, int>[]>(
        getLines,
        new YIsMaxTest(maxY),
        1,
        1,
        0,
        1);

      // Vertices kept by InteriorFilter get their triple from PerimeterEdgeMapper, using the
      // corner sums from cornerCode.
      Tuple<int, int, int>[] innerVertices = ArrayModule.Map<Tuple<int, int>, Tuple<int, int, int>>(
            new PerimeterEdgeMapper(cornerCode),
            ArrayModule.Filter<Tuple<int, int>>(
              new InteriorFilter(maxY, maxX),
              nonCornerVertices));

      Tuple<int, int> firstVertex =
        GetInitialPoint<Tuple<int, int>, int, int>(allVertices,
          new PairFirstSelector(),
          new PairSecondSelector());
      Tuple<int, int, int> firstPoint =
        new Tuple<int, int, int>(Operators.Fst(firstVertex), Operators.Snd(firstVertex), 1);

      // Three far corners tagged 1, the four side results and the interior triples each go through
      // FilterByVertex with allVertices and are joined in that order.
      Tuple<int, int, int>[] verticesWithPolygonInfo =
          ArrayModule.Collect<Tuple<int, int, int>[], Tuple<int, int, int>>
            (new FilterByVertex(allVertices),
            new Tuple<int, int, int>[][]
              {
                new Tuple<int, int, int>[]
                  {
                    new Tuple<int, int, int>(maxX, 0, 1),
                    new Tuple<int, int, int>(0, maxY, 1),
                    new Tuple<int, int, int>(maxX, maxY, 1)
                  },
                xZeroSide, xMaxSide, yZeroSide, yMaxSide, innerVertices});

      // Chosen by the first two values of each tagged triple; it becomes the second element of the
      // fold's seed.
      Tuple<int, int, int> startPoint =
        GetInitialPoint<Tuple<int, int, int>, int, int>(verticesWithPolygonInfo,
          new TripleFirst(),
          new TripleSecond());

      // Covers indices 1 to Length-1; with a single tagged triple the range is empty and the seed
      // is returned unchanged.
      int[] indices =
        SeqModule.ToArray<int>(
          Operators.CreateSequence<int>(
            Operators.OperatorIntrinsics.RangeInt32(1, 1, verticesWithPolygonInfo.Length - 1)));

      // PathAccumulator reads verticesWithPolygonInfo at each index and extends the array that
      // starts as [firstPoint, startPoint].
      return ArrayModule.Fold<int, Tuple<int, int, int>[]>(
        new PathAccumulator(verticesWithPolygonInfo),
        new Tuple<int, int, int>[] {firstPoint, startPoint},
        indices);
    }
}
