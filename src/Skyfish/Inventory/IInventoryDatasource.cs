namespace peldador.Skyfish.Inventory
{
    /// <summary>
    /// Where the selected outfit, fishing rod and hook are kept.
    /// </summary>
    public interface IInventoryDatasource
    {
        MainCharacterSkins SelectedMainCharacterSkin { get; set; }

        FishingRodSkins SelectedFishingRodSkin { get; set; }

        HookSkins SelectedHookSkin { get; set; }
    }
}
