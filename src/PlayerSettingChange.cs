/*
 * Drives the head and head frame change panel. Its two switch methods keep exactly one of the two
 * scroll views visible. The back button hides the panel, makes the settings back button
 * interactable again and asks PlayerSettingPanel to rebuild the head picture.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerSettingChange : MonoBehaviour {

    public GameObject HeadFrameScrollView;
    public GameObject HeadScrollView;
    public GameObject ConfirmHeadFramePanel;
    public GameObject ConfirmHeadPanel;

    public GameObject SettingBackButton;
    public GameObject SettingPanel;
    

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void SetHeadFrame()
    {
        // Acts only when the frame list is hidden, so a repeated click leaves both views as they
        // are.
        if(!HeadFrameScrollView.activeSelf)
        {
            HeadFrameScrollView.SetActive(true);
            HeadScrollView.SetActive(false);
        }
    }

    public void SetHead()
    {
        if (!HeadScrollView.activeSelf)
        {
            HeadFrameScrollView.SetActive(false);
            HeadScrollView.SetActive(true);
        }
    }

    public void BackButton()
    {
        this.gameObject.SetActive(false);
        SettingBackButton.GetComponent<Button>().interactable = true;
        SettingPanel.GetComponent<PlayerSettingPanel>().ChangeHead();
    }
}
