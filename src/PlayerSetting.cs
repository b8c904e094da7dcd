/*
 * Controls the settings screen. On enable it reads the last login info that PlayerPrefs holds as
 * JSON and shows the bind panel only when its loginMethod equals the name of the Fast login
 * method. The buttons open the main or bind UI, or show the change or rename panel and make the
 * back button non-interactable; for the change panel, PlayerSettingChange turns it back on.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using EvroLio.Utils;

public class PlayerSetting : MonoBehaviour {

    public GameObject ChangePanel;
    public GameObject ChangeNamePanel;
    public GameObject BackButton;
    public GameObject BindPanel;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    private void OnEnable()
    {
        string lastLoginInfo = PlayerPrefs.GetString("LastLoginInfo");//上次的登录信息

        Hashtable info = FCJson.jsonDecode(lastLoginInfo) as Hashtable;

        // The as cast gives null for a missing or non-string value, which compares unequal and
        // hides the panel.
        BindPanel.SetActive(info["loginMethod"] as string == U8SDKInterface.LoginMethod.Fast.ToString());
    }

    public void OnClickBack()
    {
        UIManager.Instance.OpenUI(EnumUIType.Main);
    }

    public void OnClickBindButton()
    {
        UIManager.Instance.OpenUI(EnumUIType.Bind);
    }

    public void OnClickChangeButton()
    {
        ChangePanel.SetActive(true);
        BackButton.GetComponent<Button>().interactable = false;
    }

    public void OnClickChangeNameButton()
    {
        ChangeNamePanel.SetActive(true);
        BackButton.GetComponent<Button>().interactable = false;
    }
}
