namespace peldador.Skyfish.Snapshots
{
    /// <summary>
    /// One piece of saved state in a Snapshot; Recover puts it back.
    /// </summary>
    public interface ISnapshotModule
    {
        void Recover();
    }
}
