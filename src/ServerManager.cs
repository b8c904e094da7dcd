/*
 * The static constructor fills the three fields once, before any of them is first read, and
 * SocketManager connects with the host and port.
 */
using System.Collections;
using EvroLio.Utils;
using UnityEngine;

/// <summary>
/// The server's address and the forced-update address, read from Resources/ServerSettings.json.
/// </summary>
public class ServerManager
{
    public static string s_forceUpdateUrl;
    public static string s_serverHost;
    public static int s_serverPort;

    static ServerManager()
    {
        Hashtable settings = FCJson.jsonDecode(((TextAsset)EvroLio.ResourceLoader.Load("ServerSettings")).text) as Hashtable;
        s_forceUpdateUrl = (string)settings["forceUpdateUrl"];
        s_serverHost = (string)settings["host"];
        // The port comes back as a boxed double, so it is unboxed as a double and then cast.
        s_serverPort = (int)(double)settings["port"];
    }
}
