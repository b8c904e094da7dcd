/// <summary>
/// The command that heads each message between the client and the game server.
/// </summary>
public enum ProtocolCommand
{
    protobuf_EnterLobby = 1,
    protobuf_LeaveLobby,
    protobuf_BattleBegin,
    protobuf_BattleEnd,
    protobuf_GetCurrentRank,
    protobuf_QueryRank,
    protobuf_GetRankAward,
    protobuf_GetPlayerBattlesInfo,
    protobuf_ChangePhotonServer,
}
