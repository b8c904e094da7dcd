/// <summary>
/// Debug switches; each feature is on until a debug button turns it off.
/// </summary>
public class DebugManager : Singleton<DebugManager>
{
    public bool isAiOpenFire = true;
    public bool isShowRiver = true;
    public bool isShowItem = true;
    public bool isShowAI = true;
    public bool isShowJiaju = true;
    public bool isShowFangzi = true;
    public bool isShowWujian = true;
    public bool isShowZhiwu = true;
    public bool isShowCao = true;
    public bool isShowChe = true;
}
