using System;
using System.Drawing;
using System.Windows.Forms;

namespace Sudoku.ComCtl
{
	///<summary>
	///Enumaration of the texts the Help control can show.
	///</summary>
	public enum HelpContentsEnum
	{
		/// <summary>
		/// Each value is used as an index into Texts, so this order must match the order of the
		/// strings in Texts.
		/// </summary>
		HelpNone, HelpRules, HelpAbout
	};

	///<summary>
	///Control that shows the rules and how to play, or what the program is.
	/// HelpContents: Set/Get => text shown (HelpNone shows nothing)
	///</summary>
	public class Help : System.Windows.Forms.UserControl
	{
		private HelpContentsEnum helpContents = HelpContentsEnum.HelpNone;

		///<summary>
		///Texts, in the order of HelpContentsEnum.
		///</summary>
		private string[] Texts = new string[]{
			"",

			"How to play\n\n"
			+ "Fill the grid so that every row, every column and every 3x3 block holds each digit from 1 to 9 once. "
			+ "The gray digits are given and cannot be changed.\n\n"
			+ "F2 (Game > New) starts a new puzzle. Ctrl+O (Game > Load > From file...) opens a saved game or a puzzle file; "
			+ "Ctrl+V (Game > Load > From grid in clipboard) takes a grid of 81 cells from the clipboard. Game > Save... keeps the game.\n\n"
			+ "Click a cell or move with the arrow keys. Type 1-9 (or use the numeric keypad) to enter a digit, "
			+ "Delete or 0 to clear it; the mouse wheel cycles the value. A right click or the Apps key opens a menu of digits. "
			+ "Digits that clash are shown in red.\n\n"
			+ "Ctrl+H (Grid > Hint) fills the selected cell with its answer, in blue. Ctrl+Shift+S (Grid > Solve) shows the whole solution. "
			+ "Ctrl+C (Grid > Copy) copies the grid to the clipboard.\n\n"
			+ "Press ESC to leave this help.",

			"Sudoku For Sure\n\n"
			+ "A Sudoku game: it makes new puzzles that have exactly one solution, checks your entries, "
			+ "gives hints and shows the solution when you resign.\n\n"
			+ "Press ESC to leave."
		};

		///<summary>
		///Set/Get the text being currently shown.
		///</summary>
		public HelpContentsEnum HelpContents
		{
			get { return helpContents; }
			set
			{
				helpContents = value;
				// Repaints at once; assigning only the field would leave the old text on screen
				// until something else forces a paint.
				Invalidate();
			}
		}

		///<summary>
		///Paint Routine
		///</summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			// Text wraps inside a 16-pixel margin on every side; a 300x200 control draws into a
			// 268x168 rectangle. HelpNone draws the empty first string.
			e.Graphics.DrawString(Texts[(int) helpContents], Font, Brushes.Black, new RectangleF(16, 16, Width - 32, Height - 32));
		}
	}
}
