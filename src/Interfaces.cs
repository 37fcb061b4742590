using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Object that the AI drives: bots (Enemy) and walking food (Runner, Slider).
/// </summary>
public interface ISporeAIController
{
    Transform GetTransform();
    bool IsCanMove();
    void Move(Vector3 direction);
    float GetActualSpeed();
    Rigidbody GetRigidbody();
    IAnimationController GetAnimationController();
    StandartPhysics.Motion GetMotionSystem();
    bool IsBotVisitOnCemetery();
}

/// <summary>
/// Object that a bot can chase or run away from.
/// </summary>
public interface IBehaviourObject
{
    Vector3 GetPosition();
    GameObject GetGameObject();
}

/// <summary>
/// Object that an idle bot walks to: food and buff rocks.
/// </summary>
public interface IGoalObject
{
    Vector3 GetPosition();
}

/// <summary>
/// Who or what has killed a monster; the reason text is shown at the end of the round.
/// </summary>
public interface IDamageReason
{
    string GetDamageReason();
    string GetDamagerName();
}

public interface IAnimationController
{
    void Move(float speedCoef, bool isMoving);
}

/// <summary>
/// Health bar with the nickname over a monster.
/// </summary>
public interface IStatusBar3D
{
    void UpdateHealth(float health, float maxHealth);
    void Hide();
    void Show();
    void HideIcon();
    void UpdateNickName(string nickName);
}

/// <summary>
/// Object moved by StandartPhysics.Motion.
/// </summary>
public interface IStandartPhysics
{
    Rigidbody GetRigidbody();
    Transform GetTransform();
}

/// <summary>
/// Receiver of the objects that FindObjectsInArea sees around its owner.
/// </summary>
public interface IDetectionAreaHandler
{
    void ReceiveDetectedObjects(List<DetectedObject> detectedObjects);
}

/// <summary>
/// Marker of the trap components (buff rock, sand worm, cemetery).
/// </summary>
public interface ITrap
{
}
