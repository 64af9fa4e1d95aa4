using System;
using System.Collections.Generic;
using UnityEngine;
using peldador.Utils.LayerSystem;
using peldador.Utils;

namespace peldador.tk2d
{
    /// <summary>
    /// UIItem with effects
    /// </summary>
    public class UIItemWithEffects : tk2dUIItem
    {
        /// <summary>
        /// This registry is static and shared by every item. An alias can be added only once,
        /// because Dictionary.Add throws on a duplicate.
        /// </summary>
        private static Dictionary<string, Action<tk2dUIItem, bool>> sEffectsConfigurations = new Dictionary<string, Action<tk2dUIItem, bool>>();

        /// <summary>
        /// The name of the configuration to be used, matching what one of the Add functions specifies
        /// </summary>
        public string ConfigurationAlias = string.Empty;

        /// <summary>
        /// Adds an effects configuration that is invoked when the item is pressed (true) or released (false)
        /// </summary>
        /// <param name="alias">Alias.</param>
        /// <param name="configuration">The action to invoke with the item and whether it is pressed.</param>
        public static void AddConfiguration(string alias, System.Action<tk2dUIItem, bool> configuration)
        {
            sEffectsConfigurations.Add(alias, configuration);
        }

        /// <summary>
        /// The handlers are removed again in OnDestroy, and subclasses that override these methods
        /// must call the base versions.
        /// </summary>
        protected virtual void Awake()
        {
            OnDown += UIItemWithEffects_OnDown;
            OnUp += UIItemWithEffects_OnUp;
        }

        protected virtual void OnDestroy()
        {
            OnDown -= UIItemWithEffects_OnDown;
            OnUp -= UIItemWithEffects_OnUp;
        }

        void UIItemWithEffects_OnUp()
        {
            GetConfiguration(ConfigurationAlias).Invoke(this, false);
        }

        void UIItemWithEffects_OnDown()
        {
            GetConfiguration(ConfigurationAlias).Invoke(this, true);
        }

        /// <summary>
        /// Throws KeyNotFoundException if the alias was never registered, including the default
        /// empty alias.
        /// </summary>
        private static System.Action<tk2dUIItem, bool> GetConfiguration(string alias)
        {
            return sEffectsConfigurations[alias];
        }
    }
}
