/*
 * A SlimeEnemy whose Size is Big, described for pooling by its prefab path.
 */
namespace peldador.Skyfish.Characters.Enemies
{
    [Utils.PoolElementDescriptor("Prefabs/Enemies/SlimeBig", 2, null)]
    public class BigSlimeEnemy : SlimeEnemy
    {
        public BigSlimeEnemy() { }

        protected override SlimeSizes Size { get { return SlimeSizes.Big; } }
    }
}
