/*
 * Shows short stacked messages in the top-left corner from a fixed pool of at most
 * MAX_GAMEHUD_COUNT child slots. setMessage waits until the game UI is shown, fills the first
 * inactive slot at the top position and tells each queued message to move. The queue is then
 * trimmed to RecvGlobalValue.g_HUDCount, hiding the oldest messages first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameHUD : MonoBehaviour {

    public static int MAX_GAMEHUD_COUNT = 5;

    Transform m_transGroup_Message;
    Vector3[] m_vecMessagePosition;
    List<Transform> m_listMessageObject;
    Queue<GameObject> m_qMessageQueue;

    void Awake()
    {
        transform.parent = GameObject.Find("AnchorTopLeft").transform;
		transform.localPosition = new Vector3 (12, -140*GlobalUtils.GetScreenHeightGapRatio(), 0);
        transform.localScale = Vector3.one;
        m_transGroup_Message = this.transform.FindChild("Group_Message");
        m_listMessageObject = new List<Transform>();
        // Every child starts hidden, but only the first MAX_GAMEHUD_COUNT become slots. Each
        // slot's stored position is 26 units lower per index.
        for (int i = 0; i < m_transGroup_Message.childCount;i++)
        {
            m_transGroup_Message.GetChild(i).gameObject.SetActive(false);
            if (i < MAX_GAMEHUD_COUNT)
                m_listMessageObject.Add(m_transGroup_Message.GetChild(i));
        }
        m_vecMessagePosition = new Vector3[m_listMessageObject.Count];
        for (int i = 0; i < m_vecMessagePosition.Length; i++)
        {
            m_vecMessagePosition[i] = new Vector3(0, (-26f * i), 0);
        }
        m_qMessageQueue = new Queue<GameObject>();
        HUDSetLayer();
    }

    public void setMessage(string message)
    {
        StartCoroutine(setMessageReal(message));
    }

    IEnumerator setMessageReal(string message)
    {
        while (!GameManager.instance.showGameUI)
        {
            yield return null;
        }
        // If every slot is already active, the message is dropped.
        for (int i = 0; i < m_listMessageObject.Count; i++)
        {
            if (!m_listMessageObject[i].gameObject.activeInHierarchy)
            {
                m_listMessageObject[i].gameObject.SetActive(true);
                m_listMessageObject[i].transform.localPosition = m_vecMessagePosition[0];
                m_listMessageObject[i].FindChild("Label_Message").GetComponent<UILabel>().text = message;
                m_listMessageObject[i].SendMessage("Show");
                enqueue(m_listMessageObject[i].gameObject);
                break;
            }
        }

        ResetQueueByMessageCount();
    }

    public void ResetQueueByMessageCount()
    {
        // Hides the oldest messages until no more than g_HUDCount remain. For example, 5 queued
        // with a limit of 3 hides two.
        while (m_qMessageQueue.Count - RecvGlobalValue.g_HUDCount > 0)
        {
            dequeue();
        }
    }

    public void clearMessage()
    {
        while (m_qMessageQueue.Count > 0)
        {
            dequeue();
        }
    }

    private void enqueue(GameObject msgObject)
    {
        if (m_qMessageQueue.Count > 0)
        {
            // Older messages receive move before the new one joins the queue, so only they shift.
            foreach (GameObject ptr in m_qMessageQueue)
            {
                ptr.SendMessage("move");
            }
        }
        m_qMessageQueue.Enqueue(msgObject);
        HUDSetLayer();
    }

    private void dequeue()
    {
        GameObject msgObject = m_qMessageQueue.Peek();
        m_qMessageQueue.Dequeue();
        msgObject.SetActive(false);
    }

    private void HUDSetLayer()
    {
        GlobalUtils.SetLayer(this.gameObject, LayerMask.NameToLayer("UI_0"));
    }
}
