/*
 * Wires a button to open ServerManager.s_forceUpdateUrl through Application.OpenURL, for a forced
 * update.
 */
using UnityEngine;
using ProtoCode;
using ProtoBuf;

public class UIVersionUpdate : MonoBehaviour
{
    public GameObject btnGoogle;

    void Start()
    {
        UIEventListener.Get(btnGoogle).onClick = OnGoogleClick;
    }

    private void OnGoogleClick(GameObject go)
    {
        Application.OpenURL(ServerManager.s_forceUpdateUrl);
    }


    // Update is called once per frame
    void Update()
    {

    }
}
