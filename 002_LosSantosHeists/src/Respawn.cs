using GTA;
using GTA.Native;

namespace LosSantosHeists
{
    /// <summary>
    /// Wrappers over the game's death-and-restart natives: where the player comes back after
    /// dying, how the restart is shown, and stopping the game's own scripts that get in the way.
    /// </summary>
    public class Respawn
    {
        /// <summary>
        /// A respawn point: X, Y, Z and the heading in W.
        /// </summary>
        public struct Vector4
        {
            public float X;
            public float Y;
            public float Z;
            public float W;

            public Vector4(float x, float y, float z, float w)
            {
                X = x;
                Y = y;
                Z = z;
                W = w;
            }
        }

        /// <summary>
        /// true is the game's own restart: the screen fades out after death or arrest and back in
        /// at the restart point. false, used in freemode, leaves the fades out; the game still
        /// brings the player back, at the point set by _SET_PLAYER_SPAWN if there is one.
        /// </summary>
        public static void SetRespawnStat(bool toggle)
        {
            Function.Call((Hash)0x4A18E01DF2C87B86, toggle); // SET_FADE_OUT_AFTER_DEATH
            Function.Call((Hash)0x1E0B4DC0D990A4E7, toggle); // SET_FADE_OUT_AFTER_ARREST
            Function.Call((Hash)0xDA66D2796BA33F12, toggle); // SET_FADE_IN_AFTER_DEATH_ARREST
        }

        public static void TerminateAllScriptsWithThisName(string name)
        {
            Function.Call((Hash)0x9DC711BC69C548DF, name); // TERMINATE_ALL_SCRIPTS_WITH_THIS_NAME
        }

        /// <summary>
        /// The player comes back here after dying, instead of at a hospital, until it is cleared.
        /// </summary>
        public static void _SET_PLAYER_SPAWN(Vector4 spawn)
        {
            Function.Call((Hash)0x706B5EDCAA7FA663, spawn.X, spawn.Y, spawn.Z, spawn.W); // SET_RESTART_COORD_OVERRIDE
        }

        public static void _CLEAR_PLAYER_SPAWN()
        {
            Function.Call((Hash)0xA2716D40842EAF79); // CLEAR_RESTART_COORD_OVERRIDE
        }
    }
}
