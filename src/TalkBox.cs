/*
 * Draws a tinted speech box with an optional face portrait and OK/NO buttons. Awake creates the
 * face, Start sizes the box to the text and places the face at a corner, and Update polls the
 * public fields for a new text, sprite or side. In animated mode the box first grows from zero to
 * its target size, then the text is typed one character every m_AniDelay seconds.
 */
using UnityEngine;

public class TalkBox : MonoBehaviour
{
    public string                   m_text;
    public float                    m_AniDelay  = 0.05f;
    public bool                     m_IsAnimate;
    public string                   m_FaceSprite;
    public GameObject               m_FacePreFab;
    public float                    m_BoxAniSpeed = 190.0f;
    public bool                     m_FaceLeftPos = true;
    public bool                     m_ShowOKButton = false;
    public bool                     m_ShowNOButton = false;
    public UnityEngine.GameObject   m_OKButton;
    public UnityEngine.GameObject   m_NOButton;
    public Color                    m_Color = Color.white;
    public float                    m_Alpha = 0.6f;

    private UISprite                m_kBG;
    private UILabel                 m_kLabel;
    private UISprite                m_kFaceSprite;
    private string                  m_OldText;
    private string                  m_AniText;
    private int                     m_iIndex;
    private float                   m_fAniTime;
    /// <summary>
    /// While true, the box is growing and no characters are typed. It turns false once both sides
    /// reach m_vAniScale, and true again when the whole text is shown.
    /// </summary>
    private bool                    m_bPause;
    private Vector2                 m_vAniScale;
    private float                   m_fScaleFactor = 1.0f;
    private GameObject              m_kFace;
    private bool                    m_bOldFaceLeftPos;
    public string                   m_OldFaceSprite;

    void Awake()
    {
        m_kBG = GetComponentInChildren<UISprite>();
        m_kLabel = GetComponentInChildren<UILabel>();

        m_kBG.color = m_Color;
        m_kBG.alpha = m_Alpha;

        if( m_FacePreFab != null )
        {
            // The face's local x and y scale are saved before parenting and written back
            // afterwards, because reparenting keeps the world scale.
            m_kFace = GameObject.Instantiate( m_FacePreFab ) as GameObject;
            Vector2 vChildScale = m_kFace.transform.localScale;
            m_kFace.transform.parent = this.gameObject.transform;
            m_kFace.transform.localScale = vChildScale;

            // The face sprite is looked up only when a sprite name is set at this point, so later
            // sprite changes apply only in that case.
            if ( m_FaceSprite.Length > 0 )
            {
                m_kFaceSprite = m_kFace.GetComponentInChildren<UISprite>();
                m_kFaceSprite.spriteName = m_FaceSprite;
                m_OldFaceSprite = m_FaceSprite;
            }
        }

        m_bOldFaceLeftPos = m_FaceLeftPos;
    }

	// Use this for initialization
	void Start ()
    {
        Vector2 vecLabelSize;
        Vector2 vScale;
        m_kLabel.text = m_text;
        m_OldText = m_kLabel.text;

        // The target size is the label's width and height times its font size, stretched by 1.4
        // and 2.4. For example, width 20, height 2 and font size 10 give 280 by 48.
        vecLabelSize = new Vector2( (float)m_kLabel.width, (float)m_kLabel.height );
        vScale = (vecLabelSize * m_kLabel.fontSize);
        vScale.x *= 1.4f;
        vScale.y *= 2.4f;

        if( m_IsAnimate != true )
        {
            m_kBG.SetDimensions( (int)vScale.x, (int)vScale.y );
        }
        else
        {
            m_kLabel.text = string.Empty;
            m_kBG.SetDimensions( 0, 0 );
            m_vAniScale = vScale;

            // The growth multiplier is the target width over 450, but never below 1. Update
            // recomputes it with 400 when the text changes.
            m_fScaleFactor = vScale.x / 450.0f;
            if( m_fScaleFactor < 1.0f )
                m_fScaleFactor = 1.0f;
        }

        if( m_kFace != null && m_kFaceSprite != null )
        {
            Vector3 vPos = m_kFace.transform.position;
            // The face sits half the box width to the left or right and half its height up, with
            // its pivot on the matching bottom corner.
            if( m_FaceLeftPos == true )
            {   
                vPos.x = -(vScale.x / 2.0f);
                m_kFaceSprite.pivot = UIWidget.Pivot.BottomLeft;
            }
            else
            {
                vPos.x = (vScale.x / 2.0f);
                m_kFaceSprite.pivot = UIWidget.Pivot.BottomRight;
            }

            vPos.y = (vScale.y / 2.0f);
            
            m_kFace.transform.localPosition = vPos;
        }
        
        if ( m_ShowOKButton )
        {
            m_OKButton.SetActive( true );
        }
        if ( m_ShowNOButton )
        {
            m_NOButton.SetActive( true );
        }
        
        m_bPause = true;
	}
	
