/*
 * Finds an independent set of a bipartite graph in which each entry of left lists that left
 * vertex's right neighbours. MaximumMatching builds a matching through AugmentMatching.
 * FindIndependentSet then runs that search again from the free left vertices to mark the right
 * vertices they reach, and picks one vertex from each matched pair plus every free vertex. Right
 * vertex j is numbered left.Length + j in matchings, reached flags and results.
 * FindLongestAugmentedPath separately lists the longest simple paths from one vertex.
 */
using System;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp;
using Microsoft.FSharp.Control;

//Implementation of the minimum indepenedent set algorithm. 
public static class MinimumIndependentSet
{
    /// <summary>
    /// linear search by Equals that stops at the first match; an empty list gives false
    /// </summary>
    public static bool ListContainsElem<a>(a x, a[] list)
    {
        bool found = false;
        int index = 0;
        int length = list.Length;

        while (found == false && index < length)
        {
            a elem = list[index];
            if (Equals(elem, x))
            {
                found = true;
                index = index + 1;
            }
            else
            {
                index = index + 1;
            }
        }
        return found;
    }

    public static int[][] FindLongestAugmentedPath(int[][] possibleMatches, int vertex)
    {
        // paths grow by one vertex per round, and each path is copied once per neighbour of its
        // last vertex not already on it, so paths stay simple and all have equal length
        int[][] fullPath = new int[1][];
        fullPath[0] = new int[] { vertex };
        int k = possibleMatches.Length;
        bool isNonEmpty = true;
        // at most possibleMatches.Length rounds; when no path can grow, isNonEmpty ends the loop
        // and fullPath keeps the last round, e.g. {{1},{2},{}} from 0 gives [0,1], then [0,1,2],
        // then no step, returning {[0,1,2]}
        while (isNonEmpty && k > 0)
        {
            k = k - 1;
            int[][] paths = fullPath;
            Func<Tuple<int, int>[], Tuple<int, int>[]> selector = (Tuple<int, int>[] x) => x;
            Func<Tuple<int, int>[], bool> predicate = (Tuple<int, int>[] x) => x.Length > 0;

            // each step pairs a path index with a position in that path's candidate list; a path
            // with no candidates yields no step and drops out
            Tuple<int, int>[][] expansions = Enumerable.ToArray(Enumerable.Range(0, paths.Length)).Select(delegate(int i)
            {
                int[] route = paths[i];
                if (route.Length > 0)
                {
                    int origin = route[route.Length - 1];
                    int[] candidates = (from x in possibleMatches[origin]
                                    where !ListContainsElem<int>(x, route)
                                    select x).ToArray();
                    if (candidates.Length > 0)
                    {
                        return (from j in Enumerable.Range(0, candidates.Length).ToArray<int>()
                                select new Tuple<int, int>(i, j)).ToArray<Tuple<int, int>>();
                    }
                    else
                    {
                        return new Tuple<int, int>[0];
                    }
                }
                else
                {
                    return new Tuple<int, int>[0];
                }
            }).Where(predicate).ToArray<Tuple<int, int>[]>();
     
            Tuple<int, int>[] steps = expansions.SelectMany(selector).ToArray<Tuple<int, int>>();

            isNonEmpty = steps.Length > 0;
            if (steps.Length > 0)
            {
                Func<int[], bool> predicate2 = (int[] x) => x.Length > 0;

                int[][] extendedPaths = steps.Select(delegate(Tuple<int, int> step)
                {
                    int[] route = paths[step.Item1];
                    if (route.Length > 0)
                    {
                        int origin = route[route.Length - 1];
                        // the candidate list is rebuilt exactly as in the first pass, so
                        // step.Item2 picks the same neighbour
                        int[] candidates = (from x in possibleMatches[origin]
                                        where !ListContainsElem<int>(x, route)
                                        select x).ToArray();
                        return route.Concat(new int[] { candidates[step.Item2] }).ToArray<int>();
                    }
                    else
                    {
                        return new int[0];
                    }
                }).Where(predicate2).ToArray<int[]>();

                fullPath = extendedPaths;
            }
            else
            {
                continue;
            }
        }
        return fullPath;
    }

    public static int[] MaximumMatching(int[][] left, int[][] right)
    {
        // the left vertices take partners in turn, each along an augmenting path, so no right vertex has two partners
        int[] maxMatching = Enumerable.Repeat(-1, left.Length).ToArray();
        for (int i = 0; i < left.Length; i++)
        {
            // a fresh reached array per left vertex lets every right vertex be tried again in each
            // new search
            AugmentMatching(left, maxMatching, i, new bool[left.Length + right.Length]);
        }
        return maxMatching;
    }

    // a right vertex not reached yet that is free, or whose partner finds another, becomes the partner of left vertex i
    public static bool AugmentMatching(int[][] left, int[] maxMatching, int i, bool[] reached)
    {
        foreach (int j in left[i])
        {
            // reached marks each right vertex at most once per search, which bounds the recursion
            int r = j + left.Length;
            if (!reached[r])
            {
                reached[r] = true;
                // a linear scan finds the left vertex now holding r, or -1 when r is free
                int partner = Array.IndexOf(maxMatching, r);
                // e.g. left {{0},{0,1}}: vertex 0 takes 2; vertex 1 tries 2, vertex 0 finds no
                // other, so vertex 1 takes 3
                if (partner < 0 || AugmentMatching(left, maxMatching, partner, reached))
                {
                    maxMatching[i] = r;
                    return true;
                }
            }
        }
        return false;
    }
    public static int[] FindIndependentSet(int[][] left, int[][] right)
    {
        int[] matches = MaximumMatching(left, right);
        // the matching is maximum, so the searches from the unmatched left vertices only mark the right vertices they
        // reach; a pair keeps its left vertex when its right vertex is reached (König), and the free right vertices join
        bool[] reached = new bool[left.Length + right.Length];
        for (int i = 0; i < left.Length; i++)
        {
            if (matches[i] < 0)
            {
                // reached is shared by these searches, so it collects every right vertex reachable
                // from any free left vertex
                AugmentMatching(left, matches, i, reached);
            }
        }
        // each left index yields itself when free or when its partner is reached, else its
        // partner; free right vertices are added and the result sorted, giving left.Length +
        // right.Length minus the matching size, e.g. left {{0}} with one right vertex gives [1]
        return Enumerable.ToArray(Enumerable.Range(0, matches.Length)).
                    Select(i => (matches[i] < 0 || reached[matches[i]] ? i : matches[i])).
                    Concat(Enumerable.Range(left.Length, right.Length).Where(j => !ListContainsElem<int>(j, matches))).ToArray<int>().OrderBy(j => j).ToArray();
    }
}
