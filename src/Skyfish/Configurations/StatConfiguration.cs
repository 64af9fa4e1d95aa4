/*
 * Wraps a delegate that edits a StatChanger; ChangeStats runs it on the given instance.
 */
namespace peldador.Skyfish.Configurations {
    public class StatConfiguration {
        public delegate void StatConfigurationHandler(StatChanger statChanger);

        private StatConfigurationHandler mStatConfigurationHandler;
    
        public StatConfiguration(StatConfigurationHandler statConfigurationHandler) {
            mStatConfigurationHandler = statConfigurationHandler;
        }

        /// <summary>
        /// A null handler given to the constructor surfaces here as a NullReferenceException.
        /// </summary>
        public void ChangeStats(StatChanger statChanger) {
            mStatConfigurationHandler(statChanger);
        }
    }
}
