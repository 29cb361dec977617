/// <summary>
/// Base for key–value tables. LoadBase reads the text asset "Strings/&lt;fileName&gt;", from the
/// "Strings" asset bundle when bundles are in use and otherwise as a plain resource. It then walks
/// the children of each top-level XML node. Each element with at least one attribute has its name
/// parsed as an LVKey and is handed to the subclass's onLoad, which stores the value.
/// </summary>
public abstract class LocalValue
{
    protected LocalValue() {}
    protected abstract bool onLoad(LVKey tkey, System.Xml.XmlNode node);

    UnityEngine.TextAsset LoadTable(string path, bool bLocalFile = false)
    {
        UnityEngine.TextAsset textAsset = null;

        if (bLocalFile)
        {
            textAsset = ResourceManager.Load<UnityEngine.TextAsset>(path);
        }
        else
        {
            if (GlobalVersionDefine.g_bIsUseBundle)
            {
                char[] splitChar = { '/' };
                string[] split = path.Split(splitChar);

                textAsset = ResourceManager.LoadFromBundle<UnityEngine.TextAsset>(split[0], split[1]);
            }
            else
            {
                textAsset = ResourceManager.Load<UnityEngine.TextAsset>(path);
            }
        }

        return textAsset;
    }

    protected bool LoadBase(string fileName)
    {
        string tablePath = "Strings/" + fileName;
        UnityEngine.TextAsset textAsset = LoadTable(tablePath);
        if ( textAsset == null )
            return false;

        System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml( textAsset.text );

        foreach ( System.Xml.XmlNode root in xmlDoc.ChildNodes )
        {
            foreach ( System.Xml.XmlNode node in root.ChildNodes )
            {
                if ( node.NodeType != System.Xml.XmlNodeType.Element )
                    continue;

                if ( node.Attributes == null )
                    continue;

                if ( 0 >= node.Attributes.Count )
                    continue;
                
                try
                {
                    // Enum.Parse is case-sensitive and throws for a name that is not an LVKey
                    // member; that element is logged and skipped, and loading goes on.
                    LVKey key = (LVKey)System.Enum.Parse(typeof(LVKey), node.Name);
                    onLoad(key, node);
                }
                catch(System.Exception e)
                {
                    MGDebug.LogError( eLogType.DataParsing, "LocalValue Parsing error : " + node.Name + " is not LVKeyString, " + e.ToString());
                    continue;
                }

            }
        }

        

        // Returns true whenever the asset was found, however many elements failed; onLoad's result
        // is not checked.
        return true;
    }
}
