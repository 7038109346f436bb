/*
 * A Windows Forms control that draws a 9×9 Sudoku board from three arrays: the cell values, a
 * per-cell status that picks the text colour, and an optional solution grid. Cell size and a
 * fitting Arial font are recomputed from the control size at construction and on every resize. The
 * drawing and hit-testing methods take their pixel positions from those cell sizes.
 * OnPaintBackground paints the whole board while OnPaint here draws nothing, and the derived grid
 * control overrides OnPaint. SetGrid keeps references to the caller's arrays, so later changes to
 * them show on the next repaint.
 */
using System;
using System.Windows;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Sudoku
{
	public class SudokuDisplay : UserControl
	{
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Indexed [x, y] with x horizontal, as GetCellCoordinates places it; 0 means an empty
		/// cell.
		/// </summary>
		protected int[,] CellContents = new int[9, 9];
		protected Sudoku.Enums.CellStatus[,] CellFormatting = new Sudoku.Enums.CellStatus[9, 9];
		/// <summary>
		/// Zeroed by SetGrid, so a solution only shows after something assigns this array, as the
		/// derived grid does in solution mode.
		/// </summary>
		protected int[,] CellSolution = new int[9, 9];
		private int iGridWidth = 0;
		private int iGridHeight = 0;
		/// <summary>
		/// Set by AdjustGridDimensions from the control size; every coordinate calculation depends
		/// on these two values.
		/// </summary>
		private int iCellWidth = 0;
		private int iCellHeight = 0;
		private Font font = null;
		private Color gridColor = Color.Azure;
		public Color GridColor
		{
			get { return gridColor; }
			set { gridColor = value; }
		}
		public int GridWidth
		{
			get { return this.iGridWidth; }
		}
		public int GridHeight
		{
			get { return this.iGridHeight; }
		}
		public int CellWidth
		{
			get { return this.iCellWidth; }
		}
		public int CellHeight
		{
			get { return this.iCellHeight; }
		}
		public SudokuDisplay()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			AdjustGridDimensions();
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			if (disposing && (this.font != null))
				this.font.Dispose();
			base.Dispose(disposing);
		}
		/// <summary>
		/// Each 3×3 block gets a bold outline and four thin inner lines, and block origins step by
		/// 3*cell+4 pixels. Example: with 24-pixel cells, block 1's bold rectangle starts at x =
		/// 25*3+1+1 = 77 and its first thin line at 76+24+2 = 102.
		/// </summary>
		public void DrawGrid(Graphics oGraphics)
		{
			Pen bigPen = new Pen(Color.Black, 2);
			Pen smallPen = new Pen(Color.Gray, 1);
			SolidBrush backgroundBrush = new SolidBrush(this.BackColor);
			//esborra la barra de desplaçament inferior
			oGraphics.FillRectangle(backgroundBrush, 0, this.Height - 5, this.Width, this.Height);
			//esborra la barra de desplaçament lateral
			oGraphics.FillRectangle(backgroundBrush, this.Width - 5, 0, this.Width, this.Height);
			//Borda
			for (int iBigRow = 0; iBigRow < 3; iBigRow++)
			{
				for (int iBigCol = 0; iBigCol < 3; iBigCol++)
				{
					// iBigRow drives the horizontal position here and iBigCol the vertical one.
					oGraphics.DrawRectangle(bigPen, (this.iCellWidth + 1) * iBigRow * 3 + iBigRow + 1, (this.iCellHeight + 1) * iBigCol * 3 + iBigCol + 1, this.iCellWidth * 3 + 3 + 1, this.iCellHeight * 3 + 3 + 1);
					oGraphics.DrawLine(smallPen, iBigRow * (iCellWidth * 3 + 4) + iCellWidth + 2, iBigCol * (iCellHeight * 3 + 4) + 2, iBigRow * (iCellWidth * 3 + 4) + iCellWidth + 2, iBigCol * (iCellHeight * 3 + 4) + this.iCellHeight * 3 + 3);
					oGraphics.DrawLine(smallPen, iBigRow * (iCellWidth * 3 + 4) + iCellWidth * 2 + 3, iBigCol * (iCellHeight * 3 + 4) + 2, iBigRow * (iCellWidth * 3 + 4) + iCellWidth * 2 + 3, iBigCol * (iCellHeight * 3 + 4) + this.iCellHeight * 3 + 3);
					oGraphics.DrawLine(smallPen, iBigRow * (iCellWidth * 3 + 4) + 2, iBigCol * (iCellHeight * 3 + 4) + iCellHeight + 2, iBigRow * (iCellWidth * 3 + 4) + iCellWidth * 3 + 3, iBigCol * (iCellHeight * 3 + 4) + iCellHeight + 2);
					oGraphics.DrawLine(smallPen, iBigRow * (iCellWidth * 3 + 4) + 2, iBigCol * (iCellHeight * 3 + 4) + iCellHeight * 2 + 3, iBigRow * (iCellWidth * 3 + 4) + iCellWidth * 3 + 3, iBigCol * (iCellHeight * 3 + 4) + iCellHeight * 2 + 3);
				}
			}
			for (int iRow = 0; iRow < 9; iRow++)
			{
				for (int iCol = 0; iCol < 9; iCol++)
				{
					// iRow is passed as X, the horizontal index, matching the [x, y] order of the
					// cell arrays.
					this.DrawCell(new Point(iRow, iCol), oGraphics);
				}
			}
			smallPen.Dispose();
			bigPen.Dispose();
			backgroundBrush.Dispose();
		}
		/// <summary>
		/// Repaints one cell outside a paint event, creating and releasing its own Graphics.
		/// </summary>
		public virtual void DrawCell(Point pCell)
		{
			Graphics oGraphics = this.CreateGraphics();
			this.DrawCell(pCell, oGraphics);
			oGraphics.Dispose();
		}
		/// <summary>
		/// Repinta la cel·la
		/// </summary>
		/// <param name="pCell">
		/// Cel·la a repintar
		/// </param>
		/// <param name="oGraphics">
		/// Objecte Graphics de la finestra (Form.Graphics)
		/// </param>
		protected void DrawCell(Point pCell, Graphics oGraphics)
		{
			Rectangle rCell = new Rectangle();
			SizeF sText = new SizeF();
			Brush bForeground1 = null;
			// Half-size font, used only for the small red player value when it differs from the
			// solution value shown beside it.
			Font font2 = new Font(this.font.FontFamily, this.font.Size / 2);
			Pen gridPen = new Pen(this.gridColor);
			SolidBrush gridBrush = new SolidBrush(this.gridColor);
			String strPuzzleValue = this.CellContents[pCell.X, pCell.Y].ToString();
			String strSolutionValue = this.CellSolution[pCell.X, pCell.Y].ToString();
			bool bShowsPuzzle = false;
			//Get the rectangle structure that defines an specific cell
			rCell = this.GetCellCoordinates(pCell.X, pCell.Y, true);
			//Fill a the bounding and repaint the cell border
			oGraphics.DrawRectangle(gridPen, rCell);
			// A one-pixel DrawRectangle reaches one pixel further right and down than
			// FillRectangle, so both calls are needed to cover the whole cell in the grid colour.
			oGraphics.FillRectangle(gridBrush, rCell);
			//Reset the cell rectangle
			rCell = this.GetCellCoordinates(pCell.X, pCell.Y, false);
			//Si no hay valor en el puzzle (CellContents[pCell.x,pCell.y]==0) pintamos valor en solución
			bShowsPuzzle = !strSolutionValue.Equals("0");
			//Al final tenemos que medir el ancho de los valores a escribir
			if (!strPuzzleValue.Equals("0"))
				sText = oGraphics.MeasureString(strPuzzleValue, font);
			else if (!strSolutionValue.Equals("0"))
				sText = oGraphics.MeasureString(strSolutionValue, font);
			switch (CellFormatting[pCell.X, pCell.Y])
			{
				case Sudoku.Enums.CellStatus.Normal: bForeground1 = Brushes.Black; break;
				case Sudoku.Enums.CellStatus.WithError: bForeground1 = bShowsPuzzle ? Brushes.Black : Brushes.Red; break;
				case Sudoku.Enums.CellStatus.Blocked: bForeground1 = Brushes.Gray; break;
				case Sudoku.Enums.CellStatus.Solved: bForeground1 = Brushes.SteelBlue; break;
				case Sudoku.Enums.CellStatus.BlockedWithError: bForeground1 = bShowsPuzzle ? Brushes.Gray : Brushes.LightCoral; break;
			}
			// Example: player 5 with no solution is drawn centred; player 5 with solution 5 is
			// drawn centred; player 5 with solution 7 draws a small red 5 at the top-left and a
			// right-aligned 7.
			if (!strPuzzleValue.Equals("0"))
			{
				if (strSolutionValue.Equals("0"))
				{
					oGraphics.DrawString(strPuzzleValue, font, bForeground1, rCell.Left + (rCell.Width - sText.Width) / 2, rCell.Top + (rCell.Height - sText.Height) / 2);
				}
				else
				{
					if (strSolutionValue.Equals(strPuzzleValue))
						oGraphics.DrawString(strPuzzleValue, font, bForeground1, rCell.Left + (rCell.Width - sText.Width) / 2, rCell.Top + (rCell.Height - sText.Height) / 2);
					else
					{
						oGraphics.DrawString(strPuzzleValue, font2, Brushes.Red, rCell.Left, rCell.Top);
						oGraphics.DrawString(strSolutionValue, font, bForeground1, rCell.Right - sText.Width, rCell.Top + (rCell.Height - sText.Height) / 2);
					}
				}
			}
			else
			{
				// An empty player cell shows the solution value centred, or nothing when that is
				// also 0.
				if (!strSolutionValue.Equals("0"))
				{
					oGraphics.DrawString(strSolutionValue, font, bForeground1, rCell.Left + (rCell.Width - sText.Width) / 2, rCell.Top + (rCell.Height - sText.Height) / 2);
				}
			}
			gridBrush.Dispose();
			gridPen.Dispose();
			font2.Dispose();
		}
		/// <summary>
		/// x / 3 adds one pixel for each bold line crossed. Example: with 24-pixel cells, cell (4,
		/// 0) starts at 25*4+1+2 = 103 with width 23, and bFullRect false shrinks it by 1 on each
		/// side to x = 104, width 21.
		/// </summary>
		public Rectangle GetCellCoordinates(int x, int y, bool bFullRect)
		{
			Rectangle rCell = new Rectangle((this.iCellWidth + 1) * x + x / 3 + 2, (this.iCellHeight + 1) * y + y / 3 + 2, this.iCellWidth - 1, this.iCellHeight - 1);
			if (!bFullRect)
				rCell.Inflate(-1, -1);
			return rCell;
		}
		public Rectangle GetCellCoordinates(Point pCelula, bool bFullRect)
		{
			return this.GetCellCoordinates(pCelula.X, pCelula.Y, bFullRect);
		}
		/// <summary>
		/// Integer division gives the cell: with 24-pixel cells, x = 60 gives 58/25 = 2. Since
		/// division truncates toward zero, x = 1 gives 0 and not -1. Any index outside 0..8 is
		/// reported as (-1, -1).
		/// </summary>
		public Point GetCellIndexFromPixel(int x, int y)
		{
			int iIndexX = (x - 2) / (this.iCellWidth + 1);
			int iIndexY = (y - 2) / (this.iCellHeight + 1);
			Point pointIndex = new Point(iIndexX, iIndexY);
			if (this.IsValidCellIndex(pointIndex))
				return pointIndex;
			return new Point(-1, -1);
		}
		public bool IsValidCellIndex(Point pCell)
		{
			return ((pCell.X >= 0 && pCell.X <= 8) && (pCell.Y >= 0 && pCell.Y <= 8));
		}
		/// <summary>
		/// The arrays are stored by reference, so the validation in the derived grid writes its
		/// status changes straight into the caller's status array.
		/// </summary>
		public void SetGrid(int[,] grid, Sudoku.Enums.CellStatus[,] formatting)
		{
			this.CellContents = grid;
			this.CellFormatting = formatting;
			Array.Clear(this.CellSolution, 0, this.CellSolution.Length);
		}
		/// <summary>
		/// Grows the font a pixel at a time from size 8 until the width or height of "M" exceeds a
		/// cell. The first pass always runs because sFont starts at zero, so the smallest result is
		/// 7. Example: if size 20 is the first that fails, pSize ends at 21 and the font is 19.
		/// </summary>
		private void AdjustGridDimensions()
		{
			//Optimum font size million times faster than this calc actually looking for the propper value
			int pSize = 8;
			SizeF sFont = new SizeF(0, 0);
			Graphics graphics = CreateGraphics();
			if (this.font != null)
				this.font.Dispose();
			//The +6 is the width of the 4 bold gridlines, and 8 is the width of the normal 4 gridlines
			this.iCellWidth = (this.Width - 8 - 6) / 9;
			this.iCellHeight = (this.Height - 8 - 6) / 9;
			//The -1 is completly bated, but without it the grid isn't drawed propperly (some parts desapear, etc.)
			this.iGridWidth = iCellWidth * 9 + 8 + 6 - 1;
			this.iGridHeight = iCellHeight * 9 + 8 + 6 - 1;
			while (sFont.Width <= this.iCellWidth && sFont.Height <= this.iCellHeight)
			{
				this.font = new System.Drawing.Font("Arial", pSize, System.Drawing.GraphicsUnit.Pixel);
				sFont = graphics.MeasureString("M", this.font);
				this.font.Dispose();
				this.font = null;
				pSize++;
			}
			graphics.Dispose();
			graphics = null;
			// the last size measured did not fit and pSize is one past it
			this.font = new System.Drawing.Font("Arial", pSize - 2, System.Drawing.GraphicsUnit.Pixel);
		}
		private void InitializeComponent()
		{
			this.Name = "SudokuDisplay";
			this.Size = new System.Drawing.Size(248, 224);
		}
		/// <summary>
		/// Draws nothing, because the board comes from OnPaintBackground.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
		}
		/// <summary>
		/// The base call runs first, so the new Width and Height are used when the sizes are
		/// recomputed.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			this.AdjustGridDimensions();
		}
		/// <summary>
		/// Replaces the default background fill with the full board drawing.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			this.DrawGrid(e.Graphics);
		}
	}
}
