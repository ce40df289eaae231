/*
 * Splits a grid shape into rectangles: Rectangulate2 traces the outline, finds concave vertices
 * and builds horizontal and vertical chords from them. It scores chord conflicts, keeps an
 * independent set of chords, cuts the outline along each kept chord, and rectangulates every
 * resulting piece without chords. The nested FSharpFunc classes are small closures used by this
 * and sibling methods for per-cell tests, coordinate picks and index mapping. Progress text goes
 * to standard output between stages.
 */
using System;
using System.IO;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using KeyFunc = Microsoft.FSharp.Core.FSharpFunc<System.Tuple<int, int>, int>;

static public partial class RectangulateOld
{
  public static Tuple<int, int>[][] Rectangulate2 ( int[,] tiledShape ) {
    // PrintFormat writes no newline, so consecutive stage messages run together on one output
    // line.
    ExtraTopLevelOperators.PrintFormat<Unit>(new PrintfFormat<Unit, TextWriter, Unit, Unit, Unit>("tracing perimeter"));
    Tuple<int, int>[] perim = RectangulateOld.TracePerimeter(tiledShape);
    ExtraTopLevelOperators.PrintFormat<Unit>(new PrintfFormat<Unit, TextWriter, Unit, Unit, Unit>("finding concave vertices"));
    Tuple<int, int>[] concavepts = RectangulateOld.FindConcaveVetices(tiledShape, perim);
    // The perimeter closure is generic; it is specialized to Tuple<int,int> and reused for both
    // directions, so only the selector and key functions passed to it differ.
    FSharpTypeFunc applyConcaveWall = new RectangulateOld.PerimeterClosure(perim);
    ExtraTopLevelOperators.PrintFormat<Unit>(new PrintfFormat<Unit, TextWriter, Unit, Unit, Unit>("applying search horizontally"));
    Tuple<int, int>[][] horizontal = FSharpFunc<Tuple<int, int>[], KeyFunc>.InvokeFast<KeyFunc, Tuple<int, int>[][]>((FSharpFunc<Tuple<int, int>[], FSharpFunc<KeyFunc, FSharpFunc<KeyFunc, Tuple<int, int>[][]>>>)applyConcaveWall.Specialize<Tuple<int, int>>(), concavepts, new RectangulateOld.FirstElementSelector(), new RectangulateOld.PointRowKey());
    ExtraTopLevelOperators.PrintFormat<Unit>(new PrintfFormat<Unit, TextWriter, Unit, Unit, Unit>("apply search vertically"));
    Tuple<int, int>[][] vertical = FSharpFunc<Tuple<int, int>[], KeyFunc>.InvokeFast<KeyFunc, Tuple<int, int>[][]>((FSharpFunc<Tuple<int, int>[], FSharpFunc<KeyFunc, FSharpFunc<KeyFunc, Tuple<int, int>[][]>>>)applyConcaveWall.Specialize<Tuple<int, int>>(), concavepts, new RectangulateOld.SecondElementSelector(), new RectangulateOld.PointColumnKey());
    FSharpTypeFunc findAllRectMatches = new RectangulateOld.GenericSpecializerBase();
    ExtraTopLevelOperators.PrintFormat<Unit>(new PrintfFormat<Unit, TextWriter, Unit, Unit, Unit>("finding matches"));
    // Match and overlap searches share one generic closure specialized twice to int; the argument
    // order and the two key functions decide which chord set is searched against which.
    int[][] hmatches = FSharpFunc<Tuple<int, int>[][], Tuple<int, int>[][]>.InvokeFast<KeyFunc, KeyFunc, int[][]>((FSharpFunc<Tuple<int, int>[][], FSharpFunc<Tuple<int, int>[][], FSharpFunc<KeyFunc, FSharpFunc<KeyFunc, int[][]>>>>)((FSharpTypeFunc)findAllRectMatches.Specialize<int>()).Specialize<int>(), horizontal, vertical, new RectangulateOld.FirstElementProjection(), new RectangulateOld.MatchKeySecond());
    int[][] vmatches = ArrayModule.Map<int[], int[]>(new RectangulateOld.MatchIndexMapper(horizontal), hmatches);
    int[][] matches = ArrayModule.Append<int[]>(vmatches, FSharpFunc<Tuple<int, int>[][], Tuple<int, int>[][]>.InvokeFast<KeyFunc, KeyFunc, int[][]>((FSharpFunc<Tuple<int, int>[][], FSharpFunc<Tuple<int, int>[][], FSharpFunc<KeyFunc, FSharpFunc<KeyFunc, int[][]>>>>)((FSharpTypeFunc)findAllRectMatches.Specialize<int>()).Specialize<int>(), vertical, horizontal, new RectangulateOld.ChordSearchKey(), new RectangulateOld.ChordKeySecond()));
    int[][] overlaps = FSharpFunc<Tuple<int, int>[][], Tuple<int, int>[][]>.InvokeFast<KeyFunc, KeyFunc, int[][]>((FSharpFunc<Tuple<int, int>[][], FSharpFunc<Tuple<int, int>[][], FSharpFunc<KeyFunc, FSharpFunc<KeyFunc, int[][]>>>>)((FSharpTypeFunc)findAllRectMatches.Specialize<int>()).Specialize<int>(), horizontal, vertical, new RectangulateOld.ChordVerticalKey(), new RectangulateOld.ChordVerticalKeySecond());
    int[][] nonoverlaps = FSharpFunc<Tuple<int, int>[][], Tuple<int, int>[][]>.InvokeFast<KeyFunc, KeyFunc, int[][]>((FSharpFunc<Tuple<int, int>[][], FSharpFunc<Tuple<int, int>[][], FSharpFunc<KeyFunc, FSharpFunc<KeyFunc, int[][]>>>>)((FSharpTypeFunc)findAllRectMatches.Specialize<int>()).Specialize<int>(), vertical, horizontal, new RectangulateOld.ChordHorizontalKey(), new RectangulateOld.ChordHorizontalKeySecond());
    ExtraTopLevelOperators.PrintFormat<Unit>(new PrintfFormat<Unit, TextWriter, Unit, Unit, Unit>("finding independentset"));
    // Overlaps and nonoverlaps are the two conflict tables; the returned indices are the chords
    // kept for cutting.
    int[] maxind = Rectangulate.MinimumIndependentSet(overlaps, nonoverlaps);
    ExtraTopLevelOperators.PrintFormat<Unit>(new PrintfFormat<Unit, TextWriter, Unit, Unit, Unit>("another IS mapping"));
    // Each kept index is turned back into a chord through a selector that holds both the
    // horizontal and vertical arrays.
    Tuple<int, int>[][] chords = ArrayModule.Map<int, Tuple<int, int>[]>(new RectangulateOld.AppendedRowSelector(horizontal, vertical), maxind);
    // Cutting starts from the whole outline as the only piece; each chord replaces one piece with
    // two.
    Tuple<int, int>[][] pieces = new Tuple<int, int>[][] { perim };
    for (int n = 0; n < chords.Length; n++) {
      Tuple<int, int>[] chord = chords[n];
      Tuple<int, int> start = chord[0];
      Tuple<int, int> end = chord[1];
      Tuple<int, int>[] inner;
      // Equal first coordinates mean the chord runs along the second coordinate, so the inner
      // points step over the second value; otherwise they step over the first.
      if (Operators.Fst<int, int>(end) - Operators.Fst<int, int>(start) == 0) {
        // The range excludes both endpoints, since those already lie on the piece outline; for
        // start (3,1) and end (3,5) it yields 2, 3, 4, and for adjacent endpoints it is empty.
        inner = ArrayModule.Map<int, Tuple<int, int>>(new RectangulateOld.PairWithFirst(start), SeqModule.ToArray<int>(Operators.CreateSequence<int>(Operators.OperatorIntrinsics.RangeInt32(Operators.Snd<int, int>(start) + 1, 1, Operators.Snd<int, int>(end) - 1))));
      } else {
        inner = ArrayModule.Map<int, Tuple<int, int>>(new RectangulateOld.ColumnPointMapper(start), SeqModule.ToArray<int>(Operators.CreateSequence<int>(Operators.OperatorIntrinsics.RangeInt32(Operators.Fst<int, int>(start) + 1, 1, Operators.Fst<int, int>(end) - 1))));
      }
      Tuple<int, int>[][] current = pieces;
      // Folding from -1 over the containment results gives the index of the piece holding the
      // chord; one must be found, as pieces[-1] would throw.
      int containing = ArrayModule.Fold<int, int>(new RectangulateOld.ContainingElementFolder(end, current), -1, RectangulateOld.pointIsInRectangle(current, start.Item1, start.Item2));
      Tuple<Tuple<int, int>[], Tuple<int, int>[]> split = RectangulateOld.SplitPathBetweenPoints(start.Item1, start.Item2, end.Item1, end.Item2, pieces[containing]);
      // The first split half is closed with the inner points in order and the second with them
      // reversed, so each new outline walks the chord in the direction that continues its own
      // path.
      pieces = ArrayModule.Append<Tuple<int, int>[]>(pieces, new Tuple<int, int>[][] { ArrayModule.Append<Tuple<int, int>>(Operators.Fst<Tuple<int, int>[], Tuple<int, int>[]>(split), inner) });
      pieces = ArrayModule.Append<Tuple<int, int>[]>(pieces, new Tuple<int, int>[][] { ArrayModule.Append<Tuple<int, int>>(Operators.Snd<Tuple<int, int>[], Tuple<int, int>[]>(split), ArrayModule.Reverse<Tuple<int, int>>(inner)) });
      // Removal comes after the two appends so the containing index still points at the old piece;
      // with 3 pieces and containing 1, appends give 5, and keeping 0 and 2..4 leaves 4.
      pieces = ArrayModule.Append<Tuple<int, int>[]>(ArrayModule.GetSubArray<Tuple<int, int>[]>(pieces, 0, containing), ArrayModule.GetSubArray<Tuple<int, int>[]>(pieces, containing + 1, pieces.Length - (containing + 1)));
    }
    ExtraTopLevelOperators.PrintFormat<Unit>(new PrintfFormat<Unit, TextWriter, Unit, Unit, Unit>("chordless rectangulate"));
    FSharpFunc<Tuple<int, int>[][], Tuple<int, int>[][]> identityRects = new RectangulateOld.IdentityRectangles();
    FSharpFunc<Tuple<int, int>[], Tuple<int, int>[][]> chordless = new RectangulateOld.ChordlessRectangulator(tiledShape);
    Tuple<int, int>[][][] pieceRects = ArrayModule.Map<Tuple<int, int>[], Tuple<int, int>[][]>(chordless, pieces);
    // Each piece yields an array of rectangles; collecting with the identity flattens them into
    // one array.
    Tuple<int, int>[][] rectangs = ArrayModule.Collect<Tuple<int, int>[][], Tuple<int, int>[]>(identityRects, pieceRects);
    ExtraTopLevelOperators.PrintFormat<Unit>(new PrintfFormat<Unit, TextWriter, Unit, Unit, Unit>("more collecting"));
    return rectangs;
  }
  
