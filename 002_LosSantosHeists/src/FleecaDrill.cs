/*
 * Runs a drilling minigame at a fixed bank location as a per-frame state machine. The public
 * static Index selects the step: START_DRILL sets it to 0, and each step advances it once its
 * condition is met. The steps are setup, an intro scene, interactive drilling, overheat recovery,
 * and a finishing scene that ends at 6. The drill values (speed, temperature, hole depth,
 * position) are recomputed every tick before the state switch and pushed into the DRILLING
 * scaleform. Pin thresholds on the hole depth trigger a dialogue line and a sound. Props and scene
 * handles are static so other scripts can reach them, and the Aborted handler deletes the props.
 */
using System;
using System.Windows.Forms;

using GTA;
using GTA.Native;
using GTA.UI;
using GTA.Math;
using System.Drawing.Drawing2D;
using OnTheGoLooting;
using LosSantosHeists;
using LanviTec.Scaleforms;

namespace LosSantosHeists
{
    /// <summary>
    /// Script subclass whose Tick handler drives the whole sequence; nearly all of its state is
    /// static and shared across instances and classes.
    /// </summary>
    internal class FleecaDrill : Script
    {
        /// <summary>
        /// State-machine step: -1 runs no step, 0 to 5 are active steps, and 6 is reached after
        /// cleanup and has no case, so nothing further runs.
        /// </summary>
        public static int Index = -1;
        /// <summary>
        /// Next pin to break (0 to 3), compared against drillhole each tick; it becomes -1 after
        /// the fourth pin, which matches no case.
        /// </summary>
        public static int Pin = 0;
        /// <summary>
        /// Recomputed every tick: 0.1 while drilling, 0 otherwise; only pushed to the scaleform.
        /// </summary>
        public static float drillspeed;
        /// <summary>
        /// Rises 0.002 per tick while drilling and falls 0.009 per tick otherwise, clamped at 0; a
        /// value above 0.5 during step 2 triggers the jam.
        /// </summary>
        public static float drilltemp;
        /// <summary>
        /// Displayed drill-bit position, never allowed past drillhole while the push control is
        /// held.
        /// </summary>
        public static float drillpos = 0.1f;
        /// <summary>
        /// Drilled depth, starting at 0.1; pin breaks fire at about 0.33, 0.48, 0.63 and 0.78, and
        /// a value above 0.9 during step 2 starts the outro.
        /// </summary>
        public static float drillhole = 0.1f;
        /// <summary>
        /// Handle of the current synchronized scene; it is overwritten each time a new scene is
        /// created, and phase checks read the latest one.
        /// </summary>
        public static int Anim = 0;
        public static bool IS_DRILLING = false;
        public static bool IS_MOVING = false;
        /// <summary>
        /// Sound handle from GET_SOUND_ID, replaced on every Attack press and stopped and released
        /// on release, jam, finish or RELEASE_AUDIO.
        /// </summary>
        public static int SoundId = 0;

        /// <summary>
        /// Requested once at type initialisation; step 0 requests the movie again and overwrites
        /// this handle.
        /// </summary>
        public static int DRILLING = Function.Call<int>(Hash.REQUEST_SCALEFORM_MOVIE, "DRILLING");

        /// <summary>
        /// Looped particle handle for drill debris, stopped on release, jam, step 3 and finish.
        /// </summary>
        public static int effect = 0;

        /// <summary>
        /// Creates the wall, box and door props only where the field is still null, then freezes
        /// each existing one; step 0 repeats the same logic, so calling this beforehand is
        /// optional.
        /// </summary>
        public static void SPAWN_MISSION_PROPS()
        {
            if (FleecaDrill.DepositBoxWall == null)
            {
                DepositBoxWall = World.CreatePropNoOffset("hei_prop_heist_safedeposit", new GTA.Math.Vector3(-2952.311f, 484.3046f, 15.9174f), new GTA.Math.Vector3(0f, 0f, -92.1395f), false);


            }

            if (FleecaDrill.DepositBoxWall != null)
            {

                FleecaDrill.DepositBoxWall.IsPositionFrozen = true;

            }

            if (FleecaDrill.DepositBox == null)
            {
                DepositBox = World.CreatePropNoOffset("hei_prop_heist_deposit_box", new GTA.Math.Vector3(-2952.311f, 484.6703f, 15.8337f), new GTA.Math.Vector3(0f, 0f, -91.5319f), false);


            }
            if (FleecaDrill.DepositBox != null)
            {

                FleecaDrill.DepositBox.IsPositionFrozen = true;

            }

            if (FleecaDrill.DepositBoxDoor == null)
            {
                FleecaDrill.DepositBoxDoor = World.CreatePropNoOffset(
                    "hei_prop_heist_safedepdoor",
                    new GTA.Math.Vector3(-2952.47f, 484.8182f, 15.907f),
                    new GTA.Math.Vector3(0.0f, 0.0f, -92.8121f),
                    false);


            }
            if (DepositBoxDoor != null)
            {
                DepositBoxDoor.IsPositionFrozen = true;
            }

        }

