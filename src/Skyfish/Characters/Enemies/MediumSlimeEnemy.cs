/*
 * Medium slime enemy, pooled from its prefab, that only fixes its size for SlimeEnemy.
 */
namespace peldador.Skyfish.Characters.Enemies
{
	[peldador.Utils.PoolElementDescriptor("Prefabs/Enemies/SlimeMedium", 4)]
    public class MediumSlimeEnemy : SlimeEnemy
    {
        protected override SlimeSizes Size { get { return SlimeSizes.Medium; } }
    }
}
