/*
 * Holds received NPC values, resolves the player's display name and image URL from the two global
 * profiles, and keeps a private copy of a Google Plus profile. RecvProfileInfo reads
 * RecvGlobalValue.g_kFaceBookProfile first. It falls back to g_GooglePlusProfile only when the
 * first profile exists but its field is empty. MGGooglePlusProfile wraps one NMGooglePlusProfile,
 * which setData replaces.
 */
using System;
using System.Collections.Generic;

public class RecvNpcData
{
	public long 	iSeq = 0;
	public int 		iResID = 0;
	public int 		iLevel = 0;
	public int 		iEXP = 0;
	public int 		iEquipClass = 0;
	public int 		iEquipSkillID = 0;
	public int		iMaxLevel = 0;	// 최대 레벨은 늘어날 수 있다.
	public int		iEnchant = 0;	// 강화 수치
	public int		iExtra = 0;
	public bool bIsNew = false;
	public bool bMain = false;
	
	// 기간제 용병 추가 사항.
	public 	long	equipTime = 0;
	
	// 용병 잠금/해제.
	public int iLock = 0;	// 용병 잠금. 1이면 Lock이다.
	public int iLevelExpandCount = 0;	// 레벨업 추가 데이터.
	
	public int	iCollection_states = 0;
	
	// NPC TB Option.
	public List<NpcEquipSlot> listEquipSlot = new List<NpcEquipSlot>();	// 장착한 아이템 번호.
	/// <summary>
	/// Starts at 1, unlike the other numeric fields here, which start at 0.
	/// </summary>
	public int	iSkillLevel = 1;
	public List<int>	listPassiveSkillLevel = new List<int>();
}

public class RecvProfileInfo
{
	/// <summary>
	/// If g_kFaceBookProfile is null, the result is empty without consulting g_GooglePlusProfile;
	/// for example, a null first profile plus a Google profile with a nickname still gives an empty
	/// name. Each branch passes a message to SDK_Warring before returning.
	/// </summary>
	public string UserName
	{
		get
		{
			if( RecvGlobalValue.g_kFaceBookProfile != null )
			{
				GameFramework.Instance.SDK_Warring("RecvGlobalValue.g_kFaceBookLocalData.strUserName = " + RecvGlobalValue.g_kFaceBookProfile.Nickname);
				if( !String.IsNullOrEmpty( RecvGlobalValue.g_kFaceBookProfile.Nickname ) )
				{
					return RecvGlobalValue.g_kFaceBookProfile.Nickname;
				}
				else if( RecvGlobalValue.g_GooglePlusProfile != null )
				{
					GameFramework.Instance.SDK_Warring("RecvGlobalValue.g_GooglePlusProfile.Nickname = " + RecvGlobalValue.g_GooglePlusProfile.Nickname);					
					if( !String.IsNullOrEmpty( RecvGlobalValue.g_GooglePlusProfile.Nickname ) )
					{
						return RecvGlobalValue.g_GooglePlusProfile.Nickname;
					}
					else
					{
						return String.Empty;
					}
				}
				else
				{	
					GameFramework.Instance.SDK_Warring("RecvGlobalValue.g_GooglePlusProfile NULL ");
					
					return String.Empty;
				}
			}
			else
			{
				GameFramework.Instance.SDK_Warring("RecvGlobalValue.g_kFaceBookLocalData NULL");
				
				return String.Empty;
			}
		} 
	}
	
	/// <summary>
	/// Follows the same order as UserName, but the branch where g_GooglePlusProfile is null returns
	/// empty without calling SDK_Warring.
	/// </summary>
	public string ProfileImageUrl
	{
		get 
		{
			if( RecvGlobalValue.g_kFaceBookProfile != null )
			{
				GameFramework.Instance.SDK_Warring("RecvGlobalValue.g_kFaceBookLocalData.strProfileImageUrl = " + RecvGlobalValue.g_kFaceBookProfile.ProfileImageURL);
				if( !String.IsNullOrEmpty( RecvGlobalValue.g_kFaceBookProfile.ProfileImageURL ) )
				{
					return RecvGlobalValue.g_kFaceBookProfile.ProfileImageURL;
				}
				else if( RecvGlobalValue.g_GooglePlusProfile != null )
				{
					GameFramework.Instance.SDK_Warring("RecvGlobalValue.g_GooglePlusProfile.ProfileImageURL = " + RecvGlobalValue.g_GooglePlusProfile.ProfileImageURL);
					if( !String.IsNullOrEmpty( RecvGlobalValue.g_GooglePlusProfile.ProfileImageURL ) )
					{
						return RecvGlobalValue.g_GooglePlusProfile.ProfileImageURL;
					}
					else
					{
						return String.Empty;
					}
				}
				else
				{	
					return String.Empty;
				}
			}
			else
			{
				GameFramework.Instance.SDK_Warring("RecvGlobalValue.g_kFaceBookLocalData NULL");
				
				return String.Empty;
			}
		}
		
	}
	
}

public class MGGooglePlusProfile
{
    private NMGooglePlusProfile profile_;
	public MGGooglePlusProfile()
	{
	}
    /// <summary>
    /// Builds its own NMGooglePlusProfile from the given fields, so the wrapper does not hold the
    /// caller's object; a null argument throws NullReferenceException.
    /// </summary>
    public void    setData(NMGooglePlusProfile nmProfile)
    {
        clear();
        profile_ = new NMGooglePlusProfile( nmProfile.PlayerID, nmProfile.GooglePlusID, nmProfile.Nickname
                                          , nmProfile.ProfileImageURL, (int)nmProfile.Gender );
    }
    public void    clear()
    {
        if( profile_ != null )
        {
            profile_ = null;
        }
    }
    /// <summary>
    /// Requires both a stored profile and a non-empty GooglePlusID; Nickname and ProfileImageURL
    /// below return empty only when nothing is stored.
    /// </summary>
    public bool    IsConnected 
    { 
        get 
        { 
            return (profile_ != null && !String.IsNullOrEmpty( profile_.GooglePlusID )); 
        } 
    }
    public string  Nickname          { get { return (profile_ == null) ? String.Empty : profile_.Nickname;          } }
    public string  ProfileImageURL   { get { return (profile_ == null) ? String.Empty : profile_.ProfileImageURL;   } }
       
}