        /// <summary>
        /// Arms the state machine; the next tick runs the setup step. Pin, drillhole and the flags
        /// are not reset here.
        /// </summary>
        public static void START_DRILL()
        {
            Index = 0;


        }

        /// <summary>
        /// Frees the scaleform and returns the gauge values to their start (position and hole 0.1,
        /// speed and temperature 0); Pin, Index and the flags are left unchanged.
        /// </summary>
        public static unsafe void CLEAN()
        {
            // The native takes a pointer to the handle, so a local copy is made and its address is
            // passed.
            int drill = DRILLING;
            Function.Call(Hash.SET_SCALEFORM_MOVIE_AS_NO_LONGER_NEEDED, (void*)&drill);
            DRILLING = 0;
            drillpos = 0.1f;
            drillhole = 0.1f;
            drillspeed = 0f;
            drilltemp = 0f;
        }

        /// <summary>
        /// Releases both drill audio banks and stops and frees the current SoundId.
        /// </summary>
        public static void RELEASE_AUDIO()
        {
            Function.Call(Hash.RELEASE_NAMED_SCRIPT_AUDIO_BANK, "DLC_MPHEIST/HEIST_FLEECA_DRILL", false, -1);
            Function.Call(Hash.RELEASE_NAMED_SCRIPT_AUDIO_BANK, "DLC_MPHEIST/HEIST_FLEECA_DRILL_2", false, -1);
            Audio.StopSound(SoundId);
            Audio.ReleaseSound(SoundId);
        }

        /// <summary>
        /// Hooks the per-frame handler and the abort cleanup.
        /// </summary>
        public FleecaDrill()
        {

            this.Tick += FleecaDrill_Tick;
            this.Aborted += FleecaDrill_Aborted;
        }

        /// <summary>
        /// On script abort, releases audio and deletes the five props that exist; the fields keep
        /// their references and the cameras are not touched.
        /// </summary>
        private void FleecaDrill_Aborted(object sender, EventArgs e)
        {
            RELEASE_AUDIO();
            if (DepositBoxWall != null)
            {
                DepositBoxWall.Delete();
            }
            if (DepositBox != null)
            {
                DepositBox.Delete();
            }
            if (DepositBoxDoor != null)
            {
                DepositBoxDoor.Delete();
            }
            if (FleecaDrill.bag != null)
            {
                FleecaDrill.bag.Delete();
            }

            if (FleecaDrill.drill != null)
            {
                FleecaDrill.drill.Delete();
            }
        }

        /// <summary>
        /// Props are static so SPAWN_MISSION_PROPS, step 0 and the abort handler share them; a null
        /// field means the prop is created on demand.
        /// </summary>
        public static Prop DepositBoxWall;
        public static Prop DepositBox;
        public static Prop DepositBoxDoor;
        public static Prop bag;
        public static Prop drill;

        /// <summary>
        /// Animated camera for the intro and outro scenes; instance-level, deleted and nulled in
        /// step 5.
        /// </summary>
        Camera cam;
        /// <summary>
        /// Static camera used while drilling; created once in step 1 and reused after a jam.
        /// </summary>
        Camera drillcam;

