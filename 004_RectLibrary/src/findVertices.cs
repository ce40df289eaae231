/*
 * Finds the corner points of regions of equal values in an integer grid, giving each point as (row
 * boundary, column boundary), so a grid of R rows and C columns has points from (0, 0) to (R, C).
 * VertexFind visits each cell once in column-major order, with row = i % R and column = i / R. It
 * adds a point wherever values change along the four outer edges, wherever a 2x2 window holds
 * three equal cells and one different cell, and at each outer corner whose cell is 1.
 * ConcaveVertexFind repeats the 2x2 test but only accepts windows whose odd cell is 0, and
 * ConcaveFilter uses it to keep only the given points that are concave.
 */
using System;
using System.Linq;

namespace RectLibrary
{
    public static class findVertices
    {

        public static Tuple<int, int>[] VertexFind(int[,] matrix)
        {


            // Grows by one element per hit through Concat and ToArray, so points keep the order in
            // which the scan finds them.
            Tuple<int, int>[] vertices = new Tuple<int, int>[0];



            // Each i stands for the cell at row i % R and column i / R, where R = GetLength(0);
            // for example, with 3 rows, i = 5 is row 2, column 1.
            for (int i = 0; i <= matrix.Length - 1; i++)
            {

                //Up/down search ***********************************************************************
                if (i < matrix.GetLength(0) - 1)
                {
                    // Walks down the first column; a change between rows i and i+1 puts a point on
                    // the left edge at row boundary i+1.
                    if (matrix[i, 0] != matrix[i + 1, 0])
                    {
                        vertices = vertices.Concat(new[] { new Tuple<int, int>(i + 1, 0) }).ToArray();

                    }

                }

                // True once per column except the last: i is a top-row cell, and a change against
                // the top cell of the next column gives a top-edge point at column boundary col+1.
                if (i % matrix.GetLength(0) == 0 && i < matrix.Length - (matrix.GetLength(0)))
                {
                    if (matrix[0, i / matrix.GetLength(0)] != matrix[0, (i / matrix.GetLength(0)) + 1])
                    {
                        vertices = vertices.Concat(new[] { new Tuple<int, int>(0, (i / matrix.GetLength(0)) + 1) }).ToArray();

                    }
                }

                // Same test along the bottom row, so the point sits on row boundary R.
                if (i % matrix.GetLength(0) == matrix.GetLength(0) - 1 && i < matrix.Length - (matrix.GetLength(0)))
                {
                    if (matrix[matrix.GetLength(0) - 1, i / matrix.GetLength(0)] != matrix[matrix.GetLength(0) - 1, (i / matrix.GetLength(0)) + 1])
                    {
                        vertices = vertices.Concat(new[] { new Tuple<int, int>((matrix.GetLength(0)), (i / matrix.GetLength(0)) + 1) }).ToArray();

                    }
                }

                // Selects last-column cells except the bottom one; for example, R = 3 and C = 4
                // give i = 9 and 10 (rows 0 and 1), each compared with the cell below and marked
                // at column boundary C.
                if (i > matrix.Length - (matrix.GetLength(0)) - 1 && i < matrix.Length - 1)
                {
                    if (matrix[i % matrix.GetLength(0), (matrix.Length / matrix.GetLength(0) - 1)] != matrix[(i % matrix.GetLength(0)) + 1, ((matrix.Length / matrix.GetLength(0) - 1))])
                    {
                        vertices = vertices.Concat(new[] { new Tuple<int, int>((i % matrix.GetLength(0)) + 1, ((matrix.Length / matrix.GetLength(0)))  ) }).ToArray();

                    }

                }



                // Minimum / Maximum Value Vertex Search   +++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
               

                    if (i % matrix.GetLength(0) != matrix.GetLength(0) - 1 && i < matrix.Length - matrix.GetLength(0) - 1)
                    {
                        // a is the current cell, b the one below, c the one to the right and d the
                        // one diagonally below-right; the guard skips the last row and last column
                        // so the window stays inside the grid.
                        int a = matrix[i % matrix.GetLength(0), i / matrix.GetLength(0)];
                        int b = matrix[(i % matrix.GetLength(0)) + 1, i / matrix.GetLength(0)];
                        int c = matrix[i % matrix.GetLength(0), i / matrix.GetLength(0) + 1];
                        int d = matrix[(i % matrix.GetLength(0)) + 1, i / matrix.GetLength(0) + 1];
                         
                        // One cell differing from three equal ones marks a corner at the window's
                        // shared centre (row+1, col+1), while two-and-two splits and uniform
                        // windows add nothing; for example, a=b=c=0 and d=1 at row 0, column 0 add
                        // (1, 1).
                        if (a == b && b == c && c != d)
                        {

                            vertices = vertices.Concat(new[] { new Tuple<int, int>((i % matrix.GetLength(0) + 1), (i / matrix.GetLength(0) + 1)) }).ToArray();

                        }   


                        else if (a == b && b == d && d != c)
                        {

                            vertices = vertices.Concat(new[] { new Tuple<int, int>((i % matrix.GetLength(0) + 1), (i / matrix.GetLength(0) + 1)) }).ToArray();

                        }

                        else if (a == c && c == d && d != b)
                        {
                            vertices = vertices.Concat(new[] { new Tuple<int, int>((i % matrix.GetLength(0) + 1), (i / matrix.GetLength(0) + 1)) }).ToArray();
                        }

                        else if (b == c && c == d && d != a)
                        {
                            vertices = vertices.Concat(new[] { new Tuple<int, int>((i % matrix.GetLength(0) + 1), (i / matrix.GetLength(0) + 1)) }).ToArray();
                        }

                        
                    }


                //single pixel search ***********************************************************************
                    if (i == 0 && matrix[0, 0] == 1)
                    {
                        // No change test covers the four outer grid corners, so each is added only
                        // when its cell equals 1, at the single i that reaches that corner cell.
                        vertices = vertices.Concat(new[] { new Tuple<int, int>(0, 0) }).ToArray();

                    }

                    if (i == matrix.GetLength(0) - 1 && matrix[matrix.GetLength(0) - 1, 0] == 1)
                    {
                        vertices = vertices.Concat(new[] { new Tuple<int, int>((matrix.GetLength(0)), 0) }).ToArray();

                    }

                    if (i == matrix.Length - matrix.GetLength(0) && matrix[0, ((matrix.Length / matrix.GetLength(0)) - 1)] == 1)
                    {
                        vertices = vertices.Concat(new[] { new Tuple<int, int>(0, (matrix.Length / matrix.GetLength(0))) }).ToArray();

                    }

                    if (i == matrix.Length - 1 && matrix[(matrix.GetLength(0) - 1), ((matrix.Length / matrix.GetLength(0)) - 1)] == 1)
                    {
                        vertices = vertices.Concat(new[] { new Tuple<int, int>((matrix.GetLength(0)), (matrix.Length / matrix.GetLength(0) )) }).ToArray();

                    }
                

                
                
            }

            // Prints the list as [|(r, c); (r, c)|] before returning it.
            Console.WriteLine("vertices: {0} ", "[|" + string.Join("; ", vertices.Select(t => t.ToString())) + "|]");
            return vertices;
        }



