/*
 * Holds shared constant values for the utilities: path separators and folder names, time scales,
 * scene object names, Android package names and profile link formats for the social helpers, and
 * the characters allowed in message input. The static constructor fills the two character
 * properties once, by parsing one-character strings into char fields.
 */
using System;
using UnityEngine;

namespace peldador 
{
	namespace Utils 
	{
		internal static class Constants 
		{
			
			/// <summary>
			/// Asset paths use the backslash, while resource paths use the forward slash on the
			/// next line.
			/// </summary>
			internal const string ASSET_DIRECTORY_SEPARATOR = "\\";
			internal const string RESOURCE_DIRECTORY_SEPARATOR = "/";

			/// <summary>
			/// Takes the name and then the extension, so "level" with "asset" gives "level.asset".
			/// </summary>
			internal const string FILE_NAME_WITH_EXTENSION_FORMAT = "{0}.{1}";
			internal const string DOT = ".";

			internal const string ASSETS_FOLDER_NAME = "Assets";
			internal const string RESOURCES_FOLDER_NAME = "Resources";

			internal const string CLEAR_ARRAY_TITLE = "Clear array";
			internal const string ARRAY_PROPERTY_PATH = "Array";

			/// <summary>
			/// Zero stops anything driven by scaled time, and one is normal speed.
			/// </summary>
			internal const float PAUSED_TIME_SCALE = 0.0f;
			internal const float NORMAL_TIME_SCALE = 1.0f;

			internal const string SCHEDULER_OBJECT_NAME = "GameScheduler";

			internal const string NEXT_FRAME_SCHEDULER_NAME = "NextFrameScheduler";
			internal const string MENU_MANAGER_OBJECT_NAME = "MenuManager";
			internal const uint INFINITY_NUMBER_OF_TIMES_TO_CALL = 0;

			internal const string ASSET_FILE_NAME_FORMAT = "asset";

			internal const int LEFT_MOUSE_BUTTON_INDEX = 0;

			internal const string LOCALE_FOLDER_NAME = "Locale";

			internal const string UNITY_3D_PACKAGE_IDENTIFIER = "com.unity3d.player.UnityPlayer";
			/// <summary>
			/// Each social service has an app link format, tried when its package is installed, and
			/// a web format used otherwise. ApplicationExtensions.MakeExternalIntent chooses
			/// between them.
			/// </summary>
			internal const string FACEBOOK_PROFILE_INTENT_FORMAT = "fb://profile/{0}";
			internal const string FACEBOOK_PROFILE_URL_FORMAT = "http://www.facebook.com/{0}";
			internal const string FACEBOOK_PACKAGE_IDENTIFIER = "com.facebook.katana";

			internal const string TWITTER_PROFILE_INTENT_FORMAT = "twitter://user?screen_name={0}";
			internal const string TWITTER_PROFILE_URL_FORMAT = "https://twitter.com/#!/{0}";
			internal const string TWITTER_PACKAGE_IDENTIFIER = "com.twitter.android";

			/// <summary>
			/// Compared against the upper-cased device model in
			/// ApplicationExtensions.IsAmazonDevice.
			/// </summary>
			internal const string AMAZON_IDENTIFIER_STRING = "AMAZON";

			#region Message Input Constants

			internal const string LOWER_CASE_NORMAL_CHARACTERS = "abcdefghijklmnopqrstuvwxyzß";
            internal const string UPPER_CASE_NORMAL_CHARACTERS = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            internal const string LOWER_CASE_ACCENTUADED_CHARACTERS = "äàáâãçéêíöóôõüúñ";
            internal const string UPPER_CASE_ACCENTUADED_CHARACTERS = "ÄÀÁÂÃÇÉÊÍÖÓÔÕÜÚ";
            internal const string SPACE_ACCENTS_SYMBOLS_AND_MARKS = " !\'(),-.:;?¿¡\\/$";
            internal const string NUMBERS = "0123456789";

            /// <summary>
            /// Every part is const, so the joining happens at compile time, and the result holds
            /// each allowed character of the sets above.
            /// </summary>
            internal const string CHARACTERS_STRING = LOWER_CASE_NORMAL_CHARACTERS+
            										UPPER_CASE_NORMAL_CHARACTERS+ 
            										LOWER_CASE_ACCENTUADED_CHARACTERS+ 
            										UPPER_CASE_ACCENTUADED_CHARACTERS+ 
            										SPACE_ACCENTS_SYMBOLS_AND_MARKS+ 
            										NUMBERS;

            #endregion

            /// <summary>
            /// Parsing a one-character string succeeds, so after the static constructor these
            /// fields hold the newline and space characters. It runs before NewLine or Blank is
            /// first read.
            /// </summary>
            static char _sNewLine;
            internal static char NewLine 
            {
            	get 
				{
					return _sNewLine;
				} 
			}

            static char _sBlank;
            internal static char Blank 
            {
            	get 
				{
					return _sBlank;
				}
			}

			static Constants() 
            {
                char.TryParse("\n", out _sNewLine);
				char.TryParse(" ", out _sBlank);
            }

		}
	}
}
