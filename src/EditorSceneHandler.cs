/*
 * Drives the level editor scene by sending touch input to the Board, acting on UI button clicks by
 * game object name, and keeping editor state in public static flags (edit modes, demo play). Level
 * JSON from the board is saved to Assets/Resources/<pack>/level<n>.txt only if it parses as a
 * Level with at least one dot, and the level is then reloaded. OnEnterScene sets Instance, fills
 * Board.levelFiles and loads targetLevel, so it has to run before any clicks or saves. The pack
 * name and the 1-based level number together pick which file is loaded and overwritten.
 */
using UnityEngine;
using tk2dRuntime.TileMap;
using System.IO;
using JsonFx.Json;

public class EditorSceneHandler : MonoBehaviour , IGameScene, IHandlerBase
{
    public tk2dTiledSprite colorRefRenderer;
    public static bool dotAdd = false;    

    public TextMesh txtDotEditor;
    public TextMesh txtDotAdd;
    public TextMesh txtDotRemove;

    public static bool editorMode = false;    
    public static bool dotEditor = false;
    public static bool demoPlay = false;

    public bool autoDotMove = true;
    public string packName = "pack2";

    public static EditorSceneHandler Instance;
    public Board board;

    public Vector2 fromEdit;
    public Vector2 toEdit;
    public string editorColor;     

    public int targetLevel = 1;
    public TextMesh txtLocation;
    public TextMesh txtFileName;
    public Camera cam;
    public GameObject curtain;

    /// <summary>
    /// Searches Director.colors for a matching name and returns the RGB color at the same index in
    /// Director.Instance.RGBColor, so the two arrays must stay index-aligned; any unmatched name
    /// gives white.
    /// </summary>
    public static Color GetStrToRGB(string str)
    {
        for(int i = 0; i < Director.colors.Length; i++)
        {
            if(Director.colors[i] == str)
            {
                return Director.Instance.RGBColor[i];
            }
        }

        return Color.white;
    }

    /// <summary>
    /// Does the same parallel-array lookup for the current editorColor, and gives white if no color
    /// has been chosen yet.
    /// </summary>
    public Color GetEditorRGBColor
    {
        get
        {
            for(int i = 0; i < Director.colors.Length; i++)
            {
                if(Director.colors[i] == editorColor)
                {
                    return Director.Instance.RGBColor[i];
                }
            }

            return Color.white;
        }
    }
	// Use this for initialization
	void Start () {
        
        
	}

    /// <summary>
    /// Records which touch began the current drag; Moved and Ended events from any other finger are
    /// ignored.
    /// </summary>
    public int touchPositionIdx = -1;
    void Update()
    {        
        // Touches are dropped while an undo is running, so a drag cannot start partway through it.
        if (Board.onUndo) return;
        for (int i = 0; i < Input.touchCount; i++)
        {
            if (Input.GetTouch(i).phase == TouchPhase.Began)
            {
                // A new touch starts a drag only when no dot is selected, and each break means at
                // most one board call is made per frame.
                if (board.selectDot == null)
                {
                    touchPositionIdx = i;
                    board.OnDownButton(Input.GetTouch(i).position);
                    break;
                }
            }
            else if (Input.GetTouch(i).phase == TouchPhase.Moved && i == touchPositionIdx)
            {
                board.OnHoldButton(Input.GetTouch(i).position);
                break;
            }
            else if (Input.GetTouch(i).phase == TouchPhase.Ended && i == touchPositionIdx)
            {
                board.OnUpButton(Input.GetTouch(i).position);
                break;
            }
        }
    }
    
    /// <summary>
    /// Forces editor mode, passes the back key on as the Director does in the game, and fills
    /// Board.levelFiles with the names "level1".."level100", which makes 100 the largest level the
    /// editor can address.
    /// </summary>
    public void OnEnterScene(object param)
    {
        editorMode = true;
        Scene.EnableAndroidEscapeEvent = true;
        // Only the first instance to enter is kept in Instance; later entries do not replace it.
        if (Instance == null)
        {
            Instance = this;
        }
        Board.editor = true;
        board.SetPackName(packName);
        Board.levelFiles = new string[100];
        for (int i = 0; i < 100; i++)
        {
            Board.levelFiles[i] = "level" + (i + 1);
        }

        // Loading happens after levelFiles is filled; targetLevel is 1-based, so 1 maps to
        // "level1".
        board.LoadLevel(targetLevel);
        InvalidateLocation();
        InvalidateEditorButtons();
    }

    public void InvalidateLocation()
    {
        txtLocation.text = "Resources/"  + packName;
        txtFileName.text = "level" + targetLevel  + ".txt";
    }


    public void OnLeaveScene()
    {
    }

    public void DoDataExchange()
    {
    }

