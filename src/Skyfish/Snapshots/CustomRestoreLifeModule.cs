/*
 * Snapshot module that sets an enemy's CurrentLife from a delegate when Recover runs.
 */
using peldador.Skyfish.Characters.Enemies;
using System;

namespace peldador.Skyfish.Snapshots
{
    public class CustomRestoreLifeModule : ISnapshotModule
    {
        #region Private Variables
        private BaseEnemy mCharacter;
        private Func<int> mLifeRetriever;
        #endregion

        #region Constructors
        public CustomRestoreLifeModule(BaseEnemy enemy, Func<int> lifeRetriever)
        {
            mCharacter = enemy;
            mLifeRetriever = lifeRetriever;
        }
        #endregion

        #region Methods
        public void Recover()
        {
            // The retriever is called at recovery time, not at construction, so the life restored
            // is whatever it returns at that moment.
            mCharacter.CurrentLife = mLifeRetriever();
        }
        #endregion
    }
}
