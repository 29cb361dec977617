/*
 * Runs a player session as one lazily created instance whose status goes from NONE through
 * INITIALIZING and INITIALIZED to SIGNING and SIGNED. CreateSession loads or creates the stored
 * player id and starts NMEditorGMC2ServiceManager initialization, which reports back to
 * OnCreateSession. SignIn(int) records which sHandlerMap entry to answer; if initialization is
 * still running, it waits for OnCreateSession to start the request. The request posts a form to
 * the authUrl constant plus SIGN_IN. WaitForSignIn and ProcessData turn the JSON reply into the
 * player id, game token and cipher and HMAC keys, and OnSignIn passes the result to the recorded
 * handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class NMEditorSessionManager {
    private enum SessionStatus { 
        NONE,
        INITIALIZING,
        INITIALIZED,
        SIGNING,
        SIGNED
    }

    private static NMEditorSessionManager instance;

    private string playerId;
    public string PlayerId
    {
        get { return playerId; }
        set { playerId = value; }
    }

    private string gameToken;
    public string GameToken
    {
        get { return gameToken; }
        set { gameToken = value; }
    }

    /// <summary>
    /// Reads the stored region, which is an empty string when none was saved. Writes take effect
    /// only when the region mode is "manually" in any letter case. Other modes log and ignore the
    /// value, and an empty mode ignores it silently.
    /// </summary>
    public string Region {
        get {
            return PlayerPrefs.GetString(NMEditorConstants.KEY_REGION);
        }

        set {
            string mode = NMConfiguration.GetRegionMode();
            if (!string.IsNullOrEmpty(mode)) {
                if (mode.Equals("manually", StringComparison.OrdinalIgnoreCase)) {
	                PlayerPrefs.SetString(NMEditorConstants.KEY_REGION, value);
                } else {
                    NMLog.Log("[NMEditorSessionManager] Not Supported");
                }
            }
        }
    }

    public string CountryCode {
        get {
            return PlayerPrefs.GetString(NMEditorConstants.KEY_COUNTRYCODE);
        }
    }

    /// <summary>
    /// Filled by ProcessData and replaced by ResetSession; GetCipherData reads it.
    /// </summary>
    private Dictionary<NMCipherType, NMCipher> cipherDataDic;
    private Dictionary<string, string> hmacDataDic;

    public delegate void SignInDelegate(NMResult result);
    private SessionStatus status;

    /// <summary>
    /// Set when SignIn is called during INITIALIZING, so that OnCreateSession starts the sign-in
    /// afterwards.
    /// </summary>
    private bool waitForSignin;
    /// <summary>
    /// Sign-in handler key, kept for the asynchronous replies in OnCreateSession and OnSignIn.
    /// </summary>
    private int handlerNum;

    private NMEditorSessionManager() {
        this.status = SessionStatus.NONE;
        this.waitForSignin = false;
        this.cipherDataDic = new Dictionary<NMCipherType, NMCipher>();
        this.hmacDataDic = new Dictionary<string, string>();
    }

    public static NMEditorSessionManager Instance {
        get {
            if (instance == null) {
                instance = new NMEditorSessionManager();
            }
            return instance;
        }
    }

    private void OnCreateSession(NMResult result) {
        // Status becomes INITIALIZED even when initialization failed; only with a pending sign-in
        // does the failure reset it to NONE. A failure without a pending sign-in leaves
        // INITIALIZED. A later SignIn then reaches the private SignIn, which reports failure when
        // GetConstantDic is empty.
        this.status = SessionStatus.INITIALIZED;
        if (result.IsSuccess()) {
            NMLog.Log("[NMEditorSessionManager] CreateSession Success");
            if (waitForSignin) {
                status = SessionStatus.SIGNING;
                SignIn(new SignInDelegate(OnSignIn));
            }
        } else {
            NMLog.Log("[NMEditorSessionManager] CreateSession Fail");
            if (waitForSignin) {
                waitForSignin = false;
                status = SessionStatus.NONE;
                NMResult r = new NMResult("FENRETOS_DOMAIN", 
                                    65538, 
                                    "Fail to get fenretoS constants");

                
                // The handler is called only when it is an NMSession.SignInDelegate, with null as
                // its second argument.
                object handler = NMUnityController.sHandlerMap[this.handlerNum];
                
                if (handler != null && handler is NMSession.SignInDelegate) {
                    ((NMSession.SignInDelegate)handler)(r, null);
                }                
            }
        }       
    }

    public bool CreateSession(string cbGameObject) {
        // Only a call made in NONE does anything. Once status has left NONE, later calls return
        // false until a failed initialization with a pending sign-in puts it back to NONE.
        if (this.status == SessionStatus.NONE) {
            this.status = SessionStatus.INITIALIZING;

            // Create playerId
            if (PlayerPrefs.HasKey(NMEditorConstants.KEY_PLAYER_ID)) {
                playerId = PlayerPrefs.GetString(NMEditorConstants.KEY_PLAYER_ID);
            } else {
                // A new id is 32 uppercase hex digits, a GUID without its hyphens. It is saved so
                // later runs reuse it.
                playerId = Guid.NewGuid().ToString().Replace("-", string.Empty).ToUpper();
                PlayerPrefs.SetString(NMEditorConstants.KEY_PLAYER_ID, playerId);
                NMLog.Log("[NMEditorSessionManager] Save new PlayerId : " + playerId);
            }

            // Load GMC Server
            NMEditorGMC2ServiceManager.Instance.Initialize(OnCreateSession);
            
            return true;
        } 
        NMLog.Log("[NMEditorSessionManager] CreateSession Fail");
        return false;
    }

    private void OnSignIn(NMResult result) {
        // Also runs for failed sign-ins, since it is the callback for every outcome. Status
        // therefore ends as SIGNED, and the pending flag is cleared, whatever the result.
        this.status = SessionStatus.SIGNED;
        this.waitForSignin = false;

        object handler = NMUnityController.sHandlerMap[this.handlerNum];
                
        if (handler != null && handler is NMSession.SignInDelegate) {
            ((NMSession.SignInDelegate)handler)(result, null);
        }        
    }

    /// <summary>
    /// Answers at once with an error when no session was created, and with a different error while
    /// a sign-in is running. It defers while initialization is still running. From INITIALIZED or
    /// SIGNED it starts a new sign-in, so signing in again after success is allowed.
    /// </summary>
    public void SignIn(int handlerNum) {
        if (this.status == SessionStatus.NONE) {
            // 로그인 전.
            NMResult r = new NMResult("FENRETOS_DOMAIN", 
                    65538, "Not initialized");

            object handler = NMUnityController.sHandlerMap[handlerNum];

            if (handler != null && handler is NMSession.SignInDelegate) {
                ((NMSession.SignInDelegate)handler)(r, null);
            }
        } else if (this.status == SessionStatus.INITIALIZING) {
            waitForSignin = true;
            this.handlerNum = handlerNum;
        } else {
            if (this.status == SessionStatus.SIGNING) {
                NMResult r = new NMResult("FENRETOS_DOMAIN",
                        196614, "It is currently in progress.");
                object handler = NMUnityController.sHandlerMap[handlerNum];
                if (handler != null && handler is NMSession.SignInDelegate) {
                    ((NMSession.SignInDelegate)handler)(r, null);
                }
                return;
            }
            
            this.handlerNum = handlerNum;
            status = SessionStatus.SIGNING;
            SignIn(new SignInDelegate(OnSignIn));
        }
    }

    private WWW SignIn(SignInDelegate callback) {
        // Returns null without calling the callback when there is no controller to run the
        // coroutine.
        if (NMUnity.Instance.Controller == null) {
            return null;
        }

        // 연결 정보 체크.
        if (NMEditorGMC2ServiceManager.Instance.GetConstantDic().Count == 0) {
            // With no service constants there is no authUrl to read, so the sign-in fails here
            // before any request is made. The callback hears of it only when it is non-null.
            if (callback != null && callback is SignInDelegate) {
                NMResult r = new NMResult("FENRETOS_DOMAIN",
                        65538, "GMC2 is fail");
                NMLog.Log("[NMEditorSessionManager] SignIn Fail (" + r + ")");
                callback(r);
            }
            return null;
        }
		
        // Device Key 세이브.
        string deviceKey = null;
        // deviceKey가 PlayPrefs에 저장되어있다면, 그것을 꺼내줌 .
        if (PlayerPrefs.HasKey(NMEditorConstants.KEY_DEVICEKEY)) {
            // The device key is created once and reused from PlayerPrefs until ResetSession
            // replaces it.
            deviceKey = PlayerPrefs.GetString(NMEditorConstants.KEY_DEVICEKEY);
        } else {
            // deviceKey가 없다면, 
            deviceKey = Guid.NewGuid().ToString().Replace("-", string.Empty).ToUpper();
            PlayerPrefs.SetString(NMEditorConstants.KEY_DEVICEKEY, deviceKey);
            NMLog.Log("[NMEditorSessionManager] Save new deviceKey : " + deviceKey);
        }

        // 지역 설정. 
        string region = null;
        // gameRegion is sent only when a region is stored.
        if (PlayerPrefs.HasKey(NMEditorConstants.KEY_REGION)) {
            region = PlayerPrefs.GetString(NMEditorConstants.KEY_REGION);
        }

        // 로그인 URL 설정
        string url = NMEditorGMC2ServiceManager.Instance.GetConstantDic()["authUrl"];
        url += NMEditorConstants.SIGN_IN;

        // SignIn 파라미터 설정
        WWWForm form = new WWWForm();
        form.AddField("gameCode", NMConfiguration.GetGameCode());
        form.AddField("deviceKey", deviceKey);
        form.AddField("playerId", playerId);
        if (region != null) {
            form.AddField("gameRegion", region);
        }

        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers["Content-Type"] = "application/x-www-form-urlencoded";
        headers["Accept"] = "application/json";

        // The form is posted with these headers. The coroutine on the controller waits for the
        // reply, and the WWW object is also returned to the caller.
        WWW www = new WWW(url, form.data, headers);
        NMUnity.Instance.Controller.StartCoroutine(WaitForSignIn(www, callback));
        
        return www;
    }

    IEnumerator WaitForSignIn(WWW www, SignInDelegate callback) {
        yield return www;

        NMLog.Log("[NMEditorSessionManager] SignIn Callback, error : " + www.error);

        // Transport errors go straight to the callback. An exception while parsing a reply reaches
        // the callback only while status is SIGNING.
        if (www.error == null) {
            try {
                ProcessData(www.text, callback);
            } catch (Exception e) {
                if (this.status == SessionStatus.SIGNING && callback != null) {
                    NMResult r = new NMResult("FENRETOS_DOMAIN", 
                            65538, e.Message);
                    NMLog.Log("[NMEditorSessionManager] SignIn Fail (" + r + ")");
                    callback(r);
                }
            }
        } else {
            if (callback != null && callback is SignInDelegate) {
                NMResult r = new NMResult("FENRETOS_DOMAIN", 
                        65538, www.error);
                NMLog.Log("[NMEditorSessionManager] SignIn Fail (" + r + ")");
                callback(r);
            }
        }
    }

    /// <summary>
    /// Nothing here catches a malformed body or a missing field; WaitForSignIn reports such a
    /// response as a failure.
    /// </summary>
    void ProcessData(string jsonString, SignInDelegate callback) {
        JsonData jsonData = JsonMapper.ToObject(jsonString);        
               
        int resultCode = (int)jsonData["resultCode"];
        string resultMessage = jsonData["resultMessage"].ToString();

        // Only resultCode 200 is success. Any other code is passed on, with the server's code and
        // message in the result text.
        if (resultCode == 200) {
            JsonData playerData = jsonData["player"];
            IDictionary playerDic = (IDictionary)playerData;
            playerId = playerDic["playerId"].ToString();
            // gameRegion is optional. When present it is saved, and ResetSession copies it into
            // the region in "automatically" mode.
            if (playerDic.Contains("gameRegion")) {
                string gmc2Region = playerDic["gameRegion"].ToString();
                PlayerPrefs.SetString(NMEditorConstants.KEY_GMC2_REGION, gmc2Region);
                NMLog.Log("[NMEditorSessionManager] Save new gmc2region : " + gmc2Region);
            }

            JsonData resultData = jsonData["resultData"];
            gameToken = resultData["gameToken"].ToString();

            // Only the two named cipher types are kept, and the AES entry also needs its
            // aesInitVec; unknown types are skipped. Entries are written by type, so a later entry
            // replaces an earlier one of the same type. Keys from an earlier sign-in stay until
            // ResetSession.
            JsonData cipherKeyData = resultData["cipherKeyList"]["keyInfos"];
            for (int index = 0; index < cipherKeyData.Count; index++) {
                string strCipherType = cipherKeyData[index]["cipherType"].ToString();
                string strSecretKey = cipherKeyData[index]["secretKey"].ToString();

                NMCipher cipherData = null;
                if (strCipherType == "CIPHER_RC4_40") {
                    cipherData = new NMCipher(NMCipherType.RC4_40, strSecretKey, null);
                } else if (strCipherType == "CIPHER_AES_128_CBC") { 
                    string strAesInitVec = cipherKeyData[index]["aesInitVec"].ToString();
                    cipherData = new NMCipher(NMCipherType.AES_128_CBC, strSecretKey, strAesInitVec);
                }

                if (cipherData != null) {
                    this.cipherDataDic[cipherData.CipherType] = cipherData;
                }                
            }
			
            // HMAC keys are stored by type in the same way, a later entry replacing an earlier
            // one.
            JsonData hmacKeyData = resultData["hmacInfoList"]["hmacInfos"];
            for (int index = 0; index < hmacKeyData.Count; index++) {
                string hmacType = hmacKeyData[index]["hmacType"].ToString();
                string hmacKey = hmacKeyData[index]["hmacKey"].ToString();
                this.hmacDataDic[hmacType] = hmacKey;
            }
			
            if (callback != null && callback is SignInDelegate) {
                NMResult r = new NMResult("FENRETOS_DOMAIN", 
                        0, "Success");
                NMLog.Log("[NMEditorSessionManager] SignIn OK (" + r + ")");
                callback(r);
            }            
        } else {
            if (callback != null && callback is SignInDelegate) {
                NMResult r = new NMResult("FENRETOS_DOMAIN", 
                        65538, 
                        "ErrorCode(" + resultCode + "), ErrorMessage(" + resultMessage + ")");
                NMLog.Log("[NMEditorSessionManager] SignIn Fail (" + r + ")");
                callback(r);
            }
        }
    }

    public void ResetSession() {
        // Status, waitForSignin and handlerNum are left as they are.
        gameToken = null;
        this.cipherDataDic = new Dictionary<NMCipherType, NMCipher>();
        this.hmacDataDic = new Dictionary<string, string>();

        // Unless a fixed player id is configured, both the player id and the device key are
        // replaced, so the next sign-in sends new values.
        if (!NMConfiguration.GetUseFixedPlayerID()) {
            playerId = Guid.NewGuid().ToString().Replace("-", string.Empty).ToUpper();
            PlayerPrefs.SetString(NMEditorConstants.KEY_PLAYER_ID, playerId);
            NMLog.Log("[NMEditorSessionManager] Save new PlayerId : " + playerId);

            string deviceKey = Guid.NewGuid().ToString().Replace("-", string.Empty).ToUpper();
            PlayerPrefs.SetString(NMEditorConstants.KEY_DEVICEKEY, deviceKey);
            NMLog.Log("[NMEditorSessionManager] Save new deviceKey : " + deviceKey);
        }

        string mode = NMConfiguration.GetRegionMode();
        // In "automatically" mode the region saved from the last successful sign-in becomes the
        // region, or an empty string if none was saved. Any other non-empty mode removes the
        // stored region.
        if (!string.IsNullOrEmpty(mode)) {
            // 타이틀에 있는 지역정보를 적용함.
            if (mode.Equals("automatically", StringComparison.OrdinalIgnoreCase)) {
                String gmc2Region = PlayerPrefs.GetString(NMEditorConstants.KEY_GMC2_REGION);
                PlayerPrefs.SetString(NMEditorConstants.KEY_REGION, gmc2Region);
                NMLog.Log("[NMEditorSessionManager] Save new region : " + gmc2Region);
            } else if (PlayerPrefs.HasKey(NMEditorConstants.KEY_REGION)) {
                PlayerPrefs.DeleteKey(NMEditorConstants.KEY_REGION);
            }
        }
    }

    /// <summary>
    /// The integer is cast to NMCipherType. A type not received at sign-in makes the dictionary
    /// throw KeyNotFoundException.
    /// </summary>
    public NMCipher GetCipherData(int cipherType) {
        return cipherDataDic[(NMCipherType)cipherType];
    }

    public void SetLanguage() {

    }
}
