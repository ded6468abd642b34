/*
 * Runs the in-game menu. The game starts paused on the main page; Escape or the Menu button
 * reopens the menu, and Play resumes time and deactivates the start camera. Update watches Escape
 * and the gameOver flag, while OnGUI draws whichever page currpage selects, or the Menu and Help
 * buttons during play. Options and Instructions are drawn by their own methods, which return to
 * the main page through currpage. Time.timeScale is 0 whenever the menu or game-over page shows
 * and 1 after Play.
 */
using UnityEngine;

public class PauseMenu: MonoBehaviour 
{
		public bool menuMode;
		public bool started;
		public bool gameOver;
		public int finalScore;
		public Transform StartCam; 
		public bool minimap;
		
		//Instructions
		public Texture2D KeyboardLayout;
		public Texture2D JoystickLayout;
		public Page currpage;
		public ISubPage isubpage;
		public string InstructionsText;
		public TextAsset myFile;
		
		//GUIStyle
		public GUISkin warningSkin;
		public GUISkin menuSkin;
		
		//Resolutions
		public Resolution selRes;
		/// <summary>
		/// Position in Screen.resolutions shown by the resolution stepper; it is set when Options
		/// is opened.
		/// </summary>
		public int curidx;
		public bool fs;

		public void Start()
		{
			menuMode = true;
			started = false;
			// Freezes time-driven play until Play sets the scale back to 1.
			Time.timeScale = 0;
			currpage = Page.Main;
			
			finalScore = 0;
			gameOver = false;
			isubpage = ISubPage.Instructions;
			InstructionsText = myFile.text;

			
			//Resolution
			selRes = Screen.currentResolution;
			fs = Screen.fullScreen;
		}
		public void Update()
		{
			// Game over locks the page and ignores Escape, so only the game-over buttons can leave
			// it.
			if(gameOver)
			{
				currpage = Page.GameOver;
			}
			else
			{
				if(Input.GetKeyUp("escape"))
				{
					// Escape toggles the menu. From the menu it resumes play; during play it only
					// sets menuMode, and OnGUI stops time on its next pass.
					if(menuMode)
						Play();
					else
						menuMode = true;
				}
			}
		}
	 public void OnGUI()
   {
   		GUI.skin = menuSkin;
   		int firstY = 100;
		int increment = 60;
		
		
		
       	if(menuMode || gameOver)
       	{
       		// Reapplied on every GUI pass so time stays stopped while any menu page is up.
       		Time.timeScale = 0;
       		switch(currpage)
       		{
       			case Page.Main:
       				//Continue
					if(started)
					{
						if(GUI.Button(new Rect(Screen.width/2-100,firstY,200,40), "Continue"))
						{
							Play();
						}
					}
					else
					{
						//Play Button
						if(GUI.Button(new Rect(Screen.width/2-100,firstY,200,40), "Play"))
						{
							Play();
						}
					}
					// Each button sits 60 pixels below the one before; firstY moves down only past
					// buttons that are actually drawn.
					firstY = firstY + increment;
					//Options
					if(GUI.Button(new Rect(Screen.width/2-100,firstY,200,40), "Options"))
					{
					    fs = Screen.fullScreen;
					    var resolutions = Screen.resolutions;
					    // curidx ends as the one-based position of the last resolution narrower
					    // and shorter than the screen; if none qualifies, it keeps its old value.
					    int count = 0;
					    foreach(Resolution res in resolutions)
					    {
					        count++;
					        if(res.width < Screen.width && res.height < Screen.height)
					        {
					            curidx = count;
					        }
					    }
						selRes.width = Screen.width;
						selRes.height = Screen.height;
						 currpage = Page.Options;
					}
					firstY = firstY + increment;
					//Instructions
					if(GUI.Button(new Rect(Screen.width/2-100,firstY,200,40), "Instructions"))
					{
						 currpage = Page.Instructions;
					}
					firstY = firstY + increment;
					
					//Main Menu
					if(Application.loadedLevel != 0)
					{
						// Shown only when the loaded level is not 0; it loads level 1.
						if(GUI.Button(new Rect(Screen.width/2-100,firstY,200,40), "Main Menu"))
						{
						    Application.LoadLevel(1);
						}
						firstY = firstY + increment;
					}
					//Restart
					if(GUI.Button(new Rect(Screen.width/2-100,firstY,200,40), "Restart"))
					{
					    // Reloading the current level restarts the scene.
					    Application.LoadLevel(Application.loadedLevel);
					}
					firstY = firstY + increment;
					if(!started)
					{
						// Clearing the skin draws the instructions in the default style below the
						// buttons, only before the first Play.
						GUI.skin = null;
						GUI.TextArea(new Rect(Screen.width/2-414, firstY, 828, 390),InstructionsText);
					}
       			break;
       			case Page.Instructions:
					InstructionsSubPage();
				break;
       			case Page.Options:
					OptionsSubPage();
				break;
				case Page.GameOver:
					GUI.skin = warningSkin;
					//Game Over
					GUI.Label(new Rect(Screen.width/2-150,firstY, 300, 100),"Game Over");
					firstY = firstY + increment * 2;
					//Final Score
					GUI.Label(new Rect(Screen.width/2-200,firstY, 500, 100),"Final Score: " + finalScore);
					firstY = firstY + increment * 2;
					GUI.skin = null;
					//Play Button
					if(GUI.Button(new Rect(Screen.width/2-100,firstY,200,40), "Play Again"))
					{
					    Application.LoadLevel(Application.loadedLevel);
					}
					firstY = firstY + increment;
					//Main Menu
					if(GUI.Button(new Rect(Screen.width/2-100,firstY,200,40), "Quit"))
					{
					    Application.Quit();
					}
					firstY = firstY + increment;
				break;
       		}
       		
	   	}
       	else
       	{
       		// During play the two buttons sit 40 pixels above 78% of the screen height when the
       		// minimap is on, or 98% when it is off; for example, a 1000-pixel screen gives 740 or
       		// 940.
       		if(minimap)
       			firstY = (int) (Screen.height*.78f - 40);
       		else
       			firstY = (int) (Screen.height*.98f - 40);
       		if(GUI.Button(new Rect(10,firstY,100,40), "Menu"))
			{
				menuMode = true;
			}
			if(GUI.Button(new Rect(115,firstY,100,40), "Help"))
			{
				// Help opens the menu directly on the instructions page.
				menuMode = true;
				currpage = Page.Instructions;
			}
       	}
   }
   
