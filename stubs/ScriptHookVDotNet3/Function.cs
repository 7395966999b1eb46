// Stand-in of the game's script API (ScriptHookVDotNet v3): calling the game's natives.
// A call is noted and answers default(T) (an empty string for a string), except for:
// - the natives that tell whether something is loaded, ready or finished: all of it is, at once
//   (a player switch has ended, a cutscene lasts no time, an entity's animation has played out);
// - a synchronized scene's phase, which runs from where the script set it (0 at creation) to 1
//   over 2 s of game time, and wraps while the scene is looped;
// - a scripted conversation, which plays 3 s a line, then ends (the current line is -1 then);
// - a help text's time on screen (END_TEXT_COMMAND_DISPLAY_HELP's duration, see UI.Screen);
// - where an animation starts (at the scene's origin) and an entity's offset, computed;
// - a random number, drawn from the game's chance (Runtime.Chance); the clock, from World.CurrentTimeOfDay;
// - an entity's blip, looked up in the world, and the map's interior at a place or entity;
// - a heli task, which moves the pilot (World.Step), and the cargobob's attach and its check;
// - the requests that hand out a scaleform or scene handle, a camera, a radius blip or a weapon prop;
// - the controls, which answer from the host's input;
// - the int that a movie's method returns: what the player picks there (the input's select N);
// - the player's thrown weapons where they lie, and what a ped sees in front of it: Combat;
// - the text and scaleform natives, which are also printed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GTA.Math;

namespace GTA.Native
{
    public class InputArgument
    {
        internal readonly object Value;

        public InputArgument(object value) { Value = value; }

        public static implicit operator InputArgument(bool value) => new InputArgument(value);
        public static implicit operator InputArgument(int value) => new InputArgument(value);
        public static implicit operator InputArgument(uint value) => new InputArgument(value);
        public static implicit operator InputArgument(long value) => new InputArgument(value);
        public static implicit operator InputArgument(ulong value) => new InputArgument(value);
        public static implicit operator InputArgument(float value) => new InputArgument(value);
        public static implicit operator InputArgument(double value) => new InputArgument((float)value);
        public static implicit operator InputArgument(string value) => new InputArgument(value);
        public static implicit operator InputArgument(Enum value) => new InputArgument(Convert.ToInt64(value));
        public static implicit operator InputArgument(Model value) => new InputArgument(value.Hash);
        public static implicit operator InputArgument(Entity value) => new InputArgument(value?.Handle ?? 0);
        public static implicit operator InputArgument(Player value) => new InputArgument(value?.Handle ?? 0);
        public static implicit operator InputArgument(Blip value) => new InputArgument(value?.Handle ?? 0);
        public static implicit operator InputArgument(Camera value) => new InputArgument(value?.Handle ?? 0);
        public static implicit operator InputArgument(RelationshipGroup value) => new InputArgument(value.Hash);
        public static unsafe implicit operator InputArgument(void* value) => new InputArgument((long)value);

        public override string ToString() => Value is string s ? "\"" + s + "\"" : Value is float f ? f.ToString(CultureInfo.InvariantCulture) : Convert.ToString(Value, CultureInfo.InvariantCulture);
    }

    public class OutputArgument : InputArgument
    {
        public OutputArgument() : base(0) { }
        public T GetResult<T>() => default(T);
    }

    public static class Function
    {
        static int nextHandle = 1;
        static int cutsceneStart;
        /// <summary>Each scene's phase at a game time, and whether it loops.</summary>
        static readonly Dictionary<int, (float phase, int at, bool looped)> scenes = new Dictionary<int, (float, int, bool)>();
        /// <summary>The lines added to the conversation being built; the one playing: its start and its lines.</summary>
        static int linesAdded, conversationStart, conversationLines;
        const int SceneMs = 2000, LineMs = 3000;

        public static void Call(Hash hash, params InputArgument[] arguments) => Call<object>(hash, arguments);

