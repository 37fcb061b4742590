/*
 * Plays one Classic round through input and delivered events. It builds the scene and starts the
 * game from the menu, then walks the player to the nearest active bot and taps the right stick
 * until a kill is counted. It then walks onto the nearest non-cemetery food near the spot where
 * the bot died and touches it. Every phase advances the engine with Engine.Step, setting
 * CnInputManager axes between steps. The static scene and kill counter are shared by all helpers,
 * and the run prints a status line per phase followed by the engine's collected exceptions.
 */
using System;
using UnityEngine;
using CnControls;

/// <summary>
/// One scripted round played the way a player would, with the engine's part done by the host:
/// sticks, the bullet's hit on a bot and the touch of a food are delivered here.
/// </summary>
public static class Program
{
    /// <summary>
    /// Held statically so Print and the Nearest helpers read the same scene that Main built.
    /// </summary>
    static Scene scene;
    /// <summary>
    /// Raised only by the handler registered in Main, and only for kills whose attacker is the
    /// Player; the shot loop ends once it is above zero.
    /// </summary>
    static int kills;

    public static int Main()
    {
        scene = SceneBuilder.Build();
        // Registered before StartGame, so no kill made after play begins can be missed.
        DelegatesManager.OnMonsterKillMonster += (attacker, victim) => { if (attacker is Player) kills++; };
        Print("Scene loaded");

        // Menu: the mode button, then Play.
        GameMode.Link.SetGameMode(GameMode.eGameMode.Classic);
        GameManager.Link.StartGame();
        // One frame is stepped after StartGame so the status printed next reflects the started
        // game.
        Engine.Step();
        Print("Play pressed (Classic)");

        Player player = scene.Player;
        Weapons.Weapon weapon = player.GetComponentInChildren<Weapons.Weapon>();
        // Picks the active enemy nearest on the ground plane; the run needs at least one, since a
        // null result is used below.
        Enemy bot = NearestBot();
        Console.WriteLine("  target bot: " + bot.name + ", health " + bot.GetHealth() + ", at " + Format(bot.transform.position));

        // Left stick toward the bot until it is in range, then a tap of the right stick at it;
        // every shot fired hits.
        for (int shot = 0; shot < 20 && kills == 0; shot++)
        {
            // The direction is recomputed every frame because the bot can move; each approach is
            // capped at 1500 frames and stops inside 12 units.
            for (int frame = 0; frame < 1500 && Distance(player, bot.gameObject) > 12f; frame++)
            {
                Stick("Horizontal", "Vertical", bot.transform.position - player.transform.position);
                Engine.Step();
            }
            // Releasing the left stick stops the walk before the shot is aimed.
            Stick("Horizontal", "Vertical", Vector3.zero);
            if (shot == 0)
            {
                Print("Walked to the bot");
            }

            // The right stick is held for exactly one frame and then released, which is a single
            // tap.
            Stick("Horizontal2", "Vertical2", bot.transform.position - player.transform.position);
            Engine.Step();
            Stick("Horizontal2", "Vertical2", Vector3.zero);
            // A weapon that cannot shoot right after the tap is taken as proof a shot left, and
            // only then is a hit delivered.
            if (!weapon.IsCanShoot())
            {
                // Delivers the bullet particles' collision with the bot, which is how every fired
                // shot lands.
                Engine.SendParticleHit(weapon.BulletsTrail, bot.gameObject);
                Console.WriteLine("  shot " + (shot + 1) + " from " + Distance(player, bot.gameObject).ToString("F1") + ": bot health " + bot.GetHealth() + "/" + bot.GetMaxHealth());
            }
            if (kills > 0)
            {
                break;
            }
            // Waits up to 500 frames for the weapon to be ready again before the next approach.
            for (int frame = 0; frame < 500 && !weapon.IsCanShoot(); frame++)
            {
                Engine.Step();
            }
        }
        // Read before the next step, which moves the bot away on respawn.
        Vector3 deathPosition = bot.transform.position;

        // Next frame the death clip's events run: skin hidden, remains dropped, respawn.
        Engine.Step();
        Print("Bot killed");
        Console.WriteLine("  bot respawned: health " + bot.GetHealth() + ", at " + Format(bot.transform.position));

        // Walk onto the nearest food and touch it.
        Food food = NearestFood(deathPosition);
        Console.WriteLine("  food: " + food.name + " (" + food.FoodType + ", " + food.AddsDNA + " DNA, " + food.AddsHP + " HP) at " + Format(food.transform.position));
        // Stops within 1 unit of the food on the ground plane, capped at 1500 frames.
        for (int frame = 0; frame < 1500 && Distance(player, food.gameObject) > 1f; frame++)
        {
            Stick("Horizontal", "Vertical", food.transform.position - player.transform.position);
            Engine.Step();
        }
        Stick("Horizontal", "Vertical", Vector3.zero);
        // The food is passed first and the player second, so the food's trigger receives the
        // player's touch.
        Engine.SendTrigger(food.gameObject, player.gameObject);
        Engine.Step();
        Print("Ate the food");

        for (int frame = 0; frame < 50; frame++)
        {
            Engine.Step();
        }
        Print("One second later");

        // The return value is 0 whatever the count, so the exceptions only show up in the
        // printout.
        Console.WriteLine("Engine exceptions: " + Engine.Exceptions.Count);
        foreach (Exception e in Engine.Exceptions)
        {
            Console.WriteLine(e);
        }
        return 0;
    }