   public void OptionsSubPage()
   {

   		int firstY = 100;
		int increment = 60;
		//Main Menu
		if(GUI.Button(new Rect(Screen.width/2-100,firstY,200,40), "Main Menu"))
		{
			currpage = Page.Main;
		}
		firstY = firstY + increment;
   		//Volume Slider
   		GUI.Label(new Rect(Screen.width/2-100,firstY,100,30), "Volume");
      	AudioListener.volume = GUI.HorizontalSlider(new Rect(Screen.width/2,firstY,100,40), AudioListener.volume, 0.0f, 1.0f);
      	firstY = firstY + increment;
      	
      	
      	//Full Screen
      	fs = (GUI.Toggle(new Rect(Screen.width/2-100,firstY,200,30), fs, "FullScreen"));
      	firstY = firstY + increment;
      	
      	Resolution[] resolutions = Screen.resolutions;
      	
      	// Both the click and the bound check must hold. Stepping changes only selRes; nothing
      	// takes effect until Apply.
      	if(GUI.Button(new Rect(Screen.width/2-100,firstY,20,40), "<") && curidx > 0)
      	{
      			curidx--;
      			selRes = resolutions[curidx];
      	}
		if(GUI.Button(new Rect(Screen.width/2+80,firstY,20,40), ">") && curidx < resolutions.Length-1)
		{
				curidx++;
				selRes = resolutions[curidx];
		}
		
		GUI.Box (new Rect (Screen.width/2-70, firstY, 140, 40), selRes.width + "X" + selRes.height);
      	firstY = firstY + increment;
      	
      	if(GUI.Button(new Rect(Screen.width/2-100,firstY,200,40), "Apply"))
		{
				// Applies the chosen size and the fullscreen toggle together.
				Screen.SetResolution(selRes.width, selRes.height, fs);
		}
      	firstY = firstY + increment;
	}

	public void InstructionsSubPage()
	{
			int firstY = 100;
			int increment = 60;
			//Main Menu
			if(GUI.Button(new Rect(Screen.width/2-100,firstY,200,40), "Main Menu"))
			{
				currpage = Page.Main;
			}
			firstY = firstY + increment;
			if(GUI.Button(new Rect(Screen.width/2-300,firstY,190,40), "Instructions"))
			{
				isubpage = ISubPage.Instructions;
			}
			if(GUI.Button(new Rect(Screen.width/2-100,firstY,190,40), "Keyboard"))
			{
				isubpage = ISubPage.Keyboard;
			}
			if(GUI.Button(new Rect(Screen.width/2+100,firstY,190,40), "Joystick"))
			{
				isubpage = ISubPage.Joystick;
			}
			
			
			firstY = firstY + increment;
			
			switch(isubpage)
			{
				case ISubPage.Instructions:
					GUI.skin = null;
					GUI.TextArea(new Rect(Screen.width/2-414, firstY, 828, 390),InstructionsText);
				break;
				case ISubPage.Keyboard:
					GUI.DrawTexture(new Rect(Screen.width/2-414, firstY, 828, 390),KeyboardLayout);		
				break;
				case ISubPage.Joystick:
					// The joystick picture uses its own centered 768 by 576 area.
					GUI.DrawTexture(new Rect(Screen.width/2-384, firstY, 768, 576),JoystickLayout);		
				break;
			}
	}
	
	public void Play()
	{
		menuMode = false;
		Time.timeScale = 1;
		currpage = Page.Main;
		started = true;
		// Deactivates the StartCam object once play begins.
		StartCam.active = false;
	}
		
}
