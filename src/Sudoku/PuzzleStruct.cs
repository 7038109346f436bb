/*
 * Serializable state for one puzzle, made of four 9×9 arrays: the clues, the player's working
 * grid, a solution grid and a per-cell status grid. SetPuzzle(int[,]) copies a grid into both the
 * working and starting grids and marks each clue cell Blocked. SetPredefinedPuzzle feeds it one of
 * the built-in grids. Loading by filename returns a new instance read by FileOperations and leaves
 * this one unchanged. HasSolution and GetHint read SolutionGrid, which nothing in this class
 * fills.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Sudoku
{
	[Serializable]
	public class PuzzleStruct
	{
		public int Complexity;
		public int[,] StartingGrid;
		public int[,] Grid;
		public int[,] SolutionGrid;
		public Sudoku.Enums.CellStatus[,] StatusGrid;
		public Sudoku.Enums.PuzzleModes PuzzleMode = Sudoku.Enums.PuzzleModes.Valid;
		public PuzzleStruct()
		{
			this.Grid = new int[9, 9];
			this.StartingGrid = new int[9, 9];
			this.SolutionGrid = new int[9, 9];
			this.StatusGrid = new Sudoku.Enums.CellStatus[9, 9];
		}
		public void Reset()
		{
			for (int iRow = 0; iRow < 9; iRow++)
			{
				for (int iCol = 0; iCol < 9; iCol++)
				{
					this.Grid[iRow, iCol] = 0;
					this.SolutionGrid[iRow, iCol] = 0;
					this.StartingGrid[iRow, iCol] = 0;
					this.StatusGrid[iRow, iCol] = Sudoku.Enums.CellStatus.Normal;
					this.PuzzleMode = Sudoku.Enums.PuzzleModes.Valid;
				}
			}
		}
		/// <summary>
		/// The result is a separate object, so the caller must keep the returned instance to see
		/// the loaded puzzle.
		/// </summary>
		public PuzzleStruct SetPuzzle(string strFilename)
		{
			return new FileOperations().ReadPuzzleFromFile(strFilename);
		}
		/// <summary>
		/// Non-zero cells become Blocked so the grid control refuses edits to them, and zero cells
		/// become Normal; SolutionGrid and PuzzleMode are left as they were.
		/// </summary>
		public void SetPuzzle(int[,] puzzle)
		{
			for (int iRow = 0; iRow < 9; iRow++)
				for (int iCol = 0; iCol < 9; iCol++)
				{
					this.Grid[iRow, iCol] = puzzle[iRow, iCol];
					this.StartingGrid[iRow, iCol] = puzzle[iRow, iCol];
					if (puzzle[iRow, iCol] == 0)
					{
						this.StatusGrid[iRow, iCol] = Sudoku.Enums.CellStatus.Normal;
					}
					else
					{
						this.StatusGrid[iRow, iCol] = Sudoku.Enums.CellStatus.Blocked;
					}
				}
		}
		/// <summary>
		/// Any value other than 1, 2 or 3 leaves temp all zeros, which gives an empty puzzle with
		/// every cell Normal.
		/// </summary>
		public void SetPredefinedPuzzle(byte puzzle)
		{
			int[,] temp = new int[9, 9];
			int[,] grid1 = new int[,] {{4, 0, 3, 0, 0, 8, 0, 0, 0},
						   {9, 2, 0, 0, 0, 0, 1, 0, 6},
						   {0, 0, 0, 0, 0, 6, 0, 0, 0},
						   {5, 0, 6, 0, 2, 0, 0, 0, 0},
						   {0, 4, 0, 3, 0, 1, 0, 2, 0},
						   {0, 0, 0, 0, 7, 0, 9, 0, 8},
						   {0, 0, 0, 7, 0, 0, 0, 0, 0},
						   {3, 0, 5, 0, 0, 0, 0, 1, 2},
						   {0, 0, 0, 1, 0, 0, 5, 0, 9}};
			int[,] grid2 = new int[,] {{0, 0, 2, 4, 0, 8, 5, 7, 0},
						   {0, 0, 0, 0, 7, 0, 4, 8, 0},
						   {0, 8, 0, 5, 2, 0, 0, 0, 0},
						   {7, 4, 3, 9, 0, 0, 0, 0, 0},
						   {2, 6, 0, 0, 8, 0, 0, 9, 4},
						   {0, 0, 0, 0, 0, 4, 2, 5, 7},
						   {0, 0, 0, 0, 1, 5, 0, 3, 0},
						   {0, 2, 1, 0, 6, 0, 0, 0, 0},
						   {0, 5, 8, 3, 0, 7, 6, 0, 0}};
			switch (puzzle)
			{
				case 1:
					Array.Copy(grid1, temp, grid1.Length);
					break;
				case 2:
					Array.Copy(grid2, temp, grid1.Length);
					break;
				case 3:
					Array.Copy(grid2, temp, grid1.Length);
					break;
				default:
					break;
			}
			this.SetPuzzle(temp);
		}
		/// <summary>
		/// Only promotes filled cells to Blocked and never unblocks empty ones, so values the
		/// player typed also become fixed.
		/// </summary>
		public void BlockCells()
		{
			for (int iCol = 0; iCol < 9; iCol++)
			{
				for (int iRow = 0; iRow < 9; iRow++)
				{
					if (this.Grid[iRow, iCol] != 0)
					{
						this.StatusGrid[iRow, iCol] = Sudoku.Enums.CellStatus.Blocked;
					}
				}
			}
		}
		/// <summary>
		/// Counts zero cells in Grid; visiting the whole 9×9 array in either index order gives the
		/// same total.
		/// </summary>
		public int GetBlankCellsCount()
		{
			int nEmptyCells = 0;
			for (int iRow = 0; iRow < 9; iRow++)
			{
				for (int iCol = 0; iCol < 9; iCol++)
				{
					if (this.Grid[iCol, iRow] == 0)
					{
						nEmptyCells++;
					}
				}
			}
			return nEmptyCells;
		}
		/// <summary>
		/// pCell.X is used as the first array index. The value is copied even when SolutionGrid
		/// still holds 0 there, and Solved status stops the grid control from accepting edits to
		/// that cell.
		/// </summary>
		public void GetHint(Point pCell)
		{
			this.Grid[pCell.X, pCell.Y] = this.SolutionGrid[pCell.X, pCell.Y];
			this.StatusGrid[pCell.X, pCell.Y] = Sudoku.Enums.CellStatus.Solved;
		}
		/// <summary>
		/// True only when all 81 solution cells are non-zero; it does not check that the values
		/// agree with Grid.
		/// </summary>
		public bool HasSolution()
		{
			int nSolutionCells = 0;
			for (int iRow = 0; iRow < 9; iRow++)
			{
				for (int iCol = 0; iCol < 9; iCol++)
				{
					if (this.SolutionGrid[iRow, iCol] != 0)
					{
						nSolutionCells++;
					}
				}
			}
			return (nSolutionCells == 81);
		}
	}
}
