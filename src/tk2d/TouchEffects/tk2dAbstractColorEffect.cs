/*
 * Supplies the tk2d colour containers for the base colour effect: one for each tk2dBaseSprite and
 * one for each tk2dTextMesh found on this object or its children.
 */
using UnityEngine;
using System.Collections.Generic;
using peldador.Utils.LayerSystem;
using peldador.Utils;

namespace peldador.tk2d.TouchEffects
{
    public abstract class tk2dAbstractColorEffect : AbstractColorEffect
    {
        protected override IColorContainer[] GetSpriteContainers()
        {
            List<IColorContainer> containers = new List<IColorContainer>();

            // GetComponentsInChildren includes this object itself and, by default, skips inactive
            // children.
            foreach (var child in GetComponentsInChildren<tk2dBaseSprite>())
            {
                containers.Add(new SpriteColorContainer(child));
            }

            // An object with no matches gives an empty array, not null.
            return containers.ToArray();
        }

        protected override IColorContainer[] GetTextContainers()
        {
            List<IColorContainer> containers = new List<IColorContainer>();

            foreach (var child in GetComponentsInChildren<tk2dTextMesh>())
            {
                containers.Add(new TextMeshColorContainer(child));
            }

            return containers.ToArray();
        }
    }
}