    static void Print(string step)
    {
        Player p = scene.Player;
        // DNA and experience are read from the PlayerPrefs keys "Data_DNA" and "Data_Exp", not
        // from the Player object.
        Console.WriteLine(step + ": status " + GameManager.Link.GetGameStatus()
            + ", position " + Format(p.transform.position)
            + ", health " + p.GetHealth() + "/" + p.GetMaxHealth()
            + ", DNA " + PlayerPrefs.GetInt("Data_DNA")
            + ", level " + p.GetPlayerLevel() + " (exp " + PlayerPrefs.GetInt("Data_Exp") + ")"
            + ", kills " + kills);
    }

    /// <summary>
    /// Pushes a stick toward a world direction (x, z), full tilt; zero releases it.
    /// </summary>
    static void Stick(string horizontal, string vertical, Vector3 direction)
    {
        // Zeroing height keeps a level difference from shortening the tilt; direction (3, 5, 4)
        // becomes (3, 0, 4) and then normalizes to (0.6, 0, 0.8), giving horizontal 0.6 and
        // vertical 0.8.
        direction.y = 0;
        direction = direction.normalized;
        CnInputManager.SetAxis(horizontal, direction.x);
        CnInputManager.SetAxis(vertical, direction.z);
    }

    static Enemy NearestBot()
    {
        Enemy nearest = null;
        foreach (Enemy enemy in scene.Enemies)
        {
            // Because the comparison is strict, a tie keeps the earlier enemy in pool order;
            // inactive bots are skipped.
            if (enemy.gameObject.activeSelf && (nearest == null || Distance(scene.Player, enemy.gameObject) < Distance(scene.Player, nearest.gameObject)))
                nearest = enemy;
        }
        return nearest;
    }

    static Food NearestFood(Vector3 position)
    {
        Food nearest = null;
        foreach (Food food in scene.Food)
        {
            // Cemetery food is skipped along with inactive food, and the result is null when
            // nothing qualifies.
            if (food.gameObject.activeSelf && food.FoodType != FoodManager.fType.Cemetery
                && (nearest == null || Vector3.Distance(position, food.transform.position) < Vector3.Distance(position, nearest.transform.position)))
                nearest = food;
        }
        return nearest;
    }

    static float Distance(Player player, GameObject obj)
    {
        Vector3 a = player.transform.position, b = obj.transform.position;
        // Height is dropped, so player (0, 0, 0) and object (3, 7, 4) are 5 apart.
        return new Vector3(a.x - b.x, 0, a.z - b.z).magnitude;
    }

    static string Format(Vector3 v)
    {
        // One decimal per axis; Build sets the invariant culture, so the separator is a dot.
        return "(" + v.x.ToString("F1") + ", " + v.y.ToString("F1") + ", " + v.z.ToString("F1") + ")";
    }
}
