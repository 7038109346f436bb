using System;

namespace Sudoku.GeneratorSolver
{
	/// <summary>
	/// Solves a puzzle by backtracking, always filling the empty cell with the fewest candidates first.
	/// </summary>
	public class SudokuSolver
	{
		public enum SolvingStatusEnum
		{
			NotSolved, PuzzleSolved, PuzzleUnsolvable, MultipleSolutions
		};

		private int[,] solution = new int[9, 9];
		private int[,] cells = null;
		private int solutionsFound = 0;
		private int solutionsWanted = 0;
		// when set, the candidates of a cell are tried in random order (used to generate new grids)
		private Random random = null;

		public int[,] Solution
		{
			get { return this.solution; }
		}

		public SudokuSolver()
		{
		}

		internal SudokuSolver(Random random)
		{
			this.random = random;
		}

		public SolvingStatusEnum SolvePuzzle(int[,] grid)
		{
			if (!SudokuValidations.IsGridValid(grid))
				return SolvingStatusEnum.PuzzleUnsolvable;

			// Stopping at two is enough to tell one solution from many.
			switch (CountSolutions(grid, 2))
			{
				case 0: return SolvingStatusEnum.PuzzleUnsolvable;
				case 1: return SolvingStatusEnum.PuzzleSolved;
				default: return SolvingStatusEnum.MultipleSolutions;
			}
		}

		/// <summary>
		/// Counts the solutions of the grid, stopping at the given number; the first one found is kept in Solution.
		/// </summary>
		internal int CountSolutions(int[,] grid, int maximum)
		{
			// Works on a copy, so the caller's grid is never changed.
			this.cells = (int[,])grid.Clone();
			this.solutionsFound = 0;
			this.solutionsWanted = maximum;
			Search();
			return this.solutionsFound;
		}

		private void Search()
		{
			// A start of 10 is above the 9 possible candidates, so the first empty cell found is
			// always taken.
			int bestX = -1, bestY = -1, bestCandidates = 0, bestCount = 10;

			for (int y = 0; y < 9; y++)
			{
				for (int x = 0; x < 9; x++)
				{
					if (this.cells[x, y] != 0)
						continue;

					int candidates = GetCandidates(x, y);
					int count = 0;
					for (int n = 1; n <= 9; n++)
					{
						if ((candidates & (1 << n)) != 0)
							count++;
					}
					// An empty cell with no candidates makes this branch dead, so it is abandoned
					// without trying any digit.
					if (count == 0)
						return;
					if (count < bestCount)
					{
						bestX = x;
						bestY = y;
						bestCandidates = candidates;
						bestCount = count;
					}
				}
			}

			if (bestX < 0)
			{
				// no empty cell left: this is a solution
				if (this.solutionsFound == 0)
					Array.Copy(this.cells, this.solution, this.cells.Length);
				this.solutionsFound++;
				return;
			}

			int[] digits = { 1, 2, 3, 4, 5, 6, 7, 8, 9 };
			if (this.random != null)
				Shuffle(digits, this.random);

			foreach (int digit in digits)
			{
				if ((bestCandidates & (1 << digit)) == 0)
					continue;

				this.cells[bestX, bestY] = digit;
				Search();
				// Once enough solutions are found, the search unwinds and leaves cells filled in.
				// That is harmless because cells is a scratch copy reset by CountSolutions.
				if (this.solutionsFound >= this.solutionsWanted)
					return;
			}
			// Empties the cell again so that the caller's next digit sees it blank.
			this.cells[bestX, bestY] = 0;
		}

		internal static void Shuffle(int[] values, Random random)
		{
			// Fisher-Yates shuffle: every order of the values is equally likely.
			for (int i = values.Length - 1; i > 0; i--)
			{
				int j = random.Next(i + 1);
				int swap = values[i];
				values[i] = values[j];
				values[j] = swap;
			}
		}

		/// <summary>
		/// Returns the digits (as bits 1 to 9) that the cell's column, row and block leave free.
		/// </summary>
		private int GetCandidates(int x, int y)
		{
			int used = 0;
			for (int i = 0; i < 9; i++)
			{
				// Cells hold 0 to 9, so empty cells set bit 0. The 0x3FE mask keeps only bits 1 to
				// 9.
				used |= 1 << this.cells[i, y];
				used |= 1 << this.cells[x, i];
				// Walks the 3x3 block; for x 4, y 7 the block starts at (3, 6).
				used |= 1 << this.cells[x / 3 * 3 + i % 3, y / 3 * 3 + i / 3];
			}
			return ~used & 0x3FE;
		}
	}
}
