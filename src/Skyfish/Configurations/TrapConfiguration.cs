/*
 * Trap settings, holding only the damage value it deals.
 */
namespace peldador.Skyfish.Configurations {
    public class TrapConfiguration {
        public int Damage { get; set; }
    }
}
