using System;
using System.IO;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using System.Linq;
using System.Collections.Generic;   // alternative to FSharpList, list
using System.Globalization;         // for number ToString formatting
using System.Diagnostics;
using DnaTiling;

public static partial class produceOutput
{

    // function for determining border color
    public static string detBorder(string border)
    {
        string color = "";

        // Only the first character decides the colour. An empty string throws
        // IndexOutOfRangeException, and any label not starting with A, B, F or N is drawn green.
        switch (border[0])
        {
            case 'A':
                color = "red";
                break;
            case 'B':
                color = "blue";
                break;
            case 'F':
                color = "gray";
                break;
            case 'N':
                color = "black";
                break;
            default:
                color = "green";
                break;
        }
        return color;
    } // end detBorder

    // generate complement for given an input
    public static char[] genComplement(char[] glueIn)
    {
        // Reverses first, then swaps bases, giving the reverse complement: "ACGG" becomes "CCGT".
        // Characters other than A, C, G, T are kept as they are.
        char[] glueComp = ArrayModule.Reverse(ArrayModule.Copy(glueIn));        // copy that can store comp
        for (int i = 0; i <= glueIn.Length - 1; i++)
        {
            if (glueComp[i] == 'A')
                glueComp[i] = 'T';
            else if (glueComp[i] == 'C')
                glueComp[i] = 'G';
            else if (glueComp[i] == 'T')
                glueComp[i] = 'A';
            else if (glueComp[i] == 'G')
                glueComp[i] = 'C';
        }
        return glueComp;
    }

    // function for creating tiles
    public static string[] createTable(char[,] finalB)
    {
        // Each column of finalB is one glue word, read top to bottom. The result has two rows per
        // word: index 2i is the word and 2i+1 its complement. wordtoGlue depends on this order.
        int m = finalB.GetLength(0);        // m = number of rows
        int n = finalB.GetLength(1);        // n = number of columns
        string[] currTable;
        string tableRow1;
        string tableRow2;
        currTable = new string[] { };

        // loop for going through all strands in current strand
        for (int i = 0; i <= n - 1; i++)
        {
            tableRow1 = "<tr><td>G" + (i + 1) + ": &nbsp; 3'</td>";
            tableRow2 = "<tr><td>G" + (i + 1) + "c: &nbsp; 3'</td>";

            char[] glue = ArrayModule.Initialize(m, FSharpFunc<int, char>.FromConverter(d => finalB[d, i]));  // picking glue strand from each column(d for dimension) for the current column A C T G C T where i is the current column
            char[] glueComp = genComplement(glue);  // calls function to copy and create a glue comp

            // loop for going through rows
            for (int j = 0; j <= m - 1; j++)
            {
                // A character other than A, C, G or T adds no cell, so that row comes out shorter.
                if (glue[j] == 'A')
                    tableRow1 += "<td style=\"background-color: #5050ff; padding: .3em; color: black;\">" + "A" + "</td>";
                else if (glue[j] == 'C')
                    tableRow1 += "<td style=\"background-color: #e00000; padding: .3em; color: black;\">" + "C" + "</td>";
                else if (glue[j] == 'T')
                    tableRow1 += "<td style=\"background-color: #e6e600; padding: .3em; color: black;\">" + "T" + "</td>";
                else if (glue[j] == 'G')
                    tableRow1 += "<td style=\"background-color: #00c000; padding: .3em; color: black;\">" + "G" + "</td>";
            }
            tableRow1 += "<td>5'</td></tr>";
            currTable = ArrayModule.Append(currTable, new string[] { tableRow1 });  //appends row 1 to current table

            // second table row
            for (int j = 0; j <= m - 1; j++)
            {
                if (glueComp[j] == 'A')
                    tableRow2 += "<td style=\"background-color: #5050ff; padding: .3em; color: black;\">" + "A" + "</td>";
                else if (glueComp[j] == 'C')
                    tableRow2 += "<td style=\"background-color: #e00000; padding: .3em; color: black;\">" + "C" + "</td>";
                else if (glueComp[j] == 'T')
                    tableRow2 += "<td style=\"background-color: #e6e600; padding: .3em; color: black;\">" + "T" + "</td>";
                else if (glueComp[j] == 'G')
                    tableRow2 += "<td style=\"background-color: #00c000; padding: .3em; color: black;\">" + "G" + "</td>";
            }
            tableRow2 += "<td>5'</td></tr>";
            currTable = ArrayModule.Append(currTable, new string[] { tableRow2 });  //appends row 2 to current table
        }
        return currTable;
    } // end createTable function

