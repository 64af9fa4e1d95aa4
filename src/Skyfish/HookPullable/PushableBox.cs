/*
 * Scripted box kept level and upright. Every physics step zeroes its velocity, resets its rotation
 * and moves it back to the height recorded in Awake, so only X and Z change. During a pull the
 * separate tilemap collider is switched off, and it is switched back on when the pull ends. The
 * box reports no intermediate positions.
 */
using peldador.Skyfish.Weapons;
using UnityEngine;

namespace peldador.Skyfish.HookPullable
{
	public class PushableBox : ScriptedBox
	{
		[SerializeField]
		private GameObject _tilemapColliderObj;

		private Rigidbody mRigidBody;
        private Collider mTilemapCollider;
		private float mOriginalRigidBodyYPosition = 0f;

		protected override void Awake()
		{
			base.Awake();
			this.mTilemapCollider = this._tilemapColliderObj.GetComponent<Collider>();
			this.mRigidBody = GetComponent<Rigidbody>();
			this.mOriginalRigidBodyYPosition = this.mRigidBody.position.y;
		}

		private void FixedUpdate()
		{
			this.mRigidBody.velocity = Vector3.zero;
			this.mRigidBody.rotation = Quaternion.identity;
			this.mRigidBody.MovePosition(new Vector3(this.mRigidBody.position.x, this.mOriginalRigidBodyYPosition, this.mRigidBody.position.z));
		}

		public override void OnBeganPulling()
		{
			base.OnBeganPulling();
			this.mTilemapCollider.enabled = false;
		}

		public override void OnEndedPulling(float stunDuration)
		{
			base.OnEndedPulling(stunDuration);
			this.mTilemapCollider.enabled = true;
		}

		public override void ArrivedOnIntermediatePosition(int index)
		{
		}

		protected override Vector3[] GetIntermediatePositions()
		{
			return (null);
		}
    }
}
