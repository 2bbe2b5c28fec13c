/// <summary>
/// Puzzle interaction states, from none through dragging, returning and dropping to assembled.
/// </summary>
public enum PuzzleState {

	None,
	DragPiece,

	ReturnPiece,

    DropPiece,

	PuzzleAssembled
}
