using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using DnaTiling;

public static partial class RectangulateOld
{
  public static Tuple<int, int>[] testPerimeter
  {
    get
    {
      return BoundaryTable.BoundaryPath;
    }
  }


  public static Tuple<int, int>[] MatrixToVertexList(int[,] shape)
  {
    int[] array = SeqModule.ToArray<int>(Operators.CreateSequence<int>((IEnumerable<int>)Operators.OperatorIntrinsics.RangeInt32(0, 1, shape.GetLength(0) - 1)));
    int[] items = array;
    Tuple<int, int>[][] tupleArray = ArrayModule.Map<int, Tuple<int, int>[]>(new RowCellsBuilder(shape), items);
    return ArrayModule.Collect<Tuple<int, int>[], Tuple<int, int>>(new IdentityPath(), tupleArray);
  }

  public static int[,] ListToMatrix(Tuple<int, int>[] list)
  {
    int[] array1 = ArrayModule.Map<Tuple<int, int>, int>(new FirstItemSelector(), list);
    if (array1 == null)
      throw new ArgumentNullException("array");
    if (array1.Length == 0)
      throw new ArgumentException(LanguagePrimitives.ErrorStrings.InputArrayEmptyString, "array");
    int num1 = array1[0];
    for (int index = 1; index < array1.Length; ++index)
    {
      int num2 = array1[index];
      if (num2 > num1)
        num1 = num2;
    }
    int rows = num1;
    int[] array2 = ArrayModule.Map<Tuple<int, int>, int>(new SecondItemSelector(), list);
    if (array2 == null)
      throw new ArgumentNullException("array");
    if (array2.Length == 0)
      throw new ArgumentException(LanguagePrimitives.ErrorStrings.InputArrayEmptyString, "array");
    int num3 = array2[0];
    for (int index = 1; index < array2.Length; ++index)
    {
      int num2 = array2[index];
      if (num2 > num3)
        num3 = num2;
    }

    int columns = num3;


    int[,] array = Array2DModule.ZeroCreate<int>(rows + 1, columns + 1);
    for (int index = 0; index < list.Length; ++index)
    {
      Tuple<int, int> tuple = list[index];
      array[Operators.Fst<int, int>(tuple), Operators.Snd<int, int>(tuple)] = 1;
    }
    return array;
  }

  public static int[,] TileMatrixToVertexMatrix(int[,] shape)
  {
    int lastRow = shape.GetLength(0) - 1;
    int lastColumn = shape.GetLength(1) - 1;

    return Array2DModule.Initialize<int>(lastRow + 2, lastColumn + 2,
      new TileVertexInitializer(shape, lastRow, lastColumn));
  }

  public static void print2D(int[,] ls)
  {
    for (var j = 0; j < ls.GetLength(1); ++j)
    {
      for (var i = 0; i < ls.GetLength(0); ++i)
      {
        Console.Write(ls[i, j]);
      }
      Console.WriteLine();
    }

  }
  public static Unit[] printVertexArrayList(Tuple<int, int>[][] list)
  {
    return ArrayModule.Map<Tuple<int, int>[], Unit>(new MatrixPrinter(), list);
  }

