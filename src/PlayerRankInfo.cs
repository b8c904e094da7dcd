/*
 * Fills the row for the local player's own standing: name, rank or a localized no-rank text, score
 * value and award amount.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerRankInfo : MonoBehaviour {

    public Text PlayerRankText;
    public Text PlayerNameText;
    public Text PlayerVarText;
    public Text PlayerAwardText;

    public void SetPlayerRankInfo(int playerRank, int playerVar, int index, int RankLimit)
    {
        PlayerNameText.text = PlayerData.Instance.nickName;
        if(playerRank > 0)
        {
            PlayerRankText.text = playerRank.ToString();
        }
        else
        {
            //排行榜未获得名次
            PlayerRankText.text = Localization.Get("IDS_DES_RANK_NO_NUMBER");
        }
       
        PlayerVarText.text = playerVar.ToString();
        // The award is looked up only for ranks 1 to RankLimit; a rank of 0 or below, or past the
        // limit, shows 0. For example, rank 12 with a limit of 10 shows 0.
        if(playerRank > 0 && playerRank <= RankLimit)
            PlayerAwardText.text = DataManager.Instance.rankAwardList.GetAwardNum(index, playerRank).ToString();
        else
            PlayerAwardText.text = "0";
    }
}
