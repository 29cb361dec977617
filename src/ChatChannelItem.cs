/*
 * Holds the zero-based room number that a chat room button selects.
 */
using UnityEngine;

public class ChatChannelItem : MonoBehaviour
{
    public int Channel_Number;
}
