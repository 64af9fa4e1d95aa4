/*
 * A boss fight level whose intro camera animation uses the shaman boss camera size instead of the
 * serialized one.
 */
namespace peldador.Skyfish.LevelManagement
{
    public class ShamanBossfightLevel : BossfightLevel
    {
        protected override float GetCameraOrthoSize()
        {
            return Constants.SHAMAN_BOSS_FIGHT_CAMERA_ORTOGRAPHIC_SIZE;
        }
    }
}
