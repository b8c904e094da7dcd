// Stand-in for the Photon realtime network service: one client, which is the master client.
using System;
using UnityEngine;

public enum PhotonTargets { All, Others }

/// <summary>Calls a method of its object's components on every client the targets name; this client is the only one, so an RPC to the others is only logged.</summary>
public class PhotonView : MonoBehaviour
{
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (target == PhotonTargets.Others)
        {
            Debug.Log("Photon: RPC " + methodName + " to others (" + string.Join(", ", parameters) + ")");
            return;
        }
        foreach (Component c in gameObject.components.ToArray()) EngineHost.Call(c, methodName, parameters);
    }
}

public static class PhotonNetwork
{
    public static bool isMasterClient => true;

    public static void JoinRoom(string name)
    {
        Console.WriteLine("Photon: joined room " + name);
    }

    public static void Disconnect()
    {
        Console.WriteLine("Photon: disconnected");
    }
}
