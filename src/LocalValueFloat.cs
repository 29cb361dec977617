/*
 * Holds float settings keyed by LVKey in one lazily created instance. Load clears the map and
 * refills it from the "LocalValueFloat" table through LocalValue.LoadBase, and Get reads from it.
 */
using System.Collections.Generic;

public class LocalValueFloat : LocalValue
{
    public LocalValueFloat(){}

    Dictionary<LVKey, float> tMap = new Dictionary<LVKey, float>();
    
    static LocalValueFloat instance_ = null;
    static LocalValueFloat instance
    {
        get
        {
            if ( null == instance_ )
                instance_ = new LocalValueFloat();

            return instance_;
        }
    }

    public static float Get( LVKey tkey )
    {
        float value;
        
        // A missing key, including before Load has run, yields 0, because TryGetValue sets the out
        // value to its default.
        if ( instance.tMap.TryGetValue( tkey, out value ) )
            return value;

        return value;
    }

    public static bool Load()
    {
        instance.tMap.Clear();
        return instance.LoadBase( "LocalValueFloat" );
    }

    protected override bool onLoad(LVKey tkey, System.Xml.XmlNode node)
    {
        try
        {
            string value_s = node.Attributes["Value"].Value;

			try
			{
				// Invariant culture means "1.5" parses as one and a half under any device locale.
				float value = float.Parse( value_s, System.Globalization.CultureInfo.InvariantCulture );
	            // For a duplicate key the first value wins, and later ones are only logged.
	            if (false == tMap.ContainsKey( tkey ))
	                tMap.Add( tkey, value );
	            else
	                MGDebug.LogError( eLogType.DataParsing, "LocalValueFloat Parsing error : " + node.Name + " already contain key" );
			}
			catch ( System.Exception ex )
			{
				MGDebug.LogError( eLogType.DataParsing, "LocalValueFloat Parsing error : " + node.Name + " " + value_s + " is not number, " + ex.ToString());
				return true;
			}
        }
        catch ( System.Exception ex )
        {
            MGDebug.LogError( eLogType.DataParsing, "LocalValueFloat Parsing error : " + node.Name + " node.Attributes error, " + ex.ToString());
            return true;
        }

        return true;
    }
}
