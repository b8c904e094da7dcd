using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;  //for list<> , if not , it maybe an error of can't read list<>
using EnhancedUI.EnhancedScroller;
using ProtoBuf;
using ProtoCode;
using UnityEngine.SceneManagement;

/// <summary>
/// Leaderboard screen: asks the server for one of four boards, shows the player's own row, award
/// state and reset countdown, and fills the scroller from the returned list.
/// </summary>
public class RankListController : MonoBehaviour, IEnhancedScrollerDelegate {
    
    //滑动列表
    public EnhancedScroller rankListScroller;

    //Cell
    public RankCell rankCellPrefab;
    
    //按钮
    //今日排行
    public GameObject todaywinButton;               //今日礼
    public GameObject todayDefeatButton;            //今日猫

    //上周排行
    public GameObject weekwinButton;                //上周礼
    public GameObject weekDefeatButton;             //上周猫

    //已获得过的奖励
    public GameObject awardImage;
    //未获得到的奖励
    public GameObject cantAwardImage;

    //可领取现金红包
    public GameObject awardButton;
    //不可领取现金红包
    public GameObject cantAwardButton;
    //已领取现金红包
    public GameObject arlreadyAward;
      
    //玩家自身排行信息
    public GameObject playerRankInfo;

    //玩家获得的奖励图标红包、已领取、玩家红包是否可以领取
    public GameObject rankAwardImage;
    public GameObject rankAwardButton;

    public GameObject wintext;
    public GameObject defeat;
    public GameObject yestodaytext;
    public GameObject lastweektext;

    public RankCountDown rankCountDown;

    //The list of rankInfo
    private List<RankInfo> rankInfoList = new List<RankInfo>();

    /// <summary>
    /// Board type sent to the server and used to look up awards; it also chooses which header texts
    /// show.
    /// </summary>
    public int index = 1; //1:今日猫王；2:今日胜局；3:上周猫王；4:上周胜局；

    //connection
    void Awake()
    {
        rankListScroller.Delegate = this;
    }

    /// <summary>
    /// Observers are added on enable and removed on disable, so each showing of the screen
    /// registers them once and reloads the current board.
    /// </summary>
    void OnEnable()
    {
        MessageCenter.Instance.addObsever(ProtocolCommand.protobuf_QueryRank, CallBack_Protobuf_QueryRank);
        MessageCenter.Instance.addObsever(ProtocolCommand.protobuf_GetRankAward, CallBack_Protobuf_GetRankAward);
        PlayerData.Instance.OnRefreshPlayerGoldCallback += OnGoldChangeCallback;
        GetRankData(index);
    }


    void OnDisable()
    {
        if (MessageCenter.Instance != null)
        {
            MessageCenter.Instance.removeObserver(ProtocolCommand.protobuf_QueryRank, CallBack_Protobuf_QueryRank);
            MessageCenter.Instance.removeObserver(ProtocolCommand.protobuf_GetRankAward, CallBack_Protobuf_GetRankAward);
        }

        // Outside the MessageCenter check because PlayerData is used directly.
        PlayerData.Instance.OnRefreshPlayerGoldCallback -= OnGoldChangeCallback;
    }

    #region 排行信息
    private void GetRankData(int type)
    {
        UIMessageBox.Instance.ShowLoadingMessage();
        C2SQueryRank leadBoardReq = new ProtoCode.C2SQueryRank();
        leadBoardReq.type = type;
        SocketManager.Instance.SendMessage(ProtocolCommand.protobuf_QueryRank, leadBoardReq);
    }

