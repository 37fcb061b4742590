/*
 * Lets the inspector drive the player while the game runs in the editor: each frame copies the
 * three improve levels and the three skin selections onto the player, and a context-menu command
 * plays the worm death animations.
 */
using UnityEngine;

public class PlayerDebugger : MonoBehaviour
{
    public Player player;

    [Range(0f, 100f)]
    public int imprSpeed;

    [Range(0f, 100f)]
    public int imprDamage;

    [Range(0f, 100f)]
    public int imprHealth;

    public ActiveMonsterSkinElement ForeLimbs;
    public ActiveMonsterSkinElement Body;
    public ActiveMonsterSkinElement HindLimbs;

    public Animator WormAnim;
    public Animator PlayerAnim;
    void Start()
    {

    }

    void Update()
    {
         // Outside the editor nothing is applied, so builds keep the player's own improve levels
         // and skin.
         if (Application.isEditor)
         {

             player.ImproveParam.SetImproveParam(ImproveParams.ImproveParamTypes.Damage, imprDamage);
             player.ImproveParam.SetImproveParam(ImproveParams.ImproveParamTypes.MaxHealth, imprHealth);
             player.ImproveParam.SetImproveParam(ImproveParams.ImproveParamTypes.Speed, imprSpeed);

             player.Skin.PutOnBody(Body.SkinCategory, Body.SkinType, Body.SkinIndex, false);
             player.Skin.PutOnForeLimbs(ForeLimbs.SkinCategory, ForeLimbs.SkinType, ForeLimbs.SkinIndex, false);
             player.Skin.PutOnHindLimbs(HindLimbs.SkinCategory, HindLimbs.SkinType, HindLimbs.SkinIndex, false);
         }
    }

    [ContextMenu("Play anim")]
    public void PlayerAnimation()
    {
        WormAnim.SetTrigger("Eat");
        PlayerAnim.speed = 1f;
        PlayerAnim.SetTrigger("DeathInWorm");
        // Pauses the editor right after the triggers are set, so the first frame of both
        // animations can be inspected.
        Debug.Break();
    }
}
