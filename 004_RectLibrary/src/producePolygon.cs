using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

public static class producePolygon
{
    // the closed walk of unit steps around the outline through the given corner vertices
    public static Tuple<int,int>[] giftWrap(Tuple<int,int>[] vertices, int threshold)
    {
        // along each line the corners pair up in order into the outline's edges
        Tuple<int,int>[] byX = ArrayModule.SortWith(FSharpFunc<Tuple<int,int>, FSharpFunc<Tuple<int,int>, int>>.FromConverter(a =>
            FSharpFunc<Tuple<int,int>, int>.FromConverter(b => a.Item1 != b.Item1 ? a.Item1.CompareTo(b.Item1) : a.Item2.CompareTo(b.Item2))), vertices);
        Tuple<int,int>[] byY = ArrayModule.SortWith(FSharpFunc<Tuple<int,int>, FSharpFunc<Tuple<int,int>, int>>.FromConverter(a =>
            FSharpFunc<Tuple<int,int>, int>.FromConverter(b => a.Item2 != b.Item2 ? a.Item2.CompareTo(b.Item2) : a.Item1.CompareTo(b.Item1))), vertices);
        Dictionary<Tuple<int,int>, Tuple<int,int>> alongX = new Dictionary<Tuple<int,int>, Tuple<int,int>>();
        Dictionary<Tuple<int,int>, Tuple<int,int>> alongY = new Dictionary<Tuple<int,int>, Tuple<int,int>>();
        // Pairing the sorted arrays two at a time assumes every vertical and horizontal line holds
        // an even number of corners, as a rectilinear outline does. An empty array throws at
        // byY[0].
        for(int i = 0; i + 1 < vertices.Length; i += 2)
        {
            alongY[byX[i]] = byX[i + 1];
            alongY[byX[i + 1]] = byX[i];
            alongX[byY[i]] = byY[i + 1];
            alongX[byY[i + 1]] = byY[i];
        }
        // walk clockwise from the lowest corner (leftmost of the bottom row), first along y
        Tuple<int,int> start = byY[0];
        Tuple<int,int>[] perimeter = new Tuple<int,int>[0];
        Tuple<int,int> current = start;
        bool stepY = true;
        do
        {
            Tuple<int,int> next = stepY ? alongY[current] : alongX[current];
            int dx = Math.Sign(next.Item1 - current.Item1);
            int dy = Math.Sign(next.Item2 - current.Item2);
            // next is left out, so each corner is emitted once, as the start of the following
            // edge. A square (0,0), (0,2), (2,0), (2,2) yields 8 points: (0,0), (0,1), (0,2),
            // (1,2), and so on.
            for(Tuple<int,int> p = current; !p.Equals(next); p = new Tuple<int,int>(p.Item1 + dx, p.Item2 + dy))
            {
                perimeter = ArrayModule.Append(perimeter, new Tuple<int,int>[] { p });
            }
            current = next;
            stepY = !stepY;
        } while(!current.Equals(start));
        return perimeter;
    }
}