    /// <summary>
    /// The reply fills the player row, the award image and button, and the countdown before the
    /// list is changed.
    /// </summary>
    private void CallBack_Protobuf_QueryRank(byte[] _msgData)
    {
        UIMessageBox.Instance.StopLoadingMessage();

        S2CQueryRank msg = SocketManager.ProtoBuf_Deserialize<ProtoCode.S2CQueryRank>(_msgData);
        playerRankInfo.GetComponent<PlayerRankInfo>().SetPlayerRankInfo(msg.rank, msg.var, index, msg.maxRank);
        rankAwardImage.GetComponent<RankAwardImage>().SetRankAwardImage(msg.lastRank, msg.awardState, index, msg.maxRank);
        rankAwardButton.GetComponent<RankAwardButton>().SetRankAwardButton(msg.lastRank, msg.awardState, msg.maxRank);

        rankCountDown.SetCountDownText(msg.resetTime);

        // The list from the reply is used directly and changed in place below.
        rankInfoList = msg.ranksInfos;

        Debug.LogError("[rankInfoList] rankInfoList:" + rankInfoList.Count);

        // The player's own entry, used to place the player at their current rank when the list
        // lags behind it.
        RankInfo rankInfotemp = new RankInfo();
        rankInfotemp.nickName = PlayerData.Instance.nickName;
        rankInfotemp.rank = msg.rank;
        rankInfotemp.var = msg.var;

        // Case where the board holds fewer entries than maxRank: the player's row is moved or
        // added so it sits at msg.rank.
        if (msg.rank > 0 && msg.rank <= msg.maxRank && rankInfoList.Count < msg.maxRank)
        {
            //若处于上升过程中，将自己的名字显示出来
            bool down = true;
            for (int i = 0; i < rankInfoList.Count; i++)
            {
                // Matching is by nickname, so another player with the same name would be taken for
                // this one.
                if (rankInfoList[i].nickName == PlayerData.Instance.nickName)
                {
                    down = false;
                    int j = i;
                    // Reuses i; after the move the outer loop continues from wherever this loop
                    // stopped.
                    for (i = 0; i < rankInfoList.Count; i++)
                    {
                        int k = i + 1;
                        if (k == msg.rank)
                        {
                            k = i;
                            // Only moves upward: rows from the target slot to the old one shift
                            // down a place and get one rank higher, then the player fills the
                            // target slot.
                            if (j >= k)
                            {
                                for (i = j; i > k; i--)
                                {
                                    rankInfoList[i] = rankInfoList[i - 1];
                                    rankInfoList[i].rank++;
                                }
                                rankInfoList[i] = rankInfotemp;
                            }
                        }
                    }
                }
            }

            //当排行榜个数未达上限的时候，若下移，则增加至最后一名
            if (down)
            {
                // If the rank lies past the list end, the player is added at the end.
                if (msg.rank > rankInfoList.Count)
                {
                    rankInfoList.Insert(rankInfoList.Count, rankInfotemp);
                }
                else
                {
                    RankInfo temp;
                    // Otherwise the last row is kept aside with rank+1, rows from the target slot
                    // shift down, the player is placed, and the kept row is added at the end so
                    // the list grows by one.
                    temp = rankInfoList[rankInfoList.Count - 1];
                    temp.rank++;
                    for (int i = 0; i < rankInfoList.Count; i++)
                    {
                        int k = i + 1;
                        if (k == msg.rank)
                        {
                            k = i;
                            for (i = rankInfoList.Count - 1; i > k; i--)
                            {
                                rankInfoList[i] = rankInfoList[i - 1];
                                rankInfoList[i].rank++;
                            }
                            rankInfoList[i] = rankInfotemp;
                            // Setting i to Count ends the outer loop after the placement.
                            i = rankInfoList.Count;
                        }
                    }
                    rankInfoList.Insert(rankInfoList.Count, temp);
                }


            }

        }// 排行榜个数未达到上限的时候，若名次为正数并且名次小于可发奖励名数，则更新自己的排行名次

        //若排行榜个数已达上限的时候，若上升，则找自己的名字显示到适当位置
        else if (msg.rank > 0 && msg.rank <= msg.maxRank && rankInfoList.Count == msg.maxRank)
        {
            //若处于上升过程中，将自己的名字显示出来
            bool down = true;
            for (int i = 0; i < rankInfoList.Count; i++)
            {
                if (rankInfoList[i].nickName == PlayerData.Instance.nickName)
                {
                    down = false;
                    int j = i;
                    for (i = 0; i < rankInfoList.Count; i++)
                    {
                        int k = i + 1;
                        if (k == msg.rank)
                        {
                            k = i;
                            if (j >= k)
                            {
                                for (i = j; i > k; i--)
                                {
                                    rankInfoList[i] = rankInfoList[i - 1];
                                    rankInfoList[i].rank++;
                                }
                                rankInfoList[i] = rankInfotemp;
                            }
                            i = rankInfoList.Count;
                        }
                    }
                }
            }

            // Player not in the list: rows below the target slot shift down, dropping the last
            // row, and the player takes the slot.
            if (down)
            {
                for (int i = 0; i < rankInfoList.Count; i++)
                {
                    int k = i + 1;
                    if (k == msg.rank)
                    {
                        k = i;
                        for (i = rankInfoList.Count - 1; i > k; i--)
                        {
                            rankInfoList[i] = rankInfoList[i - 1];
                            rankInfoList[i].rank++;
                        }
                        rankInfoList[i] = rankInfotemp;
                        i = rankInfoList.Count;
                    }
                }
            }
        }

        // Redraws the scroller from the adjusted list.
        rankListScroller.ReloadData();
    }

