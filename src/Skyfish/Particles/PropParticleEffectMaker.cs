/*
 * Plays the hit particle for a prop. GetParticle maps the prop type to a particle alias; Emit pops
 * that particle, places it and turns it about the vertical axis to face the given direction, then
 * restarts it.
 */
using UnityEngine;
using peldador.Utils;

namespace peldador.Skyfish.Particles
{
    public static class PropParticleEffectMaker
    {
        private static ParticleAlias GetParticle(PropEffectType type)
        {
            switch (type)
            {
                case PropEffectType.NormalBush:
                    return ParticleAlias.BushHit;
                case PropEffectType.PurpleBush:
                    return ParticleAlias.PurpleBushHit;
                case PropEffectType.CyanBush:
                    return ParticleAlias.CyanBushHit;
                case PropEffectType.Stone:
                    return ParticleAlias.StoneHit;
                case PropEffectType.Totem:
                    return ParticleAlias.TotemHit;
                default:
                    // Any prop type not listed above falls back to this alias.
                    return ParticleAlias.WalkingDustMainCharacter;          
            }
        }

        public static void Emit(PropEffectType type, Vector3 position, Vector3 direction)
        {
            var particleAlias = GetParticle(type);
            // Only x and z are kept, so the vertical part of the direction has no effect on the
            // rotation.
            var direction2D = new Vector2(direction.x, direction.z);

            var particle = ParticleRetriever.GetParticle(particleAlias);
            particle.transform.position = position;
            // Sets only the yaw. The GetAngle result is multiplied by Rad2Deg, so it is taken as
            // radians, then offset by 90 and negated: an angle of 0 gives -90 degrees, and π/2
            // gives -180. The x and z angles are copied from the current world rotation.
            particle.transform.localEulerAngles = new Vector3(particle.transform.eulerAngles.x, -(direction2D.GetAngle() * Mathf.Rad2Deg + 90), particle.transform.eulerAngles.z);
            particle.Restart();
        }
    }
}
