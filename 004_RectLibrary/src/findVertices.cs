using System;
using System.Linq;

namespace RectLibrary
{
    public static class findVertices
    {

        public static Tuple<int, int>[] VertexFind(int[,] x)
        {


            Tuple<int, int>[] emptyArray = new Tuple<int, int>[0];



            for (int i = 0; i <= x.Length - 1; i++)
            {

                //Up/down search ***********************************************************************
                if (i < x.GetLength(0) - 1)
                {
                    if (x[i, 0] != x[i + 1, 0])
                    {
                        emptyArray = emptyArray.Concat(new[] { new Tuple<int, int>(i + 1, 0) }).ToArray();

                    }

                }

                if (i % x.GetLength(0) == 0 && i < x.Length - (x.GetLength(0)))
                {
                    if (x[0, i / x.GetLength(0)] != x[0, (i / x.GetLength(0)) + 1])
                    {
                        emptyArray = emptyArray.Concat(new[] { new Tuple<int, int>(0, (i / x.GetLength(0)) + 1) }).ToArray();

                    }
                }

                if (i % x.GetLength(0) == x.GetLength(0) - 1 && i < x.Length - (x.GetLength(0)))
                {
                    if (x[x.GetLength(0) - 1, i / x.GetLength(0)] != x[x.GetLength(0) - 1, (i / x.GetLength(0)) + 1])
                    {
                        emptyArray = emptyArray.Concat(new[] { new Tuple<int, int>((x.GetLength(0)), (i / x.GetLength(0)) + 1) }).ToArray();

                    }
                }

                if (i > x.Length - (x.GetLength(0)) - 1 && i < x.Length - 1)
                {
                    if (x[i % x.GetLength(0), (x.Length / x.GetLength(0) - 1)] != x[(i % x.GetLength(0)) + 1, ((x.Length / x.GetLength(0) - 1))])
                    {
                        emptyArray = emptyArray.Concat(new[] { new Tuple<int, int>((i % x.GetLength(0)) + 1, ((x.Length / x.GetLength(0)))  ) }).ToArray();

                    }

                }



                // Minimum / Maximum Value Vertex Search   +++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
               

                    if (i % x.GetLength(0) != x.GetLength(0) - 1 && i < x.Length - x.GetLength(0) - 1)
                    {
                        int smallNumber = x[i % x.GetLength(0), i / x.GetLength(0)];
                        int b = x[(i % x.GetLength(0)) + 1, i / x.GetLength(0)];
                        int c = x[i % x.GetLength(0), i / x.GetLength(0) + 1];
                        int d = x[(i % x.GetLength(0)) + 1, i / x.GetLength(0) + 1];
                         
                        if (smallNumber == b && b == c && c != d)
                        {

                            emptyArray = emptyArray.Concat(new[] { new Tuple<int, int>((i % x.GetLength(0) + 1), (i / x.GetLength(0) + 1)) }).ToArray();

                        }   


                        else if (smallNumber == b && b == d && d != c)
                        {

                            emptyArray = emptyArray.Concat(new[] { new Tuple<int, int>((i % x.GetLength(0) + 1), (i / x.GetLength(0) + 1)) }).ToArray();

                        }

                        else if (smallNumber == c && c == d && d != b)
                        {
                            emptyArray = emptyArray.Concat(new[] { new Tuple<int, int>((i % x.GetLength(0) + 1), (i / x.GetLength(0) + 1)) }).ToArray();
                        }

                        else if (b == c && c == d && d != smallNumber)
                        {
                            emptyArray = emptyArray.Concat(new[] { new Tuple<int, int>((i % x.GetLength(0) + 1), (i / x.GetLength(0) + 1)) }).ToArray();
                        }

                        
                    }


                //single pixel search ***********************************************************************
                    if (i == 0 && x[0, 0] == 1)
                    {
                        emptyArray = emptyArray.Concat(new[] { new Tuple<int, int>(0, 0) }).ToArray();

                    }

                    if (i == x.GetLength(0) - 1 && x[x.GetLength(0) - 1, 0] == 1)
                    {
                        emptyArray = emptyArray.Concat(new[] { new Tuple<int, int>((x.GetLength(0)), 0) }).ToArray();

                    }

                    if (i == x.Length - x.GetLength(0) && x[0, ((x.Length / x.GetLength(0)) - 1)] == 1)
                    {
                        emptyArray = emptyArray.Concat(new[] { new Tuple<int, int>(0, (x.Length / x.GetLength(0))) }).ToArray();

                    }

                    if (i == x.Length - 1 && x[(x.GetLength(0) - 1), ((x.Length / x.GetLength(0)) - 1)] == 1)
                    {
                        emptyArray = emptyArray.Concat(new[] { new Tuple<int, int>((x.GetLength(0)), (x.Length / x.GetLength(0) )) }).ToArray();

                    }
                

                
                
            }

            Console.WriteLine("vertices: {0} ", "[|" + string.Join("; ", emptyArray.Select(t => t.ToString())) + "|]");
            return emptyArray;
        }



        public static Tuple<int, int>[] ConcaveFilter(int[,] x, Tuple<int, int>[] a)
        {

            Tuple<int, int>[] c;


            c = ConcaveVertexFind(x);
         
            String d = c.Aggregate("", (acc, tuple) => { return acc + tuple; });
        

           Tuple<int, int>[] b = new Tuple<int, int>[0];

            for (int i = 0; i < a.Length; i++)
            {
                if (d.Contains(a[i].ToString()))
                {
                    b = b.Concat(new[] { a[i] }).ToArray();
                }
            }

            return b;
        }



        public static Tuple<int, int>[] ConcaveVertexFind(int[,] x) 
        {
            Tuple<int, int>[] emptyArray = new Tuple<int, int>[0];



            for (int k = 0; k <= x.Length - x.GetLength(0) - 1; k++) 
            {
                if (k % x.GetLength(0) != x.GetLength(0) - 1)
                {


                    int a = x[k % x.GetLength(0), k / x.GetLength(0)];
                    int b = x[(k % x.GetLength(0)) + 1, k / x.GetLength(0)];
                    int c = x[k % x.GetLength(0), k / x.GetLength(0) + 1];
                    int d = x[k % x.GetLength(0) + 1, k / x.GetLength(0) + 1];


                    if ((a == b && b == c && c != d) && d == 0)   // the differing cell must be 0 for a concave point
                    {

                        emptyArray = emptyArray.Concat(new[] { new Tuple<int, int>((k % x.GetLength(0) + 1), (k / x.GetLength(0) + 1)) }).ToArray();

                    }

                
                    else if ((a == b && b == d && d != c) && c == 0)
                    {
                        emptyArray = emptyArray.Concat(new[] { new Tuple<int, int>((k % x.GetLength(0) + 1), (k / x.GetLength(0) + 1)) }).ToArray();
                    }

                  
                    else if ((a == c && c == d && d != b) && b == 0)
                    {

                        emptyArray = emptyArray.Concat(new[] { new Tuple<int, int>((k % x.GetLength(0) + 1), (k / x.GetLength(0) + 1)) }).ToArray();
                    }
                   
                    else if ((b == c && c == d && d != a) && a == 0)
                    {
                        emptyArray = emptyArray.Concat(new[] { new Tuple<int, int>((k % x.GetLength(0) + 1), (k / x.GetLength(0) + 1)) }).ToArray();
                    }




                }
            }
            return emptyArray;
        }



    }
}
