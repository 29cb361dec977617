/*
 * Keeps string settings in a Hashtable and stores them as key=value lines in a .txt file under
 * Application.temporaryCachePath. Load clears the table and refills it through Set, so a later
 * duplicate key replaces an earlier one. Save writes the whole table back and replaces the file.
 * Get returns null for an absent key.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;


public class InitFile : MonoBehaviour
{


    public Hashtable keyValues;
    protected StreamReader sr;
    protected MemoryStream memoryStream;
    TextAsset txtFile;

    public string Get(string key)
    {
        if (keyValues.ContainsKey(key))
        {
            return (string)keyValues[key];
        }
        return null;
    }

    public void Set(string key, string val)
    {
        // Any existing entry is removed first because Hashtable.Add throws on a duplicate key. The
        // break leaves the loop right after Remove, before the changed table would be enumerated
        // again.
        foreach (DictionaryEntry entry in keyValues)
        {
            if (key.Equals(entry.Key))
            {
                keyValues.Remove(key);
                break;
            }
        }
        keyValues.Add(key, val);
    }

    public bool Load(string szName)
    {
        if (keyValues == null)
            keyValues = new Hashtable();
        keyValues.Clear();
        string szLine = null ;
        string szFileName = string.Empty ;

        szFileName = Application.temporaryCachePath +"/" + szName + ".txt";
        try
        {
            // A missing file leaves szLine null, so the loop is skipped and Load returns true with
            // an empty table.
            if (File.Exists(szFileName))
            {
                sr = new StreamReader(szFileName, true);
                szLine = sr.ReadLine();
            }

            while (szLine != null)
            {

                // Splits on the first '=' only, so "a=b=c" gives key "a" and value "b=c". Lines
                // without '=', or starting with it (index 0), are skipped.
                int index = szLine.IndexOf("=");
                if (index > 0)
                {
                    Set(szLine.Substring(0, index), szLine.Substring(index + 1));
                }
                szLine = sr.ReadLine();
            }
            if (sr != null)
                sr.Close();
            return true;

        }
        catch
        {
            return false ;
        }

    }

    public void Save(string szName)
    {
        string szFilePath = Application.temporaryCachePath + "/" + szName + ".txt";
        StreamWriter sr = File.CreateText(szFilePath);
        foreach (DictionaryEntry entry in keyValues)
        {
            sr.WriteLine(entry.Key + "=" + entry.Value);
        }
        sr.Close();
    }
}