    private void GetRankAward(int type)
    {
        UIMessageBox.Instance.ShowLoadingMessage();
        C2SGetRankAward leadBoardReq = new ProtoCode.C2SGetRankAward();
        leadBoardReq.type = type;
        SocketManager.Instance.SendMessage(ProtocolCommand.protobuf_GetRankAward, leadBoardReq);
    }

    /// <summary>
    /// The reply body is not read; any reply is treated as a successful claim.
    /// </summary>
    private void CallBack_Protobuf_GetRankAward(byte[] _msgData)
    {
        UIMessageBox.Instance.StopLoadingMessage();
        //奖励领取成功
        rankAwardButton.GetComponent<RankAwardButton>().CallBackRankAwardButton();
    }

    /// <summary>
    /// Each gold refresh while this screen is enabled is reported to analytics and plays the gold
    /// effect.
    /// </summary>
    private void OnGoldChangeCallback(int gold)
    {
        AnalyticsWrapper.Instance.GetItem(true, gold, null, 0, 0, Umeng.GA.BonusSource.Source9);
        UIMessageBox.Instance.PlayGetGold(gold);
    }

    #endregion

    #region IEnhancedScrollerDelegate
    public void CellOnSelected(EnhancedScrollerCellView cell)
    {
    }
    #endregion
    /// <summary>
    /// This tells the scroller the number of cells that should have room allocated. This should be the length of your data array.
    /// </summary>
    /// <param name="scroller">The scroller that is requesting the data size</param>
    /// <returns>The number of cells</returns>
    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return rankInfoList.Count;
    }

    /// <summary>
    /// This tells the scroller what the size of a given cell will be. Cells can be any size and do not have
    /// to be uniform. For vertical scrollers the cell size will be the height. For horizontal scrollers the
    /// cell size will be the width.
    /// </summary>
    /// <param name="scroller">The scroller requesting the cell size</param>
    /// <param name="dataIndex">The index of the data that the scroller is requesting</param>
    /// <returns>The size of the cell</returns>
    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        // Every row has the same fixed height.
        return 50f;
    }

    /// <summary>
    /// Gets the cell to be displayed. You can have numerous cell types, allowing variety in your list.
    /// Some examples of this would be headers, footers, or other grouping cells.
    /// </summary>
    /// <param name="scroller">The scroller requesting the cell</param>
    /// <param name="dataIndex">The index of the data that the scroller is requesting</param>
    /// <param name="cellIndex">The index of the list. This will likey be different from the dataIndex if the scroller is looping</param>
    /// <returns>The cell for the scroller to use</returns>
    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        RankCell cellView = scroller.GetCellView(rankCellPrefab) as RankCell;
        cellView.selected = CellOnSelected;
        // The current board index is passed so each row's gold comes from the right award table.
        cellView.SetRankData(rankInfoList[dataIndex],index);

        return cellView;
    }

    #region 事件响应
    /// <summary>
    /// Clicking the board already shown does nothing; otherwise the new board is requested and the
    /// header texts are switched.
    /// </summary>
    public void OnClickIndexButton(int _index)
    {
        if (_index != index)
        {
            index = _index;
            GetRankData(index);
            // Boards 1 and 3 show the wins header, 2 and 4 the defeats header; 1 and 2 are today's
            // boards, 3 and 4 last week's.
            wintext.SetActive(_index == 1 || _index == 3);
            defeat.SetActive(_index == 2 || _index == 4);
            yestodaytext.SetActive(_index == 1 || _index == 2);
            lastweektext.SetActive(_index == 3 || _index == 4);
        }
    }

    /// <summary>
    /// Claims the award for the board now shown.
    /// </summary>
    public void OnClickAwardButton()
    {
        GetRankAward(index);
    }

    public void OnClickReturn()
    {
        UIManager.Instance.OpenUI(EnumUIType.Main);
    }
    #endregion
    void OnDestroy()
    {

    }

}
