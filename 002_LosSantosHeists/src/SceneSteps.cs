using GTA;
using GTA.Math;
using GTA.Native;
using GTA.UI;

namespace LosSantosHeists
{
    /// <summary>
    /// What the per-tick prop sequences (keypad, plasma cutter, container lock, trolleys) share:
    /// the Context prompt at a prop, walking the player to where a clip starts, spawning the
    /// scene's props, starting a synchronized scene at a prop, and telling when it has played out.
    /// </summary>
    internal static class SceneSteps
    {
        /// <summary>
        /// While the player is within 1.5 m of the place, shows the help text; true on the tick
        /// Context is pressed there.
        /// </summary>
        public static bool Prompted(Vector3 at, string help)
        {
            if (Game.Player.Character.Position.DistanceTo(at) >= 1.5f)
            {
                return false;
            }

            Screen.ShowHelpTextThisFrame(help);
            return Game.IsControlJustPressed(GTA.Control.Context);
        }

        /// <summary>
        /// Slides the player to where the clip starts, relative to the anchor's position and
        /// rotation. The game answers a zero offset for a dictionary it has not loaded; the player
        /// then stays where they are.
        /// </summary>
        public static void SlideToStart(Entity anchor, string dict, string clip)
        {
            Vector3 p = anchor.Position, r = anchor.Rotation;
            Vector3 start = Function.Call<Vector3>(Hash.GET_ANIM_INITIAL_OFFSET_POSITION, dict, clip, p.X, p.Y, p.Z, r.X, r.Y, r.Z, 0f, 2);
            Vector3 startRot = Function.Call<Vector3>(Hash.GET_ANIM_INITIAL_OFFSET_ROTATION, dict, clip, p.X, p.Y, p.Z, r.X, r.Y, r.Z, 0f, 2);

            if (start != Vector3.Zero)
            {
                Game.Player.Character.Task.SlideTo(start, startRot.Z);
            }
        }

        /// <summary>
        /// Starts a scene at the anchor's position and rotation: the player plays clip, and each
        /// prop plays its own clip from the same dictionary. Props are spawned hidden by the
        /// callers and shown here, once their clip is bound, so they never pop up at the origin.
        /// Returns the scene id.
        /// </summary>
        public static int Start(Entity anchor, string dict, string clip, bool looped, params (Entity prop, string clip)[] props)
        {
            LosSantosHeists.LoadDict(dict);
            Vector3 p = anchor.Position, r = anchor.Rotation;
            int scene = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, p.X, p.Y, p.Z, r.X, r.Y, r.Z);
            Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, scene, dict, clip, 4.0f, -4.0f, 3341, 16, 1148846080, 0);

            foreach ((Entity prop, string propClip) in props)
            {
                if (prop != null)
                {
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, prop, scene, propClip, dict, 1f, -1f, 0, 1148846080);
                    prop.IsVisible = true;
                }
            }

            Function.Call(Hash.SET_SYNCHRONIZED_SCENE_LOOPED, scene, looped);
            return scene;
        }

        /// <summary>
        /// Spawns a prop for a scene at the given place, hidden and without collision until Start
        /// binds its clip, so it can't push the player before the scene uses it.
        /// </summary>
        public static Prop HiddenProp(string model, Vector3 position)
        {
            Prop prop = World.CreateProp(LosSantosHeists.RequestModel(model), position, false, false);
            prop.IsVisible = false;
            prop.IsCollisionEnabled = false;
            return prop;
        }

        /// <summary>
        /// A scene has played out once its phase reaches the end, or once the deadline (game time
        /// in ms) has passed, whichever comes first. The deadline keeps a step from waiting forever
        /// on a scene the game never started.
        /// </summary>
        public static bool Ended(int scene, int deadline)
        {
            return Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, scene) > 0.99f || Game.GameTime > deadline;
        }
    }
}