  /// <summary>
  /// Identity over point arrays, usable where a path function is required but no change is wanted.
  /// </summary>
  internal class IdentityPath : FSharpFunc<Tuple<int, int>[], Tuple<int, int>[]> {
    internal IdentityPath() {
    }
    
    public override Tuple<int, int>[] Invoke(Tuple<int, int>[] x) {
      return x;
    }
  }
  
  /// <summary>
  /// Tests one fixed row; only a cell equal to exactly 1 counts as filled, other nonzero values do
  /// not.
  /// </summary>
  internal class FilledCellTest : FSharpFunc<int, bool> {
    public int[,] shape;
    public int RowIndex;
    
    internal FilledCellTest(int[,] shape, int rowIndex) {
      this.shape = shape;
      this.RowIndex = rowIndex;
    }
    
    public override bool Invoke(int j) {
      return shape[RowIndex, j] == 1;
    }
  }
  
  internal class PairWithRow : FSharpFunc<int, Tuple<int, int>> {
    public int RowIndex;
    
    internal PairWithRow(int rowIndex) {
      this.RowIndex = rowIndex;
    }
    
    public override Tuple<int, int> Invoke(int j) {
      return new Tuple<int, int>(RowIndex, j);
    }
  }
  
  /// <summary>
  /// Lists the filled cells of row i as (row, column) pairs in column order; for row values 1,0,1
  /// it returns (i,0) and (i,2).
  /// </summary>
  internal class RowCellsBuilder : FSharpFunc<int, Tuple<int, int>[]> {
    public int[,] shape;
    
