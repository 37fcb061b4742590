namespace StandartPhysics
{
    /// <summary>
    /// Walk animation request for Motion.MoveAnimationStatus; speedCoef is actual / basic speed.
    /// </summary>
    public class MoveAnimationParams
    {
        public IAnimationController AnimationController;
        public float SpeedCoef;

        public MoveAnimationParams(IAnimationController animationController, float speedCoef)
        {
            AnimationController = animationController;
            SpeedCoef = speedCoef;
        }
    }
}
