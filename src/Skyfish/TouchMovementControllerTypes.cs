namespace peldador.Skyfish
{
    /// <summary>
    /// Movement control scheme, saved as an int. SettingsView cycles through the values from 0 to
    /// the last one and indexes its joystick sprites with them, so they must stay contiguous.
    /// </summary>
    public enum TouchMovementControllerTypes
    {
        Fixed = 0,
        Free = 1,
        DPad = 2,
        Gamepad = 3
    }
}