        /// <summary>
        /// Runs every frame: first updates the drill values, then the pin breaks, then the Index
        /// step, so each step sees values already advanced this tick.
        /// </summary>
        private void FleecaDrill_Tick(object sender, EventArgs e)
        {

            #region Drill Mechanic

            // The drill values are updated on every tick, even when Index is -1 or 6, so
            // temperature keeps cooling to 0 after the minigame.
            if (FleecaDrill.IS_DRILLING)
            {


                // With the cheat flag set, a single tick adds 0.9 and takes the hole from 0.1 to
                // 1.0, which passes every pin and the 0.9 finish in one go; the pin switch still
                // fires only one pin per tick.
                if (FleecaFin.IS_SOPH_CHEAT)
                {
                    drillspeed = 0.1f;
                    drilltemp += 0.002f;

                    if (IS_DRILLING & IS_MOVING)
                    {
                        drillhole += 0.9f;

                    }

                }
                else


                {
                    drillspeed = 0.1f;
                    drilltemp += 0.002f;

                    if (IS_DRILLING & IS_MOVING)
                    {
                        // Normal rate of 0.0004 per tick: reaching the first pin from 0.1 takes
                        // about 571 ticks of drilling while pushing, and reaching 0.9 takes 2000.
                        // Temperature exceeds 0.5 after about 250 ticks of continuous drilling, so
                        // the player has to release to cool down.
                        drillhole += 0.40f / 1000;

                    }

                }

            }

            else
            {
                drillspeed = 0;
                // Cooling is 4.5 times faster than heating; from 0.5, about 56 idle ticks bring it
                // back to 0.
                drilltemp -= 0.009f;

                if (drilltemp < 0f)
                {
                    drilltemp = 0;
                }
            }

            // While pushing, the position climbs 0.1 per tick and is capped at the hole depth. For
            // example, with a hole of 0.35 it goes from 0 to 0.1, 0.2, 0.3 and then stops at 0.35.
            if (IS_MOVING)
            {
                drillpos += 0.1f;
                if (drillpos > drillhole)
                { drillpos = drillhole; }
            }
            else
            {
                // When not pushing, the bit snaps to 0 once any hole has been drilled, and
                // otherwise stays at the 0.1 start.
                if (drillhole > 0.1f)
                {
                    drillpos = 0;
                }
                else
                {
                    drillpos = 0.1f;
                }

            }






            // At most one pin is handled per tick. Each case fires once when its threshold is
            // reached and then advances Pin, so the dialogue and sound cannot repeat for the same
            // pin.
            switch (FleecaDrill.Pin)
            {
                case 0:

                    if (drillhole >= 0.3284976f)
                    {
                        // Called before FleecaFin.voped is passed to ADD_PED_FOR_DIALOGUE below.
                        FleecaFin.GET_VO_PED();

                        // Any running conversation is stopped first so the new one can start
                        // straight away.
                        if (Function.Call<bool>(Hash.IS_SCRIPTED_CONVERSATION_ONGOING))
                        {
                            Function.Call(Hash.STOP_SCRIPTED_CONVERSATION);
                        }

                        Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "Drill_Pin_Break", "DLC_HEIST_FLEECA_SOUNDSET", true);



                        // Builds a one-speaker conversation with two lines for the first pin;
                        // later pins use a single line.
                        Function.Call(Hash.CREATE_NEW_SCRIPTED_CONVERSATION);
                        Function.Call(Hash.ADD_PED_FOR_DIALOGUE, 0, FleecaFin.voped, "lester");
                        Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tufin_bqaa", "lester", 1, 1, 1, 1, 1, 1, 1, 1, 1, 1);
                        Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tufin_bqab", "lester", 1, 1, 1, 1, 1, 1, 1, 1, 1, 1);

                        Function.Call(Hash.START_SCRIPT_CONVERSATION, 0, 0);
                        // Advancing Pin is what prevents this block from running again on the next
                        // tick.
                        Pin = 1;

                    }


                    break;

                case 1:
                    if (drillhole >= 0.47549f)
                    {
                        FleecaFin.GET_VO_PED();

                        if (Function.Call<bool>(Hash.IS_SCRIPTED_CONVERSATION_ONGOING))
                        {
                            Function.Call(Hash.STOP_SCRIPTED_CONVERSATION);
                        }

                        Function.Call(Hash.CREATE_NEW_SCRIPTED_CONVERSATION);
                        Function.Call(Hash.ADD_PED_FOR_DIALOGUE, 0, FleecaFin.voped, "lester");
                        Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tufin_ayaa", "lester", 1, 1, 1, 1, 1, 1, 1, 1, 1, 1);
                        Function.Call(Hash.START_SCRIPT_CONVERSATION, 0, 0);
                        Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "Drill_Pin_Break", "DLC_HEIST_FLEECA_SOUNDSET", true);
                        Pin = 2;

                    }


                    break;

                case 2:
                    if (drillhole >= 0.6295014f)
                    {
                        FleecaFin.GET_VO_PED();

                        if (Function.Call<bool>(Hash.IS_SCRIPTED_CONVERSATION_ONGOING))
                        {
                            Function.Call(Hash.STOP_SCRIPTED_CONVERSATION);
                        }

                        Function.Call(Hash.CREATE_NEW_SCRIPTED_CONVERSATION);
                        Function.Call(Hash.ADD_PED_FOR_DIALOGUE, 0, FleecaFin.voped, "lester");
                        Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tufin_baaa", "lester", 1, 1, 1, 1, 1, 1, 1, 1, 1, 1);
                        Function.Call(Hash.START_SCRIPT_CONVERSATION, 0, 0);
                        Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "Drill_Pin_Break", "DLC_HEIST_FLEECA_SOUNDSET", true);
                        Pin = 3;

                    }

                    break;

