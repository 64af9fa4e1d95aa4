/*
 * Holds the campaign id and level-select container that LevelSelectHUDView casts its data pack to.
 * Both values are fixed in the constructor and only exposed through getters.
 */
using peldador.Skyfish.Views.LevelSelect;

namespace peldador.Skyfish.Views.LayerSystemViews
{
    public class LevelSelectHUDViewDatapack
    {
        private int _mCampaignId;
        private ILevelSelectContainer _mLevelSelectContainer;

        public LevelSelectHUDViewDatapack(int campaignId, ILevelSelectContainer levelSelectContainer)
        {
            _mCampaignId = campaignId;
            _mLevelSelectContainer = levelSelectContainer;
        }

        public int CampaignId
        {
            get
            {
                return _mCampaignId;
            }
        }

        public ILevelSelectContainer LevelSelectContainer
        {
            get
            {
                return _mLevelSelectContainer;
            }
        }
    }
}
