using System;
using Microsoft.FSharp.Core;

namespace App.Diagnostics {
   internal static class NucleotideAlphabet {
      internal static readonly char[] Bases = "ACGT".ToCharArray();
      internal static readonly int TileCount = tester.TileSet.Length;
      internal static int Tally;
   }

   internal static class RandomState {
      internal static readonly int BinaryChoice = new System.Random().Next(2);
      internal static readonly FSharpFunc<double, FSharpFunc<double, FSharpFunc<double, FSharpFunc<double, int>>>> StarFunction = new FSvars.LStarFunction();
      internal static int Cursor;
   }
}

public static partial class FSvars {
   public static int genBinary { get { return App.Diagnostics.RandomState.BinaryChoice; } }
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
