using System;
using System.Diagnostics;
using System.IO;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;


namespace DnaDesign
{
  internal static class Nucleotides
  {
    /// <summary>
    /// Holds exactly one tuple, the four base letters in the order A, G, C, T.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly Tuple<char, char, char, char>[] Bases;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly int TileCount;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly int[] Offsets;

    /// <summary>
    /// Not assigned here, so it starts at zero.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static int Counter;

    static Nucleotides()
    {
      var bases = new Tuple<char, char, char, char>[1];
      bases[0] = new Tuple<char, char, char, char>('A', 'G', 'C', 'T');
      Bases = bases;
      // Read once during type initialization, so it holds the tile set's length at that moment.
      TileCount = tester.TileSet.Length;
      int[] offsets;
      var first = "AGCCAGCT";
      var second = "GGCAGCGT";
      // Both literals are eight characters long, so this branch runs: it prints "hello" with no
      // newline and fills the offsets.
      if (first.Length == second.Length)
      {
        ExtraTopLevelOperators.PrintFormat<Unit>(new PrintfFormat<Unit, TextWriter, Unit, Unit, Unit>("hello"));
        // RangeInt32(0, 1, 2) means start 0, step 1 and inclusive end 2, which gives the array {0,
        // 1, 2}.
        offsets = SeqModule.ToArray<int>(Operators.CreateSequence<int>(Operators.OperatorIntrinsics.RangeInt32(0, 1, 2)));
      }
      else
      {
        ExtraTopLevelOperators.PrintFormatLine<Unit>(new PrintfFormat<Unit, TextWriter, Unit, Unit, Unit>("Exception: Strings are of different lengths"));
        offsets = new int[] { 0 };
      }
      Offsets = offsets;
    }
  }
}
