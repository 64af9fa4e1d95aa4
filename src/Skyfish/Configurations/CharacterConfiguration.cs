/*
 * Base settings shared by characters, carrying only their knockback settings.
 */
namespace peldador.Skyfish.Configurations {
    public class CharacterConfiguration {
        public KnockbackConfiguration KnockbackConfiguration { get; set; }
    }
}