    // wordToglue
    public static string wordtoGlue(string glue, string[] classAglues, string[] classBglues, string[] classFglues)
    {
        string glueOut = "";
        if (glue[0] == 'A') // for aglues
        {
            int a;
            // All digits in the label are joined, so "A12c" gives 12 and reads classAglues[25]. A
            // number beyond the table throws IndexOutOfRangeException. An empty label throws at
            // glue[0], and a label starting with any other letter returns "".
            string gluenum = new string(glue.Where(c => char.IsDigit(c)).ToArray()); // for number part of glue
            a = Microsoft.FSharp.Core.LanguagePrimitives.ParseInt32(gluenum);
            if (glue[glue.Length - 1] == 'c') // for complement
                glueOut = classAglues[1 + a * 2];
            else
                glueOut = classAglues[a * 2];
        }
        else if (glue[0] == 'B')
        {
            int b;
            string gluenum = new string(glue.Where(c => char.IsDigit(c)).ToArray()); // for number part of glue
            b = Microsoft.FSharp.Core.LanguagePrimitives.ParseInt32(gluenum);
            if (glue[glue.Length - 1] == 'c') // for complement
                glueOut = classBglues[1 + b * 2];
            else
                glueOut = classBglues[b * 2];
        }
        else if (glue[0] == 'F')
        {
            int f;
            string gluenum = new string(glue.Where(c => char.IsDigit(c)).ToArray()); // for number part of glue
            f = Microsoft.FSharp.Core.LanguagePrimitives.ParseInt32(gluenum);
            if (glue[glue.Length - 1] == 'c') // for complement
                glueOut = classFglues[1 + f * 2];
            else
                glueOut = classFglues[f * 2];
        }
        else if (glue[0] == 'N')
        {
            glueOut = "<tr><td>No glue exists on this side.</td></tr>";
        }
        return glueOut;
    }

    /// <summary>
    /// Each tile row is [0] label, [1] x, [2] y, [3..6] glue labels for North, East, South, West.
    /// The statistics row must already be removed.
    /// </summary>
    public static string reportTiles(string[][] tiles, string[] classAglues, string[] classBglues, string[] classFglues)
    {
        // make a table
        string tileOut = "<h2>Tiles needed:</h2>";
        tileOut += "<table>";
        for (int i = 0; i < tiles.Length; i++)
        {
            // open a new row
            tileOut += "<tr style=\"margin-bottom: 10px;\">";
            // declare tile colors
            string tileColor = "<td style=\"border-bottom: thin solid black;\"><table><tr>\n\t<td style=\"border-top: 4px solid " + detBorder(tiles[i][3]);
            tileColor += "; border-right: 4px solid " + detBorder(tiles[i][4]);
            tileColor += "; border-bottom: 4px solid " + detBorder(tiles[i][5]);
            tileColor += "; border-left: 4px solid " + detBorder(tiles[i][6]);
            tileColor += "; padding: .3em; color: black;\">" + tiles[i][1] + "," + tiles[i][2] + "</td></tr></table></td>\n";

            // glue info
            string tileInfo = "<td style=\"border-bottom: thin solid black;\">"; // each cell should have the HTML necessary to generate it, plus glue info as text
            // j covers the four glue columns in North, East, South, West order.
            for (int j = 3; j <= 6; j++)
            {
                string tileSide = "";
                if (j == 3)
                    tileSide += "North: ";
                else if (j == 4)
                    tileSide += "East: ";
                else if (j == 5)
                    tileSide += "South: ";
                else if (j == 6)
                    tileSide += "West: ";

                string glueTable = "<table>";

                string glueOut = wordtoGlue(tiles[i][j], classAglues, classBglues, classFglues);

                glueTable += glueOut + "</table>";
                tileInfo += tileSide + glueTable;
            }
            //each row needs to have a new line
            tileInfo += "</td>";
            tileOut += ("\n" + tileColor + "\n" + tileInfo + "\n</tr>\n");
        }
        tileOut = tileOut + "</table>\n";
        return tileOut;
    }

