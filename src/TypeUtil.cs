/*
 * Maps the elements of PropertyType (Fire, Water, Wind) and the values of PropertyRelation to
 * display data: tint colours, NGUI colour-tagged text, localized names and sprite names. Each
 * mapping handles the three elements or the three relations explicitly and falls back otherwise to
 * a neutral value: grey, an empty string, a default sprite or white. SceneMainUnit uses
 * GetPropertyColor to tint models, and the remaining methods feed UI widgets.
 */
using UnityEngine;

public class TypeUtil : MonoBehaviour
{
    
    /// <summary>
    /// Components are 0..1 fractions. The tags in MakePropertyColorString carry the same colours in
    /// hex; for example, C6 is 198, and 198/255 is about 0.776.
    /// </summary>
    public static Color g_kFireColor = new Color( 0.77f, 0.0f, 0.074f );
    public static Color g_kWaterColor = new Color( 0.004f, 0.396f, 0.788f );
    public static Color g_kWindColor = new Color( 0.0f, 0.57f, 0.133f );

    public static Color g_kNoneAttributeColor = new Color( 0.607f, 0.607f, 0.607f );
    //--------------------------------------------

    public static string MakePropertyColorString( PropertyType propertyType, string content )
    {
        // Wraps content in an NGUI colour tag that [-] closes. Any other type returns an empty
        // string, which drops the content instead of leaving it uncoloured.
        string str = string.Empty;
        switch ( propertyType )
        {
            case PropertyType.Fire:
                str = "[C60013]" + content + "[-]";
                break;
            case PropertyType.Water:
                str = "[0165C9]" + content + "[-]";
                break;
            case PropertyType.Wind:
                str = "[009222]" + content + "[-]";
                break;
            default:
                str = string.Empty;
                break;
        }

        return str;
    }

    //--------------------------------------------

    private static string PropertyToString( PropertyType propertyType )
    {
        // Returns the localized element name from StringManager. The fallback is already
        // yellow-tagged markup.
        string str;
        switch ( propertyType )
        {
            case PropertyType.Fire:
                str = StringManager.GetUIString( eUIString.UISTRING_PROPERTY_FIRE );
                break;
            case PropertyType.Water:
                str = StringManager.GetUIString( eUIString.UISTRING_PROPERTY_WATER );
                break;
            case PropertyType.Wind:
                str = StringManager.GetUIString( eUIString.UISTRING_PROPERTY_WIND );
                break;
            default:
                str = "[FFFF00]Invalid[-]";
                break;
        }

        return str;
    }

    //--------------------------------------------

    public static string PropertyToColorString( PropertyType propertyType )
    {
        // MakePropertyColorString returns empty for non-elements, so this result is empty too and
        // the yellow Invalid text never reaches the caller.
        return MakePropertyColorString( propertyType, PropertyToString( propertyType ) );
    }

    public static Color GetPropertyColor( PropertyType eType )
    {
        // Starts from grey so every unmatched type still gets a colour.
        Color _color = g_kNoneAttributeColor;
        switch ( eType )
        {
            case PropertyType.Fire:
                _color = g_kFireColor;
                break;
            case PropertyType.Water:
                _color = g_kWaterColor;
                break;
            case PropertyType.Wind:
                _color = g_kWindColor;
                break;
        }

        return _color;
    }

    /// <summary>
    /// Only the three elements have icons; other types give an empty sprite name.
    /// </summary>
    public static string GetDungeonStagePropertyIcon( PropertyType type )
    {
        string spriteName = string.Empty;
        switch ( type )
        {
            case PropertyType.Fire:
                spriteName = "s_property_1";
                break;
            case PropertyType.Water:
                spriteName = "s_property_2";
                break;
            case PropertyType.Wind:
                spriteName = "s_property_3";
                break;
        }

        return spriteName;
    }

    public static string GetPropertyCharInfoBackground( PropertyType type )
    {
        // Unlike the other sprite getters, this one has a non-empty default background.
        string spriteName = "ch_bg_nomal";
        switch ( type )
        {
            case PropertyType.Fire:
                spriteName = "ch_bg_fire";
                break;
            case PropertyType.Water:
                spriteName = "ch_bg_water";
                break;
            case PropertyType.Wind:
                spriteName = "ch_bg_poision";
                break;
        }

        return spriteName;
    }

