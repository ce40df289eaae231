/*
 * Holds shared state for the tiling code. On first use of any member, the static constructor opens
 * and shows a console window, writes a header line, then builds three fixed, axis-aligned
 * rectangles as lists of corner points.
 */
using System;


namespace DnaTiling
{
    static class TileLayouts // container for stuff ...
    {
        internal static readonly consoleApp.consoleWindow Console;
        /// <summary>
        /// Each inner array lists four integer (x, y) corners in order around the rectangle's edge.
        /// </summary>
        internal static readonly Tuple<int, int>[][] Polygons;
        internal static int Index;

        // class initialiser
        static TileLayouts()
        {
            Console = new consoleApp.consoleWindow();

            Console.Show();
            Console.addText("RectLibrary console: \n---------------------------------------");

            // The rectangles span x 0–5 by y 0–4, x 0–5 by y 5–9, and x 6–9 by y 0–6, so none
            // overlap.
            Polygons = new Tuple<int, int>[3][]
            {
                new Tuple<int, int>[4]
                {
                    new Tuple<int, int>(0, 4),
                    new Tuple<int, int>(5, 4),
                    new Tuple<int, int>(5, 0),
                    new Tuple<int, int>(0, 0)
                },
                new Tuple<int, int>[4]
                {
                    new Tuple<int, int>(0, 9),
                    new Tuple<int, int>(5, 9),
                    new Tuple<int, int>(5, 5),
                    new Tuple<int, int>(0, 5)
                },
                new Tuple<int, int>[4]
                {
                    new Tuple<int, int>(6, 6),
                    new Tuple<int, int>(9, 6),
                    new Tuple<int, int>(9, 0),
                    new Tuple<int, int>(6, 0)
                }
            };
        }
    }
}
