// Stand-in for the Photon realtime network service: one client, which is the master client.
using System;

public static class PhotonNetwork
{
    public static void JoinRoom(string name)
    {
        Console.WriteLine("Photon: joined room " + name);
    }

    public static void Disconnect()
    {
        Console.WriteLine("Photon: disconnected");
    }
}
