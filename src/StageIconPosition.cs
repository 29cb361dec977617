/*
 * Holds one row transform and an indexed list of column transforms, looked up by position.
 */
using UnityEngine;
using System.Collections.Generic;

class StageIconPosition
{
    public Transform row;
    public List<Transform> column = new List<Transform>();

    public void AddColumn(Transform obj)
    {
        column.Add(obj);
    }

    public Transform GetParent(int _column)
    {
        return column[_column];
    }
}
