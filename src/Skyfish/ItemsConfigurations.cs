/*
 * Maps each main character skin and hook skin to a StatConfiguration. The StatConfiguration wraps
 * a delegate that sets one field on the stat changer it receives. Both tables are filled once in
 * the static constructor, and the two GetStatConfiguration overloads are plain lookups into them.
 */
using peldador.Skyfish.Configurations;
using peldador.Skyfish.Inventory;
using System.Collections.Generic;
using UnityEngine;

namespace peldador.Skyfish
{
    public static class ItemsConfigurations
    {
        private static Dictionary<MainCharacterSkins, StatConfiguration> sMainCharacterSkinsConfigurations;
        private static Dictionary<HookSkins, StatConfiguration> sHookSkinsConfigurations;

        /// <summary>
        /// Dictionary.Add throws on a duplicate key. Any throw here surfaces as a
        /// TypeInitializationException the first time the class is used. The Default entries pass
        /// an empty delegate, so they leave every stat unchanged.
        /// </summary>
        static ItemsConfigurations()
        {
            sMainCharacterSkinsConfigurations = new Dictionary<MainCharacterSkins, StatConfiguration>();
            sMainCharacterSkinsConfigurations.Add(MainCharacterSkins.Default, new StatConfiguration(statChanger => { }));
            sMainCharacterSkinsConfigurations.Add(MainCharacterSkins.Armor, new StatConfiguration(statChanger => { statChanger.MainCharLifeIncrement = 1; }));
            sMainCharacterSkinsConfigurations.Add(MainCharacterSkins.Disguise, new StatConfiguration(statChanger => { statChanger.EnemyRangeMultiplier = 0.75f; }));
            sMainCharacterSkinsConfigurations.Add(MainCharacterSkins.Speed, new StatConfiguration(statChanger => { statChanger.MainCharVelocityMultiplier = 1.2f; }));

            sHookSkinsConfigurations = new Dictionary<HookSkins, StatConfiguration>();
            sHookSkinsConfigurations.Add(HookSkins.Default, new StatConfiguration(statChanger => { }));
            // The hook collider is scaled on both axes separately: 1.8 in x and 2.1 in y.
            sHookSkinsConfigurations.Add(HookSkins.Area, new StatConfiguration(statChanger => { statChanger.HookColliderSizeMultiplier = new Vector2(1.8f, 2.1f); }));
            sHookSkinsConfigurations.Add(HookSkins.Range, new StatConfiguration(statChanger => { statChanger.HookDistanceMultiplier = 1.25f; }));
            sHookSkinsConfigurations.Add(HookSkins.Speed, new StatConfiguration(statChanger => { statChanger.HookTravelTimeMultiplier = 0.75f; }));
        }

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException for an enum value that has no entry
        /// in the static constructor. Each enum value added later needs its own line there.
        /// </summary>
        public static StatConfiguration GetStatConfiguration(MainCharacterSkins mainCharacterSkin)
        {
            return sMainCharacterSkinsConfigurations[mainCharacterSkin];
        }

        public static StatConfiguration GetStatConfiguration(HookSkins hookSkin)
        {
            return sHookSkinsConfigurations[hookSkin];
        }
    }
}
