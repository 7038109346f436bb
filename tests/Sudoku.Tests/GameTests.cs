/*
 * Drives the whole program through FormDriver: menus, keys typed into cells and the strip's
 * buttons. Each test checks the form's private puzzle, the grid's mode and the strip's message.
 * The puzzle strings give 81 cells row by row with '.' for a blank, so index y*9+x is cell (x,y).
 * Other test classes reuse them too.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Sudoku.ComCtl;
using Sudoku.Enums;
using Sudoku.GeneratorSolver;
using Sudoku.MessageStrip;
using Xunit;

namespace Sudoku.Tests
{
	public class GameTests
	{
		/// <summary>
		/// Its third cell is blank, so cell (2,0) takes the entries in these tests.
		/// </summary>
		internal const string Puzzle = "53..7....6..195....98....6.8...6...34..8.3..17...2...6.6....28....419..5....8..79";
		/// <summary>
		/// The one solution of Puzzle; its last digit, at (8,8), is 9.
		/// </summary>
		internal const string Solution = "534678912672195348198342567859761423426853791713924856961537284287419635345286179";
		// two 5s in the first row
		const string Clashing = "55..7....6..195....98....6.8...6...34..8.3..17...2...6.6....28....419..5....8..79";

		[Fact]
		public void StartShowsTheWelcomeAndAnEmptyGrid()
		{
			using (FormDriver d = new FormDriver())
			{
				Assert.Equal("Sudoku For Sure", d.Form.Text);
				Assert.Equal(MessagesEnum.Startup, d.Strip.Message);
				// Before any game, all 81 cells are blank.
				Assert.Equal(81, d.Puzzle.GetBlankCellsCount());
				Assert.True(d.Grid.Visible);
				Assert.False(d.Get<MenuItem>("mnuSolve").Enabled);
			}
		}

		[Fact]
		public void NewGivesAFreshPuzzleWithOneSolutionAndLockedGivens()
		{
			using (FormDriver d = new FormDriver())
			{
				d.Click("mnuNew");
				// Kept as a copy to compare with the puzzle of the next New.
				int[,] first = (int[,])d.Puzzle.StartingGrid.Clone();

				SudokuSolver solver = new SudokuSolver();
				// An independent solver must find exactly one solution, and it must match the one
				// the form holds.
				Assert.Equal(SudokuSolver.SolvingStatusEnum.PuzzleSolved, solver.SolvePuzzle(first));
				Assert.Equal(solver.Solution, d.Puzzle.SolutionGrid);
				for (int x = 0; x < 9; x++)
					for (int y = 0; y < 9; y++)
						Assert.Equal(first[x, y] != 0, d.Puzzle.StatusGrid[x, y] == CellStatus.Blocked);
				foreach (string menu in new string[] { "mnuSave", "mnuCopy", "mnuHint", "mnuSolve" })
					Assert.True(d.Get<MenuItem>(menu).Enabled, menu);

				d.Click("mnuNew");
				// This relies on two random puzzles being different.
				Assert.NotEqual(first, d.Puzzle.StartingGrid);
			}
		}

		[Fact]
		public void PlayPutsEntriesIntoThePuzzleButNotOverGivens()
		{
			using (FormDriver d = new FormDriver())
			{
				d.Paste(Puzzle);
				Assert.Equal(GridModes.EditingMode, d.Grid.GridMode);
				// the cursor starts on the first cell that can be changed
				Assert.Equal(new Point(2, 0), d.Grid.GetActiveCell());

				// The digit row, the numeric keypad and Delete each change the cell.
				d.Type(2, 0, Keys.D4);
				Assert.Equal(4, d.Puzzle.Grid[2, 0]);
				d.Type(2, 0, Keys.NumPad9);
				Assert.Equal(9, d.Puzzle.Grid[2, 0]);
				d.Type(2, 0, Keys.Delete);
				Assert.Equal(0, d.Puzzle.Grid[2, 0]);

				// a digit that clashes is marked
				d.Type(2, 0, Keys.D5);
				// A 5 at (2,0) repeats the given 5 at (0,0) in the same row. Both cells are
				// marked, and the given gets BlockedWithError.
				Assert.Equal(CellStatus.WithError, d.Puzzle.StatusGrid[2, 0]);
				Assert.Equal(CellStatus.BlockedWithError, d.Puzzle.StatusGrid[0, 0]);

				d.Type(0, 0, Keys.D1);
				// Typing over a given leaves its 5 in place.
				Assert.Equal(5, d.Puzzle.Grid[0, 0]);

				// the digit menu tells the value it replaces
				int previous = -1;
				// The handler records the value the menu replaced, which is the 5 typed earlier.
				d.Grid.GridEvent += (sender, e) => previous = e.PreviousValue;
				d.Grid.SetActiveCell(2, 0, true);
				d.Click("mnuNum4");
				Assert.Equal(4, d.Puzzle.Grid[2, 0]);
				Assert.Equal(5, previous);

				// the cursor finds a blank in the last column
				d.Paste(Solution.Substring(0, 8) + "." + Solution.Substring(9));
				// The only blank is at index 8, the last column of the first row, and the cursor
				// lands there.
				Assert.Equal(new Point(8, 0), d.Grid.GetActiveCell());
			}
		}

		[Fact]
		public void AFullGridEndsTheGameOnlyWhenItIsValid()
		{
			using (FormDriver d = new FormDriver())
			{
				// Only (8,8) is blank. A 5 fills the grid but clashes, so the game keeps going.
				d.Paste(Solution.Substring(0, 80) + ".");
				d.Type(8, 8, Keys.D5);
				Assert.Equal(MessagesEnum.SolvedIncoherently, d.Strip.Message);
				Assert.Equal(GridModes.EditingMode, d.Grid.GridMode);

				d.Type(8, 8, Keys.D9);
				Assert.Equal(MessagesEnum.SolvedSuccessfully, d.Strip.Message);
				// After the right 9, the game is over and Hint is turned off.
				Assert.False(d.Get<MenuItem>("mnuHint").Enabled);

				// the finished grid takes no more entries
				d.Type(8, 8, Keys.D1);
				// The finished grid ignores a new digit.
				Assert.Equal(9, d.Puzzle.Grid[8, 8]);
				Assert.Equal(MessagesEnum.SolvedSuccessfully, d.Strip.Message);
			}
		}

		[Fact]
		public void HintFillsTheActiveCellWithItsSolution()
		{
			using (FormDriver d = new FormDriver())
			{
				d.Click("mnuNew");
				// After New, the cursor rests on a blank cell.
				Point cell = d.Grid.GetActiveCell();
				Assert.Equal(0, d.Puzzle.Grid[cell.X, cell.Y]);

				d.Click("mnuHint");
				Assert.Equal(d.Puzzle.SolutionGrid[cell.X, cell.Y], d.Puzzle.Grid[cell.X, cell.Y]);
				Assert.Equal(CellStatus.Solved, d.Puzzle.StatusGrid[cell.X, cell.Y]);
				// The hinted digit is marked Solved and locked like a given.
				Assert.False(d.Grid.UserCanChangeCell(cell));
			}
		}

		[Fact]
		public void SolveAsksFirstAndThenShowsTheSolution()
		{
			using (FormDriver d = new FormDriver())
			{
				d.Paste(Puzzle);
				d.Click("mnuSolve");
				Assert.Equal(MessagesEnum.SolveByComputer, d.Strip.Message);
				// Answering No clears the question and leaves the game as it was.
				d.Press(ButtonsEnum.No);
				Assert.Equal(MessagesEnum.None, d.Strip.Message);
				Assert.Equal(GridModes.EditingMode, d.Grid.GridMode);

				d.Click("mnuSolve");
				d.Press(ButtonsEnum.Yes);
				Assert.Equal(GridModes.DisplaySolutionMode, d.Grid.GridMode);
				// Subtracting '0' turns the character into its digit.
				Assert.Equal(Solution[80] - '0', d.Puzzle.SolutionGrid[8, 8]);
				// After the solution is shown, the game can no longer be saved.
				Assert.False(d.Get<MenuItem>("mnuSave").Enabled);
			}
		}

		[Fact]
		public void APuzzleWithoutSolutionGivesNoHintAndIsNotSolved()
		{
			using (FormDriver d = new FormDriver())
			{
				// The clashing givens leave no solution, so Hint leaves cell (2,0) blank.
				d.Paste(Clashing);
				d.Click("mnuHint");
				Assert.Equal(MessagesEnum.NoHintAvailable, d.Strip.Message);
				Assert.Equal(0, d.Puzzle.Grid[2, 0]);

				d.Click("mnuSolve");
				d.Press(ButtonsEnum.Yes);
				Assert.Equal(MessagesEnum.UnableToSolvePuzzle, d.Strip.Message);
				Assert.Equal(GridModes.EditingMode, d.Grid.GridMode);

				// nor one with several solutions
				d.Paste("1" + new string('.', 80));
				d.Click("mnuSolve");
				d.Press(ButtonsEnum.Yes);
				Assert.Equal(MessagesEnum.UnableToSolvePuzzle, d.Strip.Message);
			}
		}

		[Fact]
		public void CopyPutsTheGridOnTheClipboardAndLoadTakesItBack()
		{
			using (FormDriver d = new FormDriver())
			{
				d.Click("mnuNew");
				int[,] grid = (int[,])d.Puzzle.Grid.Clone();
				d.Click("mnuCopy");
				// Copy writes the boxed drawing that GetPuzzleAsString makes.
				Assert.Equal(new SudokuConversion().GetPuzzleAsString(grid), Clipboard.GetText());
				Assert.StartsWith("+---+---+---+", Clipboard.GetText());

				d.Click("mnuNew");
				// Opening the submenu runs OnPopup, which turns the clipboard item on or off.
				d.Popup("mnuLoad");
				Assert.True(d.Get<MenuItem>("mnuLoadFromClipboard").Enabled);
				d.Click("mnuLoadFromClipboard");
				// Loading replaces the second New's puzzle with the copied grid.
				Assert.Equal(grid, d.Puzzle.Grid);
			}
		}

		[Fact]
		public void LoadFromClipboardIsOfferedOnlyForAGrid()
		{
			using (FormDriver d = new FormDriver())
			{
				// empty text, as another program can leave it, is read back as null data
				foreach (string text in new string[] { null, "", "not a sudoku" })
				{
					// Covers an emptied clipboard, empty text and text that is not a grid.
					if (text == null)
						Clipboard.Clear();
					else
						Clipboard.SetDataObject(new DataObject(DataFormats.Text, text));
					d.Popup("mnuLoad");
					Assert.False(d.Get<MenuItem>("mnuLoadFromClipboard").Enabled);
					// the command itself, as Ctrl+V reaches it before the submenu was first opened
					d.Click("mnuLoadFromClipboard");
					Assert.Equal(MessagesEnum.CanNotPaste, d.Strip.Message);
					Assert.Equal(GridModes.NoGameMode, d.Grid.GridMode);
				}
			}
		}

		[Fact]
		public void HelpReplacesTheGridUntilEscapeOrX()
		{
			using (FormDriver d = new FormDriver())
			{
				ComCtl.Help help = d.Get<ComCtl.Help>("SudokuHelp");
				d.Click("mnuHowToPlay");
				Assert.Equal(HelpContentsEnum.HelpRules, help.HelpContents);
				Assert.False(d.Grid.Visible);
				Assert.Equal(MessagesEnum.ExitHelp, d.Strip.Message);
				// The strip takes the focus so that Escape reaches it.
				Assert.True(d.Strip.Focused);
				FormDriver.KeyUp(d.Strip, Keys.Escape);
				Assert.Equal(HelpContentsEnum.HelpNone, help.HelpContents);
				Assert.True(d.Grid.Visible);

				d.Click("mnuAbout");
				Assert.Equal(HelpContentsEnum.HelpAbout, help.HelpContents);
				// The strip's X button closes the help like Escape does.
				d.Press(ButtonsEnum.X);
				Assert.Equal(HelpContentsEnum.HelpNone, help.HelpContents);
				Assert.True(d.Grid.Visible);
			}
		}

		[Fact]
		public void ExitAsksFirst()
		{
			using (FormDriver d = new FormDriver())
			{
				d.Click("mnuExit");
				Assert.Equal(MessagesEnum.Quitting, d.Strip.Message);
				Assert.True(d.Form.Visible);
				d.Press(ButtonsEnum.No);
				Assert.Equal(MessagesEnum.None, d.Strip.Message);
				Assert.True(d.Form.Visible);

				// Closing the window asks the same question. Yes lets the form close once pending
				// events run.
				d.Form.Close();
				d.Press(ButtonsEnum.Yes);
				Application.DoEvents();
				Assert.False(d.Form.Visible);
			}
		}
	}
}
