/*
 * Holds the three images of a player head (background, frame and icon) and switches them between
 * the gray material and their default material. Reset destroys the objects under the frame and
 * head panels so new ones can be instantiated there; PlayerSettingPanel.ChangeHead then points
 * HeadFrame and Head at the new Images.
 */
using UnityEngine;

public class PlayerHeadGray : MonoBehaviour
{
    public UnityEngine.UI.Image[] GrayImage;
    public GameObject HeadFramePanel;
    public GameObject HeadPanel;

    public UnityEngine.UI.Image BG;
    public UnityEngine.UI.Image HeadFrame;
    public UnityEngine.UI.Image Head;

    public Material UGUI_GARY;

    [HideInInspector]
    public string HeadID;

    public bool Enable = false;

    void Start()
    {

    }


    // Update is called once per frame
    void Update()
    {

    }

    public void SetGrayColor()
    {
        BG.material = UGUI_GARY;
        HeadFrame.material = UGUI_GARY;
        Head.material = UGUI_GARY;
    }

    /// <summary>
    /// A null material makes each Image fall back to its default UI material.
    /// </summary>
    public void RecoveryGrayColor()
    {
        BG.material = null;
        HeadFrame.material = null;
        Head.material = null;
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so childCount stays the same during each loop
    /// and every index still reaches a child.
    /// </summary>
    public void Reset()
    {
        for (int i = 0; i < HeadFramePanel.transform.childCount; i++)
        {
            GameObject.Destroy(HeadFramePanel.transform.GetChild(i).gameObject);
        }

        for (int i = 0; i < HeadPanel.transform.childCount; i++)
        {
            GameObject.Destroy(HeadPanel.transform.GetChild(i).gameObject);
        }
    }
}
