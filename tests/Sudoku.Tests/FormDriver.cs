using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Sudoku;
using Sudoku.MessageStrip;
using Xunit;

// Windows Forms under Mono crashes when tests run in parallel
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Sudoku.Tests
{
	/// <summary>
	/// Shows the program's main form and drives it through its own menus, keys and strip buttons.
	/// </summary>
	public sealed class FormDriver : IDisposable
	{
		/// <summary>
		/// These flags reach the form's private fields and the protected On... methods of controls.
		/// </summary>
		const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

		public readonly SudokuForm Form = new SudokuForm();

		public FormDriver()
		{
			Form.Show();
			// This lets the form finish showing before a test reads it.
			Application.DoEvents();
		}

		public T Get<T>(string field)
		{
			// The name must match a SudokuForm field exactly; otherwise GetField returns null and
			// this throws.
			return (T)typeof(SudokuForm).GetField(field, Private).GetValue(Form);
		}

		public PuzzleStruct Puzzle { get { return Get<PuzzleStruct>("puzzle"); } }
		public SudokuGrid Grid { get { return Get<SudokuGrid>("sudokuGrid1"); } }
		public SudokuMessage Strip { get { return Get<SudokuMessage>("sudokuMessage1"); } }

		public void Click(string menu)
		{
			Get<MenuItem>(menu).PerformClick();
			Application.DoEvents();
		}

		public void Popup(string menu)
		{
			// Calling the protected OnPopup runs the submenu's Popup handlers without opening the
			// menu.
			typeof(MenuItem).GetMethod("OnPopup", Private).Invoke(Get<MenuItem>(menu), new object[] { EventArgs.Empty });
		}

		public static void KeyUp(Control control, Keys key)
		{
			// Keys are delivered on release, through OnKeyUp.
			typeof(Control).GetMethod("OnKeyUp", Private).Invoke(control, new object[] { new KeyEventArgs(key) });
		}

		public void Type(int x, int y, Keys key)
		{
			Grid.SetActiveCell(x, y, true);
			KeyUp(Grid, key);
		}

		/// <summary>Clicks the strip's button of the given kind where it is drawn.</summary>
		public void Press(ButtonsEnum button)
		{
			foreach (SudokuMessage.ButtonStruct b in Strip.MessageButtons)
			{
				if (b.Type == button)
				{
					// The click lands one pixel inside the button's drawn shape, so it hits that
					// button.
					typeof(Control).GetMethod("OnMouseUp", Private).Invoke(Strip, new object[] {
						new MouseEventArgs(MouseButtons.Left, 1, b.Shape.X + 1, b.Shape.Y + 1, 0) });
					return;
				}
			}
			// This throws when the strip does not currently show a button of that kind.
			throw new InvalidOperationException("no " + button + " button on the strip");
		}

		/// <summary>Puts the text on the clipboard and loads it with Game > Load > From grid in clipboard.</summary>
		public void Paste(string text)
		{
			Clipboard.SetText(text);
			Click("mnuLoadFromClipboard");
		}

		public void Dispose()
		{
			Form.Dispose();
		}
	}
}
