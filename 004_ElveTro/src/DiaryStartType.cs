/// <summary>
/// Points at which a diary can start; None is 0, the default.
/// </summary>
public enum DiaryStartType
{

	None,
	AfterCutscene,
	AfterStartWindow,
	BeforeWin
}
