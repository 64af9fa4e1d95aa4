/*
 * Holds the active inventory source and, each time equipment is applied, rebuilds the shared stat
 * changes and then raises EquipChanged, so listeners run after the stats are updated. Load must
 * run before SaveChanges, because ChangeStats reads Datasource.
 */
using System;
using peldador.Skyfish.Configurations;

namespace peldador.Skyfish.Inventory
{
    public static class InventoryManager
    {
        public static event Action EquipChanged;

        private static IInventoryDatasource _mDatasource;
        public static IInventoryDatasource Datasource
        {
            get { return _mDatasource; }
            private set { _mDatasource = value; }
        }

        public static void Load(IInventoryDatasource datasource)
        {
            Datasource = datasource;

            SaveChanges();
        }

        public static void SaveChanges()
        {
            ChangeStats();
            InvokeEquipChangedEvent();
        }

        private static void ChangeStats()
        {
            StatChanger.Reset();
            var statChanger = StatChanger.Instance;
            // Only the character and hook selections feed stats here; the fishing rod selection
            // does not.
            ItemsConfigurations.GetStatConfiguration(Datasource.SelectedMainCharacterSkin).ChangeStats(statChanger);
            ItemsConfigurations.GetStatConfiguration(Datasource.SelectedHookSkin).ChangeStats(statChanger);
        }

        private static void InvokeEquipChangedEvent()
        {
            if (EquipChanged != null)
                EquipChanged();
        }
    }
}
