/*
 * Shows a number and a short-lived signed change. RefreshProp is subscribed to PlayerData's
 * refresh event from Awake to OnDestroy. Each refresh writes the value and shows the change at
 * full alpha, then fades it out over half a second after a one-second wait.
 */
using UnityEngine;
using System.Collections;

public class UIPlayerPropChange : MonoBehaviour
{
    public UILabel propNum;
    public UILabel propChangeNum;
    private TweenAlpha ta;

    private int curPropNum;
    private int changePropNum;

    private void Awake()
    {
        PlayerData.Instance.OnRefreshPlayerInfoCallback += RefreshProp;
        ta = propChangeNum.GetComponent<TweenAlpha>();
    }

    private void Start()
    {
        
    }

    public void RefreshProp(int curPropNum,int changePropNum)
    {
        this.curPropNum = curPropNum;
        this.changePropNum = changePropNum;
        propNum.text = curPropNum.ToString();
        propChangeNum.alpha = 1;
        if (changePropNum > 0)
            propChangeNum.text =  "+" + changePropNum; 
        else
            propChangeNum.text = "-" + (-(long)changePropNum);
        
        // Every refresh stops the earlier fade, so the newest change stays for its full second.
        StopAllCoroutines();
        StartCoroutine(HideChangeProp());
    }

    private IEnumerator HideChangeProp()
    {
        yield return new WaitForSeconds(1);
        // The tween is set and reset to the start on every run, so each fade starts from full.
        ta.from = 1;
        ta.to = 0;
        ta.duration = 0.5f;
        ta.ResetToBeginning();
        ta.Play(true);
    }

    public void ChangePropOver()
    {
        // Writes PlayerData's gold to the number label.
        propNum.text = PlayerData.Instance.gold.ToString();
    }
    // Update is called once per frame
    void Update()
    {
    }

    private void OnDestroy()
    {
        PlayerData.Instance.OnRefreshPlayerInfoCallback -= RefreshProp;
    }
}
