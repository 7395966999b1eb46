/*
 * Thin static wrappers that pass their arguments straight to game natives through Function.Call
 * and hand back the native's result. They cover starting a looped particle effect at a coordinate,
 * requesting a scaleform movie with or without the super-widescreen option, checking whether it
 * has loaded, and releasing it or a script HUD movie.
 */
using GTA;
using GTA.Math;
using GTA.Native;

namespace LanviTec.Heists
{
    public class GRAPHICS
    {
        /// <summary>
        /// The int returned is whatever the native gives back for the started effect; all eleven
        /// arguments pass through unchanged and in the same order.
        /// </summary>
        public static int START_PARTICLE_FX_LOOPED_AT_COORD(string effectname, float xPos, float yPos, float zPos, float xRot, float yRot, float zRot, float scale, float xAxis, float yAxis, float zAxis)
        {
            return Function.Call<int>(Hash.START_PARTICLE_FX_LOOPED_AT_COORD, effectname, xPos, yPos, zPos, xRot, yRot, zRot, scale, xAxis, yAxis, zAxis);
        }

        public static int REQUEST_SCALEFORM_MOVIE(string id)
        {
            return Function.Call<int>(Hash.REQUEST_SCALEFORM_MOVIE, id);
        }

        public static int REQUEST_SCALEFORM_MOVIE_WITH_IGNORE_SUPER_WIDESCREEN(string id)
        {
            return Function.Call<int>(Hash.REQUEST_SCALEFORM_MOVIE_WITH_IGNORE_SUPER_WIDESCREEN, id);
        }

        public static bool HAS_SCALEFORM_MOVIE_LOADED(int handle)
        {
            return Function.Call<bool>(Hash.HAS_SCALEFORM_MOVIE_LOADED, handle);
        }

        public static unsafe void SET_SCALEFORM_MOVIE_AS_NO_LONGER_NEEDED(int handle)
        {
            // The native receives a pointer to the parameter, a copy, so the caller's handle is
            // unchanged.
            Function.Call(Hash.SET_SCALEFORM_MOVIE_AS_NO_LONGER_NEEDED, (void*)&handle);
        }

        /// <summary>
        /// Returns the argument it was given, not a native result, so the value says nothing about
        /// whether anything was removed.
        /// </summary>
        public static int REMOVE_SCALEFORM_SCRIPT_HUD_MOVIE(int hudComponent)
        {
            Function.Call(Hash.REMOVE_SCALEFORM_SCRIPT_HUD_MOVIE, hudComponent);
            return hudComponent;
        }
    }
}