    // tile map: one cell per grid position, top row (largest y) first, x left to right
    public static string produceTableMap(string[][] tiles)
    {
        // If the tile list is empty, Max throws InvalidOperationException.
        int[] xs = tiles.Select(t => LanguagePrimitives.ParseInt32(t[1])).ToArray();
        int[] ys = tiles.Select(t => LanguagePrimitives.ParseInt32(t[2])).ToArray();
        string mapOut = "<h2>Tile map:</h2>";
        mapOut += "<table>";
        for (int y = ys.Max(); y >= ys.Min(); y--)
        {
            mapOut += "<tr>";
            for (int x = xs.Min(); x <= xs.Max(); x++)
            {
                // This is a linear search for each grid position. If two tiles share a coordinate,
                // only the first is drawn.
                string[] tile = tiles.FirstOrDefault(t => LanguagePrimitives.ParseInt32(t[1]) == x && LanguagePrimitives.ParseInt32(t[2]) == y);
                if (tile == null)
                {
                    mapOut += "<td></td>";      // no tile at this position
                    continue;
                }
                string tileColor = "<td style=\"border-top: 4px solid " + detBorder(tile[3]);
                tileColor += "; border-right: 4px solid " + detBorder(tile[4]);
                tileColor += "; border-bottom: 4px solid " + detBorder(tile[5]);
                tileColor += "; border-left: 4px solid " + detBorder(tile[6]);
                tileColor += "; padding: .3em; color: black;\">" + tile[1] + "," + tile[2] + "</td>";
                mapOut += tileColor;
            }
            mapOut += "</tr>\n";
        }
        mapOut += "</table>\n";
        return mapOut;
    } // end produceTableMap

    // glue tables: row 2a is glue a, row 2a+1 its complement (as wordtoGlue reads them)
    public static string[] getAglues(int count, int length)
    {
        return createTable(WordDesigner.DetWords(count, length, 3, 3, WordDesigner.DNA_GLUE_SET));
    }

    /// <summary>
    /// This is the same call as getAglues; only the count and length passed differ between classes.
    /// </summary>
    public static string[] getBglues(int count, int length)
    {
        return createTable(WordDesigner.DetWords(count, length, 3, 3, WordDesigner.DNA_GLUE_SET));
    }

    public static string[] getFglues(int count, int length)
    {
        return createTable(WordDesigner.DetWords(count, length, 3, 3, WordDesigner.DNA_GLUE_SET));
    }

    public static string generateHeader
    {
        get { return HtmlTemplates.Header; }
    }

    public static string generateFooter
    {
        get { return HtmlTemplates.Footer; }
    }

