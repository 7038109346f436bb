/*
 * A read-only puzzle display that loads a file when UnderlyingFile is set and records in
 * PreviewMode whether that worked. Painting draws the base grid and then, for an unreadable or
 * unset file, centres a message over it. Until the property is set, the mode holds its zero value,
 * PreviewingFile.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Sudoku
{
	public class SudokuPreview : SudokuDisplay
	{
		public enum GridPreviewModes	{	PreviewingFile, UnrecognizedFile, ErrorReadingFile };

		#region member variables

		GridPreviewModes previewMode;
		System.ComponentModel.Container components = null;
		string sUnderlyingFile = String.Empty;

		#endregion

		#region public constructor

		public SudokuPreview()
		{
			InitializeComponent();
		}

		#region public properties & enumerations

		public string UnderlyingFile
		{
			get { return sUnderlyingFile; }
			// An empty name shows a freshly reset puzzle as UnrecognizedFile. A throwing read
			// keeps the reset puzzle marked Invalid, and both an Invalid result and a thrown read
			// end as ErrorReadingFile while still passing the grid to SetGrid.
			set
			{
				sUnderlyingFile = value;
				PuzzleStruct puzzle = new PuzzleStruct();
				puzzle.Reset();
				if (!sUnderlyingFile.Equals(String.Empty))
				{
					try
					{
						FileOperations fileops = new FileOperations();
						puzzle = fileops.ReadPuzzleFromFile(sUnderlyingFile);
					}
					catch (Exception)
					{
						previewMode = GridPreviewModes.ErrorReadingFile;
						puzzle.PuzzleMode = Enums.PuzzleModes.Invalid;
					}

					if (puzzle != null)
					{
						if (puzzle.PuzzleMode == Enums.PuzzleModes.Valid)
						{
							SetGrid(puzzle.Grid, puzzle.StatusGrid);
							previewMode = GridPreviewModes.PreviewingFile;
						}
						else
						{
							SetGrid(puzzle.Grid, puzzle.StatusGrid);
							previewMode = GridPreviewModes.ErrorReadingFile;
						}
					}
				}
				else
				{
					SetGrid(puzzle.Grid, puzzle.StatusGrid);
					previewMode = GridPreviewModes.UnrecognizedFile;
				}
			}
		}

		public GridPreviewModes PreviewMode { get { return previewMode; } }
	
		#endregion

		#endregion

		#region member functions

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.Name = "SudokuPreview";
		}

		#region overridden functions

		protected override void OnPaint(PaintEventArgs e)
		{
			StringFormat format = new StringFormat();
			format.Alignment = StringAlignment.Center;
			format.LineAlignment = StringAlignment.Center;
			Font textFont = new Font("Arial", 10, GraphicsUnit.Point);

			
			// Base painting runs first so the message text lands on top of the grid.
			base.OnPaint (e);

			switch (previewMode)
			{
				case GridPreviewModes.ErrorReadingFile:
					e.Graphics.DrawString("Problems reading file", textFont, Brushes.Black, new Rectangle(0, 0, Width, Height), format);
					break;
	
				case GridPreviewModes.UnrecognizedFile:
					e.Graphics.DrawString("Select a Sudoku For Sure file", textFont, Brushes.Black, new Rectangle(0, 0, Width, Height), format);
					break;

				default:
					break;
			}
			// The font and format are created on every paint and disposed here.
			textFont.Dispose();
			format.Dispose();

		}
		#endregion


		#endregion
	}
}
