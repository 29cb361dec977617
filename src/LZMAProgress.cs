/*
 * Logs LZMA progress as inSize divided by outSize times 100; for example, 50 of 200 logs 25 %.
 */
using SevenZip;
using UnityEngine;

public class LZMAProgress : ICodeProgress
{
    public string fileName;

    public void SetProgress(long inSize, long outSize)
    {
        float percent = (((float)inSize)/((float)outSize))* 100.0f;
        Debug.Log(fileName + " : " + percent + " %");
    }
}
