/*
 * Shows the top three guild-war ranks and the local player's rank. Other code reaches it through
 * kInst, which Awake sets and OnDestroy clears. Ranks are zero-based; each label shows the rank
 * plus one and the nickname that GuildWarLobby_VS returns for a sequence number.
 */
using UnityEngine;

public class GuildWarRank : MonoBehaviour {
	
	public static GuildWarRank kInst;
	
	private UILabel m_lableMyRank;
	private UILabel[] m_lableRank = new UILabel[3];
	
	public static int iMaxRank = 3;
	
	void Awake() {
		kInst = this;
		
		m_lableRank[0] = transform.FindChild("Rank1").GetComponent<UILabel>();
		m_lableRank[1] = transform.FindChild("Rank2").GetComponent<UILabel>();
		m_lableRank[2] = transform.FindChild("Rank3").GetComponent<UILabel>();
		
		m_lableMyRank = transform.FindChild("MyRank").GetComponent<UILabel>();
		
		m_lableRank[0].text = string.Empty;
		m_lableRank[1].text = string.Empty;
		m_lableRank[2].text = string.Empty;
		
		m_lableMyRank.text = string.Empty;
	}
	
	void OnDestroy() {
		kInst = null;
	}
	
	public void SetRank(int iRank, long iSeq) {
		// Ranks at or above iMaxRank are ignored, rank 0 is shown as "1. nick", and an unknown
		// member leaves the label unchanged.
		if(iRank < iMaxRank) {
			GuildWarUser member = GuildWarLobby_VS.GetMember(iSeq);
			
			if(member != null) {
				m_lableRank[iRank].text = (iRank + 1)+ ". " + member._strNick;
			}
		}
	}
	
	public void SetRankClear(int iRank) {
		if(iRank < iMaxRank) {
			m_lableRank[iRank].text = string.Empty;
		}
	}
	
	public void SetMyRank(int iMyRank) {
		// The local player is looked up by their own sequence number; if no member matches, the
		// label keeps its text.
		GuildWarUser member = GuildWarLobby_VS.GetMember(RecvGlobalValue.g_kRecvUserData.iSeq);
		
		if(member != null) {
			m_lableMyRank.text = (iMyRank + 1) + ". " + member._strNick;
		}
	}
}
