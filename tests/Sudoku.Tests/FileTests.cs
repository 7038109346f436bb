/*
 * Tests saving and loading games with FileOperations, and the dialog that picks a file to load.
 * xUnit builds a new instance for each test. The constructor creates a temporary folder for that
 * test, and Dispose deletes the folder with its contents, so no test sees another test's files.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Sudoku.Enums;
using Xunit;

namespace Sudoku.Tests
{
	public class FileTests : IDisposable
	{
		/// <summary>
		/// The GUID in "N" format (32 digits, no hyphens) keeps each folder unique.
		/// </summary>
		readonly string folder = Path.Combine(Path.GetTempPath(), "sudoku-tests-" + Guid.NewGuid().ToString("N"));

		public FileTests()
		{
			Directory.CreateDirectory(folder);
		}

		public void Dispose()
		{
			Directory.Delete(folder, true);
		}

		/// <summary>The game as the form holds it: a loaded puzzle and one entry.</summary>
		PuzzleStruct Game(FormDriver d)
		{
			// In GameTests.Puzzle the third character is '.', so cell (2,0) is blank. Typing 4
			// there gives the saved game one player entry next to the givens.
			d.Paste(GameTests.Puzzle);
			d.Type(2, 0, Keys.D4);
			return d.Puzzle;
		}

		[Fact]
		public void SfsKeepsTheWholeGameAndTextKeepsTheDigits()
		{
			using (FormDriver d = new FormDriver())
			{
				PuzzleStruct game = Game(d);
				FileOperations files = new FileOperations();
				string sfs = Path.Combine(folder, "game.sfs"), txt = Path.Combine(folder, "game.txt");
				// CreateNew fails if the file already exists. The fresh folder guarantees it
				// doesn't. The two calls differ only in the path's extension.
				files.SavePuzzleToFile(sfs, game, FileMode.CreateNew);
				files.SavePuzzleToFile(txt, game, FileMode.CreateNew);

				PuzzleStruct saved = files.ReadPuzzleFromFile(sfs);
				Assert.Equal(PuzzleModes.Valid, saved.PuzzleMode);
				Assert.Equal(game.Grid, saved.Grid);
				Assert.Equal(game.StartingGrid, saved.StartingGrid);
				// The player's entry comes back as Normal, and the given 5 at (0,0) comes back as
				// Blocked. So the .sfs file keeps each cell's status, not just the digits.
				Assert.Equal(CellStatus.Normal, saved.StatusGrid[2, 0]);
				Assert.Equal(CellStatus.Blocked, saved.StatusGrid[0, 0]);
				// loading only reads: a game file that is open elsewhere for reading loads too
				using (new FileStream(sfs, FileMode.Open, FileAccess.Read, FileShare.Read))
					Assert.Equal(game.Grid, files.ReadPuzzleFromFile(sfs).Grid);

				// The text file holds the boxed grid drawing, and only its digits are compared on
				// reading.
				Assert.StartsWith("+---+", File.ReadAllText(txt));
				PuzzleStruct text = files.ReadPuzzleFromFile(txt);
				Assert.Equal(game.Grid, text.Grid);
			}
		}

		[Fact]
		public void ABrokenOrClashingFileIsInvalid()
		{
			FileOperations files = new FileOperations();
			string broken = Path.Combine(folder, "broken.sfs"), clashing = Path.Combine(folder, "clash.txt");
			File.WriteAllText(broken, "not a saved game");
			// Replacing the first two characters with "55" puts two 5s in the first row.
			File.WriteAllText(clashing, "55" + GameTests.Puzzle.Substring(2));

			Assert.Equal(PuzzleModes.Invalid, files.ReadPuzzleFromFile(broken).PuzzleMode);
			Assert.Equal(PuzzleModes.Invalid, files.ReadPuzzleFromFile(clashing).PuzzleMode);
		}

		[Fact]
		public void TheOpenDialogPreviewsTheSelectionAndHandsBackTheChosenFile()
		{
			using (FormDriver d = new FormDriver())
			{
				new FileOperations().SavePuzzleToFile(Path.Combine(folder, "game.sfs"), Game(d), FileMode.CreateNew);
				File.WriteAllText(Path.Combine(folder, "broken.sfs"), "not a saved game");
				Directory.CreateDirectory(Path.Combine(folder, "gone"));
				Directory.CreateDirectory(Path.Combine(folder, "sub"));
				string current = Directory.GetCurrentDirectory();
				// The dialog's folder field starts from the current directory, so this must come
				// before the dialog is built. The finally block restores it.
				Directory.SetCurrentDirectory(folder);

				Panel pnl = new Panel();
				SudokuPreview preview = new SudokuPreview();
				pnl.Controls.Add(preview);
				// The "*.sfs;" pattern ends in ';', and FillList skips the empty pattern that
				// split leaves.
				ComCtl.OpenFileDialog ofd = new ComCtl.OpenFileDialog("sfs", "", "Sudoku For Sure Files (*.sfs)\0*.sfs;\0All files (*.*)\0*.*\0\0", pnl, d.Form.Handle);
				// Binds the form's private handler by name, so the preview reacts to the selection
				// as it does in the program.
				ofd.SelectionChanged += (ComCtl.OpenFileDialog.SelectionChangedHandler)Delegate.CreateDelegate(
					typeof(ComCtl.OpenFileDialog.SelectionChangedHandler), d.Form, "ofd_SelectionChanged");
				try
				{
					((Form)ofd).Show();
					ListBox list = ofd.Controls.OfType<ListBox>().Single();
					// The list holds the way up first, then the sorted folders, then the sorted
					// files that match *.sfs.
					Assert.Equal(new object[] { "[..]", "[gone]", "[sub]", "broken.sfs", "game.sfs" }, list.Items.Cast<object>().ToArray());
					// FillList ends by reporting the folder itself, which the preview does not
					// read as a puzzle.
					Assert.Equal(SudokuPreview.GridPreviewModes.UnrecognizedFile, preview.PreviewMode);

					list.SelectedItem = "broken.sfs";
					Assert.Equal(SudokuPreview.GridPreviewModes.ErrorReadingFile, preview.PreviewMode);
					list.SelectedItem = "[sub]";
					Assert.Equal(SudokuPreview.GridPreviewModes.UnrecognizedFile, preview.PreviewMode);
					list.SelectedItem = "game.sfs";
					Assert.Equal(SudokuPreview.GridPreviewModes.PreviewingFile, preview.PreviewMode);

					// folders removed meanwhile are neither chosen as files nor listed
					Button ok = ofd.Controls.OfType<Button>().Single(b => b.Text == "OK");
					// With the folder deleted, the path is neither a directory nor a file, so OK
					// does nothing.
					Directory.Delete(Path.Combine(folder, "gone"));
					list.SelectedItem = "[gone]";
					ok.PerformClick();
					Assert.Null(ofd.ChosenFile);
					list.SelectedItem = "[sub]";
					ok.PerformClick();
					// OK has entered sub. Deleting it makes listing it throw an IOException.
					// Changing the filter lists it again, and only the way up remains.
					Directory.Delete(Path.Combine(folder, "sub"));
					ofd.Controls.OfType<ComboBox>().Single().SelectedIndex = 1;
					Assert.Equal(new object[] { "[..]" }, list.Items.Cast<object>().ToArray());

					// Going up returns to the test folder. OK on a file then sets ChosenFile and
					// closes.
					list.SelectedItem = "[..]";
					ok.PerformClick();
					list.SelectedItem = "game.sfs";
					ok.PerformClick();
					Assert.Equal(Path.Combine(folder, "game.sfs"), ofd.ChosenFile);
				}
				finally
				{
					ofd.Dispose();
					Directory.SetCurrentDirectory(current);
				}
			}
		}
	}
}
