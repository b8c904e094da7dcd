/*
 * Fills one leaderboard row in an EnhancedScroller list. Ranks 1 to 3 get their medal and
 * background objects with empty rank text; any other rank shows its number on the common
 * background. The row also shows the name, the score and the award looked up for the board index
 * and rank.
 */
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;
using ProtoCode;

public class RankCell : EnhancedScrollerCellView {

    public GameObject no1;
    public GameObject no2; 
    public GameObject no3;
    public GameObject BGno1;
    public GameObject BGno2;
    public GameObject BGno3;
    public GameObject BGnoOther;

    public Text _name;
    public Text _rank;
    public Text _var;
    public Text _gold;


    /// <summary>
    /// The list controller assigns selected for each cell it hands out.
    /// </summary>
    public delegate void OnSelectDelegate(EnhancedScrollerCellView cell);
    public OnSelectDelegate selected;

    public void SetRankData(RankInfo rank, int index)
    {
        if(rank.rank == 1 || rank.rank == 2 || rank.rank == 3)
        {
            _rank.text = string.Empty;
        }
        else
        {
            _rank.text = rank.rank.ToString();
        }
        
        no1.SetActive(rank.rank == 1);
        no2.SetActive(rank.rank == 2);
        no3.SetActive(rank.rank == 3);
       
        BGno1.SetActive(rank.rank == 1);
        BGno2.SetActive(rank.rank == 2);
        BGno3.SetActive(rank.rank == 3);
        BGnoOther.SetActive(rank.rank != 1 && rank.rank != 2 && rank.rank != 3);

        _name.text = rank.nickName.ToString();
        _var.text = rank.var.ToString();
        // Unlike the player's own row, this looks up the award for any rank, with no limit check.
        _gold.text = DataManager.Instance.rankAwardList.GetAwardNum(index, rank.rank).ToString();
    }
}
