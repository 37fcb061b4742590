/*
 * Turns particle hits from the parent Weapon's particle system into damage. For a grenade
 * launcher, a hit sets off an explosion at the first live particle's position. Every collider
 * within a sphere of GrenadeExplodeZone radius, except the owner's, is gathered and passed to the
 * weapon. For other weapons, the object hit goes straight to Weapon.OnHit.
 */
using System.Collections.Generic;
using UnityEngine;
using SporeAI;

namespace Weapons
{
    public class ParticleCollision : MonoBehaviour
    {
        public Weapon Handler;
        ParticleSystem _particleSystem;

        // Use this for initialization
        void Start()
        {
            // Expects this object to be a child of a Weapon.
            Handler = transform.parent.GetComponent<Weapon>();
            _particleSystem = GetComponent<ParticleSystem>();
        }

        // Update is called once per frame
        void Update()
        {

        }

        void OnParticleCollision(GameObject other)
        {
            // A snapshot of the live particles, sized to the current count; particles[0] gives the
            // explosion point.
            ParticleSystem.Particle[] particles = new ParticleSystem.Particle[_particleSystem.particleCount];
            _particleSystem.GetParticles(particles);

            if (Handler.GetWeaponType() == WeaponsManager.eType.GrenadeLauncher)
            {
                if (particles.Length > 0)
                {
                    checkObjectInArea(particles[0].position);
                    EffectsManager.Link.SpawnEffect(EffectsManager.eType.GrenadeExplosion, particles[0].position);
                }
            }
            else
                Handler.OnHit(other);
        }

        void checkObjectInArea(Vector3 position)
        {
            // Layer mask -1 covers all layers.
            Collider[] objects = Physics.OverlapSphere(position, Handler.Params.GrenadeExplodeZone, -1, QueryTriggerInteraction.UseGlobal);

            List<DetectedObject> detectedObjects = new List<DetectedObject>();

            for (int i = 0; i < objects.Length; i++)
            {
                if (Handler.Owner.gameObject.Equals(objects[i].gameObject))
                {
                    continue;
                }

                DetectedObject obj = new DetectedObject();
                obj.gameObject = objects[i].gameObject;
                obj.distance = Vector3.Distance(position, obj.gameObject.transform.localPosition);

                detectedObjects.Add(obj);
            }


            // The weapon is called only when at least one object was found.
            if (detectedObjects.Count > 0)
                Handler.OnDetectedObjectsInExplosionArea(detectedObjects);
        }
    }
}
