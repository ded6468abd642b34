/*
 * Runs an immediate-mode menu that pauses the game by setting the time scale to zero while a menu
 * page or the game-over screen is shown, and resumes it through Play. Update reacts to Escape and
 * to the gameOver flag, and OnGUI draws whichever page currpage selects on every GUI pass. The
 * Options and Instructions pages are drawn by their own methods, whose Main Menu buttons set
 * currpage back to Main. Fields such as currpage, isubpage, curidx, selRes and fs persist across
 * frames, so a choice made on one pass stays until a button changes it.
 */
using UnityEngine;
using System;

[Serializable]
public class PauseMenu2 : MonoBehaviour
{
    /// <summary>
    /// When true, OnGUI draws the full-screen pages and freezes time; when false it draws only the
    /// small Menu and Help buttons.
    /// </summary>
    public bool menuMode;
    /// <summary>
    /// Set by Play and not cleared in this class; it changes the first main-page button from Play
    /// to Continue.
    /// </summary>
    public bool started;
    /// <summary>
    /// Once true, Update forces the GameOver page every frame and Escape is no longer read.
    /// </summary>
    public bool gameOver;
    public int finalScore;
    public Transform StartCam; // Camera used @ start of game
    public bool minimap;
    public Texture2D KeyboardLayout;
    public Texture2D JoystickLayout;
    public Page currpage;
    public ISubPage isubpage;
    public string InstructionsText;
    public TextAsset myFile;
    
    public GUISkin warningSkin;
    public GUISkin menuSkin;
    /// <summary>
    /// Resolution shown and applied by the Options page; curidx is its position in
    /// Screen.resolutions for the arrow buttons.
    /// </summary>
    public Resolution selRes;
    public int curidx;
    /// <summary>
    /// Pending fullscreen choice, applied to the screen only when Apply is pressed.
    /// </summary>
    public bool fs;

    public void Start()
    {
        menuMode = true;
        started = false;

        // The game starts paused on the main page; only Play sets the time scale back to 1.
        Time.timeScale = 0;
        currpage = Page.Main;
        finalScore = 0;
        gameOver = false;

        isubpage = ISubPage.Instructions;
        
        // Maybe should not be in Start();
        InstructionsText = myFile.text;
        
        selRes = Screen.currentResolution;
        fs = Screen.fullScreen;
    }

    public void Update() {
        if ( gameOver )
          currpage = Page.GameOver;
        else if ( Input.GetKeyUp(KeyCode.Escape) ) {
          // Escape toggles: from the menu it resumes play, and from play it reopens the menu on
          // whatever page currpage holds.
          if ( menuMode ) Play();
          else menuMode = true;
        }
    }

    public void OnGUI() {
      GUI.skin = menuSkin;
      // y is the top of the next control, and each row adds stepy, so rows start at 100 and sit 60
      // pixels apart.
      int y = 100;
      int stepy = 60;

      if ( menuMode || gameOver ) {
        // Set again on every pass, so time stays frozen for as long as any page is shown.
        Time.timeScale = 0;
        switch ( currpage ) {
          case Page.Main:
            if ( started ) {
              if ( GUI.Button(new Rect( Screen.width / 2 - 100, y, 200, 40 ), "Continue") ) Play();
            } else if ( GUI.Button(new Rect( Screen.width / 2 - 100, y, 200, 40 ), "Play") ) Play();
            y += stepy;

            if ( GUI.Button(new Rect( Screen.width / 2 - 100, y, 200, 40 ), "Options") ) {
              fs = Screen.fullScreen;
              Resolution[] res = Screen.resolutions;

              int idx = 0;
              // curidx ends as the 1-based count up to the last entry smaller than the screen in
              // both sides; with 800x600, 1024x768 and 1920x1080 on a 1280x1024 screen it becomes
              // 2. If no entry matches, it keeps its previous value.
              foreach( Resolution resolution in res ) {
                idx++;
                if ( resolution.width < Screen.width && resolution.height < Screen.height ) curidx = idx;
              }
              selRes.width = Screen.width;
              selRes.height = Screen.height;
              currpage = Page.Options;
            }
            y += stepy;

            // The Main Menu button appears only outside scene 0, loads scene 1, and pushes Restart
            // down a row.
            if ( Application.loadedLevel != 0 ) {
              if ( GUI.Button(new Rect( Screen.width / 2 - 100, y, 200, 40 ), "Main Menu") )
                Application.LoadLevel(1);
              y += stepy;
            }

            if ( GUI.Button(new Rect( Screen.width / 2 - 100, y, 200, 40 ), "Restart") )
              Application.LoadLevel( Application.loadedLevel );
            y += stepy;
            break;
          case Page.Instructions:
            InstructionsSubPage();
            break;
          case Page.Options:
            OptionsSubPage();
            break;
          case Page.GameOver:
            // The warning skin styles the two labels; the skin is then set to null, so the buttons
            // below use the default look.
            GUI.skin = warningSkin;
            GUI.Label(new Rect( Screen.width / 2 - 150, y, 300, 100 ), "Game Over");
            y += stepy * 2;

            GUI.Label(new Rect( Screen.width / 2 - 200, y, 500, 100 ), "Final Score: " + finalScore);
            y += stepy * 2;

            GUI.skin = null;
            if ( GUI.Button(new Rect( Screen.width / 2 - 100, y, 200, 40 ), "Play Again") )
              Application.LoadLevel( Application.loadedLevel );
            y += stepy;

            if ( GUI.Button(new Rect( Screen.width / 2 - 100, y, 200, 40 ), "Quit") ) Application.Quit();
            y += stepy;
            break;
          default:
            break;
        }

      } else { // The in-game menu, in the bottom-left corner of the screen
        // With a minimap the buttons rise to 78% of the height, so on a 1000-pixel screen y is 740
        // instead of 940.
        if ( minimap ) y = (int)( Screen.height * 0.78f - 40 );
        else y = (int)( Screen.height * 0.98f - 40 );

        if ( GUI.Button( new Rect(10, y, 100, 40), "Menu" ) ) menuMode = true;
        if ( GUI.Button( new Rect(115, y, 100, 40), "Help" ) ) {
          menuMode = true;
          currpage = Page.Instructions;
        }
      }
    }

