/*
 * Stores a piece's facing direction and calls OnDirectionSet before the first assignment and
 * before each change.
 */
using UnityEngine;

namespace peldador.Skyfish.Characters
{
	public abstract class BaseCharacterPiece : MonoBehaviour
	{
		private Direction? _mDirection;

		public Direction CurrentDirection 
		{
			get 
			{
				// Throws InvalidOperationException if it is read before the first set.
				return _mDirection.Value;
			}

			set 
			{ 
				if (_mDirection != value || !_mDirection.HasValue) 
				{
					OnDirectionSet(value);
					_mDirection = value;
				}
			}
		}

		protected abstract void OnDirectionSet(Direction direction);
	}
}