    /// <summary>
    /// Reapplies the pack name before loading, so a changed packName takes effect on the next load.
    /// </summary>
    void InvalidateLevel()
    {
        board.SetPackName(packName);
        board.LoadLevel(targetLevel);
        InvalidateLocation();
    }

    void SaveFile(string target, string data, bool reload)
    {
        // The data is parsed before writing, and a level with null or empty dots is logged and
        // never written, so an empty board cannot overwrite a saved file.
        Level level = JsonReader.Deserialize<Level>(data);
        if (level.dots == null || level.dots.Length == 0) 
        {
            Debug.LogError("save fail null data" + data);
            return;
        }
        File.WriteAllText(target, data);                
        if (reload)
        {
            // When reload is set, the board is cleared before the level is loaded again.
            board.ClearBoard();
            InvalidateLevel();
        }

    }

    public void TrySaveExternal()
    {
        // Saves only when autoDotMove is on, using the same path and reload as the save button.
        if (autoDotMove)
        {
            SaveFile("Assets/Resources/" + packName + "/level" + targetLevel + ".txt", board.GetLevelStr(), true);           
        }
    }

    /// <summary>
    /// Buttons are matched by game object name. The color check and the first two ifs run
    /// independently of the else-if chain that follows, and the branches that return skip the rest.
    /// </summary>
    void OnClick(tk2dUIItem item)
    {        
        string name = item.gameObject.name;

        // Color buttons are named "...Color|<spriteName>"; the text after the pipe is used as both
        // the sprite and the color name.
        if (name.Contains("Color|"))
        {
            string color = name.Split('|')[1];
            SetEditorColor(color);
        }

        if (name == "btnLevelChecker")
        {
            board.CheckLevels();
        }

        if (name == "btnDotEditor")
        {
            // Toggling drag mode also reloads the current level through InvalidateLevel.
            dotEditor = !dotEditor;
            InvalidateEditorButtons();
            InvalidateLevel();
        }

        if (name == "btnSave")
        {
            SaveFile("Assets/Resources/" + packName + "/level" + targetLevel + ".txt", board.GetLevelStr(), true);
            return;
        }
        else if (name == "btnLoad")
        {
            InvalidateLevel();
            return;
        }
        else if (name == "btnNew")
        {
            board.ClearBoard();
            board.ResetOneWays();
        }
        else if (name == "btnPrev")
        {
            targetLevel--;
            // Prev and Next clamp targetLevel to 1..100, the range of levelFiles; for example,
            // Prev at level 1 stays at 1 and reloads it.
            if (targetLevel < 1) targetLevel = 1;
            InvalidateLevel();
            return;
        }
        else if (name == "btnDrawMode")
        {
            Debug.LogError("draw mode");
        }
        else if (name == "btnPinEditMode")
        {
            Debug.LogError("pin edit mode");
        }
        else if (name == "btnNext")
        {
            targetLevel++;
            // Next at level 100 stays at 100.
            if (targetLevel > 100) targetLevel = 100;
            InvalidateLevel();
            return;
        }
        else if (name == "btnPlay")
        {
            // All three edit toggles are turned off and their labels refreshed before demoPlay is
            // set and PlayScene is loaded.
            dotEditor = false;
            dotAdd = false;
            dotRemove = false;
            InvalidateEditorButtons();
            demoPlay = true;
            Scene.ChangeTo("PlayScene", null);
        }
        else if (name == "btnUndo")
        {
            board.PlayUndo();
        }
        else if (name == "btnResetColor")
        {
            board.ResetColor();
        }
        else if (name == "btnDotAdd")
        {
            dotAdd = !dotAdd;
            InvalidateEditorButtons();
        }
        else if (name == "btnDotRemove")
        {
            dotRemove = !dotRemove;
            InvalidateEditorButtons();
        }
        else if (name == "btnScoring")
        {
            Debug.LogError(board.GetScoring());
        }
    }
    public static bool dotRemove = false;
    /// <summary>
    /// An active mode shows "(x)" on its label, and drag mode shows on or off.
    /// </summary>
    public void InvalidateEditorButtons()
    {
        if (dotAdd)
        {
            txtDotAdd.text = "dot\nadd(x)";
        }
        else
        {
            txtDotAdd.text = "dot\nadd";
        }


        if (dotRemove)
        {
            txtDotRemove.text = "dot\ndel(x)";

        }
        else
        {
            txtDotRemove.text = "dot\ndel";
        }
        if (dotEditor )
        {
            txtDotEditor.text = "dotDrag\non";
        }
        else
        {
            txtDotEditor.text = "dotDrag\noff";
        }
    }

    public void SetEditorColor(string c)
    {
        // One string names both the sprite and the color, so a color button's suffix has to exist
        // in the sprite collection.
        colorRefRenderer.SetSprite(c);
        editorColor = c;
    }
}