                case 3:
                    if (drillhole >= 0.7825086f)
                    {
                        FleecaFin.GET_VO_PED();

                        if (Function.Call<bool>(Hash.IS_SCRIPTED_CONVERSATION_ONGOING))
                        {
                            Function.Call(Hash.STOP_SCRIPTED_CONVERSATION);
                        }

                        Function.Call(Hash.CREATE_NEW_SCRIPTED_CONVERSATION);
                        Function.Call(Hash.ADD_PED_FOR_DIALOGUE, 0, FleecaFin.voped, "lester");
                        Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tufin_azaa", "lester", 1, 1, 1, 1, 1, 1, 1, 1, 1, 1);
                        Function.Call(Hash.START_SCRIPT_CONVERSATION, 0, 0);
                        // The last pin also requests the alarm bell bank, whose Bell_01 sound is
                        // played from the wall's coordinates in step 5.
                        Function.Call(Hash.REQUEST_SCRIPT_AUDIO_BANK, "ALARM_BELL_01", false, -1);
                        Function.Call(Hash.REQUEST_SCRIPT_AUDIO_BANK, "ALARM_BELL_01", false, -1);
                        Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "Drill_Pin_Break", "DLC_HEIST_FLEECA_SOUNDSET", true);
                        // -1 matches no case, so no further pin logic runs until Pin is reset from
                        // outside.
                        Pin = -1;

                    }




                    break;
            }

            #endregion


            // Step dispatch; steps 0, 4 and the finishing branches of 2 each create a new
            // synchronized scene and store it in Anim.
            switch (Index)
            {
                // Setup step, run for a single tick. It blocks for 3 seconds in the middle and
                // leaves in step 1.
                case 0:
                    // Hides HUD and radar for the duration; step 5 turns them back on.
                    LosSantosHeists.HudandRadar(false, false);

                    LosSantosHeists.LoadDict("anim@heists@fleeca_bank@drilling");

                    // Replaces the handle requested at type initialisation, which CLEAN may have
                    // freed and zeroed.
                    DRILLING = Function.Call<int>(Hash.REQUEST_SCALEFORM_MOVIE, "DRILLING");


                    // Pushes the starting gauge values once so the movie shows them before it is
                    // drawn in step 2.
                    TalmeraScaleforms.CallFunction(DRILLING, "SET_SPEED", drillspeed, -1f, -1f, -1f, -1f);
                    TalmeraScaleforms.CallFunction(DRILLING, "SET_HOLE_DEPTH", drillhole, -1f, -1f, -1f, -1f);
                    TalmeraScaleforms.CallFunction(DRILLING, "SET_DRILL_POSITION", drillpos, -1f, -1f, -1f, -1f);
                    TalmeraScaleforms.CallFunction(DRILLING, "SET_TEMPERATURE", drilltemp, -1f, -1f, -1f, -1f);

                    #region Props

                    // Same create-if-null and freeze logic as SPAWN_MISSION_PROPS, so the scene
                    // works whether or not that method ran first.
                    if (DepositBoxWall == null)
                    {
                        DepositBoxWall = World.CreatePropNoOffset("hei_prop_heist_safedeposit", new GTA.Math.Vector3(-2952.311f, 484.3046f, 15.9174f), new GTA.Math.Vector3(0f, 0f, -92.1395f), false);

                    }
                    if (DepositBoxWall != null)
                    {

                        DepositBoxWall.IsPositionFrozen = true;

                    }

                    if (FleecaDrill.DepositBox == null)
                    {
                        DepositBox = World.CreatePropNoOffset("hei_prop_heist_deposit_box", new GTA.Math.Vector3(-2952.311f, 484.6703f, 15.8337f), new GTA.Math.Vector3(0f, 0f, -91.5319f), false);

                    }
                    if (FleecaDrill.DepositBox != null)
                    {

                        FleecaDrill.DepositBox.IsPositionFrozen = true;

                    }

                    if (FleecaDrill.DepositBoxDoor == null)
                    {
                        FleecaDrill.DepositBoxDoor = World.CreatePropNoOffset(
                            "hei_prop_heist_safedepdoor",
                            new GTA.Math.Vector3(-2952.47f, 484.8182f, 15.907f),
                            new GTA.Math.Vector3(0.0f, 0.0f, -92.8121f),
                            false);


                    }
                    if (DepositBoxDoor != null)
                    {
                        DepositBoxDoor.IsPositionFrozen = true;
                    }


                    // The bag and drill are created hidden; they are shown only after their intro
                    // animations are bound to the scene, so they never appear at their spawn
                    // spots.
                    if (FleecaDrill.bag == null)
                    {
                        FleecaDrill.bag = World.CreatePropNoOffset(
                            "hei_p_m_bag_var22_arm_s",
                            GTA.Game.Player.Character.Position,

                            new GTA.Math.Vector3(0.0f, 0.0f, -92.8121f),
                            false);


                    }
                    if (FleecaDrill.bag != null)
                    {
                        bag.IsVisible = false;
                    }

                    if (FleecaDrill.drill == null)
                    {
                        drill = World.CreatePropNoOffset(
                            "hei_prop_heist_drill",
                            new GTA.Math.Vector3(-2952.47f, 484.8182f, 15.907f),
                            new GTA.Math.Vector3(0.0f, 0.0f, -92.8121f),
                            false);

                    }
                    if (FleecaDrill.drill != null)
                    {
                        drill.IsVisible = false;
                    }


                    #endregion

                    // Reused if it already exists; step 5 deletes it and sets it to null, so a
                    // later run creates a fresh one.
                    if (cam == null)
                    {

                        cam = Function.Call<Camera>(Hash.CREATE_CAM, "DEFAULT_ANIMATED_CAMERA", false);

                    }

                    // Asks the animation system where the intro clip starts relative to the door,
                    // with the same -90 heading as the scenes created below, so the player begins
                    // at the matching spot.
                    GTA.Math.Vector3 startpos = Function.Call<Vector3>(Hash.GET_ANIM_INITIAL_OFFSET_POSITION, "anim@heists@fleeca_bank@drilling", "intro", DepositBoxDoor.Position.X, DepositBoxDoor.Position.Y, DepositBoxDoor.Position.Z, 0f, 0f, -90f, 0f, 2);
                    Vector3 slide = Function.Call<Vector3>(Hash.GET_ANIM_INITIAL_OFFSET_ROTATION, "anim@heists@fleeca_bank@drilling", "intro", DepositBoxDoor.Position.X, DepositBoxDoor.Position.Y, DepositBoxDoor.Position.Z, 0f, 0f, -90f, 0f, 2);

                    // Only the Z component of the returned rotation is used as the heading.
                    GTA.Game.Player.Character.Task.SlideTo(startpos, slide.Z);
                    // Pauses this script for 3000 ms to let the slide finish. No other step or pin
                    // logic of this script runs during the pause.
                    Script.Wait(3000);

                    // Removes the player's duffel via trollygrabs; step 5 adds it back with
                    // AddDuffel.
                    trollygrabs.DelDuffel();

                    // Releasing and then requesting both banks makes sure they are loaded afresh
                    // for the drill sound.
                    Function.Call(Hash.RELEASE_NAMED_SCRIPT_AUDIO_BANK, "DLC_MPHEIST/HEIST_FLEECA_DRILL", false, -1);
                    Function.Call(Hash.RELEASE_NAMED_SCRIPT_AUDIO_BANK, "DLC_MPHEIST/HEIST_FLEECA_DRILL_2", false, -1);
                    Function.Call(Hash.REQUEST_SCRIPT_AUDIO_BANK, "DLC_MPHEIST/HEIST_FLEECA_DRILL", false, -1);
                    Function.Call(Hash.REQUEST_SCRIPT_AUDIO_BANK, "DLC_MPHEIST/HEIST_FLEECA_DRILL_2", false, -1);


                    // Attaches the drill to a bone of the player ped, with zero offset and
                    // rotation.
                    Function.Call(Hash.ATTACH_ENTITY_TO_ENTITY, drill, GTA.Game.Player.Character, Function.Call<int>(Hash.GET_PED_BONE_INDEX, GTA.Game.Player.Character, 28422), 0f, 0f, 0f, 0f, 0f, 0f, false, false, false, false, 0, true);

                    // A scene anchored at the door's position, with a -90 yaw; every later scene
                    // uses the same anchor so the clips line up.
                    FleecaDrill.Anim = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, DepositBoxDoor.Position.X, DepositBoxDoor.Position.Y, DepositBoxDoor.Position.Z, 0f, 0f, -90f);



                    // The player, bag, drill and camera play matching clips from the same
                    // dictionary on one scene, so they stay in sync.
                    Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, GTA.Game.Player.Character, FleecaDrill.Anim, LosSantosHeists.LoadDict("anim@heists@fleeca_bank@drilling"), "intro", 1f, -1f, 3341, 16, 1148846080, 0);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, FleecaDrill.bag, FleecaDrill.Anim, "bag_intro", LosSantosHeists.LoadDict("anim@heists@fleeca_bank@drilling"), 1f, -1f, 0, 1148846080);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, drill, FleecaDrill.Anim, "intro_drill_bit", LosSantosHeists.LoadDict("anim@heists@fleeca_bank@drilling"), 1f, -1f, 0, 1148846080);
                    bag.IsVisible = true;

                    drill.IsVisible = true;
                    Function.Call(Hash.PLAY_SYNCHRONIZED_CAM_ANIM, cam, FleecaDrill.Anim, "intro_cam", LosSantosHeists.LoadDict("anim@heists@fleeca_bank@drilling"), 1f, -1f, 0, 1148846080);

                    // Switches rendering to the scripted camera; step 5 hands control back by
                    // setting it to null.
                    GTA.World.RenderingCamera = cam;
                    Index = 1;
                    break;


                // Waits for the intro scene to reach its end, then switches to the looping idle
                // pose and the fixed drill camera.
                case 1:

                    // Polled every tick; until the phase passes 0.999 the step does nothing, and
                    // Index stays 1.
                    if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, FleecaDrill.Anim) > 0.999f)
                    {
                        if (drillcam == null)
                        {
                            drillcam = World.CreateCamera(new Vector3(-2953.9f, 483.69f, 16f), new Vector3(0, 0, 308f), 40.0f);
                        }

                        if (drillcam != null)
                        {
                            FleecaDrill.Anim = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, DepositBoxDoor.Position.X, DepositBoxDoor.Position.Y, DepositBoxDoor.Position.Z, 0f, 0f, -90f);

                            Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, GTA.Game.Player.Character, FleecaDrill.Anim, LosSantosHeists.LoadDict("anim@heists@fleeca_bank@drilling"), "drill_straight_idle", 1f, -1f, 3341, 16, 1148846080, 0);
                            Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, FleecaDrill.bag, FleecaDrill.Anim, "bag_drill_straight_idle", LosSantosHeists.LoadDict("anim@heists@fleeca_bank@drilling"), 1f, -1f, 0, 1148846080);
                            Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, FleecaDrill.drill, FleecaDrill.Anim, "drill_straight_idle", LosSantosHeists.LoadDict("anim@heists@fleeca_bank@drilling"), 1f, -1f, 0, 1148846080);
                            // Looping keeps the idle pose running until the player starts
                            // drilling.
                            Function.Call(Hash.SET_SYNCHRONIZED_SCENE_LOOPED, FleecaDrill.Anim, true);
                            // Hand shake on the drill camera.
                            drillcam.Shake(GTA.CameraShake.Hand, 1.0f);


                            GTA.World.RenderingCamera = drillcam;
                            Index = 2;
                        }
                    }



                    break;


                // Interactive step, run every tick: it shows the help text and gauges, turns input
                // into the drilling and pushing flags, and checks for a jam or a finished hole.
                case 2:
                    // Help text only lasts one frame, which is why it is issued on every tick of
                    // this step.
                    GTA.UI.Screen.ShowHelpTextThisFrame("Use ~INPUT_ATTACK~ to control the drill power. ~n~Use ~INPUT_MOVE_UP_ONLY~ to push the drill up.");


                    // The gauges are refreshed every tick from the values updated at the top of
                    // the handler, then the movie is drawn full screen.
                    TalmeraScaleforms.CallFunction(DRILLING, "SET_SPEED", drillspeed, -1f, -1f, -1f, -1f);
                    TalmeraScaleforms.CallFunction(DRILLING, "SET_HOLE_DEPTH", drillhole, -1f, -1f, -1f, -1f);
                    TalmeraScaleforms.CallFunction(DRILLING, "SET_DRILL_POSITION", drillpos, -1f, -1f, -1f, -1f);
                    TalmeraScaleforms.CallFunction(DRILLING, "SET_TEMPERATURE", drilltemp, -1f, -1f, -1f, -1f);


                    TalmeraScaleforms.DrawScaleformMovieFull(DRILLING);

                    // On each press, a new sound ID and a new debris effect are created and the
                    // start clip loops; holding the button keeps IS_DRILLING true.
                    if (Game.IsControlJustPressed(GTA.Control.Attack))
                    {
                        IS_DRILLING = true;
                        FleecaDrill.SoundId = Function.Call<int>(Hash.GET_SOUND_ID);

                        Function.Call(Hash.PLAY_SOUND_FROM_ENTITY, FleecaDrill.SoundId, "Drill", drill, "DLC_HEIST_FLEECA_SOUNDSET", true, 0);


                        // The particle asset is requested before the looped effect is started on
                        // the drill.
                        LosSantosHeists.requestparticle("fm_mission_controler");
                        FleecaDrill.effect = Function.Call<int>(Hash.START_NETWORKED_PARTICLE_FX_LOOPED_ON_ENTITY, "scr_drill_debris", drill, 0.0f, -0.55f, +0.01f, 90f, 90f, 90f, 0.80f, 0, 0, 0);
                        // Sets the effect's power evolution to 6.0.
                        Function.Call(Hash.SET_PARTICLE_FX_LOOPED_EVOLUTION, effect, "power", 6.0f, false);

                        FleecaDrill.Anim = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, DepositBoxDoor.Position.X, DepositBoxDoor.Position.Y, DepositBoxDoor.Position.Z, 0f, 0f, -90f);

                        Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, GTA.Game.Player.Character, FleecaDrill.Anim, LosSantosHeists.LoadDict("anim@heists@fleeca_bank@drilling"), "drill_straight_start", 1f, -1f, 3341, 16, 1148846080, 0);
                        Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, FleecaDrill.bag, FleecaDrill.Anim, "bag_drill_straight_start", LosSantosHeists.LoadDict("anim@heists@fleeca_bank@drilling"), 1f, -1f, 0, 1148846080);
                        Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, FleecaDrill.drill, FleecaDrill.Anim, "drill_straight_start_drill_bit", LosSantosHeists.LoadDict("anim@heists@fleeca_bank@drilling"), 1f, -1f, 0, 1148846080);
                        Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, FleecaDrill.Anim, 1.0f);
                        Function.Call(Hash.SET_SYNCHRONIZED_SCENE_LOOPED, FleecaDrill.Anim, true);
                    }

                    // On release, the current scene is frozen at rate 0 rather than replaced, so
                    // the pose holds where it stopped.
                    if (Game.IsControlJustReleased(GTA.Control.Attack))
                    {
                        IS_DRILLING = false;
                        Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, FleecaDrill.Anim, 0.0f);
                        Function.Call(Hash.SET_SYNCHRONIZED_SCENE_LOOPED, FleecaDrill.Anim, false);
                        Function.Call(Hash.STOP_PARTICLE_FX_LOOPED, FleecaDrill.effect);
                        Audio.StopSound(SoundId);
                        Audio.ReleaseSound(SoundId);
                    }

                    // Pushing only sets IS_MOVING; hole depth grows only when IS_DRILLING is also
                    // set.
                    if (Game.IsControlJustPressed(GTA.Control.MoveUpOnly))
                    {
                        IS_MOVING = true;

                    }

                    if (Game.IsControlJustReleased(GTA.Control.MoveUpOnly))
                    {
                        IS_MOVING = false;

                    }

                    // Jam: above 0.5, drilling and pushing stop, the effects and sound end, and a
                    // fail scene plays that includes the door. Temperature is reset to 0 only in
                    // step 4.
                    if (drilltemp > 0.5f)
                    {
                        IS_DRILLING = false;
                        IS_MOVING = false;
                        Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, FleecaDrill.Anim, 0.0f);
                        Function.Call(Hash.SET_SYNCHRONIZED_SCENE_LOOPED, FleecaDrill.Anim, false);
                        Function.Call(Hash.STOP_PARTICLE_FX_LOOPED, FleecaDrill.effect);

                        Audio.StopSound(SoundId);
                        Audio.ReleaseSound(SoundId);
                        // A one-off jam sound is played with sound ID -1, so it is not tracked.
                        Function.Call(Hash.PLAY_SOUND_FROM_ENTITY, -1, "Drill_Jam", drill, "DLC_HEIST_FLEECA_SOUNDSET", true, 20);

                        FleecaDrill.Anim = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, DepositBoxDoor.Position.X, DepositBoxDoor.Position.Y, DepositBoxDoor.Position.Z, 0f, 0f, -90f);

                        Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, GTA.Game.Player.Character, FleecaDrill.Anim, LosSantosHeists.LoadDict("anim@heists@fleeca_bank@drilling"), "drill_straight_fail", 1f, -1f, 3341, 16, 1148846080, 0);
                        Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, FleecaDrill.bag, FleecaDrill.Anim, "bag_drill_straight_fail", LosSantosHeists.LoadDict("anim@heists@fleeca_bank@drilling"), 1f, -1f, 0, 1148846080);
                        Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, FleecaDrill.drill, FleecaDrill.Anim, "drill_straight_fail_drill_bit", LosSantosHeists.LoadDict("anim@heists@fleeca_bank@drilling"), 1f, -1f, 0, 1148846080);
                        Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, FleecaDrill.DepositBoxDoor, FleecaDrill.Anim, "drill_straight_fail_door", LosSantosHeists.LoadDict("anim@heists@fleeca_bank@drilling"), 1f, -1f, 0, 1148846080);

                        // Step 3 waits partway through the fail clip.
                        Index = 3;
                    }


                    // Checked after the jam test, so if both conditions hold in the same tick, the
                    // outro wins and Index ends at 5.
                    if (drillhole > 0.9f)
                    {
                        IS_DRILLING = false;
                        IS_MOVING = false;

                        Function.Call(Hash.STOP_PARTICLE_FX_LOOPED, FleecaDrill.effect);

                        Audio.StopSound(SoundId);
                        Audio.ReleaseSound(SoundId);

                        FleecaDrill.Anim = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, DepositBoxDoor.Position.X, DepositBoxDoor.Position.Y, DepositBoxDoor.Position.Z, 0f, 0f, -90f);

                        Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, GTA.Game.Player.Character, FleecaDrill.Anim, LosSantosHeists.LoadDict("anim@heists@fleeca_bank@drilling"), "outro", 1f, -1f, 3341, 16, 1148846080, 0);
                        Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, FleecaDrill.bag, FleecaDrill.Anim, "bag_outro", LosSantosHeists.LoadDict("anim@heists@fleeca_bank@drilling"), 1f, -1f, 0, 1148846080);
                        Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, FleecaDrill.drill, FleecaDrill.Anim, "outro_drill_bit", LosSantosHeists.LoadDict("anim@heists@fleeca_bank@drilling"), 1f, -1f, 0, 1148846080);
                        Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, FleecaDrill.DepositBoxDoor, FleecaDrill.Anim, "outro_door", LosSantosHeists.LoadDict("anim@heists@fleeca_bank@drilling"), 1f, -1f, 0, 1148846080);
                        Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, FleecaDrill.DepositBox, FleecaDrill.Anim, "safety_boxoutro", LosSantosHeists.LoadDict("anim@heists@fleeca_bank@drilling"), 1f, -1f, 0, 1148846080);
                        Function.Call(Hash.PLAY_SYNCHRONIZED_CAM_ANIM, cam, FleecaDrill.Anim, "outro_cam", LosSantosHeists.LoadDict("anim@heists@fleeca_bank@drilling"), 1f, -1f, 0, 1148846080);
                        GTA.World.RenderingCamera = cam;

                        // The outro also animates the door and the box, and switches back to the
                        // animated camera for its camera clip.
                        Index = 5;
                    }




                    break;


                // Waits until the fail scene is halfway through, then stops the debris effect and
                // moves on.
                case 3:




                    if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, FleecaDrill.Anim) > 0.5f)

                    {
                        Function.Call(Hash.STOP_PARTICLE_FX_LOOPED, FleecaDrill.effect);

                        Index = 4;
                    }
                    break;


                // Runs once: it restores the looping idle pose, clears the heat, and returns to
                // step 2 on the same tick.
                case 4:
                    FleecaDrill.Anim = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, DepositBoxDoor.Position.X, DepositBoxDoor.Position.Y, DepositBoxDoor.Position.Z, 0f, 0f, -90f);

                    Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, GTA.Game.Player.Character, FleecaDrill.Anim, LosSantosHeists.LoadDict("anim@heists@fleeca_bank@drilling"), "drill_straight_idle", 1f, -1f, 3341, 16, 1148846080, 0);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, FleecaDrill.bag, FleecaDrill.Anim, "bag_drill_straight_idle", LosSantosHeists.LoadDict("anim@heists@fleeca_bank@drilling"), 1f, -1f, 0, 1148846080);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, FleecaDrill.drill, FleecaDrill.Anim, "drill_straight_idle", LosSantosHeists.LoadDict("anim@heists@fleeca_bank@drilling"), 1f, -1f, 0, 1148846080);


                    Function.Call(Hash.SET_SYNCHRONIZED_SCENE_LOOPED, FleecaDrill.Anim, true);

                    // Resetting here means the drill restarts cold; otherwise it would have to
                    // cool from above 0.5 at 0.009 per tick.
                    drilltemp = 0;

                    Index = 2;




                    break;





                // Once the outro passes 90%, this step tears down the minigame, plays the alarm
                // bell, and gives control back.
                case 5:
                    if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, FleecaDrill.Anim) > 0.9f)
                    {


                        // Frees the scaleform and resets the gauges, then releases the drill
                        // audio; the alarm below uses a separate sound ID and sound set.
                        CLEAN();
                        RELEASE_AUDIO();

                        Function.Call<int>(Hash.PLAY_SOUND_FROM_COORD, LosSantosHeists.GetSoundID, "Bell_01", -2952.311f, 484.3046f, 15.9174f, "ALARMS_SOUNDSET", true, 50f, 0);


                        // The drill, box, bag and animated camera are deleted and nulled; the
                        // wall, door and drill camera stay as they are.
                        if (drill != null)
                        {
                            drill.Delete();
                            drill = null;
                        }
                        if (DepositBox != null)
                        {
                            DepositBox.Delete();
                            DepositBox = null;
                        }

                        if (bag != null)
                        {
                            bag.Delete();
                            bag = null;
                        }

                        if (cam != null)
                        {
                            cam.Delete();
                            cam = null;
                        }

                        // Returns the duffel removed in step 0.
                        trollygrabs.AddDuffel();

                        LosSantosHeists.HudandRadar(true, true);

                        // Setting the rendering camera to null returns the view to the gameplay
                        // camera.
                        GTA.World.RenderingCamera = null;

                        // 6 has no case, so the state machine idles from here until Index is set
                        // again.
                        Index = 6;
                    }
                    break;

            }






        }




    }


}
