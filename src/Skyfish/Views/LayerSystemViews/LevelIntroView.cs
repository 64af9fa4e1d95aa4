/*
 * Shows a level's name and its chapter's name as a timed intro layer, then removes itself.
 * OnDataPackReceived fills both text meshes from a LevelIdentification, and OnStart schedules
 * Close through GameTimeScheduler. The layer callbacks turn the removal effect into two events:
 * Closed when it starts and ClosedAnimationEnded when it ends.
 */
using UnityEngine;
using peldador.Skyfish.LevelManagement;
using peldador.Utils;
using peldador.Utils.LayerSystem;
using peldador.Utils.Text;
using peldador.tk2d;

namespace peldador.Skyfish.Views.LayerSystemViews
{
    public class LevelIntroView : IInputReceivable 
    {
        private const string CHAPTER_NAME_FORMAT = "CHAPTER_{0}_NAME";

        private const float DISPLAY_TIME = 1.5f;

        public delegate void LevelIntroViewHandler(LevelIntroView levelIntroView);

        public event LevelIntroViewHandler Closed;
        public event LevelIntroViewHandler ClosedAnimationEnded;

        [SerializeField]
        private tk2dTextMesh _levelNameTextMesh;

        [SerializeField]
        private tk2dTextMesh _chapterNameTextMesh;


        public override void OnStart()
        {
            // Close runs from the scheduler rather than from input, with DISPLAY_TIME passed as
            // the delay value.
            GameTimeScheduler.Schedule(GameTimeScheduler.ScheduleType.Normal, () =>
            {
                Close();
            }, 1, DISPLAY_TIME);
        }

        public override void OnDataPackReceived(object dataPack)
        {
            // The data pack must be a LevelIdentification; any other type makes this cast throw.
            LevelIdentification levelIdentification = (LevelIdentification)dataPack;

            string levelNameformat = LocalizationManager.GetText(LocalizationFileName.UI, LocalizationsUINames.LEVEL_NAME_FORMAT);

            // The localized format receives LevelId as its {0} argument.
            string levelName = string.Format(levelNameformat, levelIdentification.LevelId);

            TextMeshFormatter.FormatTextMeshFollowingTemplate(new Tk2dTextMeshContainer(_levelNameTextMesh), levelName);

            // CampaignId 2 gives the key "CHAPTER_2_NAME", which is then looked up in the UI
            // localization file.
            string chapterKey = string.Format(CHAPTER_NAME_FORMAT, levelIdentification.CampaignId);
            string chapterName = LocalizationManager.GetText(LocalizationFileName.UI, chapterKey);

            TextMeshFormatter.FormatTextMeshFollowingTemplate(new Tk2dTextMeshContainer(_chapterNameTextMesh), chapterName);
        }

        public override void OnLayerEffectStarted(bool removing)
        {
            // An adding effect (removing false) raises nothing; only removal raises Closed.
            if (removing && Closed != null)
            {
                Closed(this);
            }
        }

        public override void OnLayerEffectFinished(bool removing)
        {
            if (removing && ClosedAnimationEnded != null)
            {
                ClosedAnimationEnded(this);
            }
        }

        private void Close()
        {
            LayerManager.Instance.RemoveLayer(gameObject, false, true);
        }
    }
}
