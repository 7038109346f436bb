using System;
using System.Drawing;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

using Sudoku.Enums;
using Sudoku;
using Sudoku.GeneratorSolver;
using Sudoku.MessageStrip;
using Sudoku.ComCtl;

namespace Sudoku
{
	/// <summary>
	/// MainForm (hosts the sudoku game).
	/// </summary>
	public class SudokuForm : System.Windows.Forms.Form
	{
		private const string APPLICATION_TITLE = "Sudoku For Sure";
		private System.Windows.Forms.MainMenu mnuSudoku;
		private System.Windows.Forms.ContextMenu mnuNumeros;
		private System.Windows.Forms.MenuItem mnuNum1;
		private System.Windows.Forms.MenuItem mnuNum2;
		private System.Windows.Forms.MenuItem mnuNum3;
		private System.Windows.Forms.MenuItem mnuNum4;
		private System.Windows.Forms.MenuItem mnuNum5;
		private System.Windows.Forms.MenuItem mnuNum6;
		private System.Windows.Forms.MenuItem mnuNum7;
		private System.Windows.Forms.MenuItem mnuNum8;
		private System.Windows.Forms.MenuItem mnuNum9;
		private System.Windows.Forms.MenuItem mnuClear;
		private System.Windows.Forms.MenuItem mnuNew;
		private System.Windows.Forms.MenuItem mnuSave;
		private System.Windows.Forms.MenuItem mnuExit;
		private System.Windows.Forms.MenuItem mnuHint;
		private System.Windows.Forms.MenuItem mnuSolve;
		private System.Windows.Forms.MenuItem mnuCopy;
		private System.Windows.Forms.MenuItem mnuGame;
		private System.Windows.Forms.MenuItem mnuGrid;
		private System.Windows.Forms.MenuItem mnuGameSep1;
		private System.Windows.Forms.MenuItem mnuGridSep1;
		private SudokuMessage sudokuMessage1;
		private System.Windows.Forms.MenuItem mnuPopupSep1;

		// ------------------------------------------------------------------------------------------
		// PROPERTIES
		// ------------------------------------------------------------------------------------------

		private PuzzleStruct puzzle=null;				// puzzle as loaded in memory
		private	SudokuGrid sudokuGrid1;
		private System.Windows.Forms.MenuItem mnuHelp;
		private System.Windows.Forms.MenuItem mnuHelpSep1;
		private Sudoku.ComCtl.Help SudokuHelp;
		private System.Windows.Forms.MenuItem mnuHowToPlay;
		private System.Windows.Forms.MenuItem mnuAbout;
		private System.Windows.Forms.MenuItem mnuLoad;
		private System.Windows.Forms.MenuItem mnuLoadFromFile;
		private System.Windows.Forms.MenuItem mnuLoadFromClipboard;
		private System.ComponentModel.Container components = null;
		// preview control embedded in the standard openfiledialog
		private SudokuDisplay sudokuPreview = null;
		// general environment infomation
		private Environment sudokuEnvironment = new Environment();
		/// <summary>
		/// Stays 0 while InitializeComponent sizes the form, so OnResize skips the grid adjustment
		/// until the constructor records a real width.
		/// </summary>
		private int WidthReference = 0;

		// ------------------------------------------------------------------------------------------
		// GAME
		// ------------------------------------------------------------------------------------------

		public SudokuForm()
		{
			InitializeComponent();

			// Taken after the designer sizing, so the next resize is measured against the final
			// starting width.
			WidthReference = this.Width;
		}

		// ------------------------------------------------------------------------------------------

		[STAThread]
		static void Main()
		{
			try
			{
				// An exception escaping the message loop is only written to the console, and the
				// application then ends.
				Application.Run(new SudokuForm());
			}
			catch(Exception ex)
			{
				System.Console.WriteLine(ex.Message);
				System.Console.WriteLine(ex.Source);
				System.Console.WriteLine(ex.StackTrace);
			}
		}

