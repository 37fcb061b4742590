/*
 * Movement mode codes. StandartPhysicsMoveHandler activates only for StandartPhysics.
 */
using UnityEngine;

namespace SporeAI
{
    public class ControlSystem  // управляет передвижением
    {
        public static int NavMeshAgent = 0;
        public static int StandartPhysics = 1;
    }
}