  public static Tuple<int, int>[] GrahamScan(Tuple<int, int>[] vertexList)
  {
    FSharpTypeFunc swapItems = new GenericSwap();
    FSharpFunc<Tuple<int, int>, FSharpFunc<Tuple<int, int>, FSharpFunc<Tuple<int, int>, int>>> crossProduct = new CrossProductSign();

    // Get lowest point
    Tuple<int, int>[] ls2 = ArrayModule.Filter<Tuple<int, int>>(new IsAtMinimumY(vertexList), vertexList);

    Tuple<int, int>[] tupleArray = ArrayModule.Filter<Tuple<int, int>>(new IsAtMinimumX(ls2), ls2);

    int[] ls = ArrayModule.SortBy<int, double>(
                                    new AngleFromPivot(vertexList, tupleArray),
                                    ArrayModule.Filter<int>(
                                                           new IsNotHead(vertexList, tupleArray),
                                                           SeqModule.ToArray<int>(
                                                                                   Operators.CreateSequence<int>((IEnumerable<int>)Operators.OperatorIntrinsics.RangeInt32(0, 1, vertexList.Length - 1))
                                                                                 )
                                    )
    ) ;

    Tuple<int, int>[] ls3 = ArrayModule.Map<int, Tuple<int, int>>(new VertexAt(vertexList), ls);

    Tuple<int, int>[] tupleArray2 = ArrayModule.Append<Tuple<int, int>>(ArrayModule.Append<Tuple<int, int>>(tupleArray, ls3), tupleArray);

    int index1 = 3;
    int index2 = 2;
    while (index1 < tupleArray2.Length)
    {
      while (FSharpFunc<Tuple<int, int>, Tuple<int, int>>.InvokeFast<Tuple<int, int>, int>(crossProduct, tupleArray2[index2 - 1], tupleArray2[index2], tupleArray2[index1]) >= 0)
      {
        if (index2 == 1)
        {
          tupleArray2 = FSharpFunc<int, int>.InvokeFast<Tuple<int, int>[], Tuple<int, int>[]>(
            (FSharpFunc<int, FSharpFunc<int, FSharpFunc<Tuple<int, int>[], Tuple<int, int>[]>>>)swapItems.Specialize<Tuple<int, int>>(),
            index2, index1, tupleArray2);
          ++index1;
        }
        else
          --index2;
      }
      ++index2;
      tupleArray2 = FSharpFunc<int, int>.InvokeFast<Tuple<int, int>[], Tuple<int, int>[]>(
        (FSharpFunc<int, FSharpFunc<int, FSharpFunc<Tuple<int, int>[], Tuple<int, int>[]>>>)swapItems.Specialize<Tuple<int, int>>(),
        index2, index1, tupleArray2);
      ++index1;
    }
    int num3 = index2 + 1;
    Tuple<int, int>[] tupleArray6 = new Tuple<int, int>[num3];
    for (int index3 = 0; index3 < num3; ++index3)
      tupleArray6[index3] = tupleArray2[index3];
    return tupleArray6;
  }
  public static Tuple<int, int>[] TracePerimeter(int[,] polygon)
  {
    FSharpFunc<Tuple<int, int>, FSharpFunc<int[,] , int>> refPoint = new BlockSumFactory();
    FSharpFunc<Tuple<int, int>, FSharpFunc<Tuple<int, int>, Tuple<int, int>>> pointProjection = new TupleAdderFactory();
    int num1 = polygon.GetLength(0) + 1;
    int num2 = polygon.GetLength(1) + 1;
    int[,] polygon2 = Array2DModule.Initialize<int>(num1 + 1, num2 + 1,
      new ExpandedTileInitializer(polygon, num1, num2));

    Tuple<int, int>[] vertexList = RectangulateOld.GrahamScan(
      ArrayModule.Map<Tuple<int, int>, Tuple<int, int>>(new IncrementPoint(),
      RectangulateOld.MatrixToVertexList(
      RectangulateOld.TileMatrixToVertexMatrix(polygon)))
      );

    Tuple<int, int>[][] tupleArray1 = SeqModule.ToArray<Tuple<int, int>[]>(
      SeqModule.Map<Tuple<Tuple<int, int>, Tuple<int, int>>, Tuple<int, int>[]>(
        new PerimeterTracer(refPoint, pointProjection, polygon2),
        SeqModule.Pairwise<Tuple<int, int>>((IEnumerable<Tuple<int, int>>)vertexList)));

    Tuple<int, int>[] tupleArray = ArrayModule.Collect<Tuple<int, int>[], Tuple<int, int>>(new IdentityPoints(), tupleArray1);
    return ArrayModule.Map<Tuple<int, int>, Tuple<int, int>>(new DecrementPoint(), tupleArray);
  }