    public void OptionsSubPage() {
      int y = 100;
      int stepy = 60;

      if ( GUI.Button( new Rect( Screen.width / 2 - 100, y, 200, 40 ), "Main Menu") ) currpage = Page.Main;
      y += stepy;

      GUI.Label(new Rect( Screen.width / 2 - 100, y, 100, 30), "Volume");
      // The slider writes straight into the global listener volume on each pass, so volume changes
      // apply at once, unlike resolution.
      AudioListener.volume = GUI.HorizontalSlider(new Rect(Screen.width / 2, y, 100, 40), AudioListener.volume, 0, 1);
      y += stepy;
      
      fs = GUI.Toggle( new Rect( Screen.width / 2 - 100, y, 200, 30 ), fs, "FullScreen" );
      y += stepy;

      // Full resultion from lowest to highest
      Resolution[] res = Screen.resolutions;

      // The bounds check runs after the click, so a click at either end changes nothing.
      if ( GUI.Button( new Rect( Screen.width / 2 - 100, y, 20, 40 ), "<" ) && curidx > 0 ) {
        curidx--;
        selRes = res[ curidx ];
      }

      if ( GUI.Button( new Rect( Screen.width / 2 + 80, y, 20, 40 ), ">" ) && curidx < res.Length - 1 ) {
        curidx++;
        selRes = res[ curidx ];
      }

      GUI.Box( new Rect( Screen.width / 2 - 70, y, 140, 40 ), selRes.width + "X" + selRes.height );
      y += stepy;

      // This is the only place where selRes and fs reach the screen.
      if ( GUI.Button( new Rect( Screen.width / 2 - 100, y, 200, 40 ), "Apply" ) )
        Screen.SetResolution( selRes.width, selRes.height, fs );
      y += stepy;
    }

    public void InstructionsSubPage() {
      int y = 100;
      int stepy = 60;
      
      if ( GUI.Button( new Rect( Screen.width / 2 - 100, y, 200, 40 ), "Main Menu") ) currpage = Page.Main;
      y += stepy; // Leave enough space for the tabs above the text
      
      if ( GUI.Button( new Rect( Screen.width / 2 - 300, y, 190, 40 ), "Instructions") )
        isubpage = ISubPage.Instructions;
      if ( GUI.Button( new Rect( Screen.width / 2 - 100, y, 190, 40 ), "Keyboard") )
        isubpage = ISubPage.Keyboard;
      if ( GUI.Button( new Rect( Screen.width / 2 + 100, y, 190, 40 ), "Joystick") )
        isubpage = ISubPage.Joystick;
      y += stepy;
        
      switch ( isubpage ) {
        case ISubPage.Instructions:
          // This leaves the skin null for the rest of the pass; OnGUI sets menuSkin again at the
          // start of the next pass.
          GUI.skin = null;
          GUI.TextArea(new Rect( Screen.width / 2 - 414, y, 828, 390 ), InstructionsText);
          break;
        case ISubPage.Keyboard:
          GUI.DrawTexture(new Rect( Screen.width / 2 - 414, y, 828, 390 ), KeyboardLayout);
          break;
        case ISubPage.Joystick:
          GUI.DrawTexture(new Rect( Screen.width / 2 - 384, y, 768, 576 ), JoystickLayout);
          break;
        default:
          break;
      }
    }

    /// <summary>
    /// Hides the menu, restores normal time, resets the page so the next menu opens on Main, and
    /// deactivates the start camera.
    /// </summary>
    public void Play()
    {
        menuMode = false;
        Time.timeScale = 1;
        currpage = Page.Main;
        started = true;
        StartCam.active = false;
    }

    public void Main() {}
}
