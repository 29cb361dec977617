using UnityEngine;
/// <summary>
///  로딩현황 출력
/// </summary>
public class LoadingBackground : MonoBehaviour
{
    void Start()
    {
        Transform trParent = transform;
        if (trParent != null)
        {
            Transform trChild = trParent.FindChild("CopyRight");
            if (trChild != null)
            {
                UILabel uil = trChild.transform.GetComponent<UILabel>();
                if (uil != null)
                {
                    uil.text = StringManager.GetLocalString(eLocalString.LOCAL_VERSION_INFO);
                }
            }
        }

        Transform tr = transform.FindChild("Version");
        if (tr != null)
        {
            UILabel uil = tr.gameObject.GetComponent<UILabel>();
            if (uil != null)
            {
                uil.text = StringManager.GetUIString(eUIString.UISTRING_OPTION_INFO_VERSION) + " " + LocalVersion.FileVersion.ToString();
            }
        }

        Transform train = transform.FindChild("Title");
        if (train != null)
        {
            UISprite sprite = train.GetComponent<UISprite>();
            UIAtlas atlas = sprite != null ? sprite.atlas : null;

            if (sprite != null && atlas != null )
            {
                string logoName = GetLogoName();

                UISpriteData data = atlas.GetSprite(logoName);

                // If the atlas has no sprite with this name, Title is hidden instead of showing
                // the previous or a wrong image.
                if( data == null )
                {
                    train.gameObject.SetActive(false);
                }
				else 
				{
					sprite.spriteName = logoName;
					
					train.gameObject.SetActive(true);
					// Resizes the widget to the new sprite's native pixel size after the swap.
					sprite.MakePixelPerfect();
				}
            }
            else
            {
                train.gameObject.SetActive(false);
            }
        }
    }
    // 이슈로 스프라이트 목록여부를 체크하기 위해 임시 로고 이미지 만들어보고, 만들어지면 바꾸고 안만들어지면 스프라이트 숨김
    string GetLogoName()
    {
        string spriteName = string.Empty;
        
        // A language hold forces the Korean logo, whatever language is selected.
        if( RecvGlobalValue.g_bLanguageHold == true )
        {
            spriteName = "logo_" + Language.Korean;
        }
        else
        {
            switch (GlobalVersionDefine.g_eSelectLanguage)
            {
                case Language.Japanese:
                case Language.Chinese:
                case Language.Thai:
                case Language.Taiwan:
                case Language.Korean:
                    // Appends the enum's name, so Language.Thai gives "logo_Thai".
                    spriteName = "logo_" + GlobalVersionDefine.g_eSelectLanguage;
                    break;
                // Any other language leaves spriteName as string.Empty.
                default:
                    break;
            }
        }

        return spriteName;
    }

    void Update()
    {
    }
}
