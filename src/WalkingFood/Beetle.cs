namespace WalkingFood
{
    /// <summary>
    /// Food creature named by the AI hook Behaviour_OnBeetleDeath; nothing places one in the game.
    /// </summary>
    public class Beetle : WalkingFood
    {
    }
}
