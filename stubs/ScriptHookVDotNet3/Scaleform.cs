// Stand-in of the game's script API (ScriptHookVDotNet v3): a scaleform movie, driven through
// the same natives that the project calls by hand, so that its method calls are printed.
using GTA.Math;
using GTA.Native;

namespace GTA
{
    /// <summary>
    /// Unlike the library's Scaleform, this class does not implement IDisposable, so it cannot be
    /// used in a using statement. Dispose here is only an ordinary method.
    /// </summary>
    public sealed class Scaleform
    {
        public Scaleform(string scaleformID)
        {
            Handle = Function.Call<int>(Hash.REQUEST_SCALEFORM_MOVIE, scaleformID);
        }

        public int Handle { get; }
        public bool IsLoaded => Function.Call<bool>(Hash.HAS_SCALEFORM_MOVIE_LOADED, Handle);

        public void CallFunction(string function, params object[] arguments)
        {
            Function.Call(Hash.BEGIN_SCALEFORM_MOVIE_METHOD, Handle, function);
            foreach (object arg in arguments)
            {
                switch (arg)
                {
                    case int i: Function.Call(Hash.SCALEFORM_MOVIE_METHOD_ADD_PARAM_INT, i); break;
                    case float f: Function.Call(Hash.SCALEFORM_MOVIE_METHOD_ADD_PARAM_FLOAT, f); break;
                    case double d: Function.Call(Hash.SCALEFORM_MOVIE_METHOD_ADD_PARAM_FLOAT, (float)d); break;
                    case bool b: Function.Call(Hash.SCALEFORM_MOVIE_METHOD_ADD_PARAM_BOOL, b); break;
                    default: Function.Call(Hash.SCALEFORM_MOVIE_METHOD_ADD_PARAM_TEXTURE_NAME_STRING, arg?.ToString() ?? ""); break;
                }
            }
            Function.Call(Hash.END_SCALEFORM_MOVIE_METHOD);
        }

        public void Render3D(Vector3 position, Vector3 rotation, Vector3 scale) => Function.Call(Hash.DRAW_SCALEFORM_MOVIE_3D, Handle, position.X, position.Y, position.Z, rotation.X, rotation.Y, rotation.Z, 2f, 2f, 1f, scale.X, scale.Y, scale.Z, 2);

        public void Dispose()
        {
            int handle = Handle;
            unsafe { Function.Call(Hash.SET_SCALEFORM_MOVIE_AS_NO_LONGER_NEEDED, &handle); }
        }

        public void Render2D() => Function.Call(Hash.DRAW_SCALEFORM_MOVIE_FULLSCREEN, Handle, 255, 255, 255, 255, 0);
    }
}
