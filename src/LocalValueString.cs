/*
 * Holds string settings keyed by LVKey in one lazily created instance, refilled from the
 * "LocalValueString" table by Load through LocalValue.LoadBase.
 */
using System.Collections.Generic;

public class LocalValueString : LocalValue
{
   
    public LocalValueString(){}

    Dictionary<LVKey, string> tMap = new Dictionary<LVKey, string>();
    
    static LocalValueString instance_ = null;
    static LocalValueString instance
    {
        get
        {
            if ( null == instance_ )
                instance_ = new LocalValueString();

            return instance_;
        }
    }

    public static string Get( LVKey tkey )
    {
        string value;
        
        // An absent key, or a read before Load has run, yields null rather than an empty string.
        if ( instance.tMap.TryGetValue( tkey, out value ) )
            return value;

        return value;
    }

    public static bool Load()
    {
        instance.tMap.Clear();
        return instance.LoadBase( "LocalValueString" );
    }

    protected override bool onLoad(LVKey tkey, System.Xml.XmlNode node)
    {
        try
        {
            // The value is stored as written, with no trimming. A node without a Value attribute
            // throws here, and the catch logs it and skips the node.
            string value = node.Attributes["Value"].Value;
            // Duplicates keep the first value.
            if (false == tMap.ContainsKey( tkey ))
                tMap.Add( tkey, value );
            else
                MGDebug.LogError( eLogType.DataParsing, "LocalValueString Parsing error : " + node.Name + " already contain key" );
        }
        catch ( System.Exception ex )
        {
            MGDebug.LogError( eLogType.DataParsing, "LocalValueString Parsing error : " + node.Name + " node.Attributes error, " + ex.ToString());
            return true;
        }

        return true;
    }
}
