using UnityEngine;

/// <summary>
/// The music and sound switches; this build has no audio device, so it logs what it would play.
/// </summary>
public class SoundManager : Singleton<SoundManager>
{
    public bool isMusicOn = true;
    public bool isSoundOn = true;

    public void StopAuioBGM()
    {
        Debug.Log("[SoundManager] background music stopped");
    }

    public void GenerateAndPlayAuidoSFX(string name)
    {
        if (isSoundOn)
            Debug.Log("[SoundManager] play " + name);
    }
}
