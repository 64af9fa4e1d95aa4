/*
 * Mirrors this piece horizontally when its direction is set: East makes the local x scale positive
 * and West negative, keeping its size. Other faced directions leave the scale alone. Example: an x
 * scale of -2 facing East becomes 2.
 */
using peldador.Skyfish.Configurations;
using peldador.Skyfish.Weapons;
using UnityEngine;
using peldador.Utils;

namespace peldador.Skyfish.Characters
{
    public class CompositeAnimatorPiece : BaseCharacterPiece
    {
        public CompositeAnimatorPiece() { }

        protected override void OnDirectionSet(Direction direction)
        {
            var directionToFace = direction.GetDirectionToFace();
            if (directionToFace == Direction.East || directionToFace == Direction.West)
            {
                float signal = directionToFace == Direction.East ? 1 : -1;
                transform.localScale = new Vector3(Mathf.Abs(transform.localScale.x) * signal,
                    transform.localScale.y, transform.localScale.z);
            }
        }
    }
}
