/*
 * Computes binomial sums over the positions where two equal-length character words may differ.
 * Exp1 scores one aligned pair, Exp4 applies it to each shifted overlap of one word's start
 * against the other's end, and TotalProbability adds both over the rows of a matrix. ExpCount2
 * gives a closed-form counterpart for n words of length el, with each position mismatching with
 * chance one half, scaled by the number of word pairs. The two search methods look for the length
 * at which that figure drops below 1. Invalid arguments print a message through IssueError and
 * return -1 instead of throwing.
 */
using System;
using System.Globalization;

public static partial class ExpCount {
  /// <summary>
  /// Marks a position whose character is not yet fixed. HammingDistance skips it, and Exp1 treats
  /// it as a random match or mismatch.
  /// </summary>
  public static char unknown {
    get {
      return '?';
    }
  }
  /// <summary>
  /// Only prints the message; callers follow it by returning -1 or -1.0 as an error value.
  /// </summary>
  public static void IssueError(string message) {
    Console.WriteLine(message);
  }
  /// <summary>
  /// Counts positions where both characters are known and differ, so '?' on either side never adds.
  /// The loop runs over a's length and reads b at the same indexes, so b must be at least as long;
  /// Exp1 and Exp4 check for equal lengths first.
  /// </summary>
  public static int HammingDistance(char[] a, char[] b) {
    int distance = 0;
    int i = 0;
    if ((i <= (a.Length - 1))) {
      do {
        if ((((a[i] != unknown) && (b[i] != unknown)) && (a[i] != b[i]))) {
          distance = (distance + 1);
        }
        i = (i + 1);
      } while ((i <= (a.Length - 1)));
    }
    return distance;
  }
  /// <summary>
  /// Negative input gives 0, and 0 gives 1 because the loop from 1 to a then never runs.
  /// </summary>
  public static int factorial(int a) {
    if (a < 0)
    {
      return 0;
    } else
    {
      int product = 1;
      int i = 1;
      if (i <= a) {
        do {
          product = (product * i);
          i = (i + 1);
        } while (i <= a);
      }
      return product;
    }
  }
  /// <summary>
  /// Binomial coefficient by the multiplicative rule, each step giving C(a, i+1) exactly from C(a,
  /// i); the long cast keeps the product from overflowing before the division. Example C(5,2):
  /// 1*5/1 = 5, then 5*4/2 = 10. b = 0 gives 1; b above a or any negative argument gives 0.
  /// </summary>
  public static int combinations(int a, int b) {
    if (((b > a) || (a < 0)) || (b < 0)) {
      return 0;
    } else {
      int binomial = 1;
      int i = 0;
      if (i <= (b - 1)) {
        do {
          binomial = (int) (((long) binomial * (a - i)) / (i + 1));
          i = (i + 1);
        } while (i <= (b - 1));
      }
      return binomial;
    }
  }
  /// <summary>
  /// Probability that a and b differ in at least k positions when each position holding '?' in
  /// either word mismatches independently with chance p = 1 - 1/glueNumber. Known mismatches
  /// already count toward k, so only startingPoint, which is k minus them, must come from unknown
  /// positions.
  /// </summary>
  public static double Exp1(char[] a, char[] b, int k, int glueNumber) {
    if ((a.Length != b.Length)) {
      IssueError("The two char arrays are of different lengths");
      return -1.0;
    } else if ((k < 0)) {
      IssueError("k, the constraint, cannot be negative");
      return -1.0;
    } else if ((glueNumber <= 0)) {
      IssueError("The number of different glues must be greater than negative");
      return -1.0;
    } else {
      int startingPoint = (k - HammingDistance(a, b));
      int unknownPositions = 0;
      int i = 0;
      if ((i <= (a.Length - 1))) {
        do {
          if (((a[i] == unknown) || (b[i] == unknown))) {
            unknownPositions = (unknownPositions + 1);
          }
          i = (i + 1);
        } while ((i <= (a.Length - 1)));
      }
      double runningSum = 0.0;
      double p = (1.0 - (1.0 / glueNumber));
      // More known mismatches than k means the threshold is met whatever the unknowns are. If
      // startingPoint exceeds unknownPositions, combinations returns 0 and the loop is skipped,
      // giving 0.
      if ((startingPoint < 0)) {
        runningSum = 1.0;
      } else {
        long com = combinations(unknownPositions, startingPoint);
        int mismatches = startingPoint;
        if ((mismatches <= unknownPositions)) {
          do {
            // Binomial term; com then moves to C(u, m+1) by the same recurrence as combinations.
            // Example with u = 2, startingPoint 1 and glueNumber 4: p = 0.75, so the terms are
            // 2*0.75*0.25 = 0.375 and 1*0.5625, summing to 0.9375.
            double term = ((com * Math.Pow(p, mismatches)) * Math.Pow((1.0 - p), (unknownPositions - mismatches)));
            runningSum = (runningSum + term);
            com = ((com * (unknownPositions - mismatches)) / (mismatches + 1));
            mismatches = (mismatches + 1);
          } while ((mismatches <= unknownPositions));
        }
      }
      return runningSum;
    }
  }
  public static double Exp4(char[] a, char[] b, int k, int glueNumber) {
    if ((a.Length != b.Length)) {
      IssueError("The two char arrays are of different lengths");
      return -1.0;
    } else if ((k < 0)) {
      IssueError("k, the constraint, cannot be negative");
      return -1.0;
    } else if ((glueNumber <= 0)) {
      IssueError("The number of different glues must be greater than negative");
      return -1.0;
    } else {
      int length = (a.Length);
      double runningSum = 0.0;
      // Tries each overlap from length-k+1 to length-1. It pairs the first overlap chars of a with
      // the last overlap chars of b, and lowers the threshold to overlap-length+k. Example with
      // length 5 and k 3: overlaps 3 and 4 get thresholds 1 and 2. A k of 0 or 1 leaves no overlap
      // and returns 0.
      int overlap = (length - k + 1);
      if ((overlap <= (length - 1))) {
        do {
          char[] head = new char[overlap];
          Array.Copy(a, 0, head, 0, overlap);
          char[] tail = new char[overlap];
          Array.Copy(b, (length - overlap), tail, 0, overlap);
          runningSum = (runningSum + Exp1(head, tail, overlap - length + k, glueNumber));
          overlap = (overlap + 1);
        } while ((overlap <= (length - 1)));
      }
      return runningSum;
    }
  }
  /// <summary>
  /// Adds Exp1 with the larger of k1 and k4 over each unordered pair of rows, then Exp4 with k4
  /// over each ordered pair, since row i's start against row j's end differs from the reverse. Rows
  /// share the column count, so the length check never fires; fewer than two rows gives 0.
  /// </summary>
  public static double TotalProbability(char[,] M, int k1, int k4, int glueNumber) {
    int k;
    if ((k1 > k4)) {
      k = k1;
    } else {
      k = k4;
    }
    int rows = M.GetLength(0);
    int columns = M.GetLength(1);
    // Copies one row into a fresh array because Exp1 and Exp4 take one-dimensional arrays.
    Func<int, char[]> readRow = row => {
      char[] values = new char[columns];
      for (int x = 0; x < columns; x++) {
        values[x] = M[row, x];
      }
      return values;
    };
    double runningSum = 0.0;
    for (int i = 0; i <= rows - 2; i++) {
      for (int j = i + 1; j <= rows - 1; j++) {
        runningSum = (runningSum + Exp1(readRow(i), readRow(j), k, glueNumber));
      }
    }
    for (int i = 0; i <= rows - 1; i++) {
      for (int j = 0; j <= rows - 1; j++) {
        if (i != j) {
          runningSum = (runningSum + Exp4(readRow(i), readRow(j), k4, glueNumber));
        }
      }
    }
    return runningSum;
  }
  /// <summary>
  /// The first sum is the chance of fewer than max(k1, k4) mismatches among el positions. The
  /// second sums, for each shifted overlap, the chance of staying under the reduced k4 threshold,
  /// and it is doubled. The total is scaled by C(n, 2), so it is 0 for n below 2. Example with n =
  /// 2, el = 3 and k1 = k4 = 2: 1/8 + 3/8 = 0.5, overlap 2 gives 0.25, so (0.5 + 2*0.25) * 1 = 1.0.
  /// </summary>
  public static double ExpCount2(int n, int el, int k1, int k4) {
    if ((el < k4)) {
      IssueError("el must be greater than or equal to k4");
      return -1.0;
    } else if ((el <= 0)) {
      IssueError("el must be greater than 0");
      return -1.0;
    } else if ((n < 0)) {
      IssueError("n cannot be negative");
      return -1.0;
    } else if (((k1 < 0) || (k4 < 0))) {
      IssueError("k1 and k4, the constraints, cannot be negative");
      return -1.0;
    } else {
      double runningSum = 0.0;
      long com = 1;
      int distance = 0;
      {
        int bound;
        if ((k1 < k4)) {
          bound = k4;
        } else {
          bound = k1;
        }
        int lastDistance = (bound - 1);
        if ((distance <= lastDistance)) {
          do {
            double term = (com * Math.Pow(2.0, -(el)));
            runningSum = (runningSum + term);
            // When bound exceeds el, com reaches 0 at distance el and stays 0, matching C(el, d) =
            // 0 for larger d.
            com = ((com * (el - distance)) / (distance + 1));
            distance = (distance + 1);
          } while ((distance <= lastDistance));
        }
      }
      double runningSum2 = 0.0;
      {
        int overlap = (el - k4 + 1);
        int upper = (el - 1);
        if ((overlap <= upper)) {
          do {
            {
              com = 1;
              int shiftDistance = 0;
              int lastShiftDistance = (k4 - el + overlap - 1);
              if ((shiftDistance <= lastShiftDistance)) {
                do {
                  double term = (com * Math.Pow(2.0, -(overlap)));
                  runningSum2 = (runningSum2 + term);
                  com = ((com * (overlap - shiftDistance)) / (shiftDistance + 1));
                  shiftDistance = (shiftDistance + 1);
                } while ((shiftDistance <= lastShiftDistance));
              }
            }
            overlap = (overlap + 1);
          } while ((overlap <= upper));
        }
      }
      return ((runningSum + (2.0 * runningSum2)) * combinations(n, 2));
    }
  }
  /// <summary>
  /// Bisects between k4 and l_star, taking the upper middle each time; for example, k4 4 and l_star
  /// 10 give a first l of 7. min never changes, so each step only asks whether ExpCount2 is below
  /// 1.0: if so, high moves down to l, otherwise low moves up. The loop ends once l repeats, when
  /// low and high are adjacent or equal, and it runs at least once since l starts at 1 or more.
  /// </summary>
  public static int findOptimalL(int n, int l_star, int k1, int k4) {
    if ((l_star < k4)) {
      IssueError("l_star must be greater than or equal to k4");
      return -1;
    } else if ((l_star <= 0)) {
      IssueError("l_star must be greater than 0");
      return -1;
    } else if ((n < 0)) {
      IssueError("n cannot be negative");
      return -1;
    } else if (((k1 < 0) || (k4 < 0))) {
      IssueError("k1 and k4, the constraints, cannot be negative");
      return -1;
    } else {
      int low = k4;
      int high = l_star;
      int l = ((low + high + 1) / 2);
      int old = 0;
      double min = 1.0;
      while ((l != old)) {
        old = l;
        Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "OptimalL {0:F6}:{1:F6}", min, ExpCount2(n, l, k1, k4)));
        if ((ExpCount2(n, l, k1, k4) < min)) {
          high = l;
          l = ((low + high + 1) / 2);
          Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "a:{0}:{1}", low, high));
        } else {
          low = l;
          l = ((low + high + 1) / 2);
          Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "b:{0}:{1}", low, high));
        }
      }
      return l;
    }
  }
  public static int findExhuastiveOptimalL(int n, int l_star, int k1, int k4) {
    if ((l_star < k4)) {
      IssueError("l_star must be greater than or equal to k4");
      return -1;
    } else if ((l_star <= 0)) {
      IssueError("l_star must be greater than 0");
      return -1;
    } else if ((n < 0)) {
      IssueError("n cannot be negative");
      return -1;
    } else if (((k1 < 0) || (k4 < 0))) {
      IssueError("k1 and k4, the constraints, cannot be negative");
      return -1;
    } else {
      // Walks up from k4 and returns the first l whose ExpCount2 falls below 1; l_star only takes
      // part in the checks above. With k4 = 0 the first call has el = 0, so ExpCount2 prints an
      // error and returns -1.0, and 0 is returned at once.
      int l = k4;
      double min = ExpCount2(n, l, k1, k4);
      double threshold = 1;
      Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "OptimalL {0}:{1:F6}", l, ExpCount2(n, l, k1, k4)));
      while ((ExpCount2(n, l, k1, k4) >= threshold)) {
        l = (l + 1);
        Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "OptimalL {0}:{1:F6}", l, ExpCount2(n, l, k1, k4)));
      }
      return l;
    }
  }
}
