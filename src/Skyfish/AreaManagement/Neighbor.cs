/*
 * Immutable pairing of an adjacent area with the side it lies on, as found by
 * Area.GetNeighborDirection.
 */
namespace peldador.Skyfish.AreaManagement
{
	public struct Neighbor
	{
		private Area _mArea;
		
		private Direction _mDirection;
		
		public Neighbor(Direction direction, Area area)
		{
			_mDirection = direction;
			_mArea = area;
		}

		public Direction Direction
		{
			get
			{
				return _mDirection;
			}
		}
		
		public Area Area
		{
			get
			{
				return _mArea;
			}
		}
	}
}
