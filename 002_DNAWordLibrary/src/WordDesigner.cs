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
			char[] array = new char[2] { '0', '1' };
			BinaryGlues = array;
			array = new char[4] { 'A', 'T', 'C', 'G' };
			DnaGlues = array;
		}
	}
}

public static partial class WordDesigner
{
	public const char unknown = ExpCount.unknown;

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
			var M = this.Matrix;
			M[Row, Column] = glues[x];
			return ExpCount.TotalPairProbability(M, BasicConstraint, ShiftConstraint, glues.Length);
		}
	}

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
		var M = Array2DModule.Initialize<char>(l, n, new UnknownCellInitializer());
		for (var i = 0; i < l; i++)
		{
			for (var j = 0; j < n; j++)
			{
				var score = new GlueScoreFunction(k1, k4, glues, M, i, j);
				if (glues.Length == 0)
				{
					throw new ArgumentException(LanguagePrimitives.ErrorStrings.InputArrayEmptyString, "array");
				}

				var best = 0;
				var bestScore = score.Invoke(best);
				for (var x = 1; x < glues.Length; x++)
				{
					var s = score.Invoke(x);
					if (s > bestScore)
					{
						bestScore = s;
						best = x;
					}
				}

				M[i, j] = glues[best];
			}
		}

		return M;
	}

	public static string outputDW(int n, int l, int k1, int k4)
	{
		var M = DetWords(n, l, k1, k4, BIN_GLUE_SET);
		var str = $"{M.GetLength(0)}";
		var str2 = $"{M.GetLength(1)}";
		var str3 = "";
		for (var j = 0; j < int.Parse(str2); j++)
		{
			str3 = str3 + $"<tr><td>Word {j + 1}: &nbsp; </td>";
			for (var i = 0; i < int.Parse(str); i++)
			{
				if (M[i, j] == '0')
				{
					str3 = str3 + "<td style=\"background-color: black; padding: .3em; color: white;\">" +
					       $"{'0'}" + "</td>";
				}
				else if (M[i, j] == '1')
				{
					str3 = str3 + "<td style=\"background-color: silver; padding: .3em; color: black;\">" +
					       $"{'1'}" + "</td>";
				}
			}

			str3 = str3 + "</tr>" + $"<tr><td>&nbsp;</td></tr>";
		}

		var str4 = str3;
		return $"{str4}";
	}

	public static string outputDWDNA(int n, int l, int k1, int k4)
	{
		var M = DetWords(n, l, k1, k4, DNA_GLUE_SET);
		var str = $"{M.GetLength(1)}";
		var columns = new ColumnExtractor(M);
		var array = new char[int.Parse(str)][];
		for (var i = 0; i < int.Parse(str); i++)
		{
			array[i] = columns.Invoke(i);
		}

		var m = array;
		ExtraTopLevelOperators.PrintFormatLine<FSharpFunc<char[,], Unit>>(
				new PrintfFormat<FSharpFunc<char[,], Unit>, TextWriter, Unit, Unit, char[,]>("M: %A"))
			.Invoke(M);
		ExtraTopLevelOperators.PrintFormatLine<FSharpFunc<char[][], Unit>>(
				new PrintfFormat<FSharpFunc<char[][], Unit>, TextWriter, Unit, Unit, char[][]>("mbox: %A"))
			.Invoke(m);
		tester.testBasicHammingConstraint(m, k1);
		tester.testShiftingHammingConstraint(m, k4);
		var str2 = $"{m.GetLength(0)}";
		var str3 = $"{m[0].GetLength(0)}";
		var str4 = "";
		for (var j = 0; j < int.Parse(str2); j++)
		{
			str4 = str4 + $"<tr><td>Word {j + 1}: &nbsp; 3'</td>";
			for (var c = 0; c < int.Parse(str3); c++)
			{
				if (m[j][c] == 'A')
				{
					str4 = str4 + "<td style=\"background-color: #5050ff; padding: .3em; color: black;\">" +
					       $"{'A'}" + "</td>";
				}
				else if (m[j][c] == 'C')
				{
					str4 = str4 + "<td style=\"background-color: #e00000; padding: .3em; color: black;\">" +
					       $"{'C'}" + "</td>";
				}
				else if (m[j][c] == 'T')
				{
					str4 = str4 + "<td style=\"background-color: #e6e600; padding: .3em; color: black;\">" +
					       $"{'T'}" + "</td>";
				}
				else if (m[j][c] == 'G')
				{
					str4 = str4 + "<td style=\"background-color: #00c000; padding: .3em; color: black;\">" +
					       $"{'G'}" + "</td>";
				}
			}

			str4 = str4 + $"<td>5'</td></tr>" + $"<tr><td>&nbsp;</td></tr>";
		}

		return $"{str4}";
	}
}
