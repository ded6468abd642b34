/*
 * Declares ISubPage and Page; Page.None is zero, the default.
 */
using UnityEngine;

[System.Serializable]
public enum ISubPage
{
	Instructions,

	Keyboard,

	Joystick,
}

[System.Serializable]
public enum Page
{
	None,

	Main,

	Options,

	Instructions,

	GameOver,
}
