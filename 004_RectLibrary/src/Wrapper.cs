/*
 * Static C# front end to F# tiling code, built on the F# core array, sequence and printf
 * functions. Read-only properties pass through arrays from DnaTiling.TilingData. The helpers
 * convert between tile ID strings, coordinate tuples, binary matrices and "x,y;x,y" strings.
 * produceTiles chains vertex finding, gift wrapping, rectangle splitting, vertex sorting and tile
 * creation, with each step feeding the next.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using System;
using System.IO;

public static class Wrapper
{
    /// <summary>
    /// Each of these properties reads the matching TilingData value on every access and stores
    /// nothing here.
    /// </summary>
    public static Tuple<int,int>[] testGiftWrap {get {return DnaTiling.TilingData.GiftWrapVertices;}}
    public static Tuple<int,int>[][] testCreateTiles {get {return DnaTiling.TilingData.CreateTilesRectangles;}}
    public static Tuple<int,int>[][] Ltest {get {return DnaTiling.TilingData.LRectangles;}}
    public static Tuple<int,int>[][] seperateTopRight(Tuple<int,int>[] vertices)
    {
        int maxX = ArrayModule.Max(ArrayModule.Map(FSharpFunc<Tuple<int,int>, int>.FromConverter(elem => elem.Item1), vertices));
        int maxY = ArrayModule.Max(ArrayModule.Map(FSharpFunc<Tuple<int,int>, int>.FromConverter(elem => elem.Item2), vertices));
        // The key x*maxX + y mostly ranks by x and breaks ties by y. With maxX=5, (5,1) scores 26
        // and beats (4,5) at 25.
        Tuple<int,int> endVertex = ArrayModule.MaxBy(FSharpFunc<Tuple<int,int>, int>.FromConverter(elem => elem.Item1 * maxX + elem.Item2), vertices);
        Tuple<int,int>[] lowerRight = new Tuple<int,int>[0];
        Tuple<int,int>[] upperRight = new Tuple<int,int>[0];
        Tuple<int,int>[] wrappedVertex = (Tuple<int,int>[])vertices.Clone();
        bool lowerDone = false;
        bool upperDone = false;
        while(!(lowerDone && upperDone))
        {
            // Both branches below index this snapshot from the start of the iteration, not the
            // array the other branch has just rebuilt.
            Tuple<int,int>[] list = wrappedVertex;
            if(!upperDone)
            {
                // Sorting the indices by key and taking the first gives the index of the smallest
                // key. Here that means the lowest y, then the lowest x, since y is weighted by
                // maxY.
                int index1 = ArrayModule.SortBy(FSharpFunc<int, int>.FromConverter(i => list[i].Item1 + list[i].Item2 * maxY),
                    SeqModule.ToArray(Operators.CreateSequence(Operators.OperatorIntrinsics.RangeInt32(0, 1, list.Length - 1))))[0];
                upperRight = ArrayModule.Append(upperRight, new Tuple<int,int>[] { list[index1] });
                // The upper chain ends once it takes endVertex, so that vertex is the last element
                // of upperRight.
                if(list[index1].Equals(endVertex))
                {
                    upperDone = true;
                }
                // The chosen element is dropped by joining the parts before and after it.
                wrappedVertex = ArrayModule.Append(ArrayModule.GetSubArray(list, 0, index1),
                    ArrayModule.GetSubArray(list, index1 + 1, list.Length - index1 - 1));
            }
            if(!lowerDone)
            {
                // This picks the smallest x*maxX + y, so the lower chain advances in x order with
                // y as a tie-breaker.
                int index2 = ArrayModule.SortBy(FSharpFunc<int, int>.FromConverter(i => list[i].Item1 * maxX + list[i].Item2),
                    SeqModule.ToArray(Operators.CreateSequence(Operators.OperatorIntrinsics.RangeInt32(0, 1, list.Length - 1))))[0];
                
                // Prints the chosen index and the current working array to standard output on
                // every lower step.
                ExtraTopLevelOperators.PrintFormatLine<FSharpFunc<int,Unit>>(new PrintfFormat<FSharpFunc<int, Unit>, TextWriter, Unit, Unit, int>("%d")).Invoke(index2);
                ExtraTopLevelOperators.PrintFormatLine<FSharpFunc<Tuple<int,int>[],Unit>>(new PrintfFormat<FSharpFunc<Tuple<int, int>[], Unit>, TextWriter, Unit, Unit, Tuple<int,int>[]>("%A")).Invoke(list);
                lowerRight = ArrayModule.Append(lowerRight, new Tuple<int,int>[] { list[index2] });
                if(list[index2].Equals(endVertex))
                {
                    lowerDone = true;
                }
                wrappedVertex = ArrayModule.Append(ArrayModule.GetSubArray(list, 0, index2),
                    ArrayModule.GetSubArray(list, index2 + 1, list.Length - index2 - 1));
            }
        }
        // The order is lower chain first, then upper chain.
        return new Tuple<int,int>[][] {lowerRight, upperRight};
    }
    public static int[,] inputBinMatrix {get {return DnaTiling.TilingData.BinMatrix;}}
    public static Tuple<int, int>[] vertices {get {return DnaTiling.TilingData.FoundVertices;}}
    public static Tuple<int,int>[] giftVerts {get {return DnaTiling.TilingData.WrappedPolygon;}}
    public static Tuple<int,int>[][] rects {get {return DnaTiling.TilingData.RectangleSet;}}
    public static string[][] tiles {get {return DnaTiling.TilingData.TileSet;}}
    /// <summary>
    /// produceTiles takes its own threshold parameter, which hides this field inside that method.
    /// </summary>
    public static int threshold;
    /// <summary>
    /// The first character of tileID is skipped and the rest is split at the first 'x'. "t3x4"
    /// gives (3,4). The tuple is appended even if it is already present.
    /// </summary>
    public static Tuple<int,int>[] updateTile(string tileID, Tuple<int,int>[] listTiles)
    {
        int position = tileID.IndexOf('x');
        int x = LanguagePrimitives.ParseInt32(tileID.Substring(1, position - 1));
        int y = LanguagePrimitives.ParseInt32(tileID.Substring(position + 1));
        return ArrayModule.Append(listTiles, new Tuple<int,int>[]{new Tuple<int,int> (x, y)});
    
    }
    public static Tuple<int,int>[] removeTile(string tileID, Tuple<int,int>[] listTiles)
    {
        int position = tileID.IndexOf('x');
        int x = LanguagePrimitives.ParseInt32(tileID.Substring(1, position - 1));
        int y = LanguagePrimitives.ParseInt32(tileID.Substring(position + 1));
        
        // Only the first matching tuple is found and removed. Array.findIndex throws when no tuple
        // matches.
        int removeIndex = ArrayModule.FindIndex(FSharpFunc<Tuple<int,int>, bool>.FromConverter(elem =>
            elem.Item1 == x && elem.Item2 == y), listTiles);
        
        return ArrayModule.Append(ArrayModule.GetSubArray(listTiles, 0, removeIndex),
                        ArrayModule.GetSubArray(listTiles, removeIndex + 1, listTiles.Length - removeIndex - 1));

    }
    public static string[][] produceTiles(int[,] matr, int threshold)
    {
        // The threshold is used only by the gift-wrap step, which turns the found vertices into a
        // perimeter before the matrix is split into rectangles.
        Tuple<int,int>[] verts = RectLibrary.findVertices.VertexFind(matr);
        Tuple<int,int>[] perimeter = producePolygon.giftWrap(verts, threshold);
        Tuple<int,int>[][] rectangles = RectangulateOld.SplitIntoRectangles(perimeter, matr);
        return tilingTools.createTiles(tilingTools.sortVertices(rectangles));
    }
    public static string[][] produceAutoTiles(int[,] matr)
    {
        // Rectangulates the matrix directly, without the vertex-finding and gift-wrap steps.
        return tilingTools.createTiles(tilingTools.sortVertices(RectangulateOld.Rectangulate2(matr)));
    }
    /// <summary>
    /// Coordinates are shifted so the smallest x and y become 0. Tiles (2,5) and (3,7) give a 2x3
    /// matrix with ones at [0,0] and [1,2]. Duplicate tiles just set the same cell again, and an
    /// empty array makes Min throw.
    /// </summary>
    public static int[,] produceBinMatrix(Tuple<int,int>[] listTiles)
    {
        int minX = ArrayModule.Min(ArrayModule.Map(FSharpFunc<Tuple<int,int>, int>.FromConverter(elem => elem.Item1), listTiles));
        int minY = ArrayModule.Min(ArrayModule.Map(FSharpFunc<Tuple<int,int>, int>.FromConverter(elem => elem.Item2), listTiles));
        int maxX = ArrayModule.Max(ArrayModule.Map(FSharpFunc<Tuple<int,int>, int>.FromConverter(elem => elem.Item1), listTiles));
        int maxY = ArrayModule.Max(ArrayModule.Map(FSharpFunc<Tuple<int,int>, int>.FromConverter(elem => elem.Item2), listTiles));
        int sizeX = maxX - minX + 1;
        int sizeY = maxY - minY + 1;
        Tuple<int,int>[] shiftTiles = 
            ArrayModule.Map(FSharpFunc<Tuple<int, int>, Tuple<int,int>>.FromConverter(tile =>
                new Tuple<int,int>(tile.Item1 - minX, tile.Item2 - minY)), listTiles);
        
        int[,] bMatrix = new int[sizeX, sizeY];
        for(int i =0; i < shiftTiles.Length; i += 1)
        {
            int x = shiftTiles[i].Item1;
            int y = shiftTiles[i].Item2;
            bMatrix[x, y] = 1;
        }
        return bMatrix;
    }
    
    public static Tuple<int,int>[] produceVertArray(string vertsIn)
    {
        int[] commaIndexArray = new int[0];
        // The -1 sentinel lets the first pair start at index 0, as if a semicolon came just before
        // the string.
        int[] semiIndexArray = new int[]{-1};
        for(int jj = 0; jj < vertsIn.Length; jj += 1)
        {
            if(vertsIn[jj] == ',')
            {
                commaIndexArray = ArrayModule.Append(commaIndexArray, new int[]{jj});
            }
            else if(vertsIn[jj] == ';')
            {
                semiIndexArray = ArrayModule.Append(semiIndexArray, new int[]{jj});
            }
        }
        // the last pair ends with the string
        semiIndexArray = ArrayModule.Append(semiIndexArray, new int[]{vertsIn.Length});
        Tuple<int,int>[] vertexArray = new Tuple<int,int>[]{};
        // There is one pair per comma. For "1,2;3,4", the commas are at [1,5] and the semicolons
        // at [-1,3,7]. Pair 1 reads Substring(0,1)="1" and Substring(2,1)="2". Pair 2 reads
        // Substring(4,1)="3" and Substring(6,1)="4".
        for(int ii = 1; ii <= commaIndexArray.Length; ii += 1)
        {
            Tuple<int,int>[] vertex = new Tuple<int,int>[]{new Tuple<int,int>(LanguagePrimitives.ParseInt32(vertsIn.Substring(semiIndexArray[ii - 1] + 1, commaIndexArray[ii - 1] - semiIndexArray[ii - 1] - 1)), LanguagePrimitives.ParseInt32(vertsIn.Substring(commaIndexArray[ii - 1] + 1, semiIndexArray[ii] - commaIndexArray[ii - 1] - 1)))};
            vertexArray = ArrayModule.Append(vertexArray, vertex);
        }
        return vertexArray;
    
    }
    
}
