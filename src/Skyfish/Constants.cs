/*
 * Gathers game-wide constants: paywall position, screen and camera sizes, shake ranges, poison and
 * loading times, achievement thresholds, dialog name lists per world, and nested layer, scene and
 * tag names. The static readonly dictionaries lock only the reference, so any caller can still
 * change their contents at run time.
 */
using peldador.Skyfish.LevelManagement;
using peldador.Skyfish.GamingSocialNetwork;
using System.Collections.Generic;

namespace peldador.Skyfish {
    public static class Constants {
        public const int PAYWALL_WORLD = 2;

        public const int PAYWALL_LEVEL = 4;

        /// <summary>
        /// Stored already squared: 0.0225 is 0.15 × 0.15.
        /// </summary>
        public const float SQUARED_DEADZONE_VALUE = 0.0225F;

        public const int GAME_WIDTH = 1920;

        public const int GAME_HEIGHT = 1080;

        /// <summary>
        /// Half of GAME_HEIGHT, because Unity's orthographic size measures half the view height:
        /// 1080 / 2 = 540.
        /// </summary>
        public const float GAME_ORTOGRAPHIC_SIZE = 540.0F;

        /// <summary>
        /// 1280 × 720 has the same 16:9 ratio as GAME_WIDTH × GAME_HEIGHT.
        /// </summary>
        public const float BASE_WIDTH = 1280.0F;

        public const float BASE_HEIGHT = 720.0F;

        public const float DEFAULT_COLLIDER_Z_DIMENSION = 50.0F;

        public const float CAMERA_Y_DISTORTION = 1.414F;

        /// <summary>
        /// Each shake setting comes as a minimum and maximum pair: 4 to 6 normally, 5 to 10 when
        /// taking damage, and 5 to 30 for bosses.
        /// </summary>
        public const float MINIMUM_SHAKE_MOVE = 4.0F;

        public const float MAXIMUM_SHAKE_MOVE = 6.0F;

        public const float MINIMUM_SHAKE_MOVE_TAKING_DMG = 5.0F;

        public const float MAXIMUM_SHAKE_MOVE_TAKING_DMG = 10.0F;

        public const float MININUM_SHAKE_MOVE_BOSS = 5.0F;

        public const float MAXIMUM_SHAKE_MOVE_BOSS = 30.0F;

        public const float SHAKE_DURATION = 0.3F;

        public const int SHAKE_MOVES = 10;

        public const int SHAKE_MOVES_BOSS = 30;

        public const float ENEMY_POISON_DURATION = 4.0F;

        public const float GROUND_POISON_DURATION = 1.0F;

        public const float LOADING_FORCED_TIME = 2.0F;

        public const float NORMAL_CAMERA_ORTOGRAPHIC_SIZE = 400.0F;

        public const float GENERIC_BOSS_FIGHT_CAMERA_ORTOGRAPHIC_SIZE = 500.0F;

        public const float SHAMAN_BOSS_FIGHT_CAMERA_ORTOGRAPHIC_SIZE = 550.0F;

        /// <summary>
        /// Matches the highest world key used in WHALE_DIALOGS_FOR_WORLDS and in the achievement
        /// dictionaries below.
        /// </summary>
        public const int LAST_CAMPAIGN_INDEX = 3;

        public static readonly LevelIdentification INITIAL_UNLOCKED_LEVEL = new LevelIdentification(1, 1);

        /// <summary>
        /// Array lengths differ: world 2 has two entries, while worlds 1 and 3 have three.
        /// </summary>
        public static readonly Dictionary<int, string[]> WHALE_DIALOGS_FOR_WORLDS = new Dictionary<int, string[]>() {
            {
                1, new[] {
                    "DIALOG_CHAPTER_1_1", "DIALOG_CHAPTER_1_2", "DIALOG_CHAPTER_1_3"
                }
            }, {
                2, new[] {
                    "DIALOG_CHAPTER_2_1", "DIALOG_CHAPTER_2_2"
                }
            }, {
                3, new[] {
                    "DIALOG_CHAPTER_3_1", "DIALOG_CHAPTER_3_2", "DIALOG_CHAPTER_3_3"
                }
            }
        };

        public const string CRESCENT_MOON_MORE_GAMES_URL = "http://publisher.example/catalog";

        public const int ACHIEVEMENT_HOOK_PULL_QUANTITY = 100;

        public const int ACHIEVEMENT_HATCH_TRAVEL_QUANTITY = 100;

        public const int ACHIEVEMENT_TRAP_KILLS_QUANTITY = 30;

        /// <summary>
        /// Key 1 reads a const declared further down. Consts are fixed at compile time, so the
        /// entry is 15 despite the order.
        /// </summary>
        public static readonly Dictionary<int, int> ACHIEVEMENT_CAMPAIGN_KILLS = new Dictionary<int, int>() {
            {
                1, ACHIEVEMENT_UNHARMED_LEVEL_FINISH_QUANTITY
            }, {
                2, 20
            }, {
                3, 25
            }
        };

        public const int ACHIEVEMENT_CAMPAIGN_KILLS_NUMBER_OF_ENEMIES = 3;
        
        /// <summary>
        /// Uses the same keys 1 to 3 as ACHIEVEMENT_CAMPAIGN_KILLS.
        /// </summary>
        public static readonly Dictionary<int, Achievements> ACHIEVEMENT_CAMPAIGN_KILLS_IDS = new Dictionary<int, Achievements>() {
            {
                1, Achievements.Achievement17
            }, {
                2, Achievements.Achievement18
            }, {
                3, Achievements.Achievement19
            }
        };

        public const int ACHIEVEMENT_UNHARMED_LEVEL_FINISH_QUANTITY = 15;

        /// <summary>
        /// Unity layer indices run from 0 to 31, so SCENE = 31 is the last available layer.
        /// </summary>
        public static class LayerNumbers {
            public const int WATER = 4;
            public const int ALLIED_WEAPON = 10;
            public const int HOOK = 12;

            public const int ALLIED_WEAPON_SCENE = 13;

            public const int TILEMAP = 17;

            public const int MAIN_CHAR_SCENE = 18;
            public const int TRAP_PROJECTILE = 20;

            public const int PROJECTILE_SCENE = 24;

            public const int SCENE = 31;
        }

        public static class SceneNames {
            public const string START = "StartScene";
            public const string CINEMATICS = "Cinematics";
            public const string MAIN_MENU = "MainMenu";
            public const string CREDITS = "Credits";
        }

        public static class Tags {
            public const string ProjectileImmune = "ProjectileImmune";
        }
    }
}
