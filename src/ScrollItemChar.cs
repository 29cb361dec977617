using UnityEngine;

// 스크롤뷰에 넣을 아이템임.
public class ScrollItemChar : MonoBehaviour
{
    //서버가 넘겨준 genericID (Party에 있는 구조체)
    protected long nItemIndex = -1;
    /// <summary>
    /// Both values stay -1 until the list assigns them, so -1 means no companion has been bound.
    /// </summary>
    protected int nItemTable = -1;

	/// <summary>
	/// Used only by the collection setting screen; it stays -1 elsewhere.
	/// </summary>
	protected int iItemCollectionSetIndex = -1; //도감 설정에서 사용

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
    
    /// <summary>
    /// Holds the companion's genericID, which ClickScrollItem passes on to open its status screen.
    /// </summary>
    public long ItemIndex
    {
        get { return nItemIndex; }
        set { nItemIndex = value; }
    }

    public int ItemTableID
    {
        get { return nItemTable; }
        set { nItemTable = value; }
    }

	public int ItemCollectionSetIndex
	{
		get{ return iItemCollectionSetIndex; }
		set{ iItemCollectionSetIndex = value; }
	}
}
