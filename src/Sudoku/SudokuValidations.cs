/*
 * Checks a 9x9 grid indexed [x,y] for clashes. A nonzero digit that appears more than once along
 * its row, its column or its 3x3 block makes the grid invalid. Zeros are blanks, so they never
 * clash.
 */
using System;

namespace Sudoku
{
	public static class SudokuValidations
	{
		public static bool IsGridValid(int[,] puzzle)
		{
			int col = 0;
			int row = 0;
			int block = 0;
			int errors = 0;
			for (int y = 0; y < 9; y++)
			{
				for (int x = 0; x < 9; x++)
				{
					int currNum = puzzle[x,y];
					if (currNum != 0)
					{
						col = 0;
						row = 0;
						block = 0;
						for (int n = 0; n < 9; n++)
						{
							if (puzzle[n,y] == currNum)
								col++;

							if (puzzle[x,n] == currNum)
								row++;
						}
					
						for (int s = x / 3 * 3; s < x / 3 * 3 + 3; s++)
						{
							for (int t = y / 3 * 3; t < y / 3 * 3 + 3; t++)
							{
								if (puzzle[s,t] == currNum)
									block++;
							}
						}

						// Each count includes the cell itself, so a count of 1 means no clash.
						if (col > 1 || row > 1 || block > 1)
							errors++;

					}
				}
			}

			return (errors == 0);
		}
	}
}
