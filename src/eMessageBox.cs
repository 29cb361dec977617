/// <summary>
/// Five message box kinds, implicitly numbered 0 through 4.
/// </summary>
public enum eMessageBox
{
	MSG_TYPE_OK,
	MSG_TYPE_IN_OUT,
	MSG_TYPE_YES_NO,
	MSG_TYPE_YES_USER_STRING_NO,
	MSG_TYPE_CUSTOMIZING
}
