/*
 * Pairs a Unity TrailRenderer with the PoolElement on its object, looked up once in the
 * constructor; that PoolElement is null if the object has none.
 */
using UnityEngine;
using peldador.Utils;

namespace peldador.Skyfish.Particles
{
	public class TrailPayload
	{
		private TrailRenderer _mTrailRenderer;
		private PoolElement _mPoolElement;

		public TrailPayload(TrailRenderer trailRenderer)
		{
			_mTrailRenderer = trailRenderer;
			_mPoolElement = trailRenderer.GetComponent<PoolElement>();
		}

		public TrailRenderer TrailRenderer { get { return _mTrailRenderer; } }
		public PoolElement PoolElement { get { return _mPoolElement; } }
	}
}
