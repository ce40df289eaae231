/*
 * Computes word-length parameters from a delta: c1, then c_star from c1, then c2 from both, then
 * l_star from n and k. LStarFunction exposes l_star in curried F# form, and RandomState holds the
 * one closure instance and a shared Random for coin flips.
 */
using System;
using Microsoft.FSharp.Core;

namespace App.Diagnostics {
   internal static class NucleotideAlphabet {
      internal static readonly char[] Bases = "ACGT".ToCharArray();
      internal static readonly int TileCount = tester.TileSet.Length;
      internal static int Tally;
   }

   internal static class RandomState {
      internal static readonly System.Random BinaryChoice = new System.Random();
      internal static readonly FSharpFunc<double, FSharpFunc<double, FSharpFunc<double, FSharpFunc<double, int>>>> StarFunction = new FSvars.LStarFunction();
      internal static int Cursor;
   }
}

public static partial class FSvars {
   public static double c1(double delta) { return 2.0 + delta; }
   /// <summary>
   /// Divides by (c1 - 2) times ln 2; when c1 comes from c1(delta), that factor is delta times ln
   /// 2.
   /// </summary>
   public static double c_star(double c1) { return c1 / ((c1 - 2.0) * Math.Log(2.0)); }
   public static double c2(double c1, double cStar) { return c1 / 2.0 * (Math.Log(cStar) / Math.Log(2.0)) + 2.5 - 1.0 / Math.Log(2.0); }
   public static T k<T>(T k1, T k4) { return Max<T>(k1, k4); }
   /// <summary>
   /// Example: n = 16, k = 1, c1 = 3, c2 = 1 gives 3 * 4 + 1 = 13, which Ceiling leaves at 13.
   /// </summary>
   public static int l_star(double n, double k, double c1, double c2) { return (int)Math.Ceiling(c1 * (Math.Log(n) / Math.Log(2.0)) + c2 * k); }
   /// <summary>
   /// Each read yields 0 or 1.
   /// </summary>
   public static int genBinary { get { return App.Diagnostics.RandomState.BinaryChoice.Next(2); } }
   /// <summary>
   /// Returns k1 on ties, since k4 wins only when k1 is strictly smaller.
   /// </summary>
   public static T Max<T>(T k1, T k4) { return LanguagePrimitives.HashCompare.GenericLessThanIntrinsic<T>(k1, k4) ? k4 : k1; }
   public static FSharpFunc<double, FSharpFunc<double, FSharpFunc<double, FSharpFunc<double, int>>>> LStarSolver { get { return App.Diagnostics.RandomState.StarFunction; } }

   [Serializable]
   internal class LStarFunction : OptimizedClosures.FSharpFunc<double, double, double, double, int> {
      internal LStarFunction() {
      }

      public override int Invoke(double n, double k, double c1, double c2) {
         return l_star(n, k, c1, c2);
      }
   }
}
