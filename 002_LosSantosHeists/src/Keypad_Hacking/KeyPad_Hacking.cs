using System;
using GTA;
using GTA.Math;
using GTA.Native;
using GTA.UI;
using LosSantosHeists;

namespace Keypad_Hacking
{
    /// <summary>
    /// The keypad hack at the Bahama Mamas basement door. SPAWN_KEYPAD places the keypad; once the
    /// finale sets AllowKeyPadHack, the tick steps the hack on HackSwitch: 0 waits for the player
    /// at the keypad and Context, 1 plugs the USB in, 2 waits for that, 3 starts the hack loop and
    /// a new code, 4 is the code minigame, 5-6 the locked-out react (USB out, back to 0), 7-8 the
    /// unlock and unplug, and 12 is complete, the value the finale waits for.
    /// </summary>
    public class KeyPad_Hacking : Script
    {
        const string Dict = "anim_heist@hs3f@ig1_hack_keypad@arcade@male@";
        const string UsbModel = "ch_prop_ch_usb_drive01x";

        /// <summary>How long, in ms, the keypad shows each digit before it rolls to the next.</summary>
        public const int DigitMs = 400;
        /// <summary>Wrong digits allowed before the keypad locks the player out.</summary>
        public const int MaxStrikes = 3;

        public static Prop[] KeyPadSpawn = new Prop[1];
        public static Prop USB;
        public static bool AllowKeyPadHack = false;
        public static int HackSwitch = 0;
        /// <summary>
        /// 0 until a clean hack (no wrong digit) has skimmed the club's accounts into the take, 1
        /// after; the finale sets it back to 0 for each run, so the skim pays once a run.
        /// </summary>
        public static int ExtraLootSwitch = 0;

        /// <summary>The code the USB read off the keypad, one digit per slot.</summary>
        public static int[] Code = new int[4];
        /// <summary>The next digit of Code to enter.</summary>
        public static int CodeSlot;
        public static int Strikes;
        /// <summary>The digit the keypad shows this tick, rolling 0 to 9 every DigitMs.</summary>
        public static int ShownDigit;

        static int scene;
        static int timer;
        static int rollStart;

        public KeyPad_Hacking()
        {
            Tick += KeyPad_Hacking_Tick;
            Aborted += KeyPad_Hacking_Aborted;
        }

        /// <summary>
        /// Places the keypad (replacing one from an earlier run) and arms a fresh hack. It does not
        /// touch AllowKeyPadHack: the finale may spawn it again after allowing the hack.
        /// </summary>
        public static void SPAWN_KEYPAD(Vector3 position, float heading)
        {
            if (KeyPadSpawn[0] != null)
            {
                KeyPadSpawn[0].Delete();
            }

            KeyPadSpawn[0] = World.CreateProp(LosSantosHeists.LosSantosHeists.RequestModel("h4_prop_h4_ld_keypad_01"), position, new Vector3(0f, 0f, heading), false, false);

            if (KeyPadSpawn[0] != null)
            {
                KeyPadSpawn[0].IsPositionFrozen = true;
            }

            HackSwitch = 0;
        }

