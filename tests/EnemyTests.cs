using System;
using peldador.Skyfish.Characters;
using peldador.Skyfish.Characters.Enemies;
using UnityEngine;
using Xunit;
using Assert = Xunit.Assert;

namespace Tests
{
    /// <summary>The enemies in a level: patrol, chase and attack, each kind's own move, death.</summary>
    public class EnemyTests
    {
        /// <summary>Loads a level whose scene holds the hero and one enemy of the kind, placed at an offset from the hero's spawn point.</summary>
        private static T Place<T>(Vector3 offset, Action<GameObject> parts = null, int frames = 5) where T : BaseEnemy
        {
            T enemy = null;
            LevelScene.Load("1_1", scene => {
                var gameObject = new GameObject(typeof(T).Name);
                gameObject.SetActive(false);
                enemy = Player.EnemyPrefabs.Enemy<T>(gameObject);
                parts?.Invoke(gameObject);
                gameObject.transform.position = LevelScene.MainSpawn + offset;
                gameObject.SetActive(true);
            }, frames);
            return enemy;
        }

        /// <summary>An animation event of the enemy's clip, as the animator sends it to the animated child.</summary>
        private static void Event(BaseEnemy enemy, string name) => enemy.transform.Find("Body").gameObject.SendMessage(name);

        private static float Distance(Component a, Component b) => (a.transform.position - b.transform.position).magnitude;

        [Fact]
        public void AMeleeFishChasesTheHeroAndItsAttackHurtsHim()
        {
            int exceptions = Debug.Exceptions.Count;
            var fish = Place<SimpleFishEnemy>(new Vector3(400f, 0f, 0f));
            MainCharacter hero = MainCharacter.Instance;
            float start = Distance(fish, hero);
            Engine.Run(20);
            Assert.True(Distance(fish, hero) < start);
            Engine.Run(100);
            Assert.Equal("Attacking", fish.StateMachine.CurrentState);
            Event(fish, "OnAttack");
            Assert.Equal(3, hero.CurrentLife);
            Event(fish, "OnEndAttack");
            Assert.Equal("Idle", fish.StateMachine.CurrentState);
            Assert.Equal(exceptions, Debug.Exceptions.Count);
            LevelScene.Leave();
        }
    }
}
