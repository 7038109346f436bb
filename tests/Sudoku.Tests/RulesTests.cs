/*
 * Tests the solver, the clash check and the text conversion directly, without the form. The Grid
 * helper asserts that each string converts before it is used.
 */
using System;
using Sudoku.GeneratorSolver;
using Xunit;

namespace Sudoku.Tests
{
	public class RulesTests
	{
		static int[,] Grid(string cells)
		{
			int[,] grid;
			Assert.True(new SudokuConversion().ConvertFromString(cells, out grid));
			return grid;
		}

		[Fact]
		public void TheSolverTellsOneSolutionFromNoneOrSeveral()
		{
			SudokuSolver solver = new SudokuSolver();
			Assert.Equal(SudokuSolver.SolvingStatusEnum.PuzzleSolved, solver.SolvePuzzle(Grid(GameTests.Puzzle)));
			// When the answer is PuzzleSolved, Solution holds the grid found.
			Assert.Equal(Grid(GameTests.Solution), solver.Solution);

			// givens that clash
			Assert.Equal(SudokuSolver.SolvingStatusEnum.PuzzleUnsolvable, solver.SolvePuzzle(Grid("55" + GameTests.Puzzle.Substring(2))));
			// no clash, but the first cell can take no digit
			Assert.Equal(SudokuSolver.SolvingStatusEnum.PuzzleUnsolvable,
				solver.SolvePuzzle(Grid(".23456789" + "1........" + new string('.', 63))));
			// The counting stops at two solutions.
			Assert.Equal(SudokuSolver.SolvingStatusEnum.MultipleSolutions, solver.SolvePuzzle(Grid(new string('.', 81))));
		}

		[Fact]
		public void AGridIsValidOnlyWithoutClashesInRowsColumnsAndBlocks()
		{
			Assert.True(SudokuValidations.IsGridValid(Grid(GameTests.Solution)));
			Assert.True(SudokuValidations.IsGridValid(Grid(GameTests.Puzzle)));

			string empty = new string('.', 81);
			// Clash along the first row, (0,0) and (8,0).
			Assert.False(SudokuValidations.IsGridValid(Grid("1.......1" + empty.Substring(9))));
			// Index 72 is (0,8), a clash in the first column.
			Assert.False(SudokuValidations.IsGridValid(Grid("1" + empty.Substring(1, 71) + "1" + empty.Substring(73))));
			// Index 10 is (1,1), a clash only within the first block.
			Assert.False(SudokuValidations.IsGridValid(Grid("1........" + ".1......." + empty.Substring(18))));
		}

		[Fact]
		public void OnlyTextWith81CellsConvertsToAGrid()
		{
			SudokuConversion conv = new SudokuConversion();
			int[,] grid;
			Assert.False(conv.ConvertFromString(GameTests.Puzzle.Substring(1), out grid));
			// A failed conversion still gives an all-blank grid.
			Assert.Equal(new int[9, 9], grid);
			Assert.False(conv.CanConvertFromString(GameTests.Puzzle + "1"));
			// Text written by GetPuzzleAsString converts back.
			Assert.True(conv.CanConvertFromString(conv.GetPuzzleAsString(Grid(GameTests.Puzzle))));
		}
	}
}
