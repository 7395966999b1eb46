using GTA;
using GTA.Math;
using GTA.Native;

namespace LanviTec.Heists
{
    public class GRAPHICS
    {
        /// <summary>
        /// Thin wrappers over the natives of the same name; they add no checks, so a zero or
        /// invalid handle goes straight to the game.
        /// </summary>
        public static int START_PARTICLE_FX_LOOPED_AT_COORD(string effectname, float xPos, float yPos, float zPos, float xRot, float yRot, float zRot, float scale, float xAxis, float yAxis, float zAxis)
        {
            int value = 0;
            value = Function.Call<int>(Hash.START_PARTICLE_FX_LOOPED_AT_COORD, effectname, xPos, yPos, zPos, xRot, yRot, zRot, scale, xAxis, yAxis, zAxis);
            return value;
        }

        public static int REQUEST_SCALEFORM_MOVIE(string id)
        {
            int v_1 = Function.Call<int>(Hash.REQUEST_SCALEFORM_MOVIE, id);
            return v_1;
        }

        public static int REQUEST_SCALEFORM_MOVIE_WITH_IGNORE_SUPER_WIDESCREEN(string id)
        {
            int v_1 = Function.Call<int>(Hash.REQUEST_SCALEFORM_MOVIE_WITH_IGNORE_SUPER_WIDESCREEN, id);
            return v_1;
        }

        public static bool HAS_SCALEFORM_MOVIE_LOADED(int handle)
        {
            int v_0 = handle;
            return Function.Call<bool>(Hash.HAS_SCALEFORM_MOVIE_LOADED, v_0);
        }

        public static unsafe void SET_SCALEFORM_MOVIE_AS_NO_LONGER_NEEDED(int handle)
        {
            int v_0 = handle;
            // The native receives a pointer to a local copy, so zeroing it afterwards leaves the
            // caller's handle unchanged.
            Function.Call(Hash.SET_SCALEFORM_MOVIE_AS_NO_LONGER_NEEDED, (void*)&v_0);
            v_0 = 0;
        }

        /// <summary>
        /// Returns the component id it was given, not the native's result.
        /// </summary>
        public static int REMOVE_SCALEFORM_SCRIPT_HUD_MOVIE(int hudComponent)
        {
            int v_0 = hudComponent;
            hudComponent = Function.Call<int>(Hash.REMOVE_SCALEFORM_SCRIPT_HUD_MOVIE, v_0);
            return v_0;
        }
    }
}
