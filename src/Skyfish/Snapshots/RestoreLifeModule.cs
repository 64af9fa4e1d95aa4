/*
 * On Recover, sets the enemy's CurrentLife to the Life of the enemy configuration found by its
 * runtime type, so a subclass gets its own configured value, read at recovery time.
 */
using peldador.Skyfish.Characters.Enemies;
using UnityEngine;

namespace peldador.Skyfish.Snapshots
{
    public class RestoreLifeModule : ISnapshotModule
    {
        #region Private Variables
        private BaseEnemy mCharacter;
        #endregion

        #region Constructors
        public RestoreLifeModule(BaseEnemy character)
        {
            mCharacter = character;
        }
        #endregion

        #region Methods
        public void Recover()
        {
            mCharacter.CurrentLife = CharactersConfigurations.GetCharacterConfiguration<Configurations.EnemyConfiguration>(mCharacter.GetType()).Life;
        }
        #endregion
    }
}
