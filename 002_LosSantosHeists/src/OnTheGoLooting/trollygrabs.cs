using System;
using System.Collections.Generic;
using System.Linq;
using GTA;
using GTA.Native;
using LanviTec.Anims;
using LosSantosHeists;

namespace OnTheGoLooting
{
    /// <summary>
    /// The heist duffel on the player, and grabbing the trolleys that the Bahama Mamas finale
    /// places in FinBahama.trollylist. The grab steps on mainindex: -1 idle (the finale sets 0),
    /// 0 waits for the player at a trolley not yet emptied and Context, 1 plays the intro, 2 waits
    /// for it, 3 starts the grab, 4 pays a handful into the take every HandfulMs, 5 plays the exit,
    /// 6 waits for it and goes back to 0 for the next trolley.
    /// </summary>
    public class trollygrabs : Script
    {
        const string Dict = "anim@heists@ornate_bank@grab_cash";
        const string BagModel = "hei_p_m_bag_var22_arm_s";

        /// <summary>Handfuls in one trolley, and the ms each one takes.</summary>
        public const int Handfuls = 10;
        public const int HandfulMs = 700;

        public static int mainindex = -1;

        static readonly string[] GoldTrollies = { "ch_prop_gold_trolly_01a", "ch_prop_gold_trolly_01b", "ch_prop_gold_trolly_01c" };
        static readonly string[] DiamondTrollies = { "ch_prop_diamond_trolly_01a", "ch_prop_diamond_trolly_01b" };
        static readonly List<Prop> emptied = new List<Prop>();
        static Prop trolly;
        static Prop bag;
        static int scene;
        static int timer;
        static int handfuls;

        public trollygrabs()
        {
            Tick += trollygrabs_Tick;
            Aborted += trollygrabs_Aborted;
        }

        /// <summary>Puts the worn heist duffel on the player, as StealArt does.</summary>
        public static void AddDuffel() => StealArt.AddDuffel();

        /// <summary>Takes the worn duffel off, while a scene animates a bag prop in its place.</summary>
        public static void DelDuffel() => StealArt.DelDuffel();

        /// <summary>What the prompt calls a trolley's loot, and what one handful adds to the take.</summary>
        static (string name, int handful) Loot(Prop t)
        {
            if (GoldTrollies.Any(m => t.Model == new Model(m)))
            {
                return ("~y~gold", 60000);
            }

            if (DiamondTrollies.Any(m => t.Model == new Model(m)))
            {
                return ("~b~diamonds", 80000);
            }

            return ("~g~cash", 45000);
        }

        private void trollygrabs_Tick(object sender, EventArgs e)
        {
            // A trolley the finale has cleaned up mid-grab ends the grab.
            if (mainindex > 0 && (trolly == null || !trolly.Exists()))
            {
                EndGrab();
                return;
            }

            switch (mainindex)
            {
                case 0:
                    emptied.RemoveAll(t => !t.Exists());

                    Ped player = Game.Player.Character;
                    Prop near = FinBahama.trollylist
                        .Where(t => t != null && t.Exists() && !emptied.Contains(t))
                        .OrderBy(t => t.Position.DistanceTo(player.Position))
                        .FirstOrDefault();

                    if (near != null && SceneSteps.Prompted(near.Position, "Press ~INPUT_CONTEXT~ to grab the " + Loot(near).name))
                    {
                        trolly = near;
                        SceneSteps.SlideToStart(trolly, Dict, "intro");
                        DelDuffel();
                        bag = SceneSteps.HiddenProp(BagModel, player.Position);
                        mainindex = 1;
                    }
                    break;

                case 1:
                    scene = SceneSteps.Start(trolly, Dict, "intro", false, (bag, "bag_intro"));
                    timer = Game.GameTime + 3000;
                    mainindex = 2;
                    break;

                case 2:
                    if (SceneSteps.Ended(scene, timer))
                    {
                        mainindex = 3;
                    }
                    break;

                case 3:
                    scene = SceneSteps.Start(trolly, Dict, "grab", true, (bag, "bag_grab"));

                    // The trolley empties on a scene of its own, held on its last frame, so it
                    // stays empty while the player's grab loops.
                    int cart = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, trolly.Position.X, trolly.Position.Y, trolly.Position.Z, trolly.Rotation.X, trolly.Rotation.Y, trolly.Rotation.Z);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, trolly, cart, "cart_cash_dissapear", Dict, 1f, -1f, 0, 1148846080);
                    Function.Call(Hash.SET_SYNCHRONIZED_SCENE_HOLD_LAST_FRAME, cart, true);

                    handfuls = 0;
                    timer = Game.GameTime + HandfulMs;
                    mainindex = 4;
                    break;

                case 4:
                    if (Game.GameTime > timer)
                    {
                        Bar.take += Loot(trolly).handful;
                        handfuls++;
                        timer = Game.GameTime + HandfulMs;

                        if (handfuls == Handfuls)
                        {
                            mainindex = 5;
                        }
                    }
                    break;

                case 5:
                    scene = SceneSteps.Start(trolly, Dict, "exit", false, (bag, "bag_exit"));
                    timer = Game.GameTime + 3000;
                    mainindex = 6;
                    break;

                case 6:
                    if (SceneSteps.Ended(scene, timer))
                    {
                        // An emptied trolley loses its blip and offers no second grab.
                        if (trolly.AttachedBlip != null)
                        {
                            trolly.AttachedBlip.Delete();
                        }

                        emptied.Add(trolly);
                        EndGrab();
                    }
                    break;
            }
        }

        /// <summary>Puts the duffel back on, frees the player, and waits for the next trolley.</summary>
        static void EndGrab()
        {
            if (bag != null)
            {
                bag.Delete();
                bag = null;
            }

            AddDuffel();
            Game.Player.Character.Task.ClearAll();
            trolly = null;
            mainindex = 0;
        }

        private void trollygrabs_Aborted(object sender, EventArgs e)
        {
            if (bag != null)
            {
                bag.Delete();
                bag = null;
            }
        }
    }
}
