/*
 * Decides when to ask the player for a review. Per-nickname login and dungeon counters and a start
 * day are kept in a JSON file under the app save path, and every change is written back at once.
 * InitData must run first because it resets the fields and loads both the file and the server
 * review flag. CheckType tests one condition against a threshold, and a met condition restarts the
 * counters and the start day.
 */
using Boomlagoon.JSON;
using System;
using System.IO;
using System.Text;

public class CheckReviewData
{
    public enum CHECKTYPE
    {
        DAY = 0,
        LOGIN,
        DUNJON,
    };

    public enum REVIEWFLAG
    {
        NONE = 0,
        GOOD,
        NOMAL,
        NEXT,
        END
    };

    int nLoginCnt = 0;
    int nDunjonInCnt = 0;

    long mFirstDayTime = 0;
    public int nNextCnt = 0;
    public int nEndCnt  = 3;

    REVIEWFLAG mFlag = REVIEWFLAG.NONE;


    DateTime mDateTime = new DateTime();

    public void InitData()
    {
        nLoginCnt = 0;
        nDunjonInCnt = 0;
        mFirstDayTime = 0;
        mFlag = REVIEWFLAG.NONE;
        nNextCnt = 0;
        nEndCnt = 3;

        mDateTime = DateTime.Today;
        mFirstDayTime = mDateTime.Ticks; 

        LoadUserInfoData();
    }

    /// <summary>
    /// 파일에서 데이터 읽기
    /// </summary>
    private void LoadUserInfoData()
    {
        string strSavePath = ServiceManager.g_strAppSavePath;
        string name = string.Format("/{0}ReviewData.txt", RecvGlobalValue.g_strUserNickName);
        
        string json = string.Empty;

        FileStream fs;
        StreamReader file;
        // OpenOrCreate makes an empty file on first run. That file reads as an empty string, which
        // leads to SetDateTime below.
        fs = new FileStream(strSavePath + name, FileMode.OpenOrCreate, FileAccess.Read);
        file = new StreamReader(fs, Encoding.Default);
        
        json = file.ReadToEnd();
        file.Close();
        JSONObject Obj;
        if (json != string.Empty)
        {
            Obj = JSONObject.Parse(json);
        }
        else
        {
            Obj = null;
        }
            
        

        if (Obj != null)
        {
            if (Obj.ContainsKey("ReviewData") == true)
            {
                JSONObject objInfo = Obj.GetObject("ReviewData");
                if (objInfo.ContainsKey("TimeDate") == true)
                {
                    // Ticks are saved as a JSON number, so they are read back as a double and then
                    // cast to long.
                    mFirstDayTime = (long)Convert.ToDouble(objInfo.GetNumber("TimeDate"));
                    mDateTime = new DateTime(mFirstDayTime);
                }
                if (objInfo.ContainsKey("LoginCnt") == true)
                {
                    nLoginCnt = Convert.ToInt32(objInfo.GetNumber("LoginCnt"));
                }
                if (objInfo.ContainsKey("DunjonCnt") == true)
                {
                    nDunjonInCnt = Convert.ToInt32(objInfo.GetNumber("DunjonCnt"));
                }
                if (objInfo.ContainsKey("NextCnt") == true)
                {
                    nNextCnt = Convert.ToInt32(objInfo.GetNumber("NextCnt"));
                }
            }
        }
        else 
        {
            //데이터가 없으면 현재 시간 저장
            SetDateTime();
        }

        // Maps the server value onto REVIEWFLAG. A value outside 0 to 4 leaves mFlag at NONE, as
        // InitData set it.
        switch (RecvGlobalValue.g_iReview_Flag)
        {
            case (int)REVIEWFLAG.NONE:
                mFlag = REVIEWFLAG.NONE;
                break;
            case (int)REVIEWFLAG.GOOD:
                mFlag = REVIEWFLAG.GOOD;
                break;
            case (int)REVIEWFLAG.NOMAL:
                mFlag = REVIEWFLAG.NOMAL;
                break;
            case (int)REVIEWFLAG.NEXT:
                mFlag = REVIEWFLAG.NEXT;
                break;
            case (int)REVIEWFLAG.END:
                mFlag = REVIEWFLAG.END;
                break;
        }
    }

