/*
 * Holds the UILabel that each chat row exposes to ChatListBox.
 */
using UnityEngine;



public class ChatListItem : MonoBehaviour 
{
	public UILabel m_kText;
}