    // XHTML function generation for final report
    public static string reportWrapper(string[][] tilesWithInfo, int lengthA, int lengthB, int lengthF)
    {
        tilingTools.conTextAdd("generating XHTML header and footer...\n");
        string header1 = generateHeader;
        string footer1 = generateFooter;

        tilingTools.conTextAdd("generating glue constants and reformatting tiles...");
        // reformat tilesWithInfo to remove the glueInfo from the final output
        int classA = Microsoft.FSharp.Core.LanguagePrimitives.ParseInt32(tilesWithInfo[tilesWithInfo.Length - 1][2]);
        tilingTools.conTextAdd("\tnumber of class A glues: " + classA);
        int classB = Microsoft.FSharp.Core.LanguagePrimitives.ParseInt32(tilesWithInfo[tilesWithInfo.Length - 1][4]);
        tilingTools.conTextAdd("\tnumber of class B glues: " + classB);                 // taken from tileswithInfo function has already figured it out, don't need to slice and parse
        int classF = Microsoft.FSharp.Core.LanguagePrimitives.ParseInt32(tilesWithInfo[tilesWithInfo.Length - 1][6]);
        tilingTools.conTextAdd("\tnumber of class F glues: " + classF);

        // Drops the statistics row; everything below works on the tiles alone.
        string[][] tilesDatOnly = ArrayModule.GetSubArray(tilesWithInfo, 0, tilesWithInfo.Length - 1);
        tilingTools.conTextAdd("generating tile map...");
        string tilemap1 = produceTableMap(tilesDatOnly);

        // recalculate glues, ultimately not as big a deal as not supplying the actual number
        // recalculation of glues to check complexity
        if (lengthA == 0 && lengthB == 0 && lengthF == 0)
        {
            int[] deltas = new int[] { 3, 3, 2 };
            int[] classInputs = new int[] { classA, classB, classF }; // corresponds to classification above

            int[] glueAmounts = ArrayModule.ZeroCreate<int>(3); // store our found values for glue requirements
            for (int i = 0; i < 3; i++)        // for each class
            {
                if (classInputs[i] == 0) continue;  // no glues of this class: length stays 0, no rows
                double c1 = FSvars.c1(deltas[i]);
                double c_star = FSvars.c_star(c1);
                double c2 = FSvars.c2(c1, c_star);
                int k = FSvars.k<int>(3, 3);
                int l = FSvars.l_star(classInputs[i], k, c1, c2); // for stage 1 of optimization (set class and k)

                glueAmounts[i] = ExpCount.findOptimalL(classInputs[i], l, 3, 3);
            }
            lengthA = glueAmounts[0];
            lengthB = glueAmounts[1];
            lengthF = glueAmounts[2];
        }

        tilingTools.conTextAdd("obtaining glues...");
        string[] glueClassA = getAglues(classA, lengthA);
        string[] glueClassB = getBglues(classB, lengthB);
        string[] glueClassF = getFglues(classF, lengthF);

        string glueReport = @"<div><h2>Glues Needed:</h2><h3>Class A Glues:</h3><table>" + String.Join("", glueClassA) + @"</table><h3>Class B Glues:</h3><table>" + String.Join("", glueClassB) + @"</table><h3>Class F Glues:</h3><table>" + String.Join("", glueClassF) + @"</table></div>";



        tilingTools.conTextAdd("generating tile report...\n");
        string tilingReport = reportTiles(tilesDatOnly, glueClassA, glueClassB, glueClassF);
        tilingTools.conTextAdd("assembling it all together...\n");
        // The file holds, in order: header, tile map, glue tables, tile list, footer.
        string outputfile = header1 + tilemap1 + glueReport + tilingReport + footer1;

        return outputfile;
    } // end reportWrapper function

    // output wrapper function
    public static void outputReport(string[][] tilesWithInfo, string filename, int lengthA, int lengthB, int lengthF)
    {
        var cg_time = Stopwatch.StartNew();

        // WriteAllText creates the file or overwrites it. The timing covers both building and
        // writing the report.
        File.WriteAllText(filename, reportWrapper(tilesWithInfo, lengthA, lengthB, lengthF)); // take entire output via reportWrapper and output it as a string
        cg_time.Stop();
        // InvariantCulture keeps '.' as the decimal separator whatever the machine locale.
        tilingTools.conTextAdd(">> Report generated in: " + cg_time.Elapsed.TotalMilliseconds.ToString(CultureInfo.InvariantCulture) + "milliseconds");
    }

} // end class produceOutput
