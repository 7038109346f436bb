	
/*
 * Enumerations for puzzle validity, per-cell display status, grid interaction modes and grid event
 * kinds, each numbered from zero.
 */
namespace Sudoku.Enums
{
	public enum	PuzzleModes
	{
		Valid = 0, Invalid
	};

	public enum CellStatus
	{
		Normal = 0, Blocked, WithError, BlockedWithError, Solved 
	};

	public enum GridModes
	{
		GameMode = 0,
		InitializationMode,
		EditingMode,
		NoGameMode,
		DisplaySolutionMode
	};

	public enum EventsEnum
	{
		NullEvent = 0, CellContextMenuInvoked, CellValueChanged, CellHinted
	};
}
