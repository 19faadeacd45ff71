/*
 * Enums for base colors, bar kinds and which dialog is open in the launcher.
 */
namespace UnityEngine
{
	public enum BaseColor
	{
		Black,
		White,
		Red,
		Green,
		Blue,
		Yellow,
		Gray,
		Orange,
		Block,
		LightGray,
		LightGray2,
		Blue2,
		White3
	}
}

public enum BarType
{
	Navigation,
	Menu,
	Status,
	Popup
}

enum OpenDialog
{
	None,
	Examples,
	Help
}
