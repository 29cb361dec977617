/*
 * Serializable stage mode row: table id, mode type and number, description, scene, sprite, BGM and
 * environment sound names.
 */
using System;

[Serializable]
public class StageModeData
{
    public int iTableID;
    public int iModeType;
    public int iModeNo;
    public string strDescription;
    public string strSceneName;
    public string strSpriteImage;
    public string strBGMName;
    public string strENVName;
}
