using System.Collections.Generic;

public delegate void Callback_NetMessage_Handle(byte[] _msgData);

/// <summary>
/// Holds the observers of each protocol command and hands them each received message on the main thread.
/// </summary>
public class MessageCenter : Singleton<MessageCenter>
{
    private Dictionary<ProtocolCommand, List<Callback_NetMessage_Handle>> observers = new Dictionary<ProtocolCommand, List<Callback_NetMessage_Handle>>();

    protected override void Awake()
    {
        base.Awake();
        // The player's gold takes in the award gold the server pays.
        addObsever(ProtocolCommand.protobuf_GetRankAward, PlayerData.Instance.CallBack_GetRankAward);
    }

    public void addObsever(ProtocolCommand command, Callback_NetMessage_Handle handle)
    {
        if (!observers.ContainsKey(command))
            observers[command] = new List<Callback_NetMessage_Handle>();
        observers[command].Add(handle);
    }

    public void removeObserver(ProtocolCommand command, Callback_NetMessage_Handle handle)
    {
        if (observers.ContainsKey(command))
            observers[command].Remove(handle);
    }

    public void Dispatch(ProtocolCommand command, byte[] msgData)
    {
        if (!observers.ContainsKey(command))
            return;
        // A copy, so an observer may add or remove observers while it runs.
        foreach (Callback_NetMessage_Handle handle in observers[command].ToArray())
            handle(msgData);
    }
}
