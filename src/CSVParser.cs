/*
 * Reads a table file line by line, splits each line on commas and hands the fields to ParseData.
 * ParseData treats rows 0 to 2 as header rows and passes every later row to the virtual Parse. The
 * text comes either from a file under the project's Resources folder on disk (LoadFile_CSV) or
 * from a TextAsset obtained through ResourceManager (LoadFile_TXT). Row 0 marks columns whose text
 * contains "unused", and those columns are cut from data rows before Parse sees them. The instance
 * keeps the header and skip-column state across rows, so one load must finish before the next
 * starts.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using System.Text.RegularExpressions;

public class CSVParser
{
	/// <summary>
	/// Row 2 exactly as split, before unused columns are removed, so its indices can differ from
	/// those of the arrays passed to Parse.
	/// </summary>
	protected string[] _Header;

    protected System.IO.FileInfo _sourceFile;
    /// <summary>
    /// Reader for LoadFile_CSV; _Reader below serves LoadFile_TXT. Each loader disposes and nulls
    /// its reader once its loop ends.
    /// </summary>
    protected System.IO.TextReader _reader;
    protected UnityEngine.TextAsset _txtFile;
    protected System.IO.StringReader _Reader;
    /// <summary>
    /// Ascending indices of row-0 columns whose text contains unused; null until one is found.
    /// </summary>
    private List<int> skipColumIndexList = null;

	public CSVParser() { }
    ~ CSVParser()
	{
        _reader = null;
        _Reader = null;
		_Header = null;
	}

	// Virtual method
	public virtual void Load(string fileName) { }
	public virtual void Parse( string[] inputData ) { }

	public bool LoadFile_CSV( string filePath, bool isRegex )
	{
		// The path is absolute under Application.dataPath, so "Table/Stage.csv" is read from disk
		// at dataPath/Resources/Table/Stage.csv.
		string srcFilePath	= Application.dataPath + "/Resources/"  + filePath;
		
		Debug.Log( srcFilePath );
        s.dbg(s.LogType.LoadFile, "LoadFile_CSV()      " + srcFilePath);

        _sourceFile = new System.IO.FileInfo(srcFilePath);
        if (_sourceFile != null && _sourceFile.Exists)
        {
            _reader = _sourceFile.OpenText();
        }

        if (_reader == null)
		{
            Debug.LogError("LoadFile_CSV()      _reader == null      File not found or not readable : " + srcFilePath);
			return false;
		}

        int lineCount = 0;
        string strLine = _reader.ReadLine();
        while (strLine != null)
        {
            // lineCount is the zero-based row number, which ParseData uses to recognise the three
            // header rows.
            DataProcessing( strLine, lineCount, isRegex );
            lineCount++;
            strLine = _reader.ReadLine();
        }

        _sourceFile = null;
        _reader.Dispose();
        _reader = null;
		return true;
	}

    public bool LoadFile_TXT(string filePath, bool isRegex = false)
    {
        string loadFilePath = filePath;

        Debug.Log(loadFilePath);
        s.dbg(s.LogType.LoadFile, "LoadFile_TXT()      " + loadFilePath);

        if (GlobalVersionDefine.g_bIsUseBundle == false)
        {
            _txtFile = ResourceManager.Load<TextAsset>(loadFilePath);
        }
        else
        {
            // Bundle mode uses only the second '/'-separated segment of filePath as the asset
            // name, so "Table/Stage" loads "Stage" from the Table bundle; a path without '/' makes
            // arr[1] throw.
            char[] splitPath = "/".ToCharArray();
            string[] arr = filePath.Split(splitPath);
            _txtFile = ResourceManager.LoadFromBundle<TextAsset>("Table", arr[1]);
        }

        if (_txtFile == null)
        {
			string debugString = "LoadFile_TXT()       _txtFile == null     File not found or not readable : " + loadFilePath;
			s.dbg(s.LogType.LoadFile, debugString );
			Debug.Log(debugString);
			return false;
        }

        // _txtFile stays set during the loop so that a parse error report can name the table.
        _Reader = new System.IO.StringReader(_txtFile.text);

        if ( _Reader == null)
        {
			string debugString = "LoadFile_TXT()       _Reader == null     File not found or not readable : " + loadFilePath;
			s.dbg(s.LogType.LoadFile, debugString);
			Debug.Log(debugString);
			_txtFile = null;
			return false;
        }

        int lineCount = 0;
        string strLine = _Reader.ReadLine();
        while (strLine != null)
        {
			DataProcessing( strLine, lineCount, isRegex );
            lineCount++;
            strLine = _Reader.ReadLine();
        }

        _txtFile = null;
        _Reader.Dispose();
        _Reader = null;

        return true;
    }

	private void DataProcessing( string inputLineData, int lineCount, bool isRegex )
	{
        string[] records = null;
        
        if (isRegex)
        {
            // Splits only on commas followed by an even number of double quotes up to the end of
            // the line, so commas inside quoted fields survive; the quote characters themselves
            // remain in the fields.
            records = Regex.Split(inputLineData, ",(?=(?:[^\"]*\"[^\"]*\")*(?![^\"]*\"))");
        }
        else
        {
            records = inputLineData.Split(',');
        }
        
		if( records.Length == 0 )
			return;

		// Any exception from ParseData or from an override of Parse is caught here, so one bad row
		// is logged and loading continues with the next line.
		try
		{
			if( !ParseData( records, lineCount ) )
				Debug.LogError( "Parsing fail : " + records );
		}
		catch(System.Exception)
		{
			// Builds a report of all fields joined by ", " plus the index of every empty field.
			// For example, 1,,x gives "1, , x" and flags index 1.
			string strCheck = string.Empty;
			string text1 = string.Empty;
			for( int i = 0; i < records.Length; ++i )
			{
				if( text1 != string.Empty )
					text1 += ", ";
				text1 += records[i];
				
				if( string.IsNullOrEmpty( records[i] ) )
					strCheck += "    string.IsNullOrEmpty(" + i + ")    ";
			}
			// Only LoadFile_TXT sets _txtFile, so rows loaded by LoadFile_CSV report an empty
			// table name.
			string tableName = _txtFile != null ? _txtFile.name : string.Empty;
			Debug.LogError( "Table Parse Error : " + tableName + strCheck + " (" + text1 + ")" );
		}
	}
	public bool ParseData( string []inputData, int lineCount )
	{
        // The key check runs before header handling, so an override must also accept the first
        // field of rows 0 to 2, or row 0 never builds the skip list.
        if (!VarifyKey( inputData[ 0 ] ) )
        {
            Debug.Log("VarifyKey fail : " + inputData[0]);
            return false;                    
        }
 
        // Header
        if (lineCount < 3)
        {
            if (lineCount == 0)
            {
                buildSkipColumIndexList(  inputData );
            }
            
            if (lineCount == 2)
            {
                this._Header = inputData;
            }
            return true;
        }

        if (null != skipColumIndexList && 0 < skipColumIndexList.Count)
        {
            // The header rows above were never filtered; only data rows lose the unused columns.
            inputData = SkipColumIndexByList( inputData );
        }

        Parse(inputData);
        return true;

	}
	public virtual bool VarifyKey( string keyValue ) { return true; }
    
    private void buildSkipColumIndexList(string[] inputData )
    {
        for( int i = 0; i < inputData.Length; ++i )
        {
            string text = inputData[i].ToLower();
            // The match is case-insensitive and by substring, so a header such as Unused_Gold also
            // counts.
            if ( text.Contains( "unused" ) )
            {
                if ( null == skipColumIndexList )
                {
                    skipColumIndexList = new List<int>();
                }
                skipColumIndexList.Add(i);
            }
        }
    }

    private string[] SkipColumIndexByList(string[] inputData)
    {

        List<string> newSouceData = new List<string>();
        int skiplistCount = skipColumIndexList.Count;
        int checkIndex = 0;
        int max = inputData.Length;
        // One pass with a cursor into the skip list, which works because the list is ascending.
        // Example: skip {1,3} with input a,b,c,d,e gives a,c,e.
        for (int i = 0; i < max; ++i )
        {
            if (checkIndex < skiplistCount)
            {   
                int index = skipColumIndexList[checkIndex];
                if (index == i)
                {
                    ++checkIndex;
                }
                else
                {
                    newSouceData.Add(inputData[i]);
                }
            }
            else
            {
                newSouceData.Add(inputData[i]);
            }
        }

        return newSouceData.ToArray();
    }
    
}
