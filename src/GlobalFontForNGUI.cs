/*
 * Swaps the UILabel font on this object to match the current language in GlobalFontManager. It
 * runs on both enable and start, and stores the language it last applied, so repeat calls do
 * nothing until the language changes.
 */
using UnityEngine;

public class GlobalFontForNGUI : MonoBehaviour
{
  //----------------- Field -----------------
  Language        language = Language.Count;

  //-------------- Unity function -------------
  void OnEnable() { Initialize(); }
  void Start() { Initialize(); }

  //-------- public method ---------
  public void Initialize()
  {
    if ( GlobalFontManager.Instance == null )
      return;

    SetFont();
  }

  /// <summary>
  /// To check current language and change its font.
  /// </summary>
  public void SetFont()
  {
    if ( GlobalFontManager.Instance == null )
      return;

    GlobalFontManager manager = GlobalFontManager.Instance;
    if ( language == manager.CurrentLanguage )
      return;

    UILabel label = GetComponent<UILabel>();
    if ( label == null )
      return;
 
    UIFont font = manager.CurrentBasicFont;

    if ( label.UiFont == null )
    {
      // The label has no font yet, so SetFont retries by name after one second and keeps retrying
      // until one is assigned.
      Invoke("SetFont", 1.0f);
      return;
    }
    
    // The label's existing font name selects the role: one matched name becomes the basic font,
    // another the title font, and anything else the number font.
    if ( label.UiFont.name.Contains( "RixBGoEB" ) )
      label.UiFont = manager.CurrentBasicFont;
    else
    if ( label.UiFont.name.Contains( "RixPremiumB" ) )
      label.UiFont = manager.CurrentTitleFont;
    else
      label.UiFont = manager.numberFont;

    language = manager.CurrentLanguage;
  }
}
