/*
 * An editable Sudoku board built on the display control. It keeps an active cell and draws a red
 * cursor on it. Key, click and wheel handlers do not write cell values; they raise GridEvent with
 * the old and requested values for a host to act on. A host also answers GridSolutionRequested
 * with the grid shown in solution mode and hears mode switches through GridModeChanged.
 * UserCanChangeCell allows edits only in EditingMode and on cells not Blocked, BlockedWithError or
 * Solved. UpdateCells re-checks rows, columns and boxes, rewrites error statuses in the shared
 * status array and invalidates the cells that changed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Sudoku
{
	public class SudokuGrid : SudokuDisplay
	{
		public delegate void GridModeChangedEventHandler(object sender, GridModeChangedEventArgs gmce);
		/// <summary>
		/// The returned grid is copied by OnGridSolutionRequested, which reads only its first 81
		/// values.
		/// </summary>
		public delegate int[,] GridSolutionRequestedEventHandler(object sender);
		public delegate void GridEventHandler(object sender, GridEventArgs e);
		public class GridModeChangedEventArgs : EventArgs
		{
			/// <summary>
			/// Both modes are captured before the GridMode setter stores the new value.
			/// </summary>
			public readonly Sudoku.Enums.GridModes ChangingFrom;
			public readonly Sudoku.Enums.GridModes ChangingTo;
			protected internal GridModeChangedEventArgs(Sudoku.Enums.GridModes cf, Sudoku.Enums.GridModes ct)
			{
				this.ChangingFrom = cf;
				this.ChangingTo = ct;
			}
		}
		public class GridEventArgs : EventArgs
		{
			public readonly Sudoku.Enums.EventsEnum Event = Sudoku.Enums.EventsEnum.NullEvent;
			public readonly int CellX = 0;
			public readonly int CellY = 0;
			public readonly int MouseX = 0;
			public readonly int MouseY = 0;
			/// <summary>
			/// These stay 0 for events built with the five-argument constructor, such as
			/// context-menu requests.
			/// </summary>
			public readonly int PreviousValue = 0;
			public readonly int CurrentValue = 0;
			protected internal GridEventArgs(Sudoku.Enums.EventsEnum gridEvent, int x, int y, int mx, int my)
			{
				this.Event = gridEvent;
				this.CellX = x;
				this.CellY = y;
				this.MouseX = mx;
				this.MouseY = my;
			}
			protected internal GridEventArgs(Sudoku.Enums.EventsEnum gridEvent, int x, int y, int mx, int my, int pv, int cv)
			{
				this.Event = gridEvent;
				this.CellX = x;
				this.CellY = y;
				this.MouseX = mx;
				this.MouseY = my;
				this.PreviousValue = pv;
				this.CurrentValue = cv;
			}
		}
		/// <summary>
		/// Started and stopped only through BlinkCursor, ticking every 250 ms.
		/// </summary>
		private Timer tmrGridCursor;
		private Point pActiveCell = new Point();
		private bool bCursorVisible = false;
		private Sudoku.Enums.GridModes gridMode = Sudoku.Enums.GridModes.NoGameMode;
		private System.ComponentModel.Container components = null;
		public Sudoku.Enums.GridModes GridMode
		{
			get { return gridMode; }
			set
			{
				// DisplaySolutionMode loads CellSolution and raises no GridModeChanged. Any other
				// value raises it, even when unchanged, before gridMode is stored, so handlers
				// reading GridMode still see the old mode.
				if (value != Sudoku.Enums.GridModes.DisplaySolutionMode)
				{
					this.OnGridModeChanged(new GridModeChangedEventArgs(this.GridMode, value));
				}
				else
				{
					this.CellSolution = this.OnGridSolutionRequested();
				}
				gridMode = value;
			}
		}
		public SudokuGrid()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			this.tmrGridCursor = new System.Windows.Forms.Timer();
			this.tmrGridCursor.Tick += new System.EventHandler(this.tmrGridCursor_Tick);
			this.tmrGridCursor.Interval = 250;
			// The cursor starts at the top-left cell.
			this.SetActiveCell(0, 0, true);
		}
		public bool SetActiveCell(Point pCelula)
		{
			if (this.IsValidCellIndex(pCelula))
			{
				this.pActiveCell.X = pCelula.X;
				this.pActiveCell.Y = pCelula.Y;
				return true;
			}
			return false;
		}
		/// <summary>
		/// UserCanChangeCell takes x first, so the scan runs left to right along each on-screen
		/// row, top row first. Outside EditingMode no cell qualifies, so both loops run out at 9.
		/// </summary>
		public bool SetActiveCell()
		{
			bool bCellFound = false;
			int iRow = 0, iCol = 0;
			for (iRow = 0; iRow < 9; iRow++)
			{
				for (iCol = 0; iCol < 9; iCol++)
				{
					bCellFound = this.UserCanChangeCell(iCol, iRow);
					if (bCellFound)
						break;
				}
				if (bCellFound)
					break;
			}
			// with no cell found the cursor stays on the last one
			this.pActiveCell.X = Math.Min(iCol, 8);
			this.pActiveCell.Y = Math.Min(iRow, 8);
			Console.WriteLine("pActiveCell.X=" + this.pActiveCell.X.ToString() + "; pActiveCell.Y=" + this.pActiveCell.Y.ToString());
			return bCellFound;
		}
		/// <summary>
		/// Absolute positions outside 0..8 are refused. Relative moves are clamped on each axis and
		/// always return true: from (8, 3), an offset of (1, 0) stays at (8, 3).
		/// </summary>
		public bool SetActiveCell(int x, int y, bool bAbsPosition)
		{
			if (bAbsPosition)
			{
				if (this.IsValidCellIndex(new Point(x, y)))
				{
					this.pActiveCell.X = x;
					this.pActiveCell.Y = y;
					return true;
				}
				return false;
			}
			else
			{
				this.pActiveCell.Offset(x, y);
				if (this.pActiveCell.X < 0)
					this.pActiveCell.X = 0;
				if (this.pActiveCell.X > 8)
					this.pActiveCell.X = 8;
				if (this.pActiveCell.Y < 0)
					this.pActiveCell.Y = 0;
				if (this.pActiveCell.Y > 8)
					this.pActiveCell.Y = 8;
				return true;
			}
		}
		/// <summary>
		/// Point is a value type, so callers get a copy and cannot move the cursor through it.
		/// </summary>
		public Point GetActiveCell()
		{
			return this.pActiveCell;
		}
		public Sudoku.Enums.CellStatus ActiveCellState
		{
			get
			{
				// Reads and writes the status array given to SetGrid, so a change here also
				// changes the caller's array.
				return this.CellFormatting[this.pActiveCell.X, this.pActiveCell.Y];
			}
			set
			{
				this.CellFormatting[this.pActiveCell.X, this.pActiveCell.Y] = value;
			}
		}
		public int ActiveCellValue
		{
			get
			{
				return this.CellContents[this.pActiveCell.X, this.pActiveCell.Y];
			}
			set
			{
				// The value is written before CellValueChanged is raised with the old and new
				// values. Neither UserCanChangeCell nor validation is applied here; recolouring is
				// left to UpdateCells.
				int previousValue = this.ActiveCellValue;
				this.CellContents[this.pActiveCell.X, this.pActiveCell.Y] = value;
				this.OnGridEvent(new GridEventArgs(Sudoku.Enums.EventsEnum.CellValueChanged, pActiveCell.X, pActiveCell.Y, 0, 0, previousValue, value));
			}
		}
		public bool UserCanChangeCell(int x, int y)
		{
			// Also false in any mode other than EditingMode, whatever the cell status.
			return (CellFormatting[x, y] != Sudoku.Enums.CellStatus.Blocked) &&
				(CellFormatting[x, y] != Sudoku.Enums.CellStatus.BlockedWithError) &&
				(CellFormatting[x, y] != Sudoku.Enums.CellStatus.Solved) &&
				gridMode == Sudoku.Enums.GridModes.EditingMode;
		}
		public bool UserCanChangeCell(Point ptCell)
		{
			return this.UserCanChangeCell(ptCell.X, ptCell.Y);
		}
		public void BlinkCursor(bool blink)
		{
			if (blink)
				this.tmrGridCursor.Start();
			else
				this.tmrGridCursor.Stop();
		}
		/// <summary>
		/// Alternates a DarkRed and a LightPink outline on each tick, drawn on a fresh Graphics
		/// outside the paint cycle.
		/// </summary>
		private void tmrGridCursor_Tick(object sender, EventArgs e)
		{
			Graphics oGraphics = base.CreateGraphics();
			if (this.bCursorVisible)
			{
				oGraphics.DrawRectangle(Pens.DarkRed, this.GetCellCoordinates(this.GetActiveCell(), true));
			}
			else
			{
				oGraphics.DrawRectangle(Pens.LightPink, this.GetCellCoordinates(this.GetActiveCell(), true));
			}
			this.bCursorVisible = !this.bCursorVisible;
			oGraphics.Dispose();
		}
		protected override void Dispose(bool disposing)
		{
			// The timer is stopped and disposed whatever the disposing flag is.
			if (this.tmrGridCursor != null)
			{
				this.tmrGridCursor.Stop();
				this.tmrGridCursor.Dispose();
			}
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		private void InitializeComponent()
		{
			// 
			// SudokuGrid
			// 
			this.Name = "SudokuGrid";
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.SudokuGrid_MouseUp);
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.SudokuControl_KeyUp);
			this.MouseWheel+=new MouseEventHandler(Sudoku_MouseWheel);
		}
		protected override void OnPaint(PaintEventArgs e)
		{
			this.DrawGrid(e.Graphics);
			// The cursor is drawn only in EditingMode and NoGameMode.
			if (gridMode == Sudoku.Enums.GridModes.EditingMode || gridMode == Sudoku.Enums.GridModes.NoGameMode)
			{
				Rectangle rCelula = this.GetCellCoordinates(this.GetActiveCell(), true);
				e.Graphics.DrawRectangle(Pens.Red, rCelula);
			}
		}
		private void SudokuControl_KeyUp(object sender, KeyEventArgs e)
		{
			// These keys only request a change through GridEvent. Delete and both zero keys
			// request 0. The handler does not check UserCanChangeCell, leaving that to the host.
			if (e.KeyCode == Keys.Delete || (e.KeyCode >= Keys.D0 && e.KeyCode <= Keys.D9) || (e.KeyCode >= Keys.NumPad0 && e.KeyCode <= Keys.NumPad9))
			{
				if (e.KeyCode == Keys.Delete || e.KeyCode == Keys.D0 || e.KeyCode == Keys.NumPad0)
				{
					OnGridEvent(new GridEventArgs(Sudoku.Enums.EventsEnum.CellValueChanged, this.GetActiveCell().X, this.GetActiveCell().Y, 0, 0, this.ActiveCellValue, 0));
				}
				else if (e.KeyCode >= Keys.D1 && e.KeyCode <= Keys.D9)
				{
					// Keys.D1 minus Keys.D0 is 1, so D7 maps to 7; numpad keys are mapped the same
					// way from NumPad0.
					OnGridEvent(new GridEventArgs(Sudoku.Enums.EventsEnum.CellValueChanged, this.GetActiveCell().X, this.GetActiveCell().Y, 0, 0, this.ActiveCellValue, (int)(e.KeyCode - Keys.D0)));
				}
				else if (e.KeyCode >= Keys.NumPad0 && e.KeyCode <= Keys.NumPad9)
				{
					OnGridEvent(new GridEventArgs(Sudoku.Enums.EventsEnum.CellValueChanged, this.GetActiveCell().X, this.GetActiveCell().Y, 0, 0, this.ActiveCellValue, (int)(e.KeyCode - Keys.NumPad0)));
				}

			}
			else if (e.KeyCode == Keys.Right
				|| e.KeyCode == Keys.Apps || e.KeyCode == Keys.Up
				|| e.KeyCode == Keys.Left || e.KeyCode == Keys.Down || e.KeyCode == Keys.F5 || e.KeyCode==Keys.F1)
			{
				// The old cursor is painted over in the grid colour before the move and the new
				// one is drawn red afterwards. F1 has no case, so it only redraws the cursor in
				// place.
				Graphics oGraphics;
				Rectangle rCelula;
				oGraphics = this.CreateGraphics();
				rCelula = this.GetCellCoordinates(this.GetActiveCell(), true);
				Pen rp = new Pen(this.GridColor);
				oGraphics.DrawRectangle(rp, rCelula);
				rp.Dispose();
				switch (e.KeyCode)
				{
					case Keys.Right:
						this.SetActiveCell(1, 0, false);
						break;
					case Keys.Left:
						this.SetActiveCell(-1, 0, false);
						break;
					case Keys.Up:
						this.SetActiveCell(0, -1, false);
						break;
					case Keys.Down:
						this.SetActiveCell(0, 1, false);
						break;
					case Keys.Apps:
						// The menu point is the cell's bottom-right corner less 5 pixels, shifted
						// by the control's Left and Top into the parent's coordinates.
						this.OnGridEvent(new GridEventArgs(Sudoku.Enums.EventsEnum.CellContextMenuInvoked, GetActiveCell().X, GetActiveCell().Y, rCelula.Right + this.Left - 5, rCelula.Bottom + this.Top - 5));
						break;
					case Keys.F5:
						this.Refresh();
						break;
				}
				oGraphics.DrawRectangle(Pens.Red, this.GetCellCoordinates(this.GetActiveCell(), true));
				oGraphics.Dispose();
			}
		}
		private void SudokuGrid_MouseUp(object sender, MouseEventArgs e)
		{
			Pen rp = new Pen(GridColor);
			// Clicks move the cursor only in EditingMode and NoGameMode. A click outside the cells
			// maps to (-1, -1), which SetActiveCell refuses, so the cursor index does not change.
			if (gridMode == Sudoku.Enums.GridModes.EditingMode || gridMode == Sudoku.Enums.GridModes.NoGameMode)
			{
				Graphics oGraphics;
				oGraphics = base.CreateGraphics();
				Rectangle rCelula = this.GetCellCoordinates(this.GetActiveCell(), true);
				oGraphics.DrawRectangle(rp, rCelula);
				if (this.SetActiveCell(this.GetCellIndexFromPixel(e.X, e.Y)))
				{
					oGraphics.DrawRectangle(Pens.Red, this.GetCellCoordinates(this.GetActiveCell(), true));
					if (e.Button == System.Windows.Forms.MouseButtons.Right)
					{
						// Mouse position is shifted by the control's Left and Top, as in the
						// keyboard menu request.
						this.OnGridEvent(new GridEventArgs(Sudoku.Enums.EventsEnum.CellContextMenuInvoked, GetActiveCell().X, GetActiveCell().Y, e.X + this.Left, e.Y + this.Top));
					}
				}
				oGraphics.Dispose();
			}
			rp.Dispose();
		}
		private void Sudoku_MouseWheel(object sender, MouseEventArgs e)
		{
			int iWhere=0;
			// The wheel requests the active value plus or minus 1, wrapping over 0..9: 9 up gives
			// 0 and 0 down gives 9. Neither mode nor cell status is checked here.
			int iScroll = e.Delta < 0 ? -1 : 1;
			int iActiveCell = this.ActiveCellValue;
			iWhere=iActiveCell+iScroll;
			if(iWhere<0)
				iWhere=9;
			if(iWhere>9)
				iWhere=0;
			OnGridEvent(new GridEventArgs(Sudoku.Enums.EventsEnum.CellValueChanged, this.GetActiveCell().X, this.GetActiveCell().Y, 0, 0, this.ActiveCellValue, iWhere));
		}
		private void SudokuGrid_Paint(object sender, PaintEventArgs e)
		{
			this.DrawGrid(e.Graphics);
			//Aquesta línia és per a detectar posicions
			e.Graphics.DrawRectangle(Pens.Red, 1, 1, 200 + 1, 200 + 1);
			if (gridMode == Sudoku.Enums.GridModes.EditingMode || gridMode == Sudoku.Enums.GridModes.NoGameMode)
			{
				//Aquesta línia és per a detectar posicions
				e.Graphics.DrawRectangle(Pens.Red, 101, 101, 200 + 1, 200 + 1);
				Rectangle rCelula = this.GetCellCoordinates(GetActiveCell(), true);
				e.Graphics.DrawRectangle(Pens.Red, rCelula);
			}
		}
		/// <summary>
		/// Repinta las celdas alrededor de la que recibe como parámetro (indica en la rejilla del juego aquellas celdas que
		/// son incorrectas y las que han dejado de serlo.
		/// </summary>
		/// <param name="rootCell"></param>
		public void UpdateCells(Point rootCell)
		{
			Point p;
			Queue qModifiedCells = new Queue();
			// The root cell is invalidated even if its status is unchanged, so its new value is
			// redrawn. Every cell whose status the validation changed is then invalidated too.
			this.Invalidate(this.GetCellCoordinates(rootCell, false));
			qModifiedCells = ValidateGrid(this.CellContents, this.CellFormatting);
			while (qModifiedCells.Count != 0)
			{
				p = (Point)qModifiedCells.Dequeue();
				this.Invalidate(this.GetCellCoordinates(p, false));
			}
		}
		public void MarkCellAsHinted(int iValue)
		{
			// Value and Solved status are written directly before CellHinted is raised. Afterwards
			// UserCanChangeCell is false for this cell.
			int previousValue = this.ActiveCellValue;
			this.CellContents[this.GetActiveCell().X, this.GetActiveCell().Y] = iValue;
			this.CellFormatting[this.GetActiveCell().X, this.GetActiveCell().Y] = Sudoku.Enums.CellStatus.Solved;
			this.OnGridEvent(new GridEventArgs(Sudoku.Enums.EventsEnum.CellHinted, this.GetActiveCell().X, this.GetActiveCell().Y, 0, 0, previousValue, iValue));
		}
		/// <summary>
		/// Comprueba que cada el valor de cada celula en el puzle (grid) es válido de acuerdo a las reglas del sudoku.
		/// </summary>
		/// <param name="puzzle">
		/// Tabla y valores del sudoku a validar
		/// </param>
		/// <param name="formatting">
		/// Estado de las celulas en la tabla del sudoku
		/// </param>
		/// <returns>
		/// Cola con las posiciones (Point) (PARA LA VISTA: x -> columna e y -> fila) de las celulas incorrectas a repintar (tanto las correctas como las incorrectas)
		/// </returns>
		private Queue ValidateGrid(int[,] puzzle, Sudoku.Enums.CellStatus[,] formatting)
		{
			// bUpdate is reset after each cell, so only cells whose status changed are queued.
			Queue qModifiedCells = new Queue();
			bool bUpdate = false;
			int iRowCount = 0;
			int iColCount = 0;
			int iSquareCount = 0;
			for (int iRow = 0; iRow < 9; iRow++)
			{
				for (int iCol = 0; iCol < 9; iCol++)
				{
					int currentValue = puzzle[iRow, iCol];
					if (currentValue != 0)
					{
						iRowCount = 0;
						iColCount = 0;
						iSquareCount = 0;
						for (int i = 0; i < 9; i++)
						{
							// Both counts include the cell itself, so a count above 1 means a
							// duplicate in that line.
							if ((puzzle[i, iCol] == currentValue))
								iRowCount++;
							if ((puzzle[iRow, i] == currentValue))
								iColCount++;
						}
						// iRow / 3 * 3 rounds down to the box start: row 5 gives 3, so the box
						// spans rows 3 to 5.
						for (int iRowSquare = iRow / 3 * 3; iRowSquare < iRow / 3 * 3 + 3; iRowSquare++)
						{
							for (int iColSquare = iCol / 3 * 3; iColSquare < iCol / 3 * 3 + 3; iColSquare++)
							{
								if (puzzle[iRowSquare, iColSquare] == currentValue)
									iSquareCount++;
							}
						}
						// Only Normal and Blocked cells move to an error status; Solved cells keep
						// their status even when duplicated.
						if ((iRowCount > 1) || (iColCount > 1) || (iSquareCount > 1))
						{
							if (formatting[iRow, iCol] == Sudoku.Enums.CellStatus.Blocked)
							{
								formatting[iRow, iCol] = Sudoku.Enums.CellStatus.BlockedWithError;
								bUpdate = true;
							}
							else if (formatting[iRow, iCol] == Sudoku.Enums.CellStatus.Normal)
							{
								formatting[iRow, iCol] = Sudoku.Enums.CellStatus.WithError;
								bUpdate = true;
							}
						}
						else
						{
							// Cells without duplicates lose their error status. Empty cells (value
							// 0) skip all checks and keep whatever status they had.
							if (formatting[iRow, iCol] == Sudoku.Enums.CellStatus.WithError)
							{
								formatting[iRow, iCol] = Sudoku.Enums.CellStatus.Normal;
								bUpdate = true;
							}
							else if (formatting[iRow, iCol] == Sudoku.Enums.CellStatus.BlockedWithError)
							{
								formatting[iRow, iCol] = Sudoku.Enums.CellStatus.Blocked;
								bUpdate = true;
							}
						}
					}
					if (bUpdate)
					{
						// The point keeps the array's index order, which is the (x, y) order
						// GetCellCoordinates expects.
						Point p = new Point(iRow, iCol);
						qModifiedCells.Enqueue(p);
					}
					bUpdate = false;
				}
			}
			return qModifiedCells;
		}
		public event GridModeChangedEventHandler GridModeChanged;
		public event GridEventHandler GridEvent;
		public event GridSolutionRequestedEventHandler GridSolutionRequested;
		protected virtual void OnGridModeChanged(GridModeChangedEventArgs gmce)
		{
			if (GridModeChanged != null)
			{
				this.GridModeChanged(this, gmce);
			}
		}
		/// <summary>
		/// Returns all zeros when nothing subscribes. Array.Copy throws if the handler returns
		/// fewer than 81 values.
		/// </summary>
		protected virtual int[,] OnGridSolutionRequested()
		{
			int[,] solution = new int[9, 9];
			Array.Clear(solution, 0, solution.Length);
			if (this.GridSolutionRequested != null)
			{
				Array.Copy(this.GridSolutionRequested(this), solution, solution.Length);
			}
			return solution;
		}
		protected virtual void OnGridEvent(GridEventArgs gea)
		{
			// Raised only when there is a subscriber; otherwise the event is dropped.
			if (GridEvent != null)
			{
				GridEvent(this, gea);
			}
		}
	}
}