  [CompilationArgumentCounts(new int[] { 2, 2, 1})]
  public static Tuple<Tuple<int, int>[], Tuple<int, int>[]> SplitPathBetweenPoints(int a_0, int a_1, int b_0, int b_1, Tuple<int, int>[] list)
  {
    Tuple<int, int> a = new Tuple<int, int>(a_0, a_1);
    Tuple<int, int> b =new Tuple<int, int>(b_0, b_1);
    // Lookup which index value corresponds to a
    int index1 = ArrayModule.Fold<int, int>(new FindPointIndex(a, list), -1,
                                            SeqModule.ToArray<int>(Operators.CreateSequence<int>((IEnumerable<int>)Operators.OperatorIntrinsics.RangeInt32(0, 1, list.Length - 1))));

    int index2 = ArrayModule.Fold<int, int>(new EndIndexOfPoint(b, list), -1, 
                                            SeqModule.ToArray<int>(Operators.CreateSequence<int>((IEnumerable<int>)Operators.OperatorIntrinsics.RangeInt32(0, 1, list.Length - 1))));

    Func<int, int, Tuple<int, int>[]> slice = (start, finish) =>
    {
      Tuple<int, int>[] part = new Tuple<int, int>[finish - start + 1];
      for (int index3 = 0; index3 < part.Length; ++index3)
        part[index3] = list[start + index3];
      return part;
    };

    if (index1 < index2)
    {
      Tuple<int, int>[] part1 = ArrayModule.Append<Tuple<int, int>>(slice(index2, list.Length - 1), slice(0, index1));
      Tuple<int, int>[] part2 = slice(index1, index2);

      return new Tuple<Tuple<int, int>[], Tuple<int, int>[]>(part1, part2);
    }

    Tuple<int, int>[] part3 = slice(index2, index1);
    Tuple<int, int>[] part4 = ArrayModule.Append<Tuple<int, int>>(slice(index1, list.Length - 1), slice(0, index2));

    return new Tuple<Tuple<int, int>[], Tuple<int, int>[]>(part3, part4);
  }
  [CompilationArgumentCounts(new int[] { 1, 2 })]
  public static bool pointIsInList(Tuple<int, int>[] list, int point_0, int point_1)
  {
    Tuple<int, int> a = new Tuple<int, int>(point_0, point_1);
    // Find the point. If the result is -1, -1 it is not in the list.
    Tuple<int, int> tuple = ArrayModule.Fold<Tuple<int, int>, Tuple<int, int>>(new FindMatchingPoint(a), new Tuple<int, int>(-1, -1), list);
    Tuple<int, int> y = new Tuple<int, int>(-1, -1);

    bool x1 = tuple.Item1 == y.Item1 && tuple.Item2 == y.Item2;
    bool flag = !x1;
    return flag;
  }

  [CompilationArgumentCounts(new int[] { 1, 2})]
  public static int[] pointIsInRectangle(Tuple<int, int>[][] rectangles, int point_0, int point_1)
  {
    
    Tuple<int, int> a = new Tuple<int, int>(point_0, point_1);
    bool[] flagArray = ArrayModule.Map<Tuple<int, int>[], bool>(new PointInListPredicate(a), rectangles);
    bool[] statusArray = flagArray;

    return ArrayModule.Filter<int>(new IsInsideRectangle(statusArray)
              , (int[]) SeqModule.ToArray<int>(Operators.CreateSequence<int>((IEnumerable<int>)Operators.OperatorIntrinsics.RangeInt32(0, 1, rectangles.Length - 1))) );


  }




  [CompilationArgumentCounts(new int[]{1, 1})]
  public static Tuple<int, int>[] FindConcaveVetices(int[,] tileShape, Tuple<int, int>[] perimeter)
  {
    Tuple<int, int>[] vertexList = RectangulateOld.MatrixToVertexList(RectangulateOld.TileMatrixToVertexMatrix(tileShape));
    FSharpFunc<int, int> wrapIndex = new IndexWrapper(perimeter);
    FSharpFunc<Tuple<int, int>, FSharpFunc<Tuple<int, int>, Tuple<int, int>>> addPoints = new PointAdderFactory();
    FSharpFunc<Tuple<int, int>, FSharpFunc<Tuple<int, int>, Tuple<int, int>>> subtractPoints = new PointSubtractorFactory();
    int[] concaveIndices = ArrayModule.Filter<int>(
      new DiagonalValidator(perimeter, vertexList, wrapIndex, addPoints, subtractPoints, // the tile matrix with a border of empty cells, as TracePerimeter pads it
        Array2DModule.Initialize<int>(tileShape.GetLength(0) + 2, tileShape.GetLength(1) + 2, new ExpandedTileInitializer(tileShape, tileShape.GetLength(0) + 1, tileShape.GetLength(1) + 1))),
      SeqModule.ToArray<int>(Operators.CreateSequence<int>((IEnumerable<int>)Operators.OperatorIntrinsics.RangeInt32(0, 1, perimeter.Length - 1))));
    return ArrayModule.Map<int, Tuple<int, int>>(new PerimeterPointAt(perimeter), concaveIndices);
  }
}
