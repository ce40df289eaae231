/*
 * Builds a set of words greedily, one cell at a time, in a character matrix whose rows are letter
 * positions and whose columns are words, and then renders it as HTML table rows. DetWords starts
 * with every cell set to unknown. For each cell it tries each glue in turn, writes it into the
 * shared matrix, scores the whole matrix with ExpCount.TotalPairProbability, and keeps the best
 * glue. The output methods call DetWords with the binary or DNA glue table and emit one row per
 * word. The DNA version first prints the matrix and runs the Hamming tester checks.
 */
using System;
using System.IO;
using App.Diagnostics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace App.Diagnostics
{
	internal static class GlueTables
	{
		internal static readonly char[] BinaryGlues;

		internal static readonly char[] DnaGlues;

		internal static int ReservedValue;

		static GlueTables()
		{
			BinaryGlues = new char[2] { '0', '1' };
			DnaGlues = new char[4] { 'A', 'T', 'C', 'G' };
		}
	}
}

public static partial class WordDesigner
{
	public const char unknown = ExpCount.unknown;

	/// <summary>
	/// Ignores both indices, so every cell of a new matrix starts as unknown and the scoring sees
	/// no choices made yet.
	/// </summary>
	[Serializable]
	internal class UnknownCellInitializer : OptimizedClosures.FSharpFunc<int, int, char>
	{
		internal UnknownCellInitializer()
		{
		}

		public override char Invoke(int i, int j)
		{
			return WordDesigner.unknown;
		}
	}

	/// <summary>
	/// Invoke writes glues[x] into the shared matrix before scoring it, so the cell keeps the last
	/// candidate tried until DetWords overwrites it.
	/// </summary>
	[Serializable]
	internal class GlueScoreFunction : FSharpFunc<int, double>
	{
		public int BasicConstraint;

		public int ShiftConstraint;

		public char[] glues;

		public char[,] Matrix;

		public int Row;

		public int Column;

		internal GlueScoreFunction(int k1, int k4, char[] glues, char[,] M, int i, int j)
		{
			this.BasicConstraint = k1;
			this.ShiftConstraint = k4;
			this.glues = glues;
			this.Matrix = M;
			this.Row = i;
			this.Column = j;
		}

		public override double Invoke(int x)
		{
			Matrix[Row, Column] = glues[x];
			return ExpCount.TotalPairProbability(Matrix, BasicConstraint, ShiftConstraint, glues.Length);
		}
	}

	/// <summary>
	/// Maps a word index to that column of the matrix, which holds one word across its l positions.
	/// </summary>
	[Serializable]
	internal class ColumnExtractor : FSharpFunc<int, char[]>
	{
		public char[,] Matrix;

		internal ColumnExtractor(char[,] M)
		{
			this.Matrix = M;
		}

		public override char[] Invoke(int i)
		{
			return utils.getColumn(i, Matrix);
		}
	}

	public static char[] BIN_GLUE_SET => GlueTables.BinaryGlues;

	public static char[] DNA_GLUE_SET => GlueTables.DnaGlues;

	public static char[,] DetWords(int n, int l, int k1, int k4, char[] glues)
	{
		// The matrix has l rows and n columns, so each column is one word of length l.
		var M = Array2DModule.Initialize<char>(l, n, new UnknownCellInitializer());
		for (var i = 0; i < l; i++)
		{
			for (var j = 0; j < n; j++)
			{
				var score = new GlueScoreFunction(k1, k4, glues, M, i, j);
				// Without this check an empty glue set would fail on glues[0] inside the first
				// Invoke.
				if (glues.Length == 0)
				{
					throw new ArgumentException(LanguagePrimitives.ErrorStrings.InputArrayEmptyString, "array");
				}

				var best = 0;
				var bestScore = score.Invoke(best);
				// The comparison is strict, so ties keep the lower index: scores 0.2, 0.5, 0.5,
				// 0.1 for A, T, C, G give T.
				for (var x = 1; x < glues.Length; x++)
				{
					var s = score.Invoke(x);
					if (s > bestScore)
					{
						bestScore = s;
						best = x;
					}
				}

				// This is required because the loop left the last glue tried in the cell, not the
				// best one.
				M[i, j] = glues[best];
			}
		}

		return M;
	}

	public static string outputDW(int n, int l, int k1, int k4)
	{
		var M = DetWords(n, l, k1, k4, BIN_GLUE_SET);
		var rows = "";
		for (var j = 0; j < M.GetLength(1); j++)
		{
			// A cell that is neither '0' nor '1' adds no td to the row.
			rows = rows + $"<tr><td>Word {j + 1}: &nbsp; </td>";
			for (var i = 0; i < M.GetLength(0); i++)
			{
				if (M[i, j] == '0')
				{
					rows = rows + "<td style=\"background-color: black; padding: .3em; color: white;\">" +
					       $"{'0'}" + "</td>";
				}
				else if (M[i, j] == '1')
				{
					rows = rows + "<td style=\"background-color: silver; padding: .3em; color: black;\">" +
					       $"{'1'}" + "</td>";
				}
			}

			rows = rows + "</tr>" + $"<tr><td>&nbsp;</td></tr>";
		}

		return rows;
	}

	public static string outputDWDNA(int n, int l, int k1, int k4)
	{
		var M = DetWords(n, l, k1, k4, DNA_GLUE_SET);
		var columns = new ColumnExtractor(M);
		// Holds the n words, each taken as a column of M.
		var mbox = new char[M.GetLength(1)][];
		for (var i = 0; i < mbox.Length; i++)
		{
			mbox[i] = columns.Invoke(i);
		}

		ExtraTopLevelOperators.PrintFormatLine<FSharpFunc<char[,], Unit>>(
				new PrintfFormat<FSharpFunc<char[,], Unit>, TextWriter, Unit, Unit, char[,]>("M: %A"))
			.Invoke(M);
		ExtraTopLevelOperators.PrintFormatLine<FSharpFunc<char[][], Unit>>(
				new PrintfFormat<FSharpFunc<char[][], Unit>, TextWriter, Unit, Unit, char[][]>("mbox: %A"))
			.Invoke(mbox);
		tester.testBasicHammingConstraint(mbox, k1);
		tester.testShiftingHammingConstraint(mbox, k4);
		var rows = "";
		for (var j = 0; j < mbox.Length; j++)
		{
			// Each word reads 3' to 5' from left to right.
			rows = rows + $"<tr><td>Word {j + 1}: &nbsp; 3'</td>";
			for (var c = 0; c < mbox[j].Length; c++)
			{
				if (mbox[j][c] == 'A')
				{
					rows = rows + "<td style=\"background-color: #5050ff; padding: .3em; color: black;\">" +
					       $"{'A'}" + "</td>";
				}
				else if (mbox[j][c] == 'C')
				{
					rows = rows + "<td style=\"background-color: #e00000; padding: .3em; color: black;\">" +
					       $"{'C'}" + "</td>";
				}
				else if (mbox[j][c] == 'T')
				{
					rows = rows + "<td style=\"background-color: #e6e600; padding: .3em; color: black;\">" +
					       $"{'T'}" + "</td>";
				}
				else if (mbox[j][c] == 'G')
				{
					rows = rows + "<td style=\"background-color: #00c000; padding: .3em; color: black;\">" +
					       $"{'G'}" + "</td>";
				}
			}

			rows = rows + $"<td>5'</td></tr>" + $"<tr><td>&nbsp;</td></tr>";
		}

		return rows;
	}
}