    /// <summary>
    /// 파일에 데이터 저장
    /// </summary>
    public void SaveUserInfoData()
    {
        string strSavePath = ServiceManager.g_strAppSavePath;
        string name = string.Format("/{0}ReviewData.txt", RecvGlobalValue.g_strUserNickName);

        FileStream fs;
        StreamWriter sw;
        // FileMode.Create truncates the file, so each save rewrites the whole object.
        fs = new FileStream(strSavePath + name, FileMode.Create, FileAccess.Write);
        sw = new StreamWriter(fs, Encoding.Default);

        JSONObject rootObj = new JSONObject();
        JSONObject Obj     = new JSONObject();

        double tb = (double)mFirstDayTime;
        Obj.Add("TimeDate", tb);
        Obj.Add("LoginCnt", nLoginCnt);
        Obj.Add("DunjonCnt", nDunjonInCnt);
        Obj.Add("NextCnt", nNextCnt);

        // Nests the values under ReviewData with the same key names that LoadUserInfoData looks
        // for.
        rootObj.Add("ReviewData", Obj);
        string Str = rootObj.ToString();

        sw.Write(Str);
        sw.Close();
    }

    public void SetDateTime()
    {
        mDateTime = DateTime.Today;
        mFirstDayTime = mDateTime.Ticks;

        SaveUserInfoData();
    }

    public void AddLoginCnt()
    {
        nLoginCnt++;
        SaveUserInfoData();
    }

    public void AddDunjonCnt()
    {
        nDunjonInCnt++;
        SaveUserInfoData();
    }

    /// <summary>
    /// NextCnt is saved like the other counters, but ReStartData does not reset it.
    /// </summary>
    public void AddNectCnt()
    {
        nNextCnt++;
        SaveUserInfoData();
    }

    public void SetFlag(REVIEWFLAG flag)
    {
        // Once the flag is NEXT, any call moves it to END regardless of the argument. From any
        // other state, the given flag is taken as is.
        if(mFlag == REVIEWFLAG.NEXT)
        {
            mFlag = REVIEWFLAG.END;
        }
        else
        {
            mFlag = flag;
        }

        SaveUserInfoData();
    }

    public int GetFlag()
    {
        return (int)mFlag;
    }

    /// <summary>
    /// Returns false without checking anything when the flag is GOOD, NOMAL or END, or when type
    /// matches no CHECKTYPE value.
    /// </summary>
    public bool CheckType(int type, int checknum)
    {
        bool checkFlag = false;
        if(mFlag == REVIEWFLAG.NONE || mFlag == REVIEWFLAG.NEXT)
        {
            switch (type)
            {
                case (int)CHECKTYPE.DAY:
                    checkFlag = CheckDateAfter(checknum);
                    break;
                case (int)CHECKTYPE.DUNJON:
                    checkFlag = CheckDunjonCnt(checknum);
                    break;
                case (int)CHECKTYPE.LOGIN:
                    checkFlag = CheckLoginCnt(checknum);
                    break;
            }
        }
        return checkFlag;
    }

    bool CheckLoginCnt(int num)
    {
        // Meeting the threshold restarts tracking. With num 5, for example, the fifth counted
        // login returns true and counting starts again from 0.
        if( nLoginCnt >= num)
        {
            ReStartData();
            SaveUserInfoData();
            return true;
        }
        return false;
    }
    
    bool CheckDunjonCnt(int num)
    {
        if( nDunjonInCnt >= num)
        {
            ReStartData();
            SaveUserInfoData();
            return true;
        }
        return false;
    }

    bool CheckDateAfter(int days)
    {
        DateTime temp = DateTime.Today;
        // Counts whole days between today and the start day. A start day seven days ago gives 7,
        // which meets a threshold of 7.
        int nResult = (temp - mDateTime).Days;

        if( nResult  >= days)
        {
            ReStartData();
            return true;
        }
        return false;
    }
    /// <summary>
    /// Clears both counters and makes today the new start day. SetDateTime already saves, so the
    /// file is written twice.
    /// </summary>
    void ReStartData()
    {
        nLoginCnt = 0;
        nDunjonInCnt = 0;
        SetDateTime();
        SaveUserInfoData();
    }
}
