/*
 * Remembers the sprite a SpriteRenderer shows when the module is built and puts it back on
 * Recover. Colour, flip and the renderer's other properties are left as they are.
 */
using UnityEngine;

namespace peldador.Skyfish.Snapshots
{
    public class SpriteModule : ISnapshotModule
    {
        //------------------------------------------------------------------------------
        // Constructor
        public SpriteModule(SpriteRenderer spriteRenderer)
        {
            mSpriteRenderer = spriteRenderer;
            // The sprite is read only once, here. Recover discards any later change to it, and a
            // null renderer throws at this line.
            mOriginalSprite = spriteRenderer.sprite;
        }

        //------------------------------------------------------------------------------
        // Recupero dello sprite originale
        public void Recover()
        {
            mSpriteRenderer.sprite = mOriginalSprite;
        }

        //------------------------------------------------------------------------------
        // PRIVATE MEMBERS
        //------------------------------------------------------------------------------
        private Sprite mOriginalSprite = null;
        private SpriteRenderer mSpriteRenderer = null;
    }
}
