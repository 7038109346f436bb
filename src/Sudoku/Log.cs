/*
 * Writes indented method entry and exit traces and grid dumps to the console. The shared static
 * Indent grows on each entry and shrinks on each exit, so calls must be paired to keep the nesting
 * aligned.
 */
using System;
using System.Text;

namespace Sudoku
{
	public class Log
	{
		private static int Indent = 0;

		public static void LogEntry(string strMethodName)
		{
			StringBuilder buffer = new StringBuilder();
			for (int i = 0; i < Indent; i++)
			{
				buffer.Append(' ');
				buffer.Append(' ');
			}
			Console.WriteLine(buffer.ToString() + "Entered...:" + strMethodName);
			Indent++;
		}

		public static void LogExit(string strMethodName)
		{
			StringBuilder buffer = new StringBuilder();
			// Decrementing before padding puts the exit line at the same depth as its entry.
			Indent--;
			for (int i = 0; i < Indent; i++)
			{
				buffer.Append(' ');
				buffer.Append(' ');
			}
			Console.WriteLine(buffer.ToString() + "Exited....:" + strMethodName);
		}

		public static void LogGrid(int[,] puzzle)
		{
			string strLog = "";
			if (puzzle != null)
			{
				for (int y = 0; y < 9; y++)
				{
					for (int x = 0; x < 9; x++)
					{
						strLog = strLog + "[" + Convert.ToString(puzzle[x, y]) + "]";
					}

					strLog += "\n";

				}
				Console.WriteLine(strLog);
			}
		}
	}
}
