using UnityEngine;
using UnityEngine.UI;

public class RankAwardImage : MonoBehaviour {

    public GameObject AwardImage;                   //已有奖励
    public GameObject CantAwardImage;               //无法获得奖励
    public Text awardranktext;                      //已有奖励排名   
    public Text awardgoldtext;                      //已有奖励金币
    public Text cantawardranktext;                  //无法获得奖励排名  
    public Text cantawardgoldtext;                  //无法获得奖励金币

    public GameObject noaward;                      //未获得奖励
    public GameObject hadaward;                     //获得奖励

    //获得已有奖励排名图片
    public void SetRankAwardImage(int rank, int awardstate, int index, int RankLimit)
    {
        AwardImage.SetActive(rank > 0 && rank <= RankLimit);
        CantAwardImage.SetActive(rank <= 0 || rank > RankLimit);

        noaward.SetActive(rank <= 0 || rank > RankLimit);
        hadaward.SetActive(rank > 0 && rank <= RankLimit);

        // Rank text is set for any positive rank, but gold is only looked up within the limit, so
        // an over-limit rank leaves the old gold text.
        if (rank > 0)
        {
            awardranktext.text = "No." + rank.ToString();
            if (rank <= RankLimit)
            {
                awardgoldtext.text = DataManager.Instance.rankAwardList.GetAwardNum(index, rank).ToString();
            }
        }
    }
}
