// Stand-in for the game's server: listens on a loopback port and answers the client's commands from a JSON data file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;
using ProtoCode;

namespace GameServer
{
    public class Board
    {
        public bool weekly;
        public int score;                                   // the player's live score
        public Dictionary<string, int> list = new();        // the cached top list, refreshed now and then
        public Dictionary<string, int> last = new();        // the last period's final scores
        public int[] awards = new int[0];                   // gold by last period's rank
    }

    public class Data
    {
        public string player;
        public int matchDelay, roomSize, maxRank;
        public string[] regions;                            // a Photon app id per region
        public Dictionary<string, Board> boards = new();
        public int sumRoundNum, winNum, killNum, maxKillNum;
    }

    public class Server
    {
        Data data;
        TcpListener listener;
        HashSet<int> claimed = new HashSet<int>();
        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        public static void Main(string[] args)
        {
            Server server = Start(int.Parse(args[0]), args[1]);
            Console.WriteLine("game server listening on 127.0.0.1:" + server.Port);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Listens on the loopback port (0 takes a free one) and serves each client on its own thread.</summary>
        public static Server Start(int port, string dataFile)
        {
            Server server = new Server { data = JsonSerializer.Deserialize<Data>(File.ReadAllText(dataFile), new JsonSerializerOptions { IncludeFields = true }) };
            server.listener = new TcpListener(IPAddress.Loopback, port);
            server.listener.Start();
            new Thread(() => { while (true) { TcpClient c = server.listener.AcceptTcpClient(); new Thread(() => server.Serve(c)) { IsBackground = true }.Start(); } }) { IsBackground = true }.Start();
            return server;
        }

        void Serve(TcpClient client)
        {
            Stream stream = client.GetStream();
            CancellationTokenSource match = null;
            void Send<T>(ProtocolCommand command, T message)
            {
                byte[] frame = SocketManager.Frame(command, message);
                lock (stream) stream.Write(frame, 0, frame.Length);
            }
            try
            {
                byte[] body;
                while ((body = SocketManager.ReadFrame(stream, out ProtocolCommand command)) != null)
                {
                    lock (this) switch (command)
                    {
                        case ProtocolCommand.protobuf_EnterLobby:
                            C2SEnterLobby enter = SocketManager.ProtoBuf_Deserialize<C2SEnterLobby>(body);
                            Console.WriteLine("EnterLobby: region " + enter.serverID + ", app id " + enter.photonStr);
                            Send(command, new S2CEnterLobby { matchWillTime = data.matchDelay });
                            match = new CancellationTokenSource();
                            CancellationToken token = match.Token;
                            var begin = new S2CBattleBegin { roomID = Random.Shared.Next(1000, 10000), pos = 0, roomPersonCount = 1, randomSeed = Random.Shared.Next(), robotCountNum = data.roomSize };
                            new Timer(_ => { if (!token.IsCancellationRequested) Send(ProtocolCommand.protobuf_BattleBegin, begin); }, null, data.matchDelay * 1000, Timeout.Infinite);
                            break;
                        case ProtocolCommand.protobuf_LeaveLobby:
                            match?.Cancel();
                            Send(command, new S2CLeaveLobby());
                            break;
                        case ProtocolCommand.protobuf_QueryRank:
                            Send(command, QueryRank(SocketManager.ProtoBuf_Deserialize<C2SQueryRank>(body).type));
                            break;
                        case ProtocolCommand.protobuf_GetCurrentRank:
                            int type = SocketManager.ProtoBuf_Deserialize<C2SGetCurrentRank>(body).type;
                            S2CGetCurrentRank current = new S2CGetCurrentRank { type = type };
                            current.rank.AddRange(QueryRank(type).ranksInfos);
                            Send(command, current);
                            break;
                        case ProtocolCommand.protobuf_GetRankAward:
                            Send(command, new S2CGetRankAward { gold = Claim(SocketManager.ProtoBuf_Deserialize<C2SGetRankAward>(body).type) });
                            break;
                        case ProtocolCommand.protobuf_GetPlayerBattlesInfo:
                            Send(command, new S2CGetPlayerBattlesInfo { sumRoundNum = data.sumRoundNum, winNum = data.winNum, killNum = data.killNum, maxKillNum = data.maxKillNum });
                            break;
                        case ProtocolCommand.protobuf_ChangePhotonServer:
                            Send(command, new S2CChangeServerID { photonStr = data.regions[SocketManager.ProtoBuf_Deserialize<C2SChangeServerID>(body).serverID] });
                            break;
                        case ProtocolCommand.protobuf_BattleEnd:
                            C2SBattleEnd end = SocketManager.ProtoBuf_Deserialize<C2SBattleEnd>(body);
                            data.sumRoundNum++;
                            data.winNum += end.rank == 1 ? 1 : 0;
                            data.killNum += end.killNum;
                            data.maxKillNum = Math.Max(data.maxKillNum, end.killNum);
                            Send(command, new S2CBattleEnd { sc = 0 });
                            break;
                    }
                }
            }
            catch (IOException) { }
            client.Close();
        }

        // 1 + the number of others with a higher score; 0 when the player has none.
        static int RankOf(Dictionary<string, int> scores, string player, int score) =>
            score <= 0 ? 0 : 1 + scores.Count(s => s.Key != player && s.Value > score);

        S2CQueryRank QueryRank(int type)
        {
            Board board = data.boards[type.ToString()];
            S2CQueryRank reply = new S2CQueryRank { var = board.score, maxRank = data.maxRank, awardState = claimed.Contains(type) ? 0 : 1 };
            reply.rank = RankOf(board.list, data.player, board.score);
            reply.lastRank = RankOf(board.last, data.player, board.last.GetValueOrDefault(data.player));
            DateTime now = DateTime.UtcNow, reset = now.Date.AddDays(board.weekly ? 7 - ((int)now.DayOfWeek + 6) % 7 : 1);
            reply.resetTime = (int)(reset - now).TotalSeconds;
            int rank = 0;
            foreach (var entry in board.list.OrderByDescending(s => s.Value).ThenBy(s => s.Key).Take(data.maxRank))
                reply.ranksInfos.Add(new RankInfo { rank = ++rank, nickName = entry.Key, var = entry.Value });
            return reply;
        }

        // Pays the last period's award once per board, and only for ranks 1 to maxRank.
        int Claim(int type)
        {
            int lastRank = QueryRank(type).lastRank;
            int[] awards = data.boards[type.ToString()].awards;
            if (lastRank < 1 || lastRank > data.maxRank || lastRank > awards.Length || !claimed.Add(type))
                return 0;
            return awards[lastRank - 1];
        }
    }
}