        public static T Call<T>(Hash hash, params InputArgument[] arguments)
        {
            string name = Enum.IsDefined(typeof(Hash), hash) ? hash.ToString() : "0x" + ((ulong)hash).ToString("X16");
            string args = string.Join(", ", arguments.Select(a => a?.ToString() ?? "null"));
            Runtime.TraceLine(name + "(" + args + ")");
            if (IsShown(name) && !(arguments.Length > 1 && arguments[1].Value is string method && method.StartsWith("GET_")))
                Runtime.Show("text", name + " " + string.Join(", ", arguments.Skip(name.Contains("SCALEFORM_MOVIE_METHOD") && !name.Contains("ADD_PARAM") ? 1 : 0).Select(a => a?.ToString())));
            object answer = Answer(hash, arguments) ?? (typeof(T) == typeof(string) ? "" : null);
            return answer is T t ? t : default(T);
        }

        static bool IsShown(string name) =>
            name.StartsWith("BEGIN_TEXT_COMMAND_") || name.StartsWith("ADD_TEXT_COMPONENT_") || name.StartsWith("BEGIN_SCALEFORM_")
            || name.StartsWith("SCALEFORM_MOVIE_METHOD_ADD_PARAM_") || name.StartsWith("CALL_SCALEFORM_MOVIE_METHOD");

        static int Int(InputArgument a) => Convert.ToInt32(a.Value is bool b ? (b ? 1 : 0) : a.Value);
        static float Float(InputArgument a) => Convert.ToSingle(a.Value);
        static Entity EntityOf(InputArgument a) => World.entities.FirstOrDefault(e => e.Handle == Int(a));

        /// <summary>A scene's phase now: 1 for a scene that the stand-in does not know.</summary>
        static float ScenePhase(int scene)
        {
            if (!scenes.TryGetValue(scene, out var s)) return 1f;
            float phase = s.phase + (float)(Runtime.GameTime - s.at) / SceneMs;
            return s.looped ? phase % 1f : System.Math.Min(phase, 1f);
        }

        static void SetScene(int scene, float phase, bool looped) => scenes[scene] = (phase, Runtime.GameTime, looped);

        /// <summary>The line of the conversation that plays now, else -1.</summary>
        static int CurrentLine()
        {
            int line = (Runtime.GameTime - conversationStart) / LineMs;
            return line < conversationLines ? line : -1;
        }

