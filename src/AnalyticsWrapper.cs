using Umeng;

/// <summary>
/// Hands the game's analytics events to Umeng.
/// </summary>
public class AnalyticsWrapper
{
    private static AnalyticsWrapper instance;
    public static AnalyticsWrapper Instance
    {
        get { return instance ?? (instance = new AnalyticsWrapper()); }
    }

    public void OpenPage(string page)
    {
        GA.PageBegin(page);
    }

    public void ClosePage(string page)
    {
        GA.PageEnd(page);
    }

    /// <summary>
    /// Reports gold the player was given as a bonus.
    /// </summary>
    public void GetItem(bool isBonus, int gold, string item, int amount, int price, GA.BonusSource source)
    {
        if (isBonus)
            GA.Bonus(gold, source);
    }
}
