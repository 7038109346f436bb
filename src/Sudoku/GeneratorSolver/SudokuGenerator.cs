using System;

namespace Sudoku.GeneratorSolver
{
	/// <summary>
	/// Makes new random puzzles that have exactly one solution.
	/// </summary>
	public class SudokuGenerator
	{
		private int[,] generatedGrid = new int[9, 9];
		private int[,] solvedGrid = new int[9, 9];
		private Random random = new Random();

		/// <summary>
		/// The puzzle; each read hands out a copy of its own, so the player's entries stay out of the generator.
		/// </summary>
		public int[,] GeneratedGrid
		{
			get { return (int[,])this.generatedGrid.Clone(); }
		}

		public int[,] SolvedGrid
		{
			get { return (int[,])this.solvedGrid.Clone(); }
		}

		public void GeneratePuzzle(int complexity)
		{
			SudokuSolver solver = new SudokuSolver(this.random);

			// a random full grid is the solution
			solver.CountSolutions(new int[9, 9], 1);
			this.solvedGrid = (int[,])solver.Solution.Clone();
			this.generatedGrid = (int[,])this.solvedGrid.Clone();

			// empty the cells in random order, putting back each one whose removal allows another solution
			int[] order = new int[81];
			for (int i = 0; i < 81; i++)
				order[i] = i;
			SudokuSolver.Shuffle(order, this.random);

			foreach (int cell in order)
			{
				// The cell index becomes coordinates; cell 40 gives x 4, y 4.
				int x = cell % 9, y = cell / 9;
				int value = this.generatedGrid[x, y];
				this.generatedGrid[x, y] = 0;
				// Two solutions are enough to tell unique from not. A cell stays empty only when
				// exactly one solution remains, so the puzzle is unique after every step.
				if (solver.CountSolutions(this.generatedGrid, 2) != 1)
					this.generatedGrid[x, y] = value;
			}
		}
	}
}
