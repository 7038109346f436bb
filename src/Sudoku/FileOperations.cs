/*
 * Loads and saves puzzles, choosing the format by a case-insensitive SFS file extension: such
 * files hold a binary-serialized PuzzleStruct, and any other name holds the plain-text grid. Both
 * directions hand the conversion to SudokuConversion, so the boxed text written by
 * SavePuzzleToFile is the layout ReadPuzzleFromFile parses back.
 */
using System;
using System.IO;
using System.Text;

using Sudoku.Enums;

namespace Sudoku
{
	public class FileOperations
	{
		public PuzzleStruct ReadPuzzleFromFile(string strFilename)
		{
			PuzzleStruct puzzle = new PuzzleStruct();
			puzzle.Reset();

			//	if this is an sfs file open, store its contents, otherwise store as plain text

			if (strFilename.ToUpper().EndsWith("SFS"))
			{
				using (FileStream fstream = new FileStream(strFilename, FileMode.Open, FileAccess.Read))
				{
					// The whole file is copied into memory; ConvertFromBinaryStream rewinds the
					// stream itself, so the position left at the end after the write does no harm.
					MemoryStream mstream = new MemoryStream((int)fstream.Length);
					BinaryReader reader = new BinaryReader(fstream);

					byte [] buffer = reader.ReadBytes((int)fstream.Length);

					mstream.Write(buffer, 0, (int)fstream.Length);

					SudokuConversion conv = new SudokuConversion();
			
					puzzle = conv.ConvertFromBinaryStream (mstream);

					fstream.Close();
					mstream.Close();
					reader.Close();
				}
			}
			else
			{
				StreamReader sr = File.OpenText(strFilename);
				StringBuilder strBuf = new StringBuilder();
				string buffer = null;

				while ((buffer = sr.ReadLine()) != null)
				{
					// Lines are joined without separators; only digits, spaces and dots count as
					// cells, so line breaks and box borders drop out.
					strBuf.Append(buffer);
				}

				sr.Close();

				SudokuConversion conv = new SudokuConversion();
				// The success flag is ignored: on fewer than 81 cells the grid comes back all
				// zeros, and the validity check below sets the mode.
				conv.ConvertFromString(strBuf.ToString(), out puzzle.StartingGrid);

				if (SudokuValidations.IsGridValid(puzzle.StartingGrid))
				{
					Array.Copy(puzzle.StartingGrid, puzzle.Grid, puzzle.StartingGrid.Length);
					puzzle.BlockCells();
				}
				else
				{
					puzzle.PuzzleMode = PuzzleModes.Invalid;
				}
			}
			return puzzle;
		}

		public void SavePuzzleToFile(string strFilename, PuzzleStruct puzzle, FileMode mode)
		{
			MemoryStream mstream = new MemoryStream();
			
			using (FileStream fstream = new FileStream (strFilename, mode))
			{
				SudokuConversion conv = new SudokuConversion();
				//	if this is an sfs file store the whole game, otherwise the grid as plain text
				if (strFilename.ToUpper().EndsWith("SFS"))
					mstream = conv.ConvertToBinaryStream(puzzle);
				else
					mstream = new MemoryStream(Encoding.ASCII.GetBytes(conv.GetPuzzleAsString(puzzle.Grid)));
				mstream.WriteTo(fstream);

				fstream.Flush();
				fstream.Close();
			}
		}
	}
}
