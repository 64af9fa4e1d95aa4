/*
 * An empty PropertyAttribute that serves only as a marker on serialized fields.
 */
using UnityEngine;

namespace peldador.Skyfish.AreaManagement
{
	public class AreaDatasourceAttribute : PropertyAttribute
	{
	}
}
