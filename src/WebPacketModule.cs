/*
 * Posts requests to the game server through Unity WWW forms, optionally AES-encrypted, and watches
 * requests that are still open so a stalled one raises a failure callback or a retry prompt. Each
 * SendPacket variant starts a WaitForRequest coroutine. It builds the form, records a RecvState
 * keyed by protocol in the shared static dictionary when retry is wanted, waits, then routes the
 * reply to the success or failure callback. CoWebPacketState polls that dictionary each second and
 * times one request at a time through currentRecvState.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Boomlagoon.JSON; 

/// <summary>
/// Holds everything needed to resend a request (protocol, body, callbacks) and the tick at which
/// timing started. m_bSend means a reply is still awaited, and m_bPopuped means a timeout was
/// already reported for this send.
/// </summary>
public class RecvState
{
    public bool m_bPopuped;
    public bool m_bSend;
    public int m_iSendTime;
    public RecvCallbackFun m_retry_func;
    public RecvCallbackFun m_retry_failFunc;
    public string m_retry_protocol;
    public string m_retry_body;
    public WWW m_kCurrWWW;
    public bool m_bNeedWWWDisposeToRetry = true;
    /// <summary>
    /// Marks the request finished so the watcher skips it. It keeps protocol, body and the WWW
    /// reference and leaves the entry in the dictionary, so a later send of the same protocol
    /// reuses it.
    /// </summary>
    public void ClearData()
    {
        m_retry_func = null;
        m_retry_failFunc = null;

        m_bPopuped = false;
        m_bSend = false;
        m_iSendTime = 0;
        
        m_bNeedWWWDisposeToRetry = true;
    }
}
public class WebPacketModule : MonoBehaviour
{
    /// <summary>
    /// Keyed by protocol name, so at most one request per protocol is tracked; a second send of the
    /// same protocol overwrites the first's body and callbacks.
    /// </summary>
    public static Dictionary<string, RecvState> g_dicWebPacketState = new Dictionary<string, RecvState>();	
    private static WebPacketModule Instance;
    /// <summary>
    /// Timeout in seconds; the watcher turns it into milliseconds, so 5.0 gives 5000.
    /// </summary>
    public static float g_nWaitTime = 5.0f;
    private string m_Key = "12345678901234567890123456789012";
    private string m_IV = "1234567890123456";
    /// <summary>
    /// The one request the watcher is timing; null lets the next poll pick another. It stays set
    /// after a timeout until a reply, a retry choice or a reset clears it.
    /// </summary>
    private RecvState currentRecvState = null;
    private static int s_retryCountMax = 10;
    private static int s_delayCountMax = 3;
    private static int PacketNum = 0;
    private static bool WriteLog = false;
    private static bool WriteMode = false;
    public static bool ms_bRetryMessageBox = false;
    static List<string> SendPacketList = null;
    static List<string> RequstPacketList = null;
    /// <summary>
    /// Searches the loaded scenes on first use and caches the result, returning null if no such
    /// component exists; OnDestroy clears the cache so the next access searches again.
    /// </summary>
    public static WebPacketModule kInst
    {
        get
        {
            if (Instance == null)
            {
                Instance = FindObjectOfType(typeof(WebPacketModule))
                    as WebPacketModule;
            }
            return Instance;
        }
    }
    void Awake()
    {
        // Keeps this object across scene loads, so the watcher restarted in RetryPacketNo survives
        // its switch to the loading scene.
        DontDestroyOnLoad(this);
        if (WriteMode || WriteLog)
        {
            SendPacketList = new List<string>();
            RequstPacketList = new List<string>();
        }
    }
	void Start ()
    {
        
	}
    static string xmlFileName;
    
    IEnumerator CoWebPacketState()
    {
        while (m_bDestroy == false)
        {
            yield return new WaitForSeconds(1.0f);
            // 캐릭터 패치중 상태라면 반응없음.
            if (LoadingCharSelectScene.kInst != null && LoadingCharSelectScene.kInst.IsDoingPatch())
                continue;
            int iMaxDelayTime = (int)(g_nWaitTime * 1000);
            if (currentRecvState == null)
            {
                // Takes the first entry still awaiting a reply and restarts its clock now, so a
                // timeout counts from when the watcher picks the request up rather than from the
                // original send. Dictionary order decides which entry it takes when several are
                // pending.
                foreach (KeyValuePair<string, RecvState> iter in g_dicWebPacketState)
                {
                    if (iter.Value.m_bSend == true && iter.Value.m_iSendTime > 0)
                    {
                        currentRecvState = iter.Value;
                        currentRecvState.m_iSendTime = System.Environment.TickCount;
                        break;
                    }
                }
            }
            if (currentRecvState == null)
            {
                continue;
            }
            if (currentRecvState.m_iSendTime == 0 || currentRecvState.m_bSend == false)
                continue;
            if (currentRecvState.m_bPopuped == true)
            {
                continue;
            }
            
            // TickCount is in milliseconds; e.g. a start tick of 10000 and a current tick of 15200
            // give 5200, which exceeds the 5000 limit.
            int iDeltaTick = System.Environment.TickCount - currentRecvState.m_iSendTime;
            if (iDeltaTick > iMaxDelayTime)
            {
                // Setting m_bPopuped before the report makes each send time out once.
                // currentRecvState is not cleared here, so no other request is timed until this
                // one is answered, resent or reset.
                if (currentRecvState.m_retry_failFunc != null)
                {
                    currentRecvState.m_bPopuped = true;
                    currentRecvState.m_retry_failFunc("error");
                }
                else
                {
                    currentRecvState.m_bPopuped = true;
					//**템섭인 경우 오류 출력
                    string strMessage = GameUtil.GetLineFeed(StringManager.GetLocalString(eLocalString.LOCAL_MESSAGE15));
                    if(NMSDKPlugin.instance.GetSDKZone() == "dev")
                    {
                        strMessage += "\\n(Network is bad state)";
                    }
                    DynamicUIManager.ShowMessageBox(strMessage, eMessageBox.MSG_TYPE_YES_NO,
                    RetryPacketYes, RetryPacketNo);
                }
            }
        }
    }

    /// <summary>
    /// Resends the timed request with its stored protocol, body and callbacks. Because the record
    /// is found again by protocol, WaitForRequest disposes the previous WWW and restarts timing.
    /// Clearing currentRecvState lets the next poll pick the request up again.
    /// </summary>
    void RetryPacketYes()
    {
        if (currentRecvState != null)
        {
            SendPacket(currentRecvState.m_retry_protocol, currentRecvState.m_retry_body, currentRecvState.m_retry_func, currentRecvState.m_retry_failFunc, true);
            currentRecvState = null;
        }
    }
    /// <summary>
    /// StopAllCoroutines also ends every pending WaitForRequest, so none of their callbacks run.
    /// Tracking is then wiped, the watcher restarted, login state reset and the loading scene
    /// loaded.
    /// </summary>
    void RetryPacketNo()
    {
        currentRecvState = null;
        StopAllCoroutines();
        ClearAllRecvState();
        StartCoroutine(CoWebPacketState());
        RecvGlobalValue.ClearAllRecvData();
        RecvGlobalValue.g_loginReady = false;
        GameFramework.Instance.GotoScene("SceneLoading", false, false);
    }

    /// <summary>
    /// Clears each record before emptying the dictionary, then hides the loading icon in a loop
    /// bounded by its m_iShowCount.
    /// </summary>
    public static void ClearAllRecvState()
    {
        foreach (KeyValuePair<string, RecvState> iter in g_dicWebPacketState)
        {
            RecvState state = iter.Value;
            state.ClearData();
        }
        g_dicWebPacketState.Clear();
        if (DataLoadingIcon.instance != null)
        {
            for (int i = 0; i < DataLoadingIcon.instance.m_iShowCount; ++i)
            {
                DataLoadingIcon.ShowLoadingIcon(false, -100);
            }
        }
    }
    /// <summary>
    /// Ends the watcher loop once OnDestroy sets it; OnEnable resets it before starting a new
    /// watcher.
    /// </summary>
    bool m_bDestroy = false;
    void OnEnable()
    {
        m_bDestroy = false;
        StartCoroutine(CoWebPacketState());
    }
    void OnDestroy()
    {
        Instance = null;
        m_bDestroy = true;
        ClearAllRecvState();
    }
    /// <summary>
    /// Returns at once; the reply arrives later through func or failFunc. Whether the body is
    /// encrypted depends on the global encoding flag, and retry tracking is on by default.
    /// </summary>
    public void SendPacket(string protocol, string body, RecvCallbackFun func = null, RecvCallbackFun failFunc = null, bool bNeedRetry = true, bool bNeedWWWDisposeToRetry = true)
    {
        MGDebug.LogWarning(eLogType.WebProtocol, " SendPacket : " + protocol);
        if (func != null)
        {
            s.dbg(s.LogType.WebServer, " ** SendPacket - " + protocol);
            s.dbg(s.LogType.WebServer, body);
            s.dbg(s.LogType.WebServer, " **///");
        }
        else
        {
            s.dbg(s.LogType.WebServer, " ** SendPacket - " + protocol);
            s.dbg(s.LogType.WebServer, " **  : " + body);
            s.dbg(s.LogType.WebServer, " **///");
        }
        StartCoroutine(WaitForRequest(protocol, body, func, failFunc, bNeedRetry, false, bNeedWWWDisposeToRetry));
    }

    /// <summary>
    /// Never encrypts the body or decrypts the reply, and by default skips retry tracking, so a
    /// stalled request is neither timed nor prompted.
    /// </summary>
    public void SendPacket_NoEncoding(string protocol, string body, RecvCallbackFun func = null, RecvCallbackFun failFunc = null, bool bNeedRetry = false, bool bNeedWWWDisposeToRetry = true)
    {
        if (func != null)
        {
            s.dbg(s.LogType.WebServer, " ** SendPacket_NoEncoding - " + protocol);
            s.dbg(s.LogType.WebServer, body);
            s.dbg(s.LogType.WebServer, " **///");
        }
        else
        {
            s.dbg(s.LogType.WebServer, " ** SendPacket - " + protocol);
            s.dbg(s.LogType.WebServer, body);
            s.dbg(s.LogType.WebServer, " **///");
        }
        StartCoroutine(WaitForRequest(protocol, body, func, failFunc, bNeedRetry, true, bNeedWWWDisposeToRetry));
    }
    
    IEnumerator WaitForRequest(string protocol, string body, RecvCallbackFun func, RecvCallbackFun failFunc, bool bNeedRetry, bool bForceNoEncoding, bool bNeedWWWDisposeToRetry)
    {
        s.dbg(s.LogType.ChangeServer, "WaitForRequest() GlobalVersionDefine.GameServerDomain : " + GlobalVersionDefine.GameServerDomain);
        // The route is appended straight after the domain, so the domain must end with its own
        // slash.
        string url = GlobalVersionDefine.GameServerDomain + "MonarchRPG/" + protocol;
        WWWForm wwwFrom = new WWWForm();
        // A null body posts a form with no fields. Otherwise the body goes out as field Packet in
        // plain text, or as field Comp holding Base64 ciphertext when global encoding is on and
        // not forced off.
        if (body != null)
        {
            if (!RecvGlobalValue.g_bEncoding || bForceNoEncoding)
            {
                wwwFrom.AddField("Packet", body);
            }
            else
            {
                string encryptString = Encrypt(body);
                wwwFrom.AddField("Comp", encryptString);
            }
        }
        WWW www = new WWW(url, wwwFrom);
        RecvState kRecvState = null;
        // Without retry no record is made, so the watcher never times this request and nothing is
        // cleared after the reply.
        if (bNeedRetry == true)
        {
                g_dicWebPacketState.TryGetValue(protocol, out kRecvState);
                if (kRecvState == null)
                {
                    kRecvState = new RecvState();
                    kRecvState.m_retry_protocol = protocol;
                    kRecvState.m_retry_body = body;
                    kRecvState.m_retry_func = func;
                    kRecvState.m_retry_failFunc = failFunc;
                    kRecvState.m_iSendTime = System.Environment.TickCount;
                    kRecvState.m_bSend = true;
                    kRecvState.m_bPopuped = false;

                    kRecvState.m_bNeedWWWDisposeToRetry = bNeedWWWDisposeToRetry;
                    if (bNeedWWWDisposeToRetry)
                    {
                        kRecvState.m_kCurrWWW = www;
                    }
                    g_dicWebPacketState.Add(protocol, kRecvState);
                }
                else
                {
                    kRecvState.m_retry_protocol = protocol;
                    kRecvState.m_retry_body = body;
                    kRecvState.m_retry_func = func;
                    kRecvState.m_retry_failFunc = failFunc;
                    kRecvState.m_iSendTime = System.Environment.TickCount;
                    kRecvState.m_bSend = true;
                    kRecvState.m_bPopuped = false;

                    kRecvState.m_bNeedWWWDisposeToRetry = bNeedWWWDisposeToRetry;
                    // Disposes the WWW kept from the earlier send of this protocol before storing
                    // the new one, so the record holds one WWW per protocol.
                    if (bNeedWWWDisposeToRetry)
                    {
                        if (kRecvState.m_kCurrWWW != null)
                        {
                            kRecvState.m_kCurrWWW.Dispose();
                            kRecvState.m_kCurrWWW = null;
                        }
                        kRecvState.m_kCurrWWW = www;
                    }
                }
        }
        
        yield return www;


        // If reading the error throws NullReferenceException, the coroutine ends here without
        // calling either callback or clearing the record.
        try
        {
            string strWWWError = www.error;
        }
        catch (NullReferenceException)
        {
            yield break;
        }
        // Any finished response closes an open retry box, whether it is the one flagged by
        // ms_bRetryMessageBox or the tracked request's timeout box.
        if (ms_bRetryMessageBox == true)
        {
            DynamicUIManager.HideMessageBox();
            ms_bRetryMessageBox = false;
        }
        else if (currentRecvState != null && currentRecvState.m_bPopuped == true)
        {
            DynamicUIManager.HideMessageBox();
        }
        bool isClearRetry = false;
        bool isCall = false;
        // A success with func delivers the plain or decrypted text, and a success without func
        // just clears the record. A failed decryption or a network error calls failFunc only if
        // one was given. Without failFunc those failures leave the record pending, so the watcher
        // can still time the request out and prompt.
        if (www.error == null)
        {
            if (func != null)
            {
                if (!RecvGlobalValue.g_bEncoding || bForceNoEncoding)
                {
                    isClearRetry = true;
                    func(www.text);
                }
                else
                {
                    string decryptString = Decrypt(www.text);
                    if (decryptString != null)
                    {
                        s.dbg(s.LogType.WebServer, " ---  EndPacket - " + protocol);
                        s.dbg(s.LogType.WebServer, decryptString);
                        s.dbg(s.LogType.WebServer, " ---///");
                        isClearRetry = true;
                        func(decryptString);
                    }
                    else if (failFunc != null)
                    {
                        isCall = true;
                        isClearRetry = true;
                    }
                }
            }
            else
            {
                isClearRetry = true;
            }
        }
        else
        {
            if (failFunc != null) 
            { 
                isCall = true;
                isClearRetry = true;
            }
            s.dbg(s.LogType.WebServer, " ---  EndPacket Error - " + protocol);
            s.dbg(s.LogType.WebServer, www.error);
            s.dbg(s.LogType.WebServer, " ---///");
            Debug.Log("WWW Error: " + www.error);
        }
        // The record is cleared before failFunc runs. currentRecvState is dropped only when it
        // holds this same protocol.
        if (isClearRetry == true && kRecvState != null)
        {
            kRecvState.ClearData();
            
            if (currentRecvState != null && currentRecvState.m_retry_protocol == kRecvState.m_retry_protocol)
            {
                currentRecvState = null;
            }
        }
        if (isCall == true )
        {
            if (failFunc != null)
            {
                failFunc("error");
            }
        }
        func = null;
        failFunc = null;
    }

    /// <summary>
    /// Uses AES in CBC mode with PKCS7 padding, the fixed key and IV as UTF-8 bytes, and Base64
    /// output. The key must be 16, 24 or 32 bytes and the IV 16, or the assignment throws. Any
    /// exception, including one from a null input, yields null.
    /// </summary>
    public string Encrypt(string toEncrypt)
    {
        try
        {
            byte[] keyArray = UTF8Encoding.UTF8.GetBytes(m_Key);
            byte[] toEncryptArray = UTF8Encoding.UTF8.GetBytes(toEncrypt);
            RijndaelManaged rDel = new RijndaelManaged();
            rDel.Key = keyArray;
            rDel.Mode = CipherMode.CBC;
            rDel.Padding = PaddingMode.PKCS7;
            rDel.IV = System.Text.UTF8Encoding.UTF8.GetBytes(m_IV);
            ICryptoTransform transform = rDel.CreateEncryptor();
            byte[] resultArray = transform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            return Convert.ToBase64String(resultArray, 0, resultArray.Length);
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Reverses Encrypt with the same key and IV. Invalid Base64, or ciphertext that fails to
    /// decrypt, yields null instead of an exception, and WaitForRequest treats that as a failed
    /// reply.
    /// </summary>
    public string Decrypt(string toDecrypt)
    {
        try
        {
            byte[] keyArray = UTF8Encoding.UTF8.GetBytes(m_Key);
            byte[] toEncryptArray = Convert.FromBase64String(toDecrypt);
            RijndaelManaged rDel = new RijndaelManaged();
            rDel.Key = keyArray;
            rDel.Mode = CipherMode.CBC;
            rDel.Padding = PaddingMode.PKCS7;
            rDel.IV = System.Text.UTF8Encoding.UTF8.GetBytes(m_IV);
            ICryptoTransform transform = rDel.CreateDecryptor();
            byte[] resultArray = transform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            return UTF8Encoding.UTF8.GetString(resultArray);
        }
        catch (Exception)
        {
            return null;
        }
    }

}