	void Update ()
    {
        // Public fields are compared with their last applied values every frame, so outside
        // changes take effect on the next Update.
        if( m_bOldFaceLeftPos != m_FaceLeftPos )
        {
            m_bOldFaceLeftPos = m_FaceLeftPos;
            if( m_kFaceSprite != null )
            {
                if( m_FaceLeftPos == true )
                {
                    m_kFaceSprite.pivot = UIWidget.Pivot.BottomLeft;
                }
                else
                {
                    m_kFaceSprite.pivot = UIWidget.Pivot.BottomRight;
                }
            }
        }

        if( m_kFaceSprite != null )
        {
            if( m_OldFaceSprite != m_FaceSprite )
            {
                m_OldFaceSprite = m_FaceSprite;
                m_kFaceSprite.spriteName = m_FaceSprite;
            }
        }
        
        if( m_OldText != m_text )
        {
            m_OldText = m_text;
            m_kLabel.text = m_text;

            Vector2 vecLabelSize = new Vector2( (float)m_kLabel.width, (float)m_kLabel.height );
            Vector2 vScale = (vecLabelSize * m_kLabel.fontSize);
            vScale.x *= 1.4f;
            vScale.y *= 2.4f;

            if( m_IsAnimate != true )
            {
                m_kBG.SetDimensions( (int)vScale.x, (int)vScale.y );

                if( m_kFace != null )
                {
                    Vector3 vPos = m_kFace.transform.position;
                    if( m_FaceLeftPos == true )
                    {   
                        vPos.x = -(vScale.x / 2.0f);
                    }
                    else
                    {
                        vPos.x = (vScale.x / 2.0f);
                    }

                    vPos.y = (vScale.y / 2.0f);
            
                    m_kFace.transform.localPosition = vPos;
                }
            }
            else
            {
                // A new text restarts the animation: the box collapses to zero, the typing index
                // resets and growth begins again.
                m_fAniTime = 0.0f;
                m_iIndex = 0;
                m_bPause = true;
                m_kLabel.text = string.Empty;
                m_kBG.SetDimensions( 0, 0 );
                m_vAniScale = vScale;

                m_fScaleFactor = vScale.x / 400.0f;
                if( m_fScaleFactor < 1.0f )
                    m_fScaleFactor = 1.0f;
            }

            if( m_kFaceSprite != null )
            {
                if( m_FaceLeftPos == true )
                {
                    m_kFaceSprite.pivot = UIWidget.Pivot.BottomLeft;
                }
                else
                {
                    m_kFaceSprite.pivot = UIWidget.Pivot.BottomRight;
                }
            }
        }

        if( m_IsAnimate == true )
        {
            if( m_bPause != true )
                m_fAniTime += Time.deltaTime;
            else
            {
                Vector2 vScale = new Vector2( (float)m_kBG.width, (float)m_kBG.height );
                if( m_BoxAniSpeed > 0.0f )
                {
                    // Each growth frame adds smoothDeltaTime times m_BoxAniSpeed, then multiplies
                    // by m_fScaleFactor. For example, at 60 fps, speed 190 and factor 2, a box at
                    // 0 grows to about 6.3, then 19. A speed of 0 or less jumps straight to the
                    // target.
                    vScale.x += ( Time.smoothDeltaTime * m_BoxAniSpeed );
                    vScale.y += ( Time.smoothDeltaTime * m_BoxAniSpeed );
                    vScale *= m_fScaleFactor;
                }
                else
                {
                    vScale = m_vAniScale;
                }

                bool bx = false;
                // Each axis is clamped to the target, and typing starts only once both are clamped
                // in the same frame.
                if( vScale.x >= m_vAniScale.x )
                {
                    vScale.x = m_vAniScale.x;
                    bx = true;
                }

                if( vScale.y >= m_vAniScale.y )
                {
                    vScale.y = m_vAniScale.y;

                    if( bx == true )
                        m_bPause = false;
                }

                m_kBG.SetDimensions( (int)vScale.x, (int)vScale.y );
                // The label is resized together with the box on every growth frame.
                m_kLabel.SetDimensions( (int)vScale.x, (int)vScale.y );

                if( m_kFace != null )
                {
                    Vector3 vPos = m_kFace.transform.position;
                    if( m_FaceLeftPos == true )
                    {   
                        vPos.x = -(vScale.x / 2.0f);
                    }
                    else
                    {
                        vPos.x = (vScale.x / 2.0f);
                    }

                    vPos.y = (vScale.y / 2.0f);
            
                    m_kFace.transform.localPosition = vPos;
                }
            }

            // Every m_AniDelay seconds the label shows the first m_iIndex characters, so the first
            // tick shows nothing and each later tick adds one. The index is capped at the text
            // length, so the full text stays shown after the last character.
            if( m_fAniTime >= m_AniDelay && m_bPause != true )
            {
                m_fAniTime = 0.0f;

                if( m_iIndex >= m_text.Length )
                {
                    m_bPause = true;
                }

                char[] cArray = new char[m_text.Length];
	            cArray = m_text.ToCharArray(0, m_iIndex);
                m_AniText = new string( cArray );

                m_kLabel.text = m_AniText;
                m_iIndex++;

                if( m_iIndex >= m_text.Length )
                    m_iIndex = m_text.Length;
            }

        }
	}

    public void OnClick()
    {

    }
}
