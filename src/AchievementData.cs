/// <summary>
/// The player's achievement progress; nothing is tracked yet.
/// </summary>
public class AchievementData
{
}
