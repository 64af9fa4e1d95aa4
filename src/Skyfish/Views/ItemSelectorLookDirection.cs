namespace peldador.Skyfish.Views {
    /// <summary>
    /// Side the flying selector faces when it stops on an item.
    /// </summary>
    public enum ItemSelectorLookDirection {
        Left,
        Right
    }
}
