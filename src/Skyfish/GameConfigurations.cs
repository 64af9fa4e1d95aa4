namespace peldador.Skyfish
{
    /// <summary>
    /// Switches over the whole game that are not part of any character's configuration. By
    /// default every switch is off.
    /// </summary>
    public class GameConfigurations
    {
        private static GameConfigurations _sInstance;

        public static GameConfigurations Instance
        {
            get
            {
                if (_sInstance == null)
                {
                    _sInstance = new GameConfigurations();
                }

                return _sInstance;
            }
        }

        /// <summary>
        /// When on, hits on the hero still knock back and flash but take no life.
        /// </summary>
        public bool IsPlayerInvulnerable { get; set; }
    }
}
