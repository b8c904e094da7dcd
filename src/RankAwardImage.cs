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

        // A positive rank goes to the texts of the image that is shown; gold is only looked up
        // within the limit, and an over-limit rank earns none.
        if (rank > 0)
        {
            if (rank <= RankLimit)
            {
                awardranktext.text = "No." + rank.ToString();
                awardgoldtext.text = DataManager.Instance.rankAwardList.GetAwardNum(index, rank).ToString();
            }
            else
            {
                cantawardranktext.text = "No." + rank.ToString();
                cantawardgoldtext.text = "0";
            }
        }
    }
}
