/// <summary>
/// Record of a local Kakao user's profile fields and message-blocked flag.
/// </summary>
public class RecvKakaoLocalUser
{
	public string nickName;

	public string hashedTalkUserId;

	public string userId;

	public string profileImageUrl;

	public string countryIso;

	public bool messageBlocked;
}
