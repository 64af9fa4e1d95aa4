namespace peldador.Skyfish
{
    /// <summary>
    /// Which cinematic the Cinematics scene plays; passed as LoadingManager's custom parameter.
    /// </summary>
    public enum CutsceneType
    {
        Intro,
        Final
    }
}
