/*
 * Opens a Facebook profile in the app when it is installed, or in the browser otherwise, by
 * filling both profile formats from Constants with the same id.
 */
using UnityEngine;

namespace peldador.Utils 
{
    public static class FacebookExtensions 
    {
        public static void OpenProfilePage(string profileId) 
        {
            ApplicationExtensions.MakeExternalIntent(Constants.FACEBOOK_PACKAGE_IDENTIFIER, string.Format(Constants.FACEBOOK_PROFILE_INTENT_FORMAT, profileId), 
                                                                                    string.Format(Constants.FACEBOOK_PROFILE_URL_FORMAT, profileId));
        }

    }
}
