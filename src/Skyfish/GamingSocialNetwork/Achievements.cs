/*
 * Twenty achievement keys. SocialNetwork sends each member's name as its platform id through
 * ToString, so renaming a member changes the id that is reported, while reordering members changes
 * only their int values.
 */
namespace peldador.Skyfish.GamingSocialNetwork
{
    /// <summary>
    /// Achievements reported through SocialNetwork.
    /// </summary>
    public enum Achievements
    {
        Achievement01,
        Achievement02,
        Achievement03,
        Achievement04,
        Achievement05,
        Achievement06,
        Achievement07,
        Achievement08,
        Achievement09,
        Achievement10,
        Achievement11,
        Achievement12,
        Achievement13,
        Achievement14,
        Achievement15,
        Achievement16,
        Achievement17,
        Achievement18,
        Achievement19,
        Achievement20
    }
}
