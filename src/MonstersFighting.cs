/*
 * Decides who takes contact damage between two monsters from the yaw of their bodies and their
 * relative position; Monster.OnCollStay calls it.
 */
using UnityEngine;

public class MonstersFighting : MonoBehaviour {

    public static void PlayerWithEnemy(Player player, Enemy enemy) {
        // Углы между осевыми линиями монстров
        // Если |angle - 180| <= 70, то монстры входят друг в друга 
        float angle = enemy.bodyTransform.eulerAngles.y;
        float anglePlayer = player.bodyTransform.eulerAngles.y;

        // Enemy at 10° and player at 200° give 190, and |190 − 180| = 10 ≤ 70 counts as head-on,
        // so the enemy is hit and also hits back unless frozen.
        float difAngle = Mathf.Abs(angle - anglePlayer);

        // The player's z in the enemy's local frame; a value of 0 or more means the player is in
        // front of the enemy.
        float difference = enemy.bodyTransform.InverseTransformPoint(player.bodyTransform.position).z;
        if (Mathf.Abs(difAngle - 180f) <= 70f)
        {
            enemy.TakeDamage(player.GetDamageFromImprove(), player);
            if (enemy.MonsterFreeze != FreezeStatus.StatusType.Freezed)
            {
                player.TakeDamage(enemy.GetDamageFromImprove() * enemy.GetOlderBotDamageCoef(), enemy);
            }
        }
        // Иначе монстр, "налезший" на оси Y, - агрессор
        else if (difference >= 0 && enemy.MonsterFreeze != FreezeStatus.StatusType.Freezed)
        {
            player.TakeDamage(enemy.GetDamageFromImprove() * enemy.GetOlderBotDamageCoef(), enemy);
        }
        else
        {
            enemy.TakeDamage(player.GetDamageFromImprove(), player);
        }
    }


    /// <summary>
    /// Only one side is hurt, and only when enemy2 is at least 0.5 units in front of enemy1. If
    /// they face each other within 20°, enemy1 takes the damage; otherwise enemy2 does.
    /// </summary>
    public static void EnemyWithEnemy(Enemy enemy1, Enemy enemy2)
    {
        float angle1 = enemy1.bodyTransform.eulerAngles.y;
        float angle2 = enemy2.bodyTransform.eulerAngles.y;

        float difAngle = Mathf.Abs(angle1 - angle2);

        float difference = enemy1.bodyTransform.InverseTransformPoint(enemy2.bodyTransform.position).z;

        if (((Mathf.Abs(difAngle - 180f) <= 20f) && (difference >= 0.5f)))
        {
            enemy1.TakeDamage(enemy2.GetDamageFromImprove() * enemy2.GetOlderBotDamageCoef(), enemy2);
        }
        else if (difference >= 0.5f)
        {
            enemy2.TakeDamage(enemy1.GetDamageFromImprove() * enemy1.GetOlderBotDamageCoef(), enemy1);
        }
    }
    

}
