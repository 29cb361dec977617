/*
 * Holds integer settings keyed by LVKey in one lazily created instance. Load refills it from the
 * "LocalValueInt" table through LocalValue.LoadBase, and Get and GetBool read it.
 */
using System.Collections.Generic;

public class LocalValueInt : LocalValue
{
    public LocalValueInt(){}

    Dictionary<LVKey, int> tMap = new Dictionary<LVKey, int>();
    
    static LocalValueInt instance_ = null;
    static LocalValueInt instance
    {
        get
        {
            if ( null == instance_ )
            {
                instance_ = new LocalValueInt();
            }

            return instance_;
        }
    }

    /// <summary>
    /// Any non-zero value is true; an absent key reads as 0 and so as false.
    /// </summary>
    public static bool GetBool( LVKey tkey )
    {
        return ( 0 == Get( tkey ) ) ? false : true;
    }

    public static int Get( LVKey tkey )
    {
        int value;
        
        if ( instance.tMap.TryGetValue( tkey, out value ) )
            return value;

        return value;
    }

    public static bool Load()
    {
        instance.tMap.Clear();
        return instance.LoadBase( "LocalValueInt" );
    }

    protected override bool onLoad(LVKey tkey, System.Xml.XmlNode node)
    {
        try
        {
            string value_s = node.Attributes["Value"].Value;
			
			try
			{
				// Parsed with the current culture, and the number must fit in an int. A value such
				// as "1.5", or a number out of range, is logged and the node is skipped.
				int value = int.Parse( value_s );
	            // Duplicate keys keep the first value; later ones are only logged.
	            if (false == tMap.ContainsKey( tkey ))
	                tMap.Add( tkey, value );
	            else
	                MGDebug.LogError( eLogType.DataParsing, "LocalValueInt Parsing error : " + node.Name + " already contain key" );
			}
			catch ( System.Exception ex )
			{
				MGDebug.LogError( eLogType.DataParsing, "LocalValueInt Parsing error : " + node.Name + " " + value_s + " is not number, " + ex.ToString());
				return true;
			}
        }
        catch ( System.Exception ex )
        {
            MGDebug.LogError( eLogType.DataParsing, "LocalValueInt Parsing error : " + node.Name + " node.Attributes error, " + ex.ToString());
            return true;
        }

        return true;
    }
}
