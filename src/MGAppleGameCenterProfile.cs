/*
 * Wraps an NMAppleGameCenterProfile and an optional texture. setData replaces both, and clear
 * empties both. Readers get an empty nickname or a false connection state while no profile is
 * held.
 */
using UnityEngine;
public class MGAppleGameCenterProfile
{
	private NMAppleGameCenterProfile profile_;

	private Texture2D ProfileTexture;

	public bool isConnected
	{
		get
		{
			// A profile with a null or empty AppleGameCenterID counts as not connected.
			return this.profile_ != null && !string.IsNullOrEmpty(this.profile_.AppleGameCenterID);
		}
	}

	public string Nickname
	{
		get
		{
			return (this.profile_ == null) ? string.Empty : this.profile_.Nickname;
		}
	}

	public Texture2D ProfileImage
	{
		get
		{
			return (this.ProfileTexture == null) ? null : this.ProfileTexture;
		}
		set
		{
			this.ProfileTexture = value;
		}
	}

	public void setData(NMAppleGameCenterProfile nmProfile)
	{
		// Clearing first also drops ProfileTexture, so any image must be set again after each
		// setData call.
		this.clear();
		// If nmProfile is null, clear has already run and this line throws, leaving the object
		// empty.
		this.profile_ = new NMAppleGameCenterProfile(nmProfile.PlayerID, nmProfile.AppleGameCenterID, nmProfile.Nickname);
	}

	public void clear()
	{
		if (this.profile_ != null)
		{
			this.profile_ = null;
		}
		this.ProfileTexture = null;
	}
}
