/// <summary>
/// Game state that lasts across scenes.
/// </summary>
public class GameLogicManager : Singleton<GameLogicManager>
{
    // Set when a game is restarted, so the title screen starts matchmaking by itself.
    public bool isRestGame;
}
