/*
 * Runs an in-game cut scene browser. Start loads the tables through reloadTable and builds one
 * hand-made test scene. OnGUI then lists that scene and every entry of the loaded cut scene table
 * as button rows. Clicking a row's title shows its commands in a text box. Clicking Run hides the
 * GUI and passes the scene to CutScene.CheckFireForTool, whose end callback turns the GUI back on.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class CutSceneTool : MonoBehaviour
{
    CutSceneData		testCutSceneData			= null;
	
	/// <summary>
	/// The row whose commands are listed on the right; it stays null, which hides that panel, until
	/// a title button is clicked.
	/// </summary>
	CutSceneData		selectedCutSceneData		= null;
	public Vector2		scrollViewVector			= Vector2.zero;
	public Vector2		scrollViewVector2			= Vector2.zero;
	
	/// <summary>
	/// False while a cut scene plays, so OnGUI draws nothing over it; CutSceneEnd sets it back to
	/// true.
	/// </summary>
	bool				bDrawGUI					= true;
	
    void Awake()
    {
        GameFramework.IsToolMode = true;
    }

    void Start()
    {
        GameFramework.Instance.SetFontData(Language.Korean);

		// Cleared here and rebuilt by reloadTable below, so the table always comes from that fresh
		// load.
		GameFramework.Instance._CutSceneTable		= null;
		GameFramework.Instance.PlayerKey.TableID	= 902000015;
		
		// This must finish before the first OnGUI, which reads _CutSceneTable's data map without a
		// null check.
		reloadTable();
		setTestData();
	}
	
	void setTestData()
	{
		// Every field besides the command list is zero or None, so the test scene has no fire
		// condition, group or target scene of its own.
		testCutSceneData									= new CutSceneData();
		testCutSceneData.skipTutorialType					= 0;
		testCutSceneData.fireCondition						= CutSceneTable.FireCondition.None;
		testCutSceneData.fireConditionValue					= 0;
		testCutSceneData.gotoScene							= 0;
		testCutSceneData.group								= 0;
		testCutSceneData.commandList						= new List<CutSceneTable.Command>();
		
		// The first three calls pass addClick false, so no click wait separates the background,
		// left portrait and name steps. Each later call gets a CLK after it, which gives 31
		// commands plus 28 clicks, 59 in all.
		createCommand(ref testCutSceneData.commandList, CutSceneTable.CommandType.BGI, CutSceneTable.CommandOption.None,		"DungeonTheme_0", false);
		createCommand(ref testCutSceneData.commandList, CutSceneTable.CommandType.LPS, CutSceneTable.CommandOption.None,		"Guide_girl_guild", false);
		createCommand(ref testCutSceneData.commandList, CutSceneTable.CommandType.PNS, CutSceneTable.CommandOption.None,		"110300294", false);
		createCommand(ref testCutSceneData.commandList, CutSceneTable.CommandType.PCS, CutSceneTable.CommandOption.None,		"140101803");
		createCommand(ref testCutSceneData.commandList, CutSceneTable.CommandType.LPD, CutSceneTable.CommandOption.None,		"0");
		createCommand(ref testCutSceneData.commandList, CutSceneTable.CommandType.LPS, CutSceneTable.CommandOption.Flip,		"Guide_girl_guild");
		createCommand(ref testCutSceneData.commandList, CutSceneTable.CommandType.LPS, CutSceneTable.CommandOption.Shade,	"Guide_girl_guild");
		createCommand(ref testCutSceneData.commandList, CutSceneTable.CommandType.MIS, CutSceneTable.CommandOption.None,		"soulclystal_big");
		createCommand(ref testCutSceneData.commandList, CutSceneTable.CommandType.MID, CutSceneTable.CommandOption.None,		"0");
		createCommand(ref testCutSceneData.commandList, CutSceneTable.CommandType.MPS, CutSceneTable.CommandOption.None,		"Guide_girl_shop");
		createCommand(ref testCutSceneData.commandList, CutSceneTable.CommandType.MPD, CutSceneTable.CommandOption.None,		"0");
		createCommand(ref testCutSceneData.commandList, CutSceneTable.CommandType.MPS, CutSceneTable.CommandOption.Flip,		"Guide_girl_shop");
		createCommand(ref testCutSceneData.commandList, CutSceneTable.CommandType.MPS, CutSceneTable.CommandOption.Shade,	"Guide_girl_shop");
		createCommand(ref testCutSceneData.commandList, CutSceneTable.CommandType.RPS, CutSceneTable.CommandOption.None,		"Guide_girl");
		createCommand(ref testCutSceneData.commandList, CutSceneTable.CommandType.RPD, CutSceneTable.CommandOption.None,		"0");
		createCommand(ref testCutSceneData.commandList, CutSceneTable.CommandType.RPS, CutSceneTable.CommandOption.Flip,		"Guide_girl");
		createCommand(ref testCutSceneData.commandList, CutSceneTable.CommandType.RPS, CutSceneTable.CommandOption.Shade,	"Guide_girl");
		createCommand(ref testCutSceneData.commandList, CutSceneTable.CommandType.PNS, CutSceneTable.CommandOption.None,		"110300292");
		createCommand(ref testCutSceneData.commandList, CutSceneTable.CommandType.PCS, CutSceneTable.CommandOption.None,		"140101807");
		createCommand(ref testCutSceneData.commandList, CutSceneTable.CommandType.LPSH, CutSceneTable.CommandOption.None,		"0");
		createCommand(ref testCutSceneData.commandList, CutSceneTable.CommandType.LPD, CutSceneTable.CommandOption.None,		"0");
		createCommand(ref testCutSceneData.commandList, CutSceneTable.CommandType.LPSH, CutSceneTable.CommandOption.Flip,	"0");
		createCommand(ref testCutSceneData.commandList, CutSceneTable.CommandType.LPSH, CutSceneTable.CommandOption.Shade,	"0");
		createCommand(ref testCutSceneData.commandList, CutSceneTable.CommandType.MPSH, CutSceneTable.CommandOption.None,		"0");
		createCommand(ref testCutSceneData.commandList, CutSceneTable.CommandType.MPD, CutSceneTable.CommandOption.None,		"0");
		createCommand(ref testCutSceneData.commandList, CutSceneTable.CommandType.MPSH, CutSceneTable.CommandOption.Flip,	"0");
		createCommand(ref testCutSceneData.commandList, CutSceneTable.CommandType.MPSH, CutSceneTable.CommandOption.Shade,	"0");
		createCommand(ref testCutSceneData.commandList, CutSceneTable.CommandType.RPSH, CutSceneTable.CommandOption.None,		"0");
		createCommand(ref testCutSceneData.commandList, CutSceneTable.CommandType.RPD, CutSceneTable.CommandOption.None,		"0");
		createCommand(ref testCutSceneData.commandList, CutSceneTable.CommandType.RPSH, CutSceneTable.CommandOption.Flip,	"0");
		createCommand(ref testCutSceneData.commandList, CutSceneTable.CommandType.RPSH, CutSceneTable.CommandOption.Shade,	"0");
	}
	
	/// <summary>
	/// Appends one command and, unless addClick is false, a CLK command with value "0" right after
	/// it, so playback waits for a click between steps.
	/// </summary>
	void createCommand(ref List<CutSceneTable.Command> refList, CutSceneTable.CommandType type, CutSceneTable.CommandOption option, string value, bool addClick = true)
	{
		CutSceneTable.Command c		= new CutSceneTable.Command();
		c.commandType				= type;
		c.commandOption				= option;
		c.commandValue				= value;
		refList.Add(c);
		
		if ( addClick == true )
		{
			c							= new CutSceneTable.Command();
			c.commandType				= CutSceneTable.CommandType.CLK;
			c.commandOption				= CutSceneTable.CommandOption.None;
			c.commandValue				= "0";
			refList.Add(c);
		}
	}

    /// <summary>
    /// GUILayout rebuilds this layout on every GUI event. Each Begin call below must be matched by
    /// its End on every path, or Unity reports a layout mismatch.
    /// </summary>
    void OnGUI()
    {
		// Returning before any Begin call keeps the layout balanced while a cut scene owns the
		// screen.
		if ( bDrawGUI == false )
		{
			return;
		}
		
		GUILayout.Space(10);
		GUILayout.BeginHorizontal();
		GUILayout.Space(10);
		
		if ( GUILayout.Button("Reload Table : Scenario, NameString, Description") )
		{
			reloadTable();
		}
		
		GUILayout.EndHorizontal();
		GUILayout.Space(10);
		
		// This horizontal group holds two columns: the row list on the left and, once a row is
		// selected, its command text on the right; it closes at the end of the method.
		GUILayout.BeginHorizontal();
		GUILayout.Space(10);
		
		
		GUILayout.BeginVertical();
		
		setLine(testCutSceneData, "Test Data");
		scrollViewVector = GUILayout.BeginScrollView(scrollViewVector);
		
		Dictionary<string, CutSceneData> tempDic = GameFramework.Instance._CutSceneTable.GetDataMap();
		foreach ( KeyValuePair<string, CutSceneData> pair in tempDic )
		{
			setLine(pair.Value, pair.Value.ToString());
		}
		
		GUILayout.EndScrollView();
		GUILayout.EndVertical();
		GUILayout.Space(10);
		
		
		
		if ( selectedCutSceneData != null )
		{
			scrollViewVector2 = GUILayout.BeginScrollView(scrollViewVector2);
			
			// Rebuilt by concatenation on every GUI event, with one Command.ToString per line.
			string tempString = string.Empty;
			foreach ( CutSceneTable.Command command in selectedCutSceneData.commandList )
			{
				tempString += command.ToString();
				tempString += "\n";
			}
			
			// The text TextArea returns is discarded, so anything typed into the box is gone on
			// the next event.
			GUILayout.TextArea(tempString);
			
			GUILayout.EndScrollView();
		}
		
		GUILayout.EndHorizontal();
	}
	
	/// <summary>
	/// Draws one row of two buttons for a scene: the title selects it for the command panel, and
	/// Run starts it.
	/// </summary>
	void setLine(CutSceneData cutSceneData, string title)
	{
		GUILayout.BeginHorizontal();
		
		if ( GUILayout.Button(title) )
		{
			selectedCutSceneData = cutSceneData;
		}
		
		if ( GUILayout.Button("  Run >>  ") )
		{
			// The GUI is hidden before the scene starts. CheckFireForTool gets CutSceneEnd as its
			// callback, which restores drawing, and null as its third argument.
			bDrawGUI = false;
			CutScene.CheckFireForTool(cutSceneData, new CutScene.callbackVoid(CutSceneEnd), null);
		}
		
		GUILayout.EndHorizontal();
	}
	
	void CutSceneEnd()
	{
		bDrawGUI = true;
	}
	
	/// <summary>
	/// Replaces the framework's cut scene, description, name string and global tables with new
	/// instances, always for Korean. With language "Korean" the file names become
	/// "Description_Korean", "ScenarioDescription_Korean" and "Name_Korean".
	/// </summary>
	void reloadTable()
	{
		// Reload Table
		GameFramework.Instance._CutSceneTable			= null;
        GameFramework.Instance._CutSceneTable			= new CutSceneTable("Scenario");
		
		
		string language									= Language.Korean.ToString();
		
		GameFramework.Instance._DescriptionTable		= null;
        GameFramework.Instance._DescriptionTable		= new DescriptionTable("Description_" + language);
		// A second Load into the same description table adds the scenario texts to the table built
		// from the general description file.
		GameFramework.Instance._DescriptionTable.Load("ScenarioDescription_" + language);
				
		GameFramework.Instance._NameStringTable			= null;
        GameFramework.Instance._NameStringTable			= new NameStringTable("Name_" + language);

		GameFramework.Instance._GlobalTable				= null;
        GameFramework.Instance._GlobalTable				= new GlobalTable();
		
		GameFramework.Instance._GlobalTable.Load("Global");
	}
}