        private void KeyPad_Hacking_Tick(object sender, EventArgs e)
        {
            Prop keypad = KeyPadSpawn[0];

            if (keypad == null || !keypad.Exists())
            {
                return;
            }

            switch (HackSwitch)
            {
                case 0:
                    if (AllowKeyPadHack && SceneSteps.Prompted(keypad.Position, "Press ~INPUT_CONTEXT~ to hack the ~g~Keypad"))
                    {
                        SceneSteps.SlideToStart(keypad, Dict, "action_var_01");
                        // The slide gets a second before the scene takes the player over.
                        timer = Game.GameTime + 1000;
                        HackSwitch = 1;
                    }
                    break;

                case 1:
                    if (Game.GameTime > timer)
                    {
                        if (USB == null)
                        {
                            USB = SceneSteps.HiddenProp(UsbModel, keypad.Position);
                        }

                        scene = SceneSteps.Start(keypad, Dict, "action_var_01", false, (USB, "action_var_01_" + UsbModel));
                        timer = Game.GameTime + 5000;
                        HackSwitch = 2;
                    }
                    break;

                case 2:
                    if (SceneSteps.Ended(scene, timer))
                    {
                        HackSwitch = 3;
                    }
                    break;

                case 3:
                    scene = SceneSteps.Start(keypad, Dict, "hack_loop_var_01", true, (USB, "hack_loop_var_01_" + UsbModel));

                    for (int i = 0; i < Code.Length; i++)
                    {
                        Code[i] = Function.Call<int>(Hash.GET_RANDOM_INT_IN_RANGE, 0, 10);
                    }

                    CodeSlot = 0;
                    Strikes = 0;
                    rollStart = Game.GameTime;
                    HackSwitch = 4;
                    break;

                case 4:
                    EnterCode();
                    break;

                case 5:
                    scene = SceneSteps.Start(keypad, Dict, "fail_react", false, (USB, "fail_react_" + UsbModel));
                    Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "HACKING_FAILURE", 0, true);
                    timer = Game.GameTime + 4000;
                    HackSwitch = 6;
                    break;

                case 6:
                    // Locked out: the USB comes out and the player can plug it in again from 0.
                    if (SceneSteps.Ended(scene, timer))
                    {
                        USB.Delete();
                        USB = null;
                        Game.Player.Character.Task.ClearAll();
                        Screen.ShowSubtitle("The ~g~Keypad ~w~locked you out. Try again.", 4000);
                        HackSwitch = 0;
                    }
                    break;

                case 7:
                    if (Strikes == 0 && ExtraLootSwitch == 0)
                    {
                        // A clean hack leaves the USB time to skim the club's accounts too.
                        Bar.take += 50000 + Function.Call<int>(Hash.GET_RANDOM_INT_IN_RANGE, 0, 50000);
                        Notification.Show("~b~<C>" + Game.Player.Name + "~w~</C> skimmed the club's accounts");
                        ExtraLootSwitch = 1;
                    }

                    scene = SceneSteps.Start(keypad, Dict, "success_react_exit_var_01", false, (USB, "success_react_exit_var_01_" + UsbModel));
                    Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "HACKING_SUCCESS", 0, true);
                    timer = Game.GameTime + 5000;
                    HackSwitch = 8;
                    break;

                case 8:
                    // The player has pulled the USB and pocketed it; the finale deletes it later.
                    if (SceneSteps.Ended(scene, timer))
                    {
                        USB.IsVisible = false;
                        Game.Player.Character.Task.ClearAll();
                        AllowKeyPadHack = false;
                        HackSwitch = 12;
                    }
                    break;
            }
        }

        /// <summary>
        /// The minigame: the keypad rolls through the digits, and Attack enters the one it shows.
        /// The right digit moves on to the next slot (the roll starts again from 0); a wrong one is
        /// a strike, and MaxStrikes of them lock the player out.
        /// </summary>
        static void EnterCode()
        {
            ShownDigit = (Game.GameTime - rollStart) / DigitMs % 10;

            string code = "";
            for (int i = 0; i < Code.Length; i++)
            {
                code += (i < CodeSlot ? "~g~" : i == CodeSlot ? "~y~" : "~w~") + Code[i] + " ";
            }

            Screen.ShowHelpTextThisFrame("Press ~INPUT_ATTACK~ when the keypad shows the next digit.~n~Code: " + code + "~w~~n~Keypad: ~b~" + ShownDigit + "~w~  Strikes: " + Strikes + "/" + MaxStrikes);

            if (!Game.IsControlJustPressed(GTA.Control.Attack))
            {
                return;
            }

            if (ShownDigit == Code[CodeSlot])
            {
                Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "HACKING_CLICK_GOOD", 0, true);
                CodeSlot++;
                rollStart = Game.GameTime;

                if (CodeSlot == Code.Length)
                {
                    Function.Call(Hash.SET_SYNCHRONIZED_SCENE_LOOPED, scene, false);
                    HackSwitch = 7;
                }
            }
            else
            {
                Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "HACKING_CLICK_BAD", 0, true);
                Strikes++;

                if (Strikes == MaxStrikes)
                {
                    Function.Call(Hash.SET_SYNCHRONIZED_SCENE_LOOPED, scene, false);
                    HackSwitch = 5;
                }
            }
        }

        private void KeyPad_Hacking_Aborted(object sender, EventArgs e)
        {
            if (USB != null)
            {
                USB.Delete();
                USB = null;
            }

            if (KeyPadSpawn[0] != null)
            {
                KeyPadSpawn[0].Delete();
                KeyPadSpawn[0] = null;
            }
        }
    }
}
