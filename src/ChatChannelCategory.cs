/*
 * Holds the block index that a chat category button stands for.
 */
using UnityEngine;

public class ChatChannelCategory : MonoBehaviour
{
    public int index;
}
