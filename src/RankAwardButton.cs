/*
 * Shows one of three award states for the player's last rank: claimable, not claimable or already
 * claimed.
 */
using UnityEngine.UI;
using UnityEngine;

public class RankAwardButton : MonoBehaviour {

    public GameObject AwardButton;          // 领取奖励
    public GameObject CantAwardButton;      // 不能领取
    public GameObject AlreadyAward;         // 已领取
    

	// Use this for initialization
	void Start () {
        CantAwardButton.SetActive(true);
        AwardButton.SetActive(false);
        AlreadyAward.SetActive(false);
    }

    

    /// <summary>
    /// Within ranks 1 to RankLimit, an awardstate of 1 shows the claim button and 0 shows the
    /// claimed mark. Outside that range only the not-claimable object is shown, and any other
    /// awardstate within range shows none.
    /// </summary>
    public void SetRankAwardButton(int rank, int awardstate, int RankLimit)
    {
        AwardButton.SetActive(rank > 0 && rank <= RankLimit && awardstate == 1);
        CantAwardButton.SetActive(rank <= 0 || rank > RankLimit);
        AlreadyAward.SetActive(rank > 0 && rank <= RankLimit && awardstate == 0);
    }

    /// <summary>
    /// Used after a successful claim reply to force the claimed state.
    /// </summary>
    public void CallBackRankAwardButton()
    {
        CantAwardButton.SetActive(false);
        AwardButton.SetActive(false);
        AlreadyAward.SetActive(true);
    }
}
