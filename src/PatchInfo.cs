/// <summary>
/// Tracks download and decompression progress, each as None, Doing or Done.
/// </summary>
public class PatchInfo
{
	public enum DoStep
	{
		None,
		Doing,
		Done,
	}
	public DoStep isDownloadStep;
	public DoStep isDecompressStep;
}
