using UnityEngine;

namespace peldador.Skyfish.CameraManagement {
	/// <summary>
	/// What the game camera follows: a position plus an offset it leans toward.
	/// </summary>
	public interface ICameraFollowable {
		Vector3 Position { get; }

		Vector3 NormalizedOffset { get; }

		float Offset { get; }

		float OffsetVelocity { get; }

		/// <summary>
		/// Smoothing time of the follow, or null to snap onto the position.
		/// </summary>
		float? FollowTime { get; }
	}
}
