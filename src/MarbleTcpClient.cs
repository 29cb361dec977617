/// <summary>
/// Result codes the servers answer with.
/// </summary>
public class MarbleTcpClient
{
	public enum ErrorCode_Exception
	{
		SERVER_ERR_CASH_ERROR	= -1,
		SERVER_ERR_NEW_CONNECT	= -100,
	}
}
