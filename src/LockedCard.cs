using UnityEngine;


//잠긴 카드. 해당 스테이지를 클리어 한 경우 가이드를 한다.
public class LockedCard : MonoBehaviour
{
    /// <summary>
    /// Stage table key shown in the unlock hint; 0 until SetLockedObject fills it.
    /// </summary>
    public uint StageNoForUnlockedCard = 0;      //잠금 해제 스테이지 번호.
}
