// Stand-in for UnityEngine.LayerMask (the Unity engine is not on this machine): the layer name lookups
// the game's scripts use, over a fixed table standing in for the project's layer settings. Unity's
// built-in names for 0-5; the game's layers from Skyfish/Constants.cs (LayerNumbers) and the names its
// code compares with ("Scene", "BoxTilemap", "EnemiesScene"). The game names no number for
// "EnemiesScene": 19 is this stand-in's choice. Unnamed layers give "".
namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly string[] s_Names = new string[32];

        static LayerMask()
        {
            s_Names[0] = "Default";
            s_Names[1] = "TransparentFX";
            s_Names[2] = "Ignore Raycast";
            s_Names[4] = "Water";
            s_Names[5] = "UI";
            s_Names[10] = "AlliedWeapon";
            s_Names[12] = "Hook";
            s_Names[13] = "AlliedWeaponScene";
            s_Names[17] = "BoxTilemap";
            s_Names[18] = "MainCharScene";
            s_Names[19] = "EnemiesScene";
            s_Names[20] = "TrapProjectile";
            s_Names[24] = "ProjectileScene";
            s_Names[31] = "Scene";
        }

        public static string LayerToName(int layer) =>
            layer >= 0 && layer < 32 ? s_Names[layer] ?? "" : "";

        // -1 for a name no layer has.
        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < 32; i++)
                if (s_Names[i] != null && s_Names[i] == layerName) return i;
            return -1;
        }
    }
}
