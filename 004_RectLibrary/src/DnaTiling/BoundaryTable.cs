/*
 * Builds a fixed table of 16 integer pairs once, in the static constructor, and exposes it through
 * BoundaryPath. Each pair differs from the next by one unit in exactly one coordinate, and the
 * last entry steps back to the first. The table therefore traces a closed unit-step loop whose
 * coordinates all lie between 0 and 4.
 */
namespace DnaTiling
{
  internal static class BoundaryTable
  {
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly System.Tuple<int, int>[] BoundaryPath;
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static int ScratchCount;
    
    static BoundaryTable() {
      // The local array is filled completely and only then assigned, because the readonly field
      // can be set only in this constructor.
      System.Tuple<int, int>[] path = new System.Tuple<int, int>[16];
      path[0] = new System.Tuple<int, int>(0, 2);
      path[1] = new System.Tuple<int, int>(0, 3);
      path[2] = new System.Tuple<int, int>(1, 3);
      path[3] = new System.Tuple<int, int>(1, 4);
      path[4] = new System.Tuple<int, int>(2, 4);
      path[5] = new System.Tuple<int, int>(3, 4);
      path[6] = new System.Tuple<int, int>(4, 4);
      path[7] = new System.Tuple<int, int>(4, 3);
      path[8] = new System.Tuple<int, int>(4, 2);
      path[9] = new System.Tuple<int, int>(4, 1);
      path[10] = new System.Tuple<int, int>(3, 1);
      path[11] = new System.Tuple<int, int>(3, 0);
      path[12] = new System.Tuple<int, int>(2, 0);
      path[13] = new System.Tuple<int, int>(1, 0);
      path[14] = new System.Tuple<int, int>(0, 0);
      path[15] = new System.Tuple<int, int>(0, 1);
      BoundaryTable.BoundaryPath = path;
    }
  }
}
