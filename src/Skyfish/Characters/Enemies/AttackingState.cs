namespace peldador.Skyfish.Characters.Enemies
{
    /// <summary>
    /// Phase of an enemy attack, in the order BaseEnemy goes through them.
    /// </summary>
    public enum AttackingState
    {
        PreDelay,
        Threatening,
        Attacking,
        PosAttack,
        PosDelay
    }
}
