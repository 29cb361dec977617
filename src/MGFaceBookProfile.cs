using UnityEngine;
/// <summary>
/// Wraps an NMFacebookProfile and keeps its image URL in a separate field. setData fills both,
/// clear empties both, and the getters return empty strings while no profile is held.
/// </summary>
public class MGFaceBookProfile
{
	private NMFacebookProfile profile_;

	private string strProfileImageURL;

	public bool isConnected
	{
		get
		{
			return profile_ != null && !string.IsNullOrEmpty(profile_.FacebookID);
		}
	}

	public string Nickname
	{
		get
		{
			return (profile_ == null) ? string.Empty : profile_.Name;
		}
	}

	public string ProfileImageURL
	{
		get
		{
			// Each read passes the stored URL to GameFramework.Instance.SDK_Warring before
			// returning it.
			GameFramework.Instance.SDK_Warring("MGMGMG FaceBook = strProfileImageURL = " + this.strProfileImageURL, true);
			// If a URL is stored but the profile is null, an empty string is still returned.
			return (this.profile_ == null) ? string.Empty : this.strProfileImageURL;
		}
	}

	public void setData(NMFacebookProfile nmProfile)
	{
		// Clearing first means a null argument leaves the object empty when the next line throws.
		clear();
		this.profile_ = new NMFacebookProfile(nmProfile.PlayerID, nmProfile.FacebookID, nmProfile.Name);
		if (this.profile_ != null)
		{
			this.strProfileImageURL = nmProfile.ProfileImageURL;
		}
	}

	public void clear()
	{
		if (this.profile_ != null)
		{
			this.profile_ = null;
		}
		this.strProfileImageURL = null;
	}
}
