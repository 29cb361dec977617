/*
 * Plays a short star icon animation over the guild war lobby and reports its team flag and star
 * count back to the lobby when the animation finishes.
 */
using UnityEngine;

public class AnimStar : MonoBehaviour
{
    private bool bMyTeamAttck = false; 
    private int StarCount = 0; 
	private void Awake()
	{
	}


	private void Update()
	{
		DestroyIfLobbyGone();
	}

	private void DestroyIfLobbyGone()
	{ 

		// The object destroys itself as soon as the lobby instance is gone or the bOneScoreCnt
		// flag is set, so it never outlives the lobby.
		if (Panel_GuildWarLobby.kInst == null || RecvGlobalValue.g_RecvGuildMainData.bOneScoreCnt == true)
		{
			Destroy(gameObject);
			return;
		}
 
		if (Panel_GuildWarLobby.kInst.Body.activeSelf == false)
		{
			Destroy(gameObject);
		} 
	} 

    public void Setting(bool nMyTeamAttck, int Count)
    {
        StarCount = Count; 
        bMyTeamAttck = nMyTeamAttck; 
    }
	/// <summary>
	/// If the lobby instance is missing, this does nothing, and Update removes the object instead.
	/// </summary>
	public void OnFinish()
	{ 
        if (Panel_GuildWarLobby.kInst)
        { 
            Panel_GuildWarLobby.kInst.OnIconAnimationEnd(bMyTeamAttck, StarCount);
            Destroy(gameObject);
        } 
        
	}
}
