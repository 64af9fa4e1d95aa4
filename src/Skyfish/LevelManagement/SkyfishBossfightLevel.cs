/*
 * The final boss fight level. It ends without the white fade and loads the "Cinematics" scene with
 * CutsceneType.Final as its parameter, instead of returning to level select.
 */
using peldador.Skyfish.Characters.Bosses;

namespace peldador.Skyfish.LevelManagement
{
    public class SkyfishBossfightLevel : BossfightLevel
    {
        protected override void OnFinishedDyingAnimation(BaseBoss boss)
        {
            CommemorateLevelEnd(this.HasBeatenThisLevelNow, false);
        }

        protected override string GetNextScene()
        {
            return "Cinematics";
        }

        protected override object GetNextSceneParameters()
        {
            return CutsceneType.Final;
        }
    }
}