    internal RowCellsBuilder(int[,] shape) {
      this.shape = shape;
    }
    
    public override Tuple<int, int>[] Invoke(int i) {
      // The column range runs 0 to GetLength(1)-1, so it is empty when the shape has no columns.
      int[] js = ArrayModule.Filter<int>(new RectangulateOld.FilledCellTest(shape, i), SeqModule.ToArray<int>(Operators.CreateSequence<int>(Operators.OperatorIntrinsics.RangeInt32(0, 1, shape.GetLength(1) - 1))));
      return ArrayModule.Map<int, Tuple<int, int>>(new RectangulateOld.PairWithRow(i), js);
    }
  }
  
  internal class FirstItemSelector : FSharpFunc<Tuple<int, int>, int> {
    internal FirstItemSelector() {
    }
    
    public override int Invoke(Tuple<int, int> point) {
      return point.Item1;
    }
  }
  
  internal class SecondItemSelector : FSharpFunc<Tuple<int, int>, int> {
    internal SecondItemSelector() {
    }
    
    public override int Invoke(Tuple<int, int> point) {
      return point.Item2;
    }
  }
  
  /// <summary>
  /// Computes whether a grid vertex touches a filled cell by OR-ing the four cells around vertex
  /// (i, j).
  /// </summary>
  internal class TileVertexInitializer : OptimizedClosures.FSharpFunc<int, int, int> {
    public int[,] shape;
    public int width;
    public int height;
    
