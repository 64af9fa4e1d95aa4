using System;
using System.Collections.Generic;
using peldador.Skyfish.AreaManagement;
using peldador.Skyfish.Configurations;
using peldador.Skyfish.Projectiles;
using peldador.Utils.Pause;
using UnityEngine;

namespace peldador.Skyfish.Characters.Bosses
{
    /// <summary>
    /// The final boss's barrel of explosive orbs. A conjuration places the configured number of
    /// orbs at the barrel, spreads them to evenly spaced clock positions on a circle round it while
    /// the circle turns, then, after the formation time, shoots them one at a time at where the
    /// hero stands. When the last orb is away it reports FinishedShooting.
    /// </summary>
    [RequireComponent(typeof(PausableBehaviour))]
    public class SkyfishBarrel : MonoBehaviour
    {
        public event Action<SkyfishBarrel> FinishedShooting;
        public event Action<SkyfishBossExplosiveProjectile> ProjectileCreated;

        private GameObject mOwner;
        private SkyfishBossConfiguration.ExplosiveOrbAttack mConfiguration;
        private PausableBehaviour mPausableBehaviour;

        /// <summary>
        /// The orbs still held, each with the clock angle it was given.
        /// </summary>
        private readonly List<KeyValuePair<SkyfishBossExplosiveProjectile, float>> mOrbs = new List<KeyValuePair<SkyfishBossExplosiveProjectile, float>>();
        private bool mIsConjuring;
        private float mElapsed;
        private float mRotation;
        private float mTimeToNextShot;

        private void Awake()
        {
            mPausableBehaviour = GetComponent<PausableBehaviour>();
        }

        public void Configure(GameObject owner, SkyfishBossConfiguration.ExplosiveOrbAttack configuration)
        {
            mOwner = owner;
            mConfiguration = configuration;
        }

        public void StartConjuration()
        {
            Area area = AreaManager.Instance.CurrentArea;
            mOrbs.Clear();

            for (int i = 0; i < mConfiguration.NumberOfOrbs; i++)
            {
                SkyfishBossExplosiveProjectile orb = SkyfishBossExplosiveProjectile.Create(transform.position, area, mOwner);
                orb.Removed += OnOrbRemoved;
                mOrbs.Add(new KeyValuePair<SkyfishBossExplosiveProjectile, float>(orb, 2f * Mathf.PI * i / mConfiguration.NumberOfOrbs));

                if (ProjectileCreated != null)
                {
                    ProjectileCreated(orb);
                }
            }

            mElapsed = 0f;
            mRotation = 0f;
            mTimeToNextShot = mConfiguration.TimeToGoToClockPosition + mConfiguration.TimeToShootAfterFormation;
            mIsConjuring = true;
        }

        private void Update()
        {
            if (!mIsConjuring || mPausableBehaviour.IsPaused)
            {
                return;
            }

            if (mOrbs.Count == 0)
            {
                FinishShooting();
                return;
            }

            mElapsed += Time.deltaTime;
            // A quarter turn every TimeToRotateAQuadrant seconds.
            mRotation += Mathf.PI / 2f * Time.deltaTime / mConfiguration.TimeToRotateAQuadrant;

            // The orbs move out from the barrel to the full radius over TimeToGoToClockPosition.
            float radius = mConfiguration.BarrelRadius * Mathf.Clamp01(mElapsed / mConfiguration.TimeToGoToClockPosition);
            foreach (var orb in mOrbs)
            {
                float angle = orb.Value + mRotation;
                orb.Key.transform.position = transform.position + new Vector3(Mathf.Cos(angle), 0f, Mathf.Sin(angle)) * radius;
            }

            if (mElapsed >= mTimeToNextShot)
            {
                ShootNextOrb();
            }
        }

        private void ShootNextOrb()
        {
            SkyfishBossExplosiveProjectile orb = mOrbs[0].Key;
            mOrbs.RemoveAt(0);
            orb.Removed -= OnOrbRemoved;

            orb.ShootToDestination(mConfiguration.ProjectileVelocity, MainCharacter.Instance.Position, mConfiguration.Damage, mConfiguration.ExplosionRadius);
            mTimeToNextShot += mConfiguration.TimeToShootAfterShot;

            if (mOrbs.Count == 0)
            {
                FinishShooting();
            }
        }

        /// <summary>
        /// An orb that explodes before it is shot (it ran into something) leaves the formation.
        /// </summary>
        private void OnOrbRemoved(BaseProjectile projectile)
        {
            projectile.Removed -= OnOrbRemoved;
            mOrbs.RemoveAll(orb => orb.Key == projectile);
        }

        private void FinishShooting()
        {
            mIsConjuring = false;

            if (FinishedShooting != null)
            {
                FinishedShooting(this);
            }
        }
    }
}
