/*
 * Keeps snapshot modules in a list and restores them together. Modules come in through the
 * constructor or AddModules, and Recover calls each module's Recover in the order the modules were
 * added. The same module can be added twice, and it is then recovered twice.
 */
using peldador.Utils;
using System.Collections.Generic;

namespace peldador.Skyfish.Snapshots
{
    public class Snapshot
    {
        //------------------------------------------------------------------------------
        // Constructor
        public Snapshot()
        {
        }

        //------------------------------------------------------------------------------
        // Constructor
        public Snapshot(params ISnapshotModule[] modules)
        {
            AddModules(modules);
        }

        //------------------------------------------------------------------------------
        // Aggiunta dei moduli
        public void AddModules(params ISnapshotModule[] modules)
        {
            mModules.AddRange(modules);
        }

        //------------------------------------------------------------------------------
        // Rimozione del primo modulo di un certo tipo
        public void RemoveFirstModule<T>() where T : ISnapshotModule
        {
            // The lambda matches by runtime type, so a subclass of T also counts. Only the first
            // match in list order is removed.
            ISnapshotModule tModule = mModules.First((ISnapshotModule lModule) => lModule is T);
            mModules.Remove(tModule);
        }

        //------------------------------------------------------------------------------
        // Ritorno all'immagine
        public void Recover()
        {
            // Modules added later run later, so when two modules set the same property, the last
            // one added wins.
            mModules.ForEach((ISnapshotModule module) =>
                {
                    module.Recover();
                });
        }

        //------------------------------------------------------------------------------
        // PRIVATE MEMBERS
        //------------------------------------------------------------------------------
        private List<ISnapshotModule> mModules = new List<ISnapshotModule>();
    }
}
