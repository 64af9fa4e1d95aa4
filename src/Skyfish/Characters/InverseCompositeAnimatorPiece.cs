/*
 * Mirrors a character piece to face east or west by setting the sign of its X scale and keeping
 * its size; north and south leave the scale as it is.
 */
using peldador.Skyfish.AreaManagement;

namespace peldador.Skyfish.Characters
{
    public class InverseCompositeAnimatorPiece : BaseCharacterPiece
    {
        protected override void OnDirectionSet(Direction direction)
        {
            Direction finalDirection = direction.GetDirectionToFace();
            if (finalDirection == Direction.East || finalDirection == Direction.West)
            {
                // East uses -1 and West 1, so an X scale of 2 becomes -2 facing east and 2 facing
                // west.
                float scaleX = (finalDirection == Direction.East) ? -1.0f : 1.0f;
                transform.localScale = new UnityEngine.Vector3(UnityEngine.Mathf.Abs(transform.localScale.x) * scaleX, transform.localScale.y, transform.localScale.z);
            }
        }
    }
}
