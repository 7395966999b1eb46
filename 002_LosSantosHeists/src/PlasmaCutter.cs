using System;
using GTA;
using GTA.Native;
using GTA.UI;

namespace LosSantosHeists
{
    /// <summary>
    /// The secondary target in the Bahama Mamas basement: the player cuts the glass display open
    /// with the plasma cutter from prep 2 and takes what is inside. DoPlasmaCutter is called every
    /// tick with the display and the loot, and steps on CutIndex: -1 idle (the finale sets 0),
    /// 0 waits at the display for Context, 1-2 enter, 3 the idle loop, 4 the cut, 5-6 an overheat,
    /// 7-8 the glass comes off, 9-10 the cutter is put away, 11 waits at the loot for Context,
    /// 12-13 the grab, and 14 means the target is taken.
    /// </summary>
    public static class PlasmaCutter
    {
        const string Dict = "anim@scripted@heist@ig16_glass_cut@male@";

        /// <summary>Cut per second of holding Attack, and the heat it builds; heat 1 overheats.</summary>
        public const float CutRate = 0.25f;
        public const float HeatRate = 0.3f;
        /// <summary>Heat lost per second while Attack is let go.</summary>
        public const float CoolRate = 0.5f;

        public static int CutIndex = -1;
        /// <summary>How far the cut has gone, 0 to 1.</summary>
        public static float CutProgress;
        public static float CutterHeat;

        static bool cutting;
        static Prop cutter;
        static Prop bag;
        static int scene;
        static int timer;

        public static void DoPlasmaCutter(Prop display, Prop loot)
        {
            if (display == null || loot == null)
            {
                return;
            }

            switch (CutIndex)
            {
                case 0:
                    if (SceneSteps.Prompted(display.Position, "Press ~INPUT_CONTEXT~ to cut the glass with the ~g~Plasma Cutter"))
                    {
                        SceneSteps.SlideToStart(display, Dict, "enter");
                        OnTheGoLooting.trollygrabs.DelDuffel();
                        cutter = SceneSteps.HiddenProp("h4_prop_h4_cutter_01a", display.Position);
                        bag = SceneSteps.HiddenProp("hei_p_m_bag_var22_arm_s", display.Position);
                        CutProgress = 0f;
                        CutterHeat = 0f;
                        CutIndex = 1;
                    }
                    break;

                case 1:
                    scene = Play(display, "enter", false);
                    timer = Game.GameTime + 4000;
                    CutIndex = 2;
                    break;

                case 2:
                    if (SceneSteps.Ended(scene, timer))
                    {
                        CutIndex = 3;
                    }
                    break;

                case 3:
                    scene = Play(display, "idle", true);
                    cutting = false;
                    CutIndex = 4;
                    break;

                case 4:
                    Cut(display);
                    break;

                case 5:
                    scene = Play(display, "overheat_react_01", false);
                    Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "Drill_Jam", "DLC_HEIST_FLEECA_SOUNDSET", true);
                    timer = Game.GameTime + 2500;
                    CutIndex = 6;
                    break;

                case 6:
                    if (SceneSteps.Ended(scene, timer))
                    {
                        CutterHeat = 0f;
                        CutIndex = 3;
                    }
                    break;

                case 7:
                    scene = Play(display, "success", false, (display, "success_glass_display"));
                    Function.Call(Hash.SET_SYNCHRONIZED_SCENE_HOLD_LAST_FRAME, scene, true);
                    timer = Game.GameTime + 4000;
                    CutIndex = 8;
                    break;

                case 8:
                    if (SceneSteps.Ended(scene, timer))
                    {
                        CutIndex = 9;
                    }
                    break;

                case 9:
                    scene = Play(display, "exit", false);
                    timer = Game.GameTime + 3000;
                    CutIndex = 10;
                    break;

                case 10:
                    if (SceneSteps.Ended(scene, timer))
                    {
                        cutter.Delete();
                        cutter = null;
                        bag.Delete();
                        bag = null;
                        OnTheGoLooting.trollygrabs.AddDuffel();
                        Game.Player.Character.Task.ClearAll();
                        CutIndex = 11;
                    }
                    break;

                case 11:
                    if (SceneSteps.Prompted(loot.Position, "Press ~INPUT_CONTEXT~ to take the ~g~" + Target(loot).name))
                    {
                        CutIndex = 12;
                    }
                    break;

                case 12:
                    Game.Player.Character.Task.PlayAnimation("anim@scripted@player@freemode@tun_prep_grab_midd_ig3@male@", "tun_prep_grab_midd_ig3", 1000f, 4000, AnimationFlags.None);
                    // The loot goes into the bag once the hand has reached it.
                    timer = Game.GameTime + 1500;
                    CutIndex = 13;
                    break;

                case 13:
                    if (Game.GameTime > timer)
                    {
                        (string name, int worth) = Target(loot);
                        Bar.take += worth;
                        loot.IsVisible = false;
                        loot.IsCollisionEnabled = false;
                        Notification.Show("~b~<C>" + Game.Player.Name + "~w~</C> stole the " + name);
                        CutIndex = 14;
                    }
                    break;
            }
        }

        /// <summary>
        /// The cut: holding Attack cuts and heats the cutter, letting go cools it. The player's
        /// scene follows the trigger, cutting loop or idle. Overheating goes to 5, a finished cut
        /// to 7.
        /// </summary>
        static void Cut(Prop display)
        {
            bool hold = Game.IsControlPressed(GTA.Control.Attack);

            if (hold)
            {
                CutProgress += CutRate * Game.LastFrameTime;
                CutterHeat += HeatRate * Game.LastFrameTime;
            }
            else
            {
                CutterHeat = Math.Max(0f, CutterHeat - CoolRate * Game.LastFrameTime);
            }

            if (hold != cutting)
            {
                cutting = hold;
                scene = Play(display, hold ? "cutting_loop" : "idle", true);
            }

            Screen.ShowHelpTextThisFrame("Hold ~INPUT_ATTACK~ to cut the glass. Let go before the cutter overheats.~n~Cut: " + (int)(Math.Min(CutProgress, 1f) * 100) + "%  Heat: " + (int)(Math.Min(CutterHeat, 1f) * 100) + "%");

            if (CutProgress >= 1f)
            {
                CutIndex = 7;
            }
            else if (CutterHeat >= 1f)
            {
                CutIndex = 5;
            }
        }

        /// <summary>Plays a clip of the cut at the display, with the cutter and the bag.</summary>
        static int Play(Prop display, string clip, bool looped, params (Entity, string)[] more)
        {
            var props = new (Entity, string)[more.Length + 2];
            props[0] = (cutter, clip + "_cutter");
            props[1] = (bag, clip + "_bag");
            more.CopyTo(props, 2);
            return SceneSteps.Start(display, Dict, clip, looped, props);
        }

        /// <summary>What the loot in the display is, and what it adds to the take.</summary>
        static (string name, int worth) Target(Prop loot)
        {
            if (loot.Model == new Model("h4_prop_h4_art_pant_01a"))
            {
                return ("Panther Statue", 1900000);
            }

            if (loot.Model == new Model("h4_prop_h4_diamond_01a"))
            {
                return ("Pink Diamond", 1300000);
            }

            return ("Sinsimito Tequila", 900000);
        }
    }
}
