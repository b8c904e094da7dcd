/*
 * Shows a gold reward popup. InitData writes "X" plus the amount and stores a callback. OK
 * destroys the popup and invokes the callback once with ID_OK.
 */
using UnityEngine;

public class UIGetGold : MonoBehaviour
{
    public UILabel goldLabel;
    public GameObject btnOk;

    public UIMessageBox.OnClickCallback buttonClicked;

    // Use this for initialization
    void Start()
    {
        UIEventListener.Get(btnOk).onClick = OkOnClick;
    }

    public void InitData(int gold, UIMessageBox.OnClickCallback callback)
    {
        goldLabel.text = "X" + gold.ToString();
        this.buttonClicked = callback;
    }

    private void OkOnClick(GameObject go)
    {
        // Destroy takes effect at frame end, so the callback below still runs.
        Destroy(gameObject);
        if (buttonClicked != null)
        buttonClicked(ID_BUTTON.ID_OK);
        buttonClicked = null;
    }


    // Update is called once per frame
    void Update()
    {

    }
}
