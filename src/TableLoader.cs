
/// <summary>
/// Loads one text table asset from the Table folder, wraps its text in a StringReader and calls the
/// virtual onLoad, which subclasses override to read rows from stringReader_. The reader exists
/// only during that call: Load disposes and nulls it afterwards, and the finalizer disposes it if
/// it is still set.
/// </summary>
public class TableLoader
{
    protected UnityEngine.TextAsset textAsset_ = null;
    protected System.IO.StringReader stringReader_ = null;

    public TableLoader()
    {
    }
    private static string ROOT_FOLDER = "Table";
    ~TableLoader()
    {
        textAsset_ = null;
        if (stringReader_ != null)
        {
            stringReader_.Dispose();
            stringReader_ = null;
        }
    }

    public virtual bool onLoad()
    {
        return false;
    }

    public bool Load(string filePath)
    {
        // In bundle mode, filePath alone names the asset inside the Table bundle; otherwise the
        // asset path is "Table/" plus filePath.
        if (GlobalVersionDefine.g_bIsUseBundle == true)
        {
            textAsset_ = ResourceManager.LoadFromBundle<UnityEngine.TextAsset>(ROOT_FOLDER, filePath);
        }
        else
        {
            textAsset_ = ResourceManager.Load<UnityEngine.TextAsset>(ROOT_FOLDER + "/" + filePath);
        }

        if ( textAsset_ == null)
        {
			string debugString = "TableLoader.Load()       textAsset_ == null     File not found or not readable : " + filePath;
			s.dbg(s.LogType.LoadFile, debugString );
			return false;
        }

        stringReader_ = new System.IO.StringReader(textAsset_.text);

        if ( stringReader_ == null)
        {
			string debugString = "TableLoader.Load()       stringReader_ == null     File not found or not readable : " + filePath;
			s.dbg(s.LogType.LoadFile, debugString);
			textAsset_ = null;
			return false;
        }

        // The result of onLoad is ignored, so Load returns true whenever the asset was found.
        onLoad();
        
        textAsset_ = null;
        stringReader_.Dispose();
        stringReader_ = null;

        return true;
    }
}