    internal TileVertexInitializer(int[,] shape, int width, int height) {
      this.shape = shape;
      this.width = width;
      this.height = height;
    }
    
    public override int Invoke(int i, int j) {
      // Indices are clamped to 0..width and 0..height, so edge vertices reuse the nearest cells;
      // at (0,0) all four reads hit shape[0,0].
      return (shape[i - 1 >= 0 ? i - 1 : 0, j - 1 >= 0 ? j - 1 : 0] | shape[i < width ? i : width, j - 1 >= 0 ? j - 1 : 0]) | shape[i - 1 >= 0 ? i - 1 : 0, j < height ? j : height] | shape[i < width ? i : width, j < height ? j : height];
    }
  }
  
  internal partial class ShapeWindowOp : OptimizedClosures.FSharpFunc<int, int, int> {
    public int[,] shape;
    
    internal ShapeWindowOp(int[,] shape) {
      this.shape = shape;
    }
    
    public override int Invoke(int i, int j) {
      return shape[i, j];
    }
  }
  
  /// <summary>
  /// Converts a point list to a matrix and prints it with %A plus a newline; PrintFormatLine adds
  /// another, leaving a blank line after each matrix.
  /// </summary>
  internal class MatrixPrinter : FSharpFunc<Tuple<int, int>[], Unit> {
    internal MatrixPrinter() {
    }
    
    public override Unit Invoke(Tuple<int, int>[] points) {
      return ExtraTopLevelOperators.PrintFormatLine<FSharpFunc<int[,], Unit>>(new PrintfFormat<FSharpFunc<int[,], Unit>, TextWriter, Unit, Unit, int[,]>("%A\n")).Invoke(RectangulateOld.ListToMatrix(points));
    }
  }
  
  /// <summary>
  /// Maps FirstValue to SecondValue and back, leaving any other value unchanged; with 2 and 5, 2
  /// gives 5, 5 gives 2 and 7 gives 7.
  /// </summary>
  internal class SwapPairValues : FSharpFunc<int, int> {
    public int FirstValue;
    public int SecondValue;
    
    internal SwapPairValues(int firstValue, int secondValue) {
      this.FirstValue = firstValue;
      this.SecondValue = secondValue;
    }
    
    public override int Invoke(int i) {
      // When both values are equal the first test matches and the input comes back unchanged.
      if (i == FirstValue) {
        return SecondValue;
      }
      if (i == SecondValue) {
        return FirstValue;
      }
      return i;
    }
  }
  
  /// <summary>
  /// Wraps an array as a function from index to element; indices outside the array throw.
  /// </summary>
  internal class ArrayIndexer<T> : FSharpFunc<int, T> {
    public T[] Items;
    
    internal ArrayIndexer(T[] items) {
      this.Items = items;
    }
    
    public override T Invoke(int i) {
      return Items[i];
    }
  }
  
  /// <summary>
  /// Defers per element type to IndexedArrayMapper, handing itself to each specialization.
  /// </summary>
  internal class GenericSwap : FSharpTypeFunc {
    internal GenericSwap() {
    }
    
    public override object Specialize<T>() {
      return new RectangulateOld.IndexedArrayMapper<T>(this);
    }
  }
}
