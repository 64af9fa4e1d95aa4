/*
 * Base class for traps. It exposes an anchor point, reads damage from the static per-type table
 * and routes hits to characters, counting the enemies that traps kill toward an achievement.
 */
using peldador.Skyfish.Characters;
using peldador.Skyfish.Characters.Enemies;
using peldador.Skyfish.Configurations;
using peldador.Skyfish.GamingSocialNetwork;

using UnityEngine;

namespace peldador.Skyfish.Traps
{
    public abstract class Trap : MonoBehaviour
    {
        public abstract Vector3 AnchorPoint { get; }

        protected Trap()
        {
        }

        public int Damage
        {
            get
            {
                // The lookup uses the concrete runtime type, so each subclass that deals damage
                // needs its own entry in TrapsConfigurations.
                var configuration = TrapsConfigurations.GetTrapConfiguration<TrapConfiguration>(this.GetType());
                return configuration.Damage;
            }
        }

        protected void HurtCharacter(Character character, Collider referenceCollider)
        {
            character.OnTrapHit(this, referenceCollider);

            if (character is BaseEnemy && character.IsDead)
            {
                var numberOfTrapKills = SaveManager.GetNumberOfTrapKills();

                // The saved count stops at 30, and the achievement is reported once, on the hit
                // that moves the count from 29 to 30.
                if (numberOfTrapKills < 30)
                {
                    numberOfTrapKills++;

                    SaveManager.SetNumberOfTrapKills(numberOfTrapKills);

                    if (numberOfTrapKills >= 30)
                    {
                        SocialNetwork.ReportAchievement(Achievements.Achievement20);
                    }
                }
            }
        }
    }
}
