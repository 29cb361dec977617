/*
 * Serializable row holding a table id, UserType, a name and an icon name.
 */
using System;

[Serializable]
public class AttendTableInfo
{
    public int tableID;
    public int UserType;

    public string name;
    public string icon;
}
