/*
 * Draws a horizontal progress bar and a status label for the patch screen. Awake caches the Bar
 * sprite and Label children, SetProgress sets the bar width, and the string setters replace the
 * label text.
 */
using UnityEngine;

public class LoadingGauge : MonoBehaviour
{
	private int barSpriteFullWidth = -1;
	private UISprite barSprite = null;
	private UILabel infoLabel = null;
	
	void Awake()
	{
		barSpriteFullWidth = 900;
		barSprite = transform.Find("Bar").GetComponent<UISprite>();
		infoLabel = transform.Find("Label").GetComponent<UILabel>();
	}
		
	public void SetProgress(float fProgress)
	{
		fProgress = Mathf.Clamp(fProgress, 0.0f, 1.0f);

		if (barSprite)
		{
			// Progress is clamped to 0..1 and scaled against the full width of 900, so 0.5 gives
			// 450 and 1.3 gives 900.
			barSprite.width = (int)(barSpriteFullWidth * fProgress);
		}
	}
	
	public void SetProcessString(string strAddString, int iPer)
	{
		infoLabel.text = StringManager.GetLocalString(eLocalString.RESOURCE_MESSAGE) + strAddString + " (" + iPer.ToString() + "%)";
	}
	
	public void SetProcessFirstBundleString(string strAddString, int iPer)
	{
		infoLabel.text = strAddString + " (" + iPer.ToString() + "%)";
	}
	
	public void ChangeDecompressString()
	{
		infoLabel.text = StringManager.GetLocalString(eLocalString.LOCAL_MESSAGE_UNZIP_RESOURCE_INFO);
	}
	
	public void SetProcessReadyString(string strAddString)
	{
		infoLabel.text = StringManager.GetLocalString(eLocalString.LOCAL_MESSAGE_DOWNLOAD_CHECK) + strAddString;
	}
}
