/*
 * Sends a login request with a fixed JSON body when OnClick runs, with retry tracking on, and logs
 * the numeric Result field of the parsed reply.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class WebPacketTest : MonoBehaviour {

    void OnClick()
    {
        Debug.Log("dd");
        string body = "{\"ID\":\"sampleplayer\", \"PW\":\"1\"}";
        WebPacketModule.kInst.SendPacket("Packet_Login", body, new RecvCallbackFun(Recv_Packet_Login));
    }

    void Recv_Packet_Login(string packet)
    {
        JSONObject obj = JSONObject.Parse(packet);
        if (obj != null)
        {
            double result = obj.GetNumber("Result");
            Debug.Log(result);
        }
    }
}
