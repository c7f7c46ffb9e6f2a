/// <summary>
/// PopupYNMenu のボタン ID (getLastClickedButtonId の値)
/// </summary>
public enum PopupYNMenuAnswerType
{
	Anw_Yes = 0,
	Anw_No = 1,
}
