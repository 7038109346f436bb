/*
 * Converts puzzles between a 9x9 int grid, a boxed text layout, a bitmap of the grid control and a
 * binary-serialized PuzzleStruct. Grids are indexed [column, row], and zero marks an empty cell.
 * Text from GetPuzzleAsString parses back through ConvertFromString because the parser skips every
 * border character. Binary reads pass through a binder that limits which types may be created, and
 * any failure there becomes an Invalid puzzle instead of an exception.
 */
using System;
using System.Text;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Sudoku
{
	public class SudokuConversion
	{
		#region helper stuff

		private sealed class PuzzleBinder : SerializationBinder
		{
			public override Type BindToType(string assemblyName, string typeName)
			{
				Type type = Type.GetType(typeName + ", " + assemblyName);
				if (type == null || !IsAllowed(type))
					throw new SerializationException("Unexpected type in puzzle data: " + typeName);
				return type;
			}

			/// <summary>
			/// Accepts arrays by their element type, and generic types only from
			/// System.Collections.Generic in the core library with every argument allowed.
			/// Otherwise it accepts types from the puzzle's own assembly, primitives, enums,
			/// string, DateTime and decimal.
			/// </summary>
			private static bool IsAllowed(Type type)
			{
				if (type.IsArray)
					return IsAllowed(type.GetElementType());

				if (type.IsGenericType)
				{
					if (type.Assembly != typeof(object).Assembly || type.Namespace != "System.Collections.Generic")
						return false;
					foreach (Type arg in type.GetGenericArguments())
					{
						if (!IsAllowed(arg))
							return false;
					}
					return true;
				}

				return type.Assembly == typeof(PuzzleStruct).Assembly || type.IsPrimitive || type.IsEnum
					|| type == typeof(string) || type == typeof(DateTime) || type == typeof(decimal);
			}
		}

		#endregion

		public Bitmap GetPuzzleAsBitmap(SudokuGrid sudokugrid)
		{
			Bitmap bitmap = new Bitmap(sudokugrid.Width, sudokugrid.Height);
			sudokugrid.DrawToBitmap(bitmap, new Rectangle(0, 0, sudokugrid.Width, sudokugrid.Height));
			return bitmap;
		}


		/// <summary>
		/// Each row opens boxes with '|' at columns 0, 3 and 6 and ends with '|', so a row
		/// 5,3,0,0,7,0,0,0,0 prints as |53.|.7.|...|; a +---+---+---+ line precedes rows 0, 3 and 6
		/// and closes the grid.
		/// </summary>
		public string GetPuzzleAsString(int[,] puzzle)
		{
			StringBuilder strBuffer = new StringBuilder();

			for (int y = 0; y < 9; y++)
			{
				if (y == 0 || y == 3 || y == 6)
					strBuffer.Append("+---+---+---+" + "\r\n");

				if (y != 9)
				{
					for (int x = 0; x < 9; x++)
					{
						if (x == 0 || x == 3 || x == 6)
						{
							strBuffer.Append("|");
						}

						if (puzzle[x, y] == 0)
							strBuffer.Append(".");
						else
							strBuffer.Append(Convert.ToString(puzzle[x, y]));
					}
				}
				strBuffer.Append("|" + "\r\n");

			}
			strBuffer.Append("+---+---+---+" + "\r\n");
			return strBuffer.ToString();
		}

		public bool ConvertFromString(string strSudoku, out int[,] puzzle)
		{
			int currX = 0;
			int currY = 0;
			int loop = 0;
			UnicodeCategory type = UnicodeCategory.OtherSymbol;

			puzzle = new int[9, 9];
			char chr;
			System.CharEnumerator chn = strSudoku.GetEnumerator();
			chn.Reset();

			// Digits, spaces and dots fill cells left to right, top to bottom, and any other
			// character is skipped. Reading stops once row 8 is filled, so surplus trailing cells
			// are ignored.
			while (chn.MoveNext() && currY < 9)
			{
				chr = chn.Current;

				type = Char.GetUnicodeCategory(chr);

				if (type == UnicodeCategory.DecimalDigitNumber || chr == ' ' || chr == '.')
				{
					if (Char.IsNumber(chr))
					{
						puzzle[currX, currY] = int.Parse(chr.ToString());
					}
					else
					{
						puzzle[currX, currY] = 0;
					}

					currX++;
					if (currX > 8)
					{
						currX = 0;
						currY++;
					}
					loop++;
				}

			}

			// Short input, for example 80 cells, leaves a cleared grid and returns false.
			if (loop != 81)
			{
				for (currX = 0; currX < 9; currX++)
				{
					for (currY = 0; currY < 9; currY++)
					{
						puzzle[currX, currY] = 0;
					}
				}
			}

			return (loop == 81);
		}



		public bool CanConvertFromString(string strPuzzle)
		{
			int loop = 0;
			UnicodeCategory type = UnicodeCategory.OtherSymbol;

			char chr;

			System.CharEnumerator chn = strPuzzle.GetEnumerator();

			chn.Reset();
			// Counting stops at 83, and only exactly 81 cell characters pass, so unlike
			// ConvertFromString any surplus cell makes this return false.
			while (chn.MoveNext() && loop < 83)
			{
				chr = chn.Current;
				type = Char.GetUnicodeCategory(chr);
			
				if (type == UnicodeCategory.DecimalDigitNumber || chr == ' ' || chr == '.')
				{
					loop++;
				}
			}

			return (loop == 81);
		}

		public MemoryStream ConvertToBinaryStream(PuzzleStruct puzzle)
		{
			MemoryStream memstream = new MemoryStream();

			BinaryFormatter formatter = new BinaryFormatter();

			formatter.Serialize(memstream, puzzle);

			return memstream;
		}

		public PuzzleStruct ConvertFromBinaryStream(MemoryStream stream)
		{
			Object o = new Object();
			bool errored = false;
			PuzzleStruct puzzle = null;

			BinaryFormatter formatter = new BinaryFormatter();
			formatter.Binder = new PuzzleBinder();

			stream.Position = 0;

			try
			{
				o = formatter.Deserialize(stream);
			}
			catch (Exception)
			{
				errored = true;
			}

			if (!errored)
			{
				puzzle = (PuzzleStruct)o;
			}
			else
			{
				puzzle = new PuzzleStruct();
				puzzle.PuzzleMode = Enums.PuzzleModes.Invalid;
			}

			return puzzle;
		}
	}
}
