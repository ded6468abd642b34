/*
 * Drives the intro, main menu and pause-menu scenes through frames, clicks and key presses. It
 * then checks the loaded level, the time scale and the GUI labels drawn. Run fails a test as soon
 * as any step returns a non-null result. The level numbers used are 0 for the intro, 1 for the
 * menu, 2 for the reach stacker and 3 for the crane game.
 */
using UnityEngine;
using Xunit;

/// <summary>Jobs 1-3: the intro slideshow, the main menu and the pause menus, run from their scenes.</summary>
public class MenuTests
{
	/// <summary>Runs example steps, as the command line does.</summary>
	static void Run(params string[] steps) { foreach (string step in steps) Assert.Null(Program.Step(step)); }
	/// <summary>
	/// Returns true if any drawn GUI element carries exactly the given text.
	/// </summary>
	static bool Shows(string text) { foreach (GUIElement e in GUI.Drawn) if (e.text == text) return true; return false; }

	[Fact]
	public void IntroShowsEachTextureForTwoSecondsThenLoadsTheMenu()
	{
		Scenes.Load("intro");
		Renderer screen = GameObject.Find("Intro").renderer;
		Host.RunFrames(1);
		Assert.Equal("Intro1", screen.material.mainTexture.name);
		Host.RunFrames(100);
		Assert.Equal("Intro2", screen.material.mainTexture.name);
		// After 199 frames the intro is still level 0. By frame 202 the menu, level 1, has loaded,
		// right after the two two-second slides.
		Host.RunFrames(98);
		Assert.Equal(0, Application.loadedLevel);
		Host.RunFrames(3);
		Assert.Equal(1, Application.loadedLevel);
	}

	[Fact]
	public void IntroWithoutTexturesLoadsTheMenuAtOnce()
	{
		Scenes.Load("intro");
		// With an empty texture list there is nothing to show, so two frames are enough to reach
		// the menu.
		GameObject.Find("Intro").GetComponent<Intro>().tlist = new Texture2D[0];
		Host.RunFrames(2);
		Assert.Equal(1, Application.loadedLevel);
	}

	[Theory]
	[InlineData("ReachStackerIcon", 2)]
	[InlineData("CraneIcon", 3)]
	public void MainMenuIconsLoadTheirGames(string icon, int level)
	{
		Scenes.Load("menu");
		Host.RunFrames(1);
		GUI.Click(icon);
		Host.RunFrames(1);
		Assert.Equal(level, Application.loadedLevel);
	}

	[Fact]
	public void PauseMenuStartsFrozenAndEscapeMenuHelpAndContinueMoveBetweenItsPages()
	{
		Scenes.Load("reachstacker");
		// The scene opens frozen at time scale 0, showing the help text until Play is clicked.
		Run("2");
		Assert.Equal(0, Time.timeScale);
		Assert.Contains(GUI.Drawn, e => e.kind == "TextArea" && e.text.StartsWith("PORT SIMULATOR"));
		GameObject startCam = GameObject.Find("StartCam");
		Run("click=Play", "2");
		Assert.Equal(1, Time.timeScale);
		Assert.False(startCam.active);
		// Escape is pressed and released on separate frames. It pauses the game and shows the
		// Continue page.
		Run("key=Escape", "1", "keyup=Escape", "2");
		Assert.True(Shows("Continue"));
		Assert.Equal(0, Time.timeScale);
		// Help opens a page with a Keyboard button and the same help text. Keyboard and Joystick
		// then show their layout images.
		Run("key=Escape", "1", "keyup=Escape", "2", "click=Help", "2");
		Assert.True(Shows("Keyboard"));
		Assert.Contains(GUI.Drawn, e => e.kind == "TextArea" && e.text.StartsWith("PORT SIMULATOR"));
		Run("click=Keyboard", "2");
		Assert.True(Shows("KeyboardLayout"));
		Run("click=Joystick", "2");
		Assert.True(Shows("JoystickLayout"));
		// Main Menu returns to the pause page, and Continue resumes play at time scale 1 with the
		// Menu and Help buttons showing.
		Run("click=Main Menu", "2", "click=Continue", "2");
		Assert.True(Shows("Menu") && Shows("Help"));
		Assert.Equal(1, Time.timeScale);
		// Restart reloads level 2 back to its Play screen, and Main Menu from there loads level 1.
		Run("click=Menu", "2", "click=Restart", "2");
		Assert.Equal(2, Application.loadedLevel);
		Assert.True(Shows("Play"));
		Run("click=Main Menu", "2");
		Assert.Equal(1, Application.loadedLevel);
	}

	[Fact]
	public void PauseMenuOptionsSetTheVolumeAndStepThroughTheResolutionsWithinTheListAndApplyThem()
	{
		Scenes.Load("crane");
		Run("2", "click=Options", "2");
		Assert.True(Shows("Volume") && Shows("1024X768") && Shows("FullScreen [ ]"));
		Run("slider=0.3", "1");
		Assert.Equal(0.3f, AudioListener.volume);
		// The < and > clicks step within the resolution list, ending at 640X480 and 1920X1080.
		// Nothing is applied until Apply.
		Run("click=<", "1", "click=<", "1", "click=<", "2");
		Assert.True(Shows("640X480"));
		Run("click=>", "1", "click=>", "1", "click=>", "1", "click=>", "1", "click=>", "2");
		Assert.True(Shows("1920X1080"));
		Run("click=FullScreen", "1", "click=Apply", "2");
		Assert.Equal(1920, Screen.width);
		Assert.True(Screen.fullScreen);
	}

	[Fact]
	public void PauseMenu2ShowsTheFinalScoreWhenTheGameIsOverWithPlayAgainAndQuit()
	{
		Scenes.Load("port");
		PauseMenu2 menu = GameObject.Find("Master").GetComponent<PauseMenu2>();
		Run("2", "click=Play", "2");
		Assert.Equal(1, Time.timeScale);
		// Setting gameOver and finalScore directly makes the Escape page show Game Over with the
		// score, and freezes time.
		menu.gameOver = true;
		menu.finalScore = 42;
		Run("key=Escape", "1", "keyup=Escape", "2");
		Assert.True(Shows("Game Over") && Shows("Final Score: 42"));
		Assert.Equal(0, Time.timeScale);
		Run("click=Play Again", "2");
		// Master is looked up again after Play Again, and the Master found has gameOver false.
		Assert.False(GameObject.Find("Master").GetComponent<PauseMenu2>().gameOver);
		GameObject.Find("Master").GetComponent<PauseMenu2>().gameOver = true;
		// Quit only sets the host's quit request.
		Run("2", "click=Quit", "1");
		Assert.True(Host.QuitRequested);
	}
}