        /// <summary>
        /// Keeps, in input order, each given point that ConcaveVertexFind also reports for the same
        /// matrix; duplicates in the input stay duplicated.
        /// </summary>
        public static Tuple<int, int>[] ConcaveFilter(int[,] matrix, Tuple<int, int>[] vertices)
        {

            Tuple<int, int>[] concave;


            concave = ConcaveVertexFind(matrix);
         
            // Joins the concave tuples' text, for example "(1, 1)(2, 3)"; because "(" appears only
            // at the start of each tuple and ")" only at its end, a Contains hit matches a whole
            // tuple rather than part of a number.
            String concaveText = concave.Aggregate("", (acc, tuple) => { return acc + tuple; });
        

           Tuple<int, int>[] filtered = new Tuple<int, int>[0];

            for (int i = 0; i < vertices.Length; i++)
            {
                if (concaveText.Contains(vertices[i].ToString()))
                {
                    filtered = filtered.Concat(new[] { vertices[i] }).ToArray();
                }
            }

            return filtered;
        }



        /// <summary>
        /// Returns interior points where three cells of a 2x2 window share a value and the fourth
        /// is 0; in a 0/1 grid that means three 1s around one 0, an inward corner of the 1-region.
        /// Border points are never produced, so ConcaveFilter drops every edge and outer-corner
        /// point.
        /// </summary>
        public static Tuple<int, int>[] ConcaveVertexFind(int[,] matrix) 
        {
            Tuple<int, int>[] vertices = new Tuple<int, int>[0];



            // The upper bound Length - R - 1 stops before the last column, and the check below
            // skips the last row, so b, c and d always exist.
            for (int k = 0; k <= matrix.Length - matrix.GetLength(0) - 1; k++) 
            {
                if (k % matrix.GetLength(0) != matrix.GetLength(0) - 1)
                {


                    int a = matrix[k % matrix.GetLength(0), k / matrix.GetLength(0)];
                    int b = matrix[(k % matrix.GetLength(0)) + 1, k / matrix.GetLength(0)];
                    int c = matrix[k % matrix.GetLength(0), k / matrix.GetLength(0) + 1];
                    int d = matrix[k % matrix.GetLength(0) + 1, k / matrix.GetLength(0) + 1];


                    if ((a == b && b == c && c != d) && d == 0)   // the differing cell must be 0 for a concave point
                    {

                        vertices = vertices.Concat(new[] { new Tuple<int, int>((k % matrix.GetLength(0) + 1), (k / matrix.GetLength(0) + 1)) }).ToArray();

                    }

                
                    else if ((a == b && b == d && d != c) && c == 0)
                    {
                        vertices = vertices.Concat(new[] { new Tuple<int, int>((k % matrix.GetLength(0) + 1), (k / matrix.GetLength(0) + 1)) }).ToArray();
                    }

                  
                    else if ((a == c && c == d && d != b) && b == 0)
                    {

                        // For example, a=c=d=1 and b=0 at row 0, column 0: the cell below the
                        // start is the lone 0, and (1, 1) is added.
                        vertices = vertices.Concat(new[] { new Tuple<int, int>((k % matrix.GetLength(0) + 1), (k / matrix.GetLength(0) + 1)) }).ToArray();
                    }
                   
                    else if ((b == c && c == d && d != a) && a == 0)
                    {
                        vertices = vertices.Concat(new[] { new Tuple<int, int>((k % matrix.GetLength(0) + 1), (k / matrix.GetLength(0) + 1)) }).ToArray();
                    }




                }
            }
            // Points come out in column-major scan order, one per qualifying window.
            return vertices;
        }



    }
}
