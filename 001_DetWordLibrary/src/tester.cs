/*
 * Exposes tile data from DnaDesign.Nucleotides through static properties and builds a small
 * integer sequence.
 */
using System;

public static class tester {
  public static Tuple<char, char, char, char>[] TileSet
            {
    get {
      return (DnaDesign.Nucleotides.Bases);
      }
  }
  public static int TileSize {
    get
            {
            return (DnaDesign.Nucleotides.TileCount);
            }
  }
  public static int[] ExpCounting<TN, TL>(TN n, TL l, int k1, int k2) {
    Func<int, int> increment = value => value + 1;
    // The result depends only on k1 and k2: it holds 2 through k1*k2+1, so k1 = 2 and k2 = 3 give
    // 2 to 7. It is empty when the product is not positive.
    int[] range = new int[Math.Max(k1 * k2, 0)];
    for (int index = 0; index < range.Length; index++) {
      range[index] = index + 1;
    }
    int count = (range.Length);
    int[] result = new int[count];
    for (int index = 0; index < count; index++) {
      result[index] = increment(range[index]);
    }
    return (result);
  }
  public static int[] CheckE1 {
    get
              {
              return (DnaDesign.Nucleotides.Offsets);
              }
  }
}