        static object Answer(Hash hash, InputArgument[] a)
        {
            switch (hash)
            {
                case Hash.HAS_SCALEFORM_MOVIE_LOADED:
                case Hash.HAS_STREAMED_TEXTURE_DICT_LOADED:
                case Hash.HAS_ANIM_DICT_LOADED:
                case Hash.HAS_NAMED_PTFX_ASSET_LOADED:
                case Hash.HAS_PTFX_ASSET_LOADED:
                case Hash.IS_SCALEFORM_MOVIE_METHOD_RETURN_VALUE_READY:
                case Hash.HAS_SCALEFORM_SCRIPT_HUD_MOVIE_LOADED:
                case Hash.IS_SCRIPTED_HUD_COMPONENT_ACTIVE:
                case Hash.BEGIN_SCALEFORM_SCRIPT_HUD_MOVIE_METHOD:
                case Hash.HAS_MODEL_LOADED:
                case Hash.REQUEST_SCRIPT_AUDIO_BANK:
                case Hash.REQUEST_MISSION_AUDIO_BANK:
                case Hash.HAS_SOUND_FINISHED:
                case Hash.IS_PEDHEADSHOT_READY:
                case Hash.HAS_ENTITY_ANIM_FINISHED:
                case Hash.HAS_CUTSCENE_LOADED:
                case Hash.HAS_THIS_CUTSCENE_LOADED:
                case Hash.HAS_CUTSCENE_FINISHED:
                case Hash.ROPE_ARE_TEXTURES_LOADED:
                case Hash.IS_IPL_ACTIVE:
                case Hash.IS_INTERIOR_READY:
                case Hash.HAS_CLIP_SET_LOADED:
                case Hash.HAS_ANIM_SET_LOADED:
                    return true;
                case Hash.GET_ENTITY_ANIM_CURRENT_TIME:
                    return 1f;
                case Hash.CREATE_SYNCHRONIZED_SCENE:
                    SetScene(nextHandle, 0f, false);
                    return nextHandle++;
                case Hash.SET_SYNCHRONIZED_SCENE_PHASE:
                    if (scenes.ContainsKey(Int(a[0]))) SetScene(Int(a[0]), Float(a[1]), scenes[Int(a[0])].looped);
                    return null;
                case Hash.SET_SYNCHRONIZED_SCENE_LOOPED:
                    if (scenes.ContainsKey(Int(a[0]))) SetScene(Int(a[0]), ScenePhase(Int(a[0])), a.Length > 1 && Int(a[1]) != 0);
                    return null;
                case Hash.GET_SYNCHRONIZED_SCENE_PHASE:
                    return ScenePhase(Int(a[0]));
                case Hash.TASK_HELI_MISSION:
                    Vector3 heliTarget = TaskInvoker.AboveGround(new Vector3(Float(a[4]), Float(a[5]), Float(a[6])), Float(a[12]));
                    (EntityOf(a[0]) as Ped)?.Go(() => heliTarget, Float(a[8]));
                    return null;
                case Hash.SET_PED_AS_COP:
                    if (EntityOf(a[0]) is Ped cop) cop.IsCop = Int(a[1]) != 0;
                    return null;
                case Hash.SET_MAX_WANTED_LEVEL:
                    Game.Player.MaxWantedLevel = Int(a[0]);
                    return null;
                case Hash.ATTACH_ENTITY_TO_CARGOBOB:
                    (EntityOf(a[0]) as Vehicle)?.Hook(EntityOf(a[1]) as Vehicle);
                    return null;
                case Hash.IS_VEHICLE_ATTACHED_TO_CARGOBOB:
                    return (EntityOf(a[0]) as Vehicle)?.Hooked?.Handle == Int(a[1]);
                case Hash.CREATE_NEW_SCRIPTED_CONVERSATION:
                    linesAdded = 0;
                    return null;
                case Hash.ADD_LINE_TO_CONVERSATION:
                    linesAdded++;
                    return null;
                case Hash.START_SCRIPT_CONVERSATION:
                    conversationStart = Runtime.GameTime;
                    conversationLines = linesAdded;
                    return null;
                case Hash.STOP_SCRIPTED_CONVERSATION:
                    conversationLines = 0;
                    return null;
                case Hash.IS_SCRIPTED_CONVERSATION_ONGOING:
                    return CurrentLine() >= 0;
                case Hash.GET_CURRENT_SCRIPTED_CONVERSATION_LINE:
                    return CurrentLine();
                case Hash.END_TEXT_COMMAND_DISPLAY_HELP:
                    UI.Screen.HelpShown(Int(a[3]));
                    return null;
                case Hash.GET_BLIP_FROM_ENTITY:
                    return World.blips.FirstOrDefault(b => b.Entity != null && b.Entity.Handle == Int(a[0]));
                case Hash.ADD_BLIP_FOR_RADIUS:
                    return World.CreateBlip(new Vector3(Float(a[0]), Float(a[1]), Float(a[2])), Float(a[3]));
                case Hash.CREATE_WEAPON_OBJECT:
                    return World.CreateProp(new Model(Int(a[0])), new Vector3(Float(a[2]), Float(a[3]), Float(a[4])), false, false);
                case Hash.GET_ANIM_INITIAL_OFFSET_POSITION:
                    return new Vector3(Float(a[2]), Float(a[3]), Float(a[4]));
                case Hash.GET_ANIM_INITIAL_OFFSET_ROTATION:
                    return new Vector3(Float(a[5]), Float(a[6]), Float(a[7]));
                case Hash.GET_OFFSET_FROM_ENTITY_IN_WORLD_COORDS:
                    return EntityOf(a[0])?.GetOffsetPosition(new Vector3(Float(a[1]), Float(a[2]), Float(a[3]))) ?? Vector3.Zero;
                case Hash.GET_INTERIOR_AT_COORDS:
                    return World.InteriorAt(new Vector3(Float(a[0]), Float(a[1]), Float(a[2])));
                case Hash.GET_INTERIOR_FROM_ENTITY:
                    Entity entity = EntityOf(a[0]);
                    return entity != null ? World.InteriorAt(entity.Position) : 0;
                case Hash.REQUEST_SCALEFORM_MOVIE:
                case Hash.REQUEST_SCALEFORM_MOVIE_INSTANCE:
                case Hash.REQUEST_SCALEFORM_MOVIE_WITH_IGNORE_SUPER_WIDESCREEN:
                case Hash.REQUEST_SCALEFORM_MOVIE_SKIP_RENDER_WHILE_PAUSED:
                    return nextHandle++;
                case Hash.CREATE_CAM:
                case Hash.CREATE_CAM_WITH_PARAMS:
                    return World.CreateCamera(Vector3.Zero, Vector3.Zero, 50f);
                case Hash.IS_CONTROL_PRESSED:
                case Hash.IS_DISABLED_CONTROL_PRESSED:
                    return Runtime.IsPressed((Control)Int(a[1]));
                case Hash.IS_CONTROL_JUST_PRESSED:
                case Hash.IS_DISABLED_CONTROL_JUST_PRESSED:
                    return Runtime.IsJustPressed((Control)Int(a[1]));
                case Hash.IS_CONTROL_JUST_RELEASED:
                case Hash.IS_DISABLED_CONTROL_JUST_RELEASED:
                    return Runtime.IsJustReleased((Control)Int(a[1]));
                case Hash.IS_CONTROL_RELEASED:
                    return !Runtime.IsPressed((Control)Int(a[1]));
                case Hash.GET_RANDOM_INT_IN_RANGE:
                    return Int(a[1]) > Int(a[0]) ? Runtime.Chance.Next(Int(a[0]), Int(a[1])) : Int(a[0]);
                case Hash.GET_RANDOM_FLOAT_IN_RANGE:
                    return Float(a[0]) + (float)Runtime.Chance.NextDouble() * (Float(a[1]) - Float(a[0]));
                case Hash.GET_SCALEFORM_MOVIE_METHOD_RETURN_VALUE_INT:
                    return Runtime.MovieReturnInt;
                case Hash.GET_CLOCK_HOURS:
                    return World.CurrentTimeOfDay.Hours;
                case Hash.GET_CLOCK_MINUTES:
                    return World.CurrentTimeOfDay.Minutes;
                case Hash.GET_CLOCK_SECONDS:
                    return World.CurrentTimeOfDay.Seconds;
                case Hash.GET_PLAYER_SWITCH_STATE:
                    return 12;
                case Hash.START_CUTSCENE:
                case Hash.START_CUTSCENE_AT_COORDS:
                    cutsceneStart = Runtime.GameTime;
                    return null;
                case Hash.GET_CUTSCENE_TIME:
                    return Runtime.GameTime - cutsceneStart;
                case Hash.DO_SCREEN_FADE_OUT:
                    UI.Screen.FadeOut(Int(a[0]));
                    return null;
                case Hash.DO_SCREEN_FADE_IN:
                    UI.Screen.FadeIn(Int(a[0]));
                    return null;
                case Hash.IS_SCREEN_FADED_OUT:
                    return UI.Screen.IsFadedOut;
                case Hash.IS_SCREEN_FADED_IN:
                    return UI.Screen.IsFadedIn;
                case Hash.IS_PROJECTILE_TYPE_IN_AREA:
                    return Combat.ProjectileInArea(new Vector3(Float(a[0]), Float(a[1]), Float(a[2])), new Vector3(Float(a[3]), Float(a[4]), Float(a[5])), Int(a[6]), Int(a[7]) != 0);
                case Hash.IS_PROJECTILE_TYPE_WITHIN_DISTANCE:
                    return Combat.ProjectileWithin(new Vector3(Float(a[0]), Float(a[1]), Float(a[2])), Float(a[4]), Int(a[3]), Int(a[5]) != 0);
                case Hash.HAS_ENTITY_CLEAR_LOS_TO_ENTITY_IN_FRONT:
                    return Combat.SeesInFront(EntityOf(a[0]), EntityOf(a[1]));
                default:
                    return null;
            }
        }
    }
}
