namespace peldador.Skyfish.AreaManagement
{
	/// <summary>
	/// Ground under a position, read from the tile's intVal in the tile map (Tk2dAreaContainer
	/// casts it), so the values are the ones the tile data holds; a tile with no value is None.
	/// </summary>
	public enum GroundType
	{
		None = 0,
		Slime = 1,
		Water = 2
	}
}
