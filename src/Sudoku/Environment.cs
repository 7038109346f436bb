/*
 * Holds a last-saved-game string, empty at start, read or replaced through one property.
 */
using System;

namespace Sudoku
{
	public class Environment
	{
		string sLastSavedGame;
		string sLastOpenGame;

		public string LastSavedGame
		{
			get { return this.sLastSavedGame; }
			set { this.sLastSavedGame = value; }
		}

		public Environment()
		{
			this.sLastSavedGame = string.Empty;
		}
	}
}