    public static string GetPropertySpriteSmall( PropertyType type )
    {
        string spriteName = string.Empty;
        switch ( type )
        {
            case PropertyType.Fire:
                spriteName = "portrait_Cad_Fire";
                break;
            case PropertyType.Water:
                spriteName = "portrait_Cad_Water";
                break;
            case PropertyType.Wind:
                spriteName = "portrait_Cad_Poision";
                break;
        }

        return spriteName;
    }

    public static void GetPropertyCardSprite( PropertyType propertyType, UISprite sprite )
    {
        if ( sprite != null )
        {
            // Every element uses the same base sprite, and only the tint from GetPropertyColor
            // differs.
            sprite.spriteName = "unitbg_005";
            sprite.color = GetPropertyColor( propertyType );
        }
    }

    public static string GetPropertyIngameGauge( PropertyType propertyType )
    {
        string _string = string.Empty;
        switch ( propertyType )
        {
            case PropertyType.Fire:
                _string = "GameHPbar_Fire";
                break;
            case PropertyType.Water:
                _string = "GameHPbar_Water";
                break;
            case PropertyType.Wind:
                _string = "GameHPbar_Poison";
                break;
        }

        return _string;
    }

    public static string GetPropertySquare( PropertyType propertyType )
    {
        string spriteName = string.Empty;
        switch ( propertyType )
        {
            case PropertyType.Fire:
                spriteName = "icon_Fire";
                break;
            case PropertyType.Water:
                spriteName = "icon_water";
                break;
            case PropertyType.Wind:
                spriteName = "icon_poision";
                break;
        }

        return spriteName;
    }

    public static string GetPropertyRelationSprite( PropertyRelation relation )
    {
        string spriteName = string.Empty;
        switch ( relation )
        {
            case PropertyRelation.Superior:
                spriteName = "attribute_superiority";
                break;
            case PropertyRelation.Inferior:
                spriteName = "attribute_inferiority";
                break;
            case PropertyRelation.Equivalent:
                spriteName = "attribute_equality";
                break;
            default:
                spriteName = string.Empty;
                break;
        }

        return spriteName;
    }

    public static string GetPropertyRelationText( PropertyRelation relation )
    {
        // Despite the variable name, this returns localized text, and empty text for unknown
        // relations.
        string spriteName = string.Empty;
        switch ( relation )
        {
            case PropertyRelation.Superior:
                spriteName = StringManager.GetUIString( eUIString.UISTRING_PROPERTY_RELATION_SUPERIOR );
                break;
            case PropertyRelation.Inferior:
                spriteName = StringManager.GetUIString( eUIString.UISTRING_PROPERTY_RELATION_INFERIOR );
                break;
            case PropertyRelation.Equivalent:
                spriteName = StringManager.GetUIString( eUIString.UISTRING_PROPERTY_RELATION_EQUIVALENT );
                break;
            default:
                spriteName = string.Empty;
                break;
        }

        return spriteName;
    }

    public static Color[] GetPropertyRelationTextColor( PropertyRelation relation )
    {
        // Returns a new two-element array on each call, with both colours opaque. For the three
        // relations, element 0 is the lighter colour and element 1 the darker one. Unknown
        // relations get white for both.
        Color[] retList = new Color[2];

        switch ( relation )
        {
            case PropertyRelation.Superior:
            {
                retList[0] = new Color( 1.0f, 1.0f, 0.0f, 1.0f );
                retList[1] = new Color( 1.0f, 0.427f, 0.0f, 1.0f );
            }
            break;
            case PropertyRelation.Inferior:
            {
                retList[0] = new Color( 0.0f, 0.894f, 1.0f, 1.0f );
                retList[1] = new Color( 0.0f, 0.4f, 1.0f, 1.0f );
            }
            break;
            case PropertyRelation.Equivalent:
            {
                retList[0] = new Color( 1.0f, 1.0f, 1.0f, 1.0f );
                retList[1] = new Color( 0.533f, 0.533f, 0.533f, 1.0f );
            }
            break;
            default:
            {
                retList[0] = new Color( 1.0f, 1.0f, 1.0f, 1.0f );
                retList[1] = new Color( 1.0f, 1.0f, 1.0f, 1.0f );
            }
            break;
        }

        return retList;
    }
}