		// ------------------------------------------------------------------------------------------

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SudokuForm));
			this.mnuSudoku = new System.Windows.Forms.MainMenu();
			this.mnuGame = new System.Windows.Forms.MenuItem();
			this.mnuLoad = new System.Windows.Forms.MenuItem();
			this.mnuLoadFromFile = new System.Windows.Forms.MenuItem();
			this.mnuLoadFromClipboard = new System.Windows.Forms.MenuItem();
			this.mnuNew = new System.Windows.Forms.MenuItem();
			this.mnuSave = new System.Windows.Forms.MenuItem();
			this.mnuGameSep1 = new System.Windows.Forms.MenuItem();
			this.mnuExit = new System.Windows.Forms.MenuItem();
			this.mnuGrid = new System.Windows.Forms.MenuItem();
			this.mnuCopy = new System.Windows.Forms.MenuItem();
			this.mnuGridSep1 = new System.Windows.Forms.MenuItem();
			this.mnuHint = new System.Windows.Forms.MenuItem();
			this.mnuSolve = new System.Windows.Forms.MenuItem();
			this.mnuHelp = new System.Windows.Forms.MenuItem();
			this.mnuHowToPlay = new System.Windows.Forms.MenuItem();
			this.mnuHelpSep1 = new System.Windows.Forms.MenuItem();
			this.mnuAbout = new System.Windows.Forms.MenuItem();
			this.mnuNumeros = new System.Windows.Forms.ContextMenu();
			this.mnuClear = new System.Windows.Forms.MenuItem();
			this.mnuPopupSep1 = new System.Windows.Forms.MenuItem();
			this.mnuNum1 = new System.Windows.Forms.MenuItem();
			this.mnuNum2 = new System.Windows.Forms.MenuItem();
			this.mnuNum3 = new System.Windows.Forms.MenuItem();
			this.mnuNum4 = new System.Windows.Forms.MenuItem();
			this.mnuNum5 = new System.Windows.Forms.MenuItem();
			this.mnuNum6 = new System.Windows.Forms.MenuItem();
			this.mnuNum7 = new System.Windows.Forms.MenuItem();
			this.mnuNum8 = new System.Windows.Forms.MenuItem();
			this.mnuNum9 = new System.Windows.Forms.MenuItem();
			this.sudokuMessage1 = new Sudoku.MessageStrip.SudokuMessage();
			this.sudokuGrid1 = new SudokuGrid();
			this.SudokuHelp = new Sudoku.ComCtl.Help();
			this.SuspendLayout();
			// 
			// mnuSudoku
			// 
			this.mnuSudoku.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.mnuGame,
																					  this.mnuGrid,
																					  this.mnuHelp});
			// 
			// mnuGame
			// 
			this.mnuGame.Index = 0;
			this.mnuGame.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					this.mnuNew,
																					this.mnuLoad,
																					this.mnuSave,
																					this.mnuGameSep1,
																					this.mnuExit});
			this.mnuGame.Text = "&Game";
			// 
			// mnuLoad
			// 
			this.mnuLoad.Index = 1;
			this.mnuLoad.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					this.mnuLoadFromFile,
																					this.mnuLoadFromClipboard});
			this.mnuLoad.Text = "&Load";
			this.mnuLoad.Popup += new System.EventHandler(this.mnuLoad_Popup);
			// 
			// mnuLoadFromFile
			// 
			this.mnuLoadFromFile.Index = 0;
			this.mnuLoadFromFile.Shortcut = System.Windows.Forms.Shortcut.CtrlO;
			this.mnuLoadFromFile.Text = "From file...";
			this.mnuLoadFromFile.Click += new System.EventHandler(this.mnuGame_Select);
			// 
			// mnuLoadFromClipboard
			// 
			this.mnuLoadFromClipboard.Index = 1;
			this.mnuLoadFromClipboard.Shortcut = System.Windows.Forms.Shortcut.CtrlV;
			this.mnuLoadFromClipboard.Text = "From grid in clipboard";
			this.mnuLoadFromClipboard.Click += new System.EventHandler(this.mnuGame_Select);
			// 
			// mnuNew
			// 
			this.mnuNew.Index = 0;
			this.mnuNew.Shortcut = System.Windows.Forms.Shortcut.F2;
			this.mnuNew.Text = "&New";
			this.mnuNew.Click += new System.EventHandler(this.mnuGame_Select);
			// 
			// mnuSave
			// 
			this.mnuSave.Enabled = false;
			this.mnuSave.Index = 2;
			this.mnuSave.Text = "&Save...";
			this.mnuSave.Click += new System.EventHandler(this.mnuGame_Select);
			// 
			// mnuGameSep1
			// 
			this.mnuGameSep1.Index = 3;
			this.mnuGameSep1.Text = "-";
			// 
			// mnuExit
			// 
			this.mnuExit.Index = 4;
			this.mnuExit.Text = "E&xit";
			this.mnuExit.Click += new System.EventHandler(this.mnuGame_Select);
			// 
			// mnuGrid
			// 
			this.mnuGrid.Index = 1;
			this.mnuGrid.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					this.mnuCopy,
																					this.mnuGridSep1,
																					this.mnuHint,
																					this.mnuSolve});
			this.mnuGrid.Text = "G&rid";
			this.mnuGrid.Popup += new System.EventHandler(this.mnuGrid_Popup);
			this.mnuGrid.Click += new System.EventHandler(this.mnuGrid_Select);
			// 
			// mnuCopy
			// 
			this.mnuCopy.Index = 0;
			this.mnuCopy.Shortcut = System.Windows.Forms.Shortcut.CtrlC;
			this.mnuCopy.Text = "&Copy";
			this.mnuCopy.Click += new System.EventHandler(this.mnuGrid_Select);
			// 
			// mnuGridSep1
			// 
			this.mnuGridSep1.Index = 1;
			this.mnuGridSep1.Text = "-";
			// 
			// mnuHint
			// 
			this.mnuHint.Index = 2;
			this.mnuHint.Shortcut = System.Windows.Forms.Shortcut.CtrlH;
			this.mnuHint.Text = "Hint";
			this.mnuHint.Click += new System.EventHandler(this.mnuGrid_Select);
			// 
			// mnuSolve
			// 
			this.mnuSolve.Index = 3;
			this.mnuSolve.Shortcut = System.Windows.Forms.Shortcut.CtrlShiftS;
			this.mnuSolve.Text = "Solve";
			this.mnuSolve.Click += new System.EventHandler(this.mnuGrid_Select);
			// 
			// mnuHelp
			// 
			this.mnuHelp.Index = 2;
			this.mnuHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.mnuHowToPlay,
																					  this.mnuHelpSep1,
																					  this.mnuAbout});
			this.mnuHelp.Text = "&Help";
			// 
			// mnuHowToPlay
			// 
			this.mnuHowToPlay.Index = 0;
			this.mnuHowToPlay.Shortcut = System.Windows.Forms.Shortcut.F1;
			this.mnuHowToPlay.Text = "How to play";
			this.mnuHowToPlay.Click += new System.EventHandler(this.mnuHelp_Select);
			// 
			// mnuHelpSep1
			// 
			this.mnuHelpSep1.Index = 1;
			this.mnuHelpSep1.Text = "-";
			// 
			// mnuAbout
			// 
			this.mnuAbout.Index = 2;
			this.mnuAbout.Text = "About";
			this.mnuAbout.Click += new System.EventHandler(this.mnuHelp_Select);
			// 
			// mnuNumeros
			// 
			this.mnuNumeros.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.mnuClear,
																					   this.mnuPopupSep1,
																					   this.mnuNum1,
																					   this.mnuNum2,
																					   this.mnuNum3,
																					   this.mnuNum4,
																					   this.mnuNum5,
																					   this.mnuNum6,
																					   this.mnuNum7,
																					   this.mnuNum8,
																					   this.mnuNum9});
			// 
			// mnuClear
			// 
			this.mnuClear.Index = 0;
			this.mnuClear.Text = "Clear";
			this.mnuClear.Click += new System.EventHandler(this.mnuNumeros_Select);
			// 
			// mnuPopupSep1
			// 
			this.mnuPopupSep1.Index = 1;
			this.mnuPopupSep1.Text = "-";
			// 
			// mnuNum1
			// 
			this.mnuNum1.Index = 2;
			this.mnuNum1.Text = "1";
			this.mnuNum1.Click += new System.EventHandler(this.mnuNumeros_Select);
			// 
			// mnuNum2
			// 
			this.mnuNum2.Index = 3;
			this.mnuNum2.Text = "2";
			this.mnuNum2.Click += new System.EventHandler(this.mnuNumeros_Select);
			// 
			// mnuNum3
			// 
			this.mnuNum3.Index = 4;
			this.mnuNum3.Text = "3";
			this.mnuNum3.Click += new System.EventHandler(this.mnuNumeros_Select);
			// 
			// mnuNum4
			// 
			this.mnuNum4.Index = 5;
			this.mnuNum4.Text = "4";
			this.mnuNum4.Click += new System.EventHandler(this.mnuNumeros_Select);
			// 
			// mnuNum5
			// 
			this.mnuNum5.Index = 6;
			this.mnuNum5.Text = "5";
			this.mnuNum5.Click += new System.EventHandler(this.mnuNumeros_Select);
			// 
			// mnuNum6
			// 
			this.mnuNum6.Index = 7;
			this.mnuNum6.Text = "6";
			this.mnuNum6.Click += new System.EventHandler(this.mnuNumeros_Select);
			// 
			// mnuNum7
			// 
			this.mnuNum7.Index = 8;
			this.mnuNum7.Text = "7";
			this.mnuNum7.Click += new System.EventHandler(this.mnuNumeros_Select);
			// 
			// mnuNum8
			// 
			this.mnuNum8.Index = 9;
			this.mnuNum8.Text = "8";
			this.mnuNum8.Click += new System.EventHandler(this.mnuNumeros_Select);
			// 
			// mnuNum9
			// 
			this.mnuNum9.Index = 10;
			this.mnuNum9.Text = "9";
			this.mnuNum9.Click += new System.EventHandler(this.mnuNumeros_Select);
			// 
			// sudokuMessage1
			// 
			this.sudokuMessage1.Location = new System.Drawing.Point(0, 0);
			this.sudokuMessage1.Message = Sudoku.MessageStrip.MessagesEnum.None;
			this.sudokuMessage1.Name = "sudokuMessage1";
			this.sudokuMessage1.Size = new System.Drawing.Size(520, 24);
			this.sudokuMessage1.TabIndex = 0;
			this.sudokuMessage1.TabStop = false;
			this.sudokuMessage1.MessageButtonClicked += new Sudoku.MessageStrip.SudokuMessage.MessageButtonClickedHandler(this.sudokuMessage1_MessageButtonClicked);
			// 
			// sudokuGrid1
			// 
			this.sudokuGrid1.ActiveCellState = Sudoku.Enums.CellStatus.Normal;
			this.sudokuGrid1.ActiveCellValue = 0;
			this.sudokuGrid1.GridColor = System.Drawing.Color.Azure;
			this.sudokuGrid1.GridMode = Sudoku.Enums.GridModes.NoGameMode;
			this.sudokuGrid1.Location = new System.Drawing.Point(40, 48);
			this.sudokuGrid1.Name = "sudokuGrid1";
			this.sudokuGrid1.Size = new System.Drawing.Size(448, 296);
			this.sudokuGrid1.TabIndex = 1;
			this.sudokuGrid1.GridModeChanged += new Sudoku.SudokuGrid.GridModeChangedEventHandler(this.sudokuGrid1_GridModeChanged);
			this.sudokuGrid1.GridSolutionRequested += new Sudoku.SudokuGrid.GridSolutionRequestedEventHandler(this.sudokuGrid1_GridSolutionRequested);
			this.sudokuGrid1.GridEvent += new Sudoku.SudokuGrid.GridEventHandler(this.sudokuGrid1_GridEvent);
			// 
			// SudokuHelp
			// 
			this.SudokuHelp.BackColor = System.Drawing.Color.White;
			this.SudokuHelp.HelpContents = Sudoku.ComCtl.HelpContentsEnum.HelpNone;
			this.SudokuHelp.Location = new System.Drawing.Point(0, 0);
			this.SudokuHelp.Name = "SudokuHelp";
			this.SudokuHelp.Size = new System.Drawing.Size(280, 248);
			this.SudokuHelp.TabIndex = 2;
			// 
			// SudokuForm
			// 
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(514, 363);
			this.Controls.Add(this.sudokuGrid1);
			this.Controls.Add(this.sudokuMessage1);
			this.Controls.Add(this.SudokuHelp);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Menu = this.mnuSudoku;
			this.MinimumSize = new System.Drawing.Size(386, 307);
			this.Name = "SudokuForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.Sudoku_Closing);
			this.Load += new System.EventHandler(this.Sudoku_Load);
			this.ResumeLayout(false);

		}
		#endregion
		// ------------------------------------------------------------------------------------------
		// .NET EVENTS
		// ------------------------------------------------------------------------------------------
		private void Sudoku_Load(object sender, System.EventArgs e)
		{
			puzzle = new PuzzleStruct();
			puzzle.Reset();

			this.Text = APPLICATION_TITLE;

			this.sudokuGrid1.GridMode = GridModes.NoGameMode;

			this.sudokuMessage1.Message = MessagesEnum.Startup;

			// setup the size and position for the help user control
			this.SudokuHelp.Location = new System.Drawing.Point(0, this.sudokuMessage1.Bottom);
			// The help control covers the whole client area below the message strip.
			this.SudokuHelp.Size = new System.Drawing.Size((this.ClientSize.Width), (this.ClientSize.Height - this.sudokuMessage1.Bottom));
			this.SudokuHelp.HelpContents = HelpContentsEnum.HelpNone;
		}

		/// <summary>
		/// Adjust the form's controls when the form is resized.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize (e);

			// The grid grows or shrinks by the same number of pixels as the form width. For
			// example, a form widened from 520 to 550 makes the grid 30 pixels wider. Its height
			// is left unchanged.
			if(WidthReference != 0)
			{
				// widen or shrink the square grid when the window is resized
				this.sudokuGrid1.Width = this.sudokuGrid1.Width + (this.Width - WidthReference);
				this.sudokuGrid1.Refresh();
			}

			this.sudokuMessage1.Width = this.Width;

			WidthReference = this.Width;
		}

		/// <summary>
		/// Override the catching of the arrow keys.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message m, Keys keyData)
		{
			// Returning true marks the arrow keys as handled at form level, so they are not used
			// to move focus between controls.
			if(keyData == Keys.Right || keyData == Keys.Down || keyData == Keys.Left || keyData == Keys.Up)
			{
				return true;
			}

			return base.ProcessCmdKey (ref m, keyData);
		}

		/// <summary>
		/// React to the selection of a numbered cell in the popup menu.
		/// </summary>
		private void mnuNumeros_Select(object sender, System.EventArgs e)
		{
			MenuItem mnu=(MenuItem)sender;
			char c = '0';

			sudokuGrid1.GetActiveCell();

			if ( (!mnu.Equals(this.mnuClear)) ) 
			{
				// The number items hold one character each, "1" to "9". Clear keeps '0' and so
				// sets the value 0.
				c = System.Convert.ToChar(mnu.Text);
			}

			sudokuGrid1.ActiveCellValue = int.Parse(c.ToString());
		}

		/// <summary>
		/// React to the selection of a command in the Game menu.
		/// </summary>
		private void mnuGame_Select(object sender, System.EventArgs e)
		{
			MenuItem mnu=(MenuItem)sender;
			string s = string.Empty;
			string str="";

			// Besides closing help, this resets the message to None. A CanNotPaste seen in the
			// final check below can therefore only have been set by this command.
			this.SetHelpMode(null);

			if ((mnu.Equals(this.mnuExit))) 
			{
				this.Close();
			}
			else if ((mnu.Equals(this.mnuNew)))  
			{
				// 1. switch to generating preventing the user from solving the grid while it is being computed
				this.sudokuGrid1.GridMode = GridModes.InitializationMode;
				// 2. give some indication that the application is generating/solving a puzzle to the user
				this.sudokuMessage1.Message = MessagesEnum.GeneratingPuzzle;
				// make sure the puzzle was reset
                this.puzzle.Reset();
				// generate a new puzzle and store it in memory
				SudokuGenerator generator=new SudokuGenerator();

				try
				{
					// A generation failure is only written to the console, and the grids below are
					// read regardless.
					generator.GeneratePuzzle(1);
				}
				catch(Exception ex)
				{
					System.Console.WriteLine(ex.Message);
					System.Console.WriteLine(ex.Source);
					System.Console.WriteLine(ex.StackTrace);
				}

				puzzle.Grid = generator.GeneratedGrid;
				puzzle.StartingGrid = generator.GeneratedGrid;
				puzzle.SolutionGrid = generator.SolvedGrid;
				puzzle.BlockCells();
			}
			else if ((mnu.Equals(this.mnuLoadFromFile))) 
			{
				this.sudokuMessage1.Message = MessagesEnum.None;
				s = DisplayFileOpenDlg();

				if (!s.Equals(string.Empty)) 
				{
					FileOperations fileOperations = new FileOperations();
					PuzzleStruct loaded = fileOperations.ReadPuzzleFromFile(s);

					// an invalid file leaves the game as it was
					if( loaded.PuzzleMode == PuzzleModes.Valid)
					{
						puzzle = loaded;
						// Becomes the default file name in the save dialog.
						sudokuEnvironment.LastSavedGame = s;
					}
					else
						s = string.Empty;
				}
			}
			else if( mnu.Equals(this.mnuLoadFromClipboard) )
			{
				// check if data in the clipboard is in text format
				if( System.Windows.Forms.Clipboard.ContainsText())
				{
					// get the data from the clipboard
					str = Convert.ToString(System.Windows.Forms.Clipboard.GetDataObject().GetData(System.Windows.Forms.DataFormats.Text));
					int[,] iPuzzle=new int[9,9];

					// attempt to convert it to a valid sudoku grid and if it succeeds
					if (new SudokuConversion().ConvertFromString(str, out iPuzzle))
					{
						// Copies into the existing arrays, which must hold at least 81 elements.
						// No solution is set here.
						puzzle.Reset();

						System.Array.Copy(iPuzzle,puzzle.Grid, iPuzzle.Length);
						System.Array.Copy(iPuzzle,puzzle.StartingGrid, iPuzzle.Length);

						puzzle.BlockCells();
					}
					else
					{
						this.sudokuMessage1.Message = MessagesEnum.CanNotPaste;
					}
				}
				else
				{
					this.sudokuMessage1.Message = MessagesEnum.CanNotPaste;
				}
			}
			else if ((mnu.Equals(this.mnuSave))) 
			{			
				this.sudokuMessage1.Message = MessagesEnum.None;
				s = DisplayFileSaveDlg();

				if (!s.Equals(string.Empty)) 
				{
					FileInfo fi=new FileInfo(s);

					// An existing file is opened with Truncate and a new one with CreateNew. The
					// dialog's overwrite prompt is off, so an existing file is replaced without
					// asking.
					if(fi.Exists) 
						new FileOperations().SavePuzzleToFile(s, puzzle, System.IO.FileMode.Truncate);
					else
						new FileOperations().SavePuzzleToFile(s, puzzle, System.IO.FileMode.CreateNew);

					sudokuEnvironment.LastSavedGame = s;
				}
			}

			// only if a new grid was chosen or a file chosen to open (not cancel) or
			// a valid grid was pasted from the clipboard, set to edit mode
			if( (mnu.Equals(this.mnuLoadFromFile) && !s.Equals(string.Empty)) 
				|| (mnu.Equals(this.mnuNew))
				|| (mnu.Equals(this.mnuLoadFromClipboard) && this.sudokuMessage1.Message != MessagesEnum.CanNotPaste) )
			{
				this.sudokuMessage1.Message = MessagesEnum.None;
				// switch back to edit mode
				this.sudokuGrid1.GridMode = GridModes.EditingMode;
				// load the display with the new matrix
				this.sudokuGrid1.SetGrid(puzzle.Grid, puzzle.StatusGrid);
				// give the focus back to the grid so that the user can start editing
				this.sudokuGrid1.Focus();
				this.sudokuGrid1.SetActiveCell();
				this.sudokuGrid1.UpdateCells(new Point(0, 0));
				this.Refresh();
			}
		}

		/// <summary>
		/// React to the pop-up of the grid menu.
		/// </summary>
		private void mnuGrid_Popup(object sender, System.EventArgs e)
		{              
		}		
		
		/// <summary>
		/// React to the pop-up of the the Load submenu.
		/// </summary>
		private void mnuLoad_Popup(object sender, System.EventArgs e)
		{
			// enable/disable the option to load grid from clipboard
			string clip=String.Empty;

			// check if data in the clipboard is in text format
			if( System.Windows.Forms.Clipboard.ContainsText())
			{
				// get the data from the clipboard
				clip = Convert.ToString(System.Windows.Forms.Clipboard.GetDataObject().GetData(System.Windows.Forms.DataFormats.Text));

				// try to convert from string to grid
				this.mnuLoadFromClipboard.Enabled = new SudokuConversion().CanConvertFromString(clip);
			}
			else
			{
				// The clipboard click handler checks the text again, since this state is only
				// refreshed when the submenu opens.
				this.mnuLoadFromClipboard.Enabled = false;
			}
		}

		/// <summary>
		/// React to the selection of any of the Grid's menu items.
		/// </summary>
		private void mnuGrid_Select(object sender, System.EventArgs e)
		{
			// mouse clik on menu items
			MenuItem mnu=(MenuItem)sender;

			this.SetHelpMode(null);

			// copy grid to clipboard for later paste in another application
			// copies the puzzle as text data 
			if ((mnu.Equals(this.mnuCopy))) 
			{
				IDataObject dtLastData;

				dtLastData = new System.Windows.Forms.DataObject();

				// need to refresh the draw surface
				// so that all the objects will be on top of it when read
				// otherwise some images will not be available
				this.Refresh();

				Bitmap bmpSudoku = (new SudokuConversion().GetPuzzleAsBitmap(sudokuGrid1));

				// setup what data will be told as on the clipboard
				dtLastData.SetData(System.Windows.Forms.DataFormats.Bitmap, bmpSudoku);
				// The bitmap and the text go on the clipboard as one data object, so a paste
				// target can pick the format it accepts. The text is stored without
				// auto-conversion.
				dtLastData.SetData(System.Windows.Forms.DataFormats.Text, false, (new SudokuConversion().GetPuzzleAsString(puzzle.Grid)));

				// set data onto clipboard
				System.Windows.Forms.Clipboard.SetDataObject(dtLastData);
			}
			else if ((mnu.Equals(this.mnuHint))) 
			{
				// The solution is computed once per puzzle and then reused by later hints.
				if ((!puzzle.HasSolution())) 
				{
					this.sudokuMessage1.Message = MessagesEnum.GettingHint;
					this.Refresh();

					GetPuzzleSolution();

					this.sudokuMessage1.Message = MessagesEnum.None;
				}

				// A failed solve clears the whole solution grid, so every cell reads 0 here and
				// the user gets NoHintAvailable.
				if( (puzzle.SolutionGrid[sudokuGrid1.GetActiveCell().X, sudokuGrid1.GetActiveCell().Y] != 0) ) 
				{
					// verify that the user can change the cell
					if ((this.sudokuGrid1.UserCanChangeCell(sudokuGrid1.GetActiveCell()))) 
					{  
						// set the cell as answered through the hint procedure
						puzzle.StatusGrid[sudokuGrid1.GetActiveCell().X, sudokuGrid1.GetActiveCell().Y] = CellStatus.Solved;
						// get the answer from solution grid
						puzzle.Grid[sudokuGrid1.GetActiveCell().X, sudokuGrid1.GetActiveCell().Y] = puzzle.SolutionGrid[sudokuGrid1.GetActiveCell().X, sudokuGrid1.GetActiveCell().Y];

						this.sudokuGrid1.MarkCellAsHinted(puzzle.SolutionGrid[sudokuGrid1.GetActiveCell().X, sudokuGrid1.GetActiveCell().Y]);
					}
				}
				else
				{
					// could not provide any other hint
					this.sudokuMessage1.Message = MessagesEnum.NoHintAvailable;
				}
			}
			else if ((mnu.Equals(this.mnuSolve))) 
			{
				// ask the user whether the computer should solve the puzzle
				if( sudokuMessage1.Message != MessagesEnum.SolveByComputer )
					sudokuMessage1.Message = MessagesEnum.SolveByComputer;
			}
		}

		/// <summary>
		/// React to the selection of any of the Help's menu items.
		/// </summary>
		private void mnuHelp_Select(object sender, System.EventArgs e)
		{
			MenuItem mnu=(MenuItem)sender;

			SetHelpMode(mnu);
		}

		/// <summary>
		/// React to the exit of the form.
		/// </summary>
		private void Sudoku_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// go to quit screen
			if( sudokuMessage1.Message != MessagesEnum.Quitting   )
			{
				// cancel close
				e.Cancel = true;
				// go to the closing message
				sudokuMessage1.Message = MessagesEnum.Quitting;
			}
		}

		/// <summary>
		/// React to the closing of the Message status panel.
		/// </summary>
		private void sudokuMessage1_MessageButtonClicked(object sender, MessageEventArgs e)
		{
			switch(e.Button)
			{
					// No (don't quit or don't solve)
				case ButtonsEnum.No:
				{
					// if in quit, don't close the program, just go back to the edit grid
					if( (e.Message == MessagesEnum.Quitting)
						// or user choose not to solve, just go back to the edit grid
						|| (e.Message == MessagesEnum.SolveByComputer) )
					{
						// For any other message, No only returns focus to the grid and leaves the
						// message shown.
						this.sudokuMessage1.Message = MessagesEnum.None;
					}

					// focus on the grid, so that the user can continue editing
					this.sudokuGrid1.Focus();
					break;
				}
					// Yes (quit or solve the puzzle for the user)
				case ButtonsEnum.Yes:
				{
					if( e.Message == MessagesEnum.Quitting )
					{
						// exit the program
						this.Close();
					}
					else if( e.Message == MessagesEnum.SolveByComputer )
					{
						ShowPuzzleSolution();
					}
					break;
				}
					// Ok (just close the message panel)
				case ButtonsEnum.Ok:
				{	
					if( (e.Message == MessagesEnum.UnableToSolvePuzzle)
						|| (e.Message == MessagesEnum.CanNotPaste)
						|| (e.Message == MessagesEnum.SolvedSuccessfully)
						|| (e.Message == MessagesEnum.NoHintAvailable) )
					{        
						// back to the edit grid
						this.sudokuMessage1.Message = MessagesEnum.None;
						// focus on the grid, so that the user can continue editing
						this.sudokuGrid1.Focus();
					}
					break;
				}
					// X (x close)
				case ButtonsEnum.X:
				{
					// turn off help mode if any of the menus were selected 
					this.SetHelpMode(null);
					break;
				}
					// escape key (close)
				case ButtonsEnum.Escape:
				{
					// turn off help mode
					if(  e.Message == MessagesEnum.ExitHelp )
					{
						this.SetHelpMode(null);
					}
					break;
				}
			}
		}        

		/// <summary>
		/// React to the change of sudoku grid mode.
		/// </summary>
		private void sudokuGrid1_GridModeChanged(object sender, SudokuGrid.GridModeChangedEventArgs gmce)
		{
			// Save, Copy, Hint and Solve are usable only in editing mode.
			this.mnuSave.Enabled = (gmce.ChangingTo == GridModes.EditingMode)? true:false;
			this.mnuCopy.Enabled = (gmce.ChangingTo == GridModes.EditingMode)? true:false;
			this.mnuHint.Enabled = (gmce.ChangingTo == GridModes.EditingMode)? true:false;
			this.mnuSolve.Enabled = (gmce.ChangingTo == GridModes.EditingMode)? true:false;		
		}

		/// <summary>
		/// React to the event of the sudoku control when the user
		/// wishes to get this forms implementation of a possible solution.
		/// </summary>
		private int[,] sudokuGrid1_GridSolutionRequested(object sender)
		{
			// Returns the cached solution as it stands. It holds values only after
			// GetPuzzleSolution has succeeded.
			mnuSave.Enabled = false;
			mnuCopy.Enabled = false;
			mnuHint.Enabled = false;
			mnuSolve.Enabled = false;

			return puzzle.SolutionGrid;
		}

		/// <summary>
		/// React to the events raised by the sudoku grid.
		/// </summary>
		private void sudokuGrid1_GridEvent(object sender, SudokuGrid.GridEventArgs e)
		{
			// cell was clicked
			if( e.Event == EventsEnum.CellHinted)
			{
				this.sudokuGrid1.UpdateCells(new Point(e.CellX, e.CellY));
			}
			// if the cell is not a starting cell and editing is enabled, show the popup
			else if( this.sudokuGrid1.UserCanChangeCell(e.CellX, e.CellY) )
			{
				if( sudokuMessage1.Message != MessagesEnum.None )
				{
					sudokuMessage1.Message = MessagesEnum.None;
				}

				// cell value was changed
				if( e.Event == EventsEnum.CellValueChanged)
				{
					// Kept in step with the grid so the completion check below sees the new value.
					puzzle.Grid[e.CellX, e.CellY] = e.CurrentValue;
					// redraw the cells of the grid
					this.sudokuGrid1.UpdateCells(new Point(e.CellX, e.CellY));
				}
				else
				{
					// cell edit was requested
					if( e.Event == EventsEnum.CellContextMenuInvoked)
					{
						//get active cell
						this.sudokuGrid1.GetActiveCell();

						// show the context menu in a smart way
						if (this.sudokuGrid1.ActiveCellValue == 0)
						{ 
							// Clear is offered only for a filled cell, and the cell's current
							// number is disabled.
							mnuClear.Visible = false;
							mnuPopupSep1.Visible = false;
						}
						else
						{ 
							mnuClear.Visible = true;
							mnuPopupSep1.Visible = true;
						}

						mnuNum1.Enabled = (this.sudokuGrid1.ActiveCellValue == 1)? false:true;
						mnuNum2.Enabled = (this.sudokuGrid1.ActiveCellValue == 2)? false:true;
						mnuNum3.Enabled = (this.sudokuGrid1.ActiveCellValue == 3)? false:true;
						mnuNum4.Enabled = (this.sudokuGrid1.ActiveCellValue == 4)? false:true;
						mnuNum5.Enabled = (this.sudokuGrid1.ActiveCellValue == 5)? false:true;
						mnuNum6.Enabled = (this.sudokuGrid1.ActiveCellValue == 6)? false:true;
						mnuNum7.Enabled = (this.sudokuGrid1.ActiveCellValue == 7)? false:true;
						mnuNum8.Enabled = (this.sudokuGrid1.ActiveCellValue == 8)? false:true;
						mnuNum9.Enabled = (this.sudokuGrid1.ActiveCellValue == 9)? false:true;

						mnuNumeros.Show(this, new Point(e.MouseX, e.MouseY));
					}
				}
			}

			// when the grid is in edit mode and completely filled,
			// check if user solved the puzzle correctly
			if( this.sudokuGrid1.GridMode == GridModes.EditingMode && 
				puzzle.GetBlankCellsCount() == 0 )
			{
				// Runs after every grid event. A filled grid that is valid ends the game by
				// switching to NoGameMode; an invalid one only shows a message and editing
				// continues.
				if(!(SudokuValidations.IsGridValid(puzzle.Grid)))
					sudokuMessage1.Message = MessagesEnum.SolvedIncoherently;
				else
				{
					sudokuMessage1.Message = MessagesEnum.SolvedSuccessfully;
					this.sudokuGrid1.GridMode = GridModes.NoGameMode;
				}
			}
		}
		// ------------------------------------------------------------------------------------------
		// GENERAL METHODS
		// ------------------------------------------------------------------------------------------

		/// <summary>
		/// Show or hide the help contents selected through the Help menu.
		/// </summary>
		private void SetHelpMode(MenuItem mnu)
		{
			if( mnu != null ) 
			{   
				// Choosing the same help item twice hides the help again, and the other item is
				// unchecked.
				mnu.Checked = !(mnu.Checked);

				if( mnu.Equals(this.mnuHowToPlay) )
				{
					SudokuHelp.HelpContents = (SudokuHelp.HelpContents == HelpContentsEnum.HelpRules) ?
						HelpContentsEnum.HelpNone : HelpContentsEnum.HelpRules;

					mnuAbout.Checked = false;
				}
				else if( mnu.Equals(this.mnuAbout) )
				{
					SudokuHelp.HelpContents = (SudokuHelp.HelpContents == HelpContentsEnum.HelpAbout) ?
						HelpContentsEnum.HelpNone : HelpContentsEnum.HelpAbout;

					mnuHowToPlay.Checked = false;
				}

				if(SudokuHelp.HelpContents != HelpContentsEnum.HelpNone)
				{
					sudokuMessage1.Message = MessagesEnum.ExitHelp;
					// The grid is hidden while help covers the client area.
					sudokuGrid1.Visible = false;
					// the strip takes the ESC key
					sudokuMessage1.Focus();
				}
				else
				{
					sudokuMessage1.Message = MessagesEnum.None;
					sudokuGrid1.Visible = true;
				}
			}
			else
			{
				// turn off any help popup window
				SudokuHelp.HelpContents = HelpContentsEnum.HelpNone;
				// uncheck all menus
				mnuAbout.Checked = false;
				mnuHowToPlay.Checked = false;
				// set visibility of puzzle grid to true
				sudokuGrid1.Visible = true;
				// reset message strip
				sudokuMessage1.Message = MessagesEnum.None;
			}
		}

		// ------------------------------------------------------------------------------------------

		/// <summary>
		/// Get the file name of the puzzle the user wants to open.
		/// Make use of an extended openfiledialog with preview window
		/// to give the user an idea of the file he wants to open.
		/// </summary>
		private string DisplayFileOpenDlg()
		{
			Sudoku.ComCtl.OpenFileDialog ofd=null;
			// This filter uses the Win32 format, with \0 between name and pattern and a double \0
			// at the end, unlike the '|' format the save dialog uses.
			const string szDialogFilter = "Sudoku For Sure Files (*.sfs)\0*.sfs;\0"
				+ "Predefined puzzles (.txt, .ss or .sdk files)\0*.txt;*.ss;*.sdk\0"
				+ "All files (*.*)\0*.*\0\0";
			string str=null; //Stores the complete file-path and filename

			Panel pnl=new Panel();
			pnl.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			// The field is declared as SudokuDisplay but holds a SudokuPreview. The selection and
			// resize handlers expect it to be the panel's first control.
			this.sudokuPreview = new SudokuPreview();
			pnl.Controls.Add(this.sudokuPreview);
			pnl.Resize += new EventHandler(ofd_PanelResized);

			// open custom dialog with a proprieties panel and event handler
			ofd = new Sudoku.ComCtl.OpenFileDialog("sfs", "", szDialogFilter, pnl, this.Handle);
			ofd.SelectionChanged += new Sudoku.ComCtl.OpenFileDialog.SelectionChangedHandler(ofd_SelectionChanged);
			ofd.Show();
			str = ofd.ChosenFile;
			// clean up
			this.sudokuPreview.Dispose();
			pnl.Dispose();
			ofd.Dispose();

			// A null chosen file is returned as String.Empty, the value callers test for.
			if( str != null )
				return str;
			else
				return String.Empty;
		}

		// ------------------------------------------------------------------------------------------

		/// <summary>
		/// Get the file name for where the user wants to save a puzzle.
		/// Make use of an extended savefiledialog to allow the user
		/// to specify the format in which he wants to save the puzzle.
		/// </summary>
		private string DisplayFileSaveDlg()
		{
			System.Windows.Forms.SaveFileDialog sfd=new System.Windows.Forms.SaveFileDialog();

			// setup the format to save a puzzle file in
			sfd.Filter = "Sudoku For Sure files (*.sfs)|*.sfs" + 
				"|One line text file (*.txt)|*.txt" + 
				"|Grid (*.ss)|*.ss"+
				"|Formatted grid (*.sdk)|*.sdk";
			sfd.OverwritePrompt = false; // takes care of overwrite sepparately
			sfd.Title = "Save Sudoku puzzle";
			// Pre-fills the last file saved or loaded.
			sfd.FileName = sudokuEnvironment.LastSavedGame;

			// open the dialog
			if( sfd.ShowDialog() != DialogResult.OK )
				return String.Empty;

			// get properties
			return sfd.FileName;
		}

		// ------------------------------------------------------------------------------------------
		// SUDOKU THINGIES
		// ------------------------------------------------------------------------------------------

		/// <summary>
		/// Makes use of the solver object to grab the correct solution for the puzzle.
		/// </summary>
		private SudokuSolver.SolvingStatusEnum GetPuzzleSolution()
		{
			// When a solution is already cached, the solver is skipped and NotSolved is returned,
			// so callers check HasSolution themselves before reading the status. If the solver
			// throws, the status stays NotSolved and the solution grid is cleared.
			SudokuSolver.SolvingStatusEnum SolvingStatus=SudokuSolver.SolvingStatusEnum.NotSolved;

			if (!puzzle.HasSolution())
			{
				SudokuSolver solver=new SudokuSolver();

				try
				{
					// Solves the starting grid, not the user's entries, so hints and the shown
					// solution ignore the cells the user has filled.
					SolvingStatus = solver.SolvePuzzle(puzzle.StartingGrid);
				}
				catch(Exception ex)
				{
					System.Console.WriteLine(ex.Message);
					System.Console.WriteLine(ex.Source);
					System.Console.WriteLine(ex.StackTrace);
				}

				if (SolvingStatus == SudokuSolver.SolvingStatusEnum.PuzzleSolved)
				{ 
					System.Array.Copy(solver.Solution, puzzle.SolutionGrid, solver.Solution.Length);
				}
				else
				{
					// could not get solution from solver - puzzle is not solvable
					System.Array.Clear(puzzle.SolutionGrid,0,puzzle.SolutionGrid.Length);
				}
			}

			// return status so that a message can be shown to the user
			return SolvingStatus;
        }

		// ------------------------------------------------------------------------------------------

		/// <summary>
		/// Shows the full solution of the sudoku puzzle in a different color.
		/// </summary>
		private void ShowPuzzleSolution()
		{
			// Starts as PuzzleSolved so an already cached solution goes straight to display
			// without running the solver.
			SudokuSolver.SolvingStatusEnum SolvingStatus=SudokuSolver.SolvingStatusEnum.PuzzleSolved;

			// get the solution to the puzzle
			if (!puzzle.HasSolution())
			{
				this.sudokuMessage1.Message = MessagesEnum.GettingSolution;
				this.Refresh();

				SolvingStatus = GetPuzzleSolution();

				if (SolvingStatus == SudokuSolver.SolvingStatusEnum.PuzzleUnsolvable
					|| SolvingStatus == SudokuSolver.SolvingStatusEnum.NotSolved)
				{
					this.sudokuMessage1.Message = MessagesEnum.UnableToSolvePuzzle;
				}
				else if (SolvingStatus == SudokuSolver.SolvingStatusEnum.MultipleSolutions)
				{
					System.Console.WriteLine("Puzzle has more than 1 solution.");
					// A puzzle with more than one solution is reported to the user the same way as
					// one with no solution.
					this.sudokuMessage1.Message = MessagesEnum.UnableToSolvePuzzle;
				}
			}

			if (SolvingStatus == SudokuSolver.SolvingStatusEnum.PuzzleSolved)
			{
				this.sudokuMessage1.Message = MessagesEnum.None;
				// switch to solution grid show
				this.sudokuGrid1.GridMode = GridModes.DisplaySolutionMode;
				this.Refresh();
			}
		}

		// ------------------------------------------------------------------------------------------
		// EVENT PROCEDURES
		// ------------------------------------------------------------------------------------------
		private void ofd_SelectionChanged(string path, Panel pnl)
		{
			// Preview window updates when selection changes
			SudokuPreview ucp = (SudokuPreview)pnl.Controls[0];

			// A path that is not an existing file, such as a folder, clears the preview.
			if( File.Exists(path) )
				ucp.UnderlyingFile = path;
			else
				ucp.UnderlyingFile = String.Empty;

			ucp.Refresh();
		}

		// ------------------------------------------------------------------------------------------

		private void ofd_PanelResized(object sender, EventArgs e)
		{
			// keep preview window centered on panel
			Panel pnl =(Panel)sender;
			// Centres the preview. For example, a 200-pixel panel and a 150-pixel preview give x =
			// 25. A preview larger than the panel gets a negative offset.
			int x = (pnl.Width - pnl.Controls[0].Width) / 2;
			int y = (pnl.Height - pnl.Controls[0].Height) / 2;
			pnl.Controls[0].Location = new System.Drawing.Point(x, y);
			pnl.Controls[0].Refresh();
		}
	}
}
