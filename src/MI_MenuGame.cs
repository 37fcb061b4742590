using UnityEngine;

/// <summary>
/// In-game part of the menu, used during a round.
/// </summary>
public class MI_MenuGame : MonoBehaviour
{
    /// <summary>
    /// Ability button: uses the player's selected ability when it is bought and not in use or
    /// cooling down.
    /// </summary>
    public void OnClickAbility()
    {
        Abilities abilities = MI_Menu.Link.player.Abilities;
        Abilities.eType ability = abilities.GetSelectedAbility();

        if (abilities.AbilityStatus[(int)ability] == 1 && abilities.UsedAbility.Time <= 0.01f)
            abilities.UseAbility(ability);
    }
}
