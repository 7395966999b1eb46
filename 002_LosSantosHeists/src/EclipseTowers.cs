/*
 * Runs an apartment visit and its planning board as a state machine advanced once per game tick
 * through the static index. State 0 handles the outside entrance and purchase, 1 loads the
 * interior during the walk-in animation, 2 runs the planning room and board input, 3 and 4 play
 * the exit animation and fire a mission trigger, 5 waits for that trigger to clear, and 6 plays an
 * intro cutscene. _STARTUP_GET_HEIST, HEIST_CAM and the HEISTMAP_MP helpers are called only from
 * those states. The chosen heist lives in static fields (CurrentHeist, the IS_PLAN_* and
 * IS_ON_*_FIN flags, CONTROLLING_HEI) and in OGHeistBoard.Controls, which is both the highlighted
 * board item and the selection read when a choice is accepted. Missions start when a static
 * trigger field in another class is set to 1, and state 5 returns to 0 once those fields read 0
 * again.
 */
using System;
using System.Drawing;
using GTA;
using GTA.UI;
using GTA.Math;
using GTA.Native;
using GTA.NaturalMotion;

using LanviTec.Heists;
using LanviTec.Scaleforms;
using LanviTec.Audio;
using Cline;

namespace LosSantosHeists
{
    /// <summary>
    /// Most state is public and static, so any code that reads index, CurrentHeist or the plan
    /// flags sees the same values; PlanningBlip, InteriorID, func_clicked and the cutscene ped
    /// belong to the instance.
    /// </summary>
    internal class EclipseTowers : GTA.Script
    {
        /// <summary>
        /// Handle of the most recent synchronized scene; states 1, 3 and 4 poll its phase, so every
        /// new CREATE_SYNCHRONIZED_SCENE call replaces the scene they wait on.
        /// </summary>
        public static int sceneanim;
        public static GTA.Blip EclipseTowersBlip;
        public GTA.Blip PlanningBlip;
        /// <summary>
        /// The two entrance door props are found by model near their hinges in state 0 and kept
        /// frozen, except while a synchronized scene is playing through the right door.
        /// </summary>
        public static GTA.Prop apa_prop_ss1_mpint_door_l;
        public static GTA.Prop apa_prop_ss1_mpint_door_r;
        /// <summary>
        /// Created once in state 1 and kept while the field stays non-null, so later visits reuse
        /// it; state 2 measures the player's distance to it every tick.
        /// </summary>
        public static GTA.Prop HeiPlanningBoard;

        /// <summary>
        /// WALK_IN_CAM frames the entrance walk-in, HEI_CAM is the fixed board view switched on by
        /// FORCE_CAM, and DEFAULT_ANIMATED_CAMERA is created anew for each exit animation.
        /// </summary>
        public static GTA.Camera WALK_IN_CAM;
        public static GTA.Camera HEI_CAM;
        public static GTA.Camera DEFAULT_ANIMATED_CAMERA;

        public float extraX;
        public float extraY;
        public float extraZ;

        public int handle;

        public static GTA.Prop apa_p_mp_door_mpa;

        /// <summary>
        /// Set to 1 when the IS_PLAN_FLEECA choice is accepted; the check at the end of state 2
        /// pairs it with OGHeistBoard.Controls 0 or 1 to start a mission and then resets it to 0.
        /// </summary>
        public int func_clicked;
        /// <summary>
        /// Recomputed every tick in state 2 from a fixed point inside the apartment and compared
        /// with the player's interior.
        /// </summary>
        public int InteriorID;

        /// <summary>
        /// Hidden ped registered under the "MP_2" cutscene handle; it is deleted when the cutscene
        /// ends in state 6 or when the script aborts.
        /// </summary>
        public GTA.Ped ExtraCutPed1;

        /// <summary>
        /// Entrance point: the marker is drawn within 100 units of it and the purchase or entry
        /// prompt appears within 3.
        /// </summary>
        public GTA.Math.Vector3 EnterPOS = new GTA.Math.Vector3(-777.2805f, 312.860f, 84.71805f);

        /// <summary>
        /// Current state of the tick machine; -1, or any value outside 0 to 6, falls into default
        /// and the tick does nothing.
        /// </summary>
        public static int index = -1;

        public static bool HAS_CUT_PLAYED = false;

        /// <summary>
        /// True while the player is using the board; it gates the board input, camera and
        /// instructional buttons in state 2.
        /// </summary>
        public static bool CONTROLLING_HEI = false;

        public static bool IS_PLAN_BAHAMA = false;
        public static bool IS_ON_BAHAMA_FIN = false;

        public static bool IS_PLAN_FLEECA = false;
        public static bool IS_ON_FLEECA_FIN = false;

        /// <summary>
        /// The value 69 marks that no heist is chosen: the board then shows the selection list
        /// whose items are Controls 20 to 22.
        /// </summary>
        public static int CurrentHeist = 69; //0 = Fleeca, 1 = Bahama

        /// <summary>
        /// Set when the intro cutscene ends so state 2 does not start it again for this instance.
        /// </summary>
        public bool mph_tut_fin_int_Played = false;

        public bool FleecaFinIntroActive = false;

        /// <summary>
        /// Render id of the "heist_brd" render target that the HEISTMAP_MP movie is drawn onto;
        /// HEISTMAP_MP is reset to 0 once the movie is released.
        /// </summary>
        public static int _RenderTarget;
        public static int HEISTMAP_MP;

        /// <summary>
        /// Both handlers run on the script thread, so the Script.Wait calls inside the tick pause
        /// the whole state machine.
        /// </summary>
        public EclipseTowers()
        {
            Tick += EclipseTowers_Tick;
            Aborted += EclipseTowers_Aborted;
        }

        /// <summary>
        /// Releases the render target and both board movies first, then deletes the blip, board,
        /// boombox and cutscene ped if they exist; the boombox and ped fields are reset to null so
        /// null tests elsewhere treat them as gone.
        /// </summary>
        private void EclipseTowers_Aborted(object sender, EventArgs e)
        {
            Delete_HEISTMAP_MP();
            TalmeraScaleforms.Delete_HEIST_MP();

            if (EclipseTowersBlip != null)
            {
                EclipseTowersBlip.Delete();
            }

            if (HeiPlanningBoard != null)
            {
                HeiPlanningBoard.Delete();
            }

            if (Apartments.boom != null)
            {
                Apartments.boom.Delete();
                Apartments.boom = null;
            }

            if (ExtraCutPed1 != null)
            {
                ExtraCutPed1.Delete();
                ExtraCutPed1 = null;
            }
        }

        /// <summary>
        /// Reads the saved choice from the "HEIST" section, key "Current", defaulting to 0 when the
        /// key is missing, so a fresh settings file sets up the FleecaSetup board. A value of 69
        /// builds the selection board and clears all four plan flags. Any other value sets nothing
        /// up, but CurrentHeist keeps it. The waits block the tick while the board loads.
        /// </summary>
        public void _STARTUP_GET_HEIST()
        {
            CurrentHeist = LosSantosHeists.scriptSettings.GetValue("HEIST", "Current", 0);

            if (CurrentHeist == 0)
            {
                OGHeistBoard.FleecaSetup();
                Script.Wait(500);
            }

            if (CurrentHeist == 1)
            {
                OGHeistBoard.BahamaSetup();
                Script.Wait(500);
            }

            if (CurrentHeist == 69)
            {
                OGHeistBoard._START_SELECT_HEI();
                IS_PLAN_FLEECA = IS_ON_FLEECA_FIN = IS_PLAN_BAHAMA = IS_ON_BAHAMA_FIN = false;
                Script.Wait(500);
                CurrentHeist = 69;
            }

            Script.Wait(50);
        }

        /// <summary>
        /// The first call only creates and shakes the camera; rendering switches to it on the next
        /// call, so when HEIST_CAM runs every tick the board view appears one tick after the player
        /// starts using the board.
        /// </summary>
        public static void FORCE_CAM()
        {
            if (HEI_CAM == null)
            {
                HEI_CAM = World.CreateCamera(new GTA.Math.Vector3(-766.000f, 332.089f, 197.000f), new GTA.Math.Vector3(0.000f, 0.000f, -90.000f), 30.000f);
                HEI_CAM.Shake(CameraShake.Hand, 1.000f);
            }
            else
            {
                World.RenderingCamera = HEI_CAM;
            }
        }

        /// <summary>
        /// Moves OGHeistBoard.Controls by exactly one per press with no bounds; the selection list
        /// wraps the value itself after this call, and the plan branches call their own update
        /// controllers.
        /// </summary>
        public void HEIST_CAM()
        {
            FORCE_CAM();

            if (Game.IsControlJustPressed(GTA.Control.FrontendDown))
            {
                Audio.PlaySoundFrontend("Highlight_Move", "DLC_HEIST_PLANNING_BOARD_SOUNDS");
                OGHeistBoard.Controls += 1;
            }

            if (Game.IsControlJustPressed(GTA.Control.FrontendUp))
            {
                Audio.PlaySoundFrontend("Highlight_Move", "DLC_HEIST_PLANNING_BOARD_SOUNDS");
                OGHeistBoard.Controls -= 1;
            }
        }

        /// <summary>
        /// Registers the "heist_brd" render target, links it to the model given by the hash, stores
        /// its render id, then requests the HEISTMAP_MP movie; the single Wait(0) yields one frame
        /// when the movie is not yet loaded.
        /// </summary>
        public static void Request_HEISTMAP_MP()
        {
            GTA.Native.Function.Call(GTA.Native.Hash.REGISTER_NAMED_RENDERTARGET, "heist_brd", 0);
            GTA.Native.Function.Call(GTA.Native.Hash.LINK_NAMED_RENDERTARGET, 695737472);
            _RenderTarget = GTA.Native.Function.Call<int>(GTA.Native.Hash.GET_NAMED_RENDERTARGET_RENDER_ID, "heist_brd");
            HEISTMAP_MP = GTA.Native.Function.Call<int>(GTA.Native.Hash.REQUEST_SCALEFORM_MOVIE, "HEISTMAP_MP");

            if (!LanviTec.Heists.GRAPHICS.HAS_SCALEFORM_MOVIE_LOADED(HEISTMAP_MP))
            {
                Script.Wait(0);
            }
        }

        /// <summary>
        /// Marked unsafe because the release native takes a pointer to the movie handle, so a local
        /// copy's address is passed and the field is zeroed afterwards.
        /// </summary>
        public static unsafe void Delete_HEISTMAP_MP()
        {
            // The render target is released only if it is registered, which lets this run before
            // Request_HEISTMAP_MP on the first visit and again from the abort handler.
            if (GTA.Native.Function.Call<bool>(GTA.Native.Hash.IS_NAMED_RENDERTARGET_REGISTERED, "heist_brd"))
            {
                GTA.Native.Function.Call(GTA.Native.Hash.RELEASE_NAMED_RENDERTARGET, "heist_brd");
            }

            if (LanviTec.Heists.GRAPHICS.HAS_SCALEFORM_MOVIE_LOADED(HEISTMAP_MP))
            {
                int movie = HEISTMAP_MP;
                GTA.Native.Function.Call(GTA.Native.Hash.SET_SCALEFORM_MOVIE_AS_NO_LONGER_NEEDED, (void*)&movie);
                HEISTMAP_MP = 0;
            }
        }

        /// <summary>
        /// Dispatches on index each tick; each case either waits on a condition and returns or sets
        /// the next index, which takes effect on the following tick.
        /// </summary>
        private void EclipseTowers_Tick(object sender, EventArgs e)
        {
            switch (index)
            {
                case 0:
                    #region Entering Apartment

                    // Creates the entrance blip on the first tick after index is set to 0; once
                    // the player owns the apartment and enters, it is deleted and nulled, so every
                    // return to state 0 makes a fresh one.
                    if (EclipseTowersBlip == null)
                    {
                        ScriptAudio.EnableMPAudio(true);
                        EclipseTowersBlip = World.CreateBlip(EnterPOS);
                    }

                    if (EclipseTowersBlip != null)
                    {
                        // The sprite depends on ownership and is rewritten every tick, so it
                        // updates on the tick after a purchase.
                        if (!LosSantosHeists.PLAYER_OWNS_ECLIPSE)
                        {
                            EclipseTowersBlip.Sprite = (BlipSprite)428;
                        }
                        else
                        {
                            EclipseTowersBlip.Sprite = (BlipSprite)40;
                        }
                        EclipseTowersBlip.Color = (BlipColor)2;
                        EclipseTowersBlip.Name = "Eclipse Towers";
                        // Alpha is written only when it differs from full opacity, avoiding a
                        // needless native call each tick.
                        if (EclipseTowersBlip.Alpha != 255) EclipseTowersBlip.Alpha = 255;
                    }

                    // Within 100 units the marker is drawn and both door props are looked up again
                    // every tick in 0.5-unit spheres around their hinges; when several props
                    // match, the last one found is kept and frozen in place.
                    if (Game.Player.Character.Position.DistanceTo(EnterPOS) < 100.000f)
                    {
                        World.DrawMarker(MarkerType.VerticalCylinder, EnterPOS, Vector3.Zero, Vector3.Zero, new GTA.Math.Vector3(0.5f, 0.5f, 1.0f), Color.FromArgb(3, 152, 252));

                        Prop[] l = World.GetNearbyProps(new GTA.Math.Vector3(-778.3578f, 313.5395f, 86.14334f), 0.5f, new GTA.Model[]
                        {
                    new Model("apa_prop_ss1_mpint_door_l"),// APARTMENT LEFT DOOR
                        });
                        if (l.Length > 0)
                        {
                            for (int i = 0; i < l.Length; ++i)
                            {
                                if (l[i].Model == new GTA.Model("apa_prop_ss1_mpint_door_l"))
                                {
                                    apa_prop_ss1_mpint_door_l = l[i];
                                    apa_prop_ss1_mpint_door_l.IsPositionFrozen = true;
                                }
                            }
                        }

                        Prop[] r = World.GetNearbyProps(new GTA.Math.Vector3(-776.1967f, 313.5395f, 86.1433f), 0.5f, new GTA.Model[]
                        {
                    new Model("apa_prop_ss1_mpint_door_r"),// APARTMENT RIGHT DOOR
                        });
                        if (r.Length > 0)
                        {
                            for (int i = 0; i < r.Length; ++i)
                            {
                                if (r[i].Model == new GTA.Model("apa_prop_ss1_mpint_door_r"))
                                {
                                    apa_prop_ss1_mpint_door_r = r[i];
                                    apa_prop_ss1_mpint_door_r.IsPositionFrozen = true;
                                }
                            }
                        }
                    }

                    // Inside 3 units the player either buys, is told funds are short, or enters;
                    // ownership comes from LosSantosHeists.PLAYER_OWNS_ECLIPSE, which the purchase
                    // also persists.
                    if (Game.Player.Character.Position.DistanceTo(EnterPOS) < 3.000f)
                    {
                        // The test is strictly greater than 500000, so with 600000 the purchase
                        // leaves 100000; with exactly 500000 neither this prompt nor the shortfall
                        // message below appears.
                        if (!LosSantosHeists.PLAYER_OWNS_ECLIPSE && Game.Player.Money > 500000)
                        {
                            Screen.ShowHelpTextThisFrame("You currently do not own the apartment. Press ~INPUT_CONTEXT~ to purchase the apartment for ~g~GTA$500,000");

                            if (Game.IsControlJustPressed(GTA.Control.Context))
                            {
                                // The 3000 ms wait shows the saving spinner before ECLIPSE_OWN is
                                // written and saved; since ownership is set in this same tick, the
                                // entry block below runs immediately afterwards.
                                Game.Player.Money -= 500000;
                                Game.DoAutoSave();

                                ScriptAudio.PlaySoundFrontend("PROPERTY_PURCHASE", "HUD_AWARDS");

                                LoadingPrompt.Show("Saving progress", LoadingSpinnerType.SocialClubSaving);
                                Script.Wait(3000);
                                if (LoadingPrompt.IsActive) LoadingPrompt.Hide();

                                LosSantosHeists.scriptSettings.SetValue("HEIST", "ECLIPSE_OWN", true);
                                LosSantosHeists.scriptSettings.Save();

                                LosSantosHeists.PLAYER_OWNS_ECLIPSE = true;
                            }
                        }
                        if (!LosSantosHeists.PLAYER_OWNS_ECLIPSE && Game.Player.Money < 500000)
                        {
                            Screen.ShowHelpTextThisFrame("You currently do not have enough funds to purchase this apartment. ~r~NOTE: ~w~If you are using a GTAV 100% save you may have too much cash making the script not work.");
                        }

                        if (LosSantosHeists.PLAYER_OWNS_ECLIPSE)
                        {
                            if (EclipseTowersBlip != null)
                            {
                                EclipseTowersBlip.Delete();
                                EclipseTowersBlip = null;
                            }

                            // The right door is unfrozen before the walk-in scene starts and
                            // refrozen in state 1 after the teleport.
                            LosSantosHeists.LoadDict("anim@door_trans@hinge_r@");

                            // The scene is recreated on every owned tick in range, and the camera
                            // test below needs two ticks, so sceneanim ends up holding the scene
                            // started on the tick that moves to state 1.
                            sceneanim = GTA.Native.Function.Call<int>(GTA.Native.Hash.CREATE_SYNCHRONIZED_SCENE, -776.1967f, 313.5395f, 86.1433f, 0.0f, 0.0f, 0.0f);
                            apa_prop_ss1_mpint_door_r.IsPositionFrozen = false;
                            GTA.Native.Function.Call(GTA.Native.Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, sceneanim, "anim@door_trans@hinge_r@", "walk_player1", 4.0f, -15.0f, 3341, 16, 1148846080, 0);
                            // On the first owned tick only the camera is created; on the next one
                            // it is shaken, the HUD and radar are hidden, rendering switches to it
                            // and index advances to 1.
                            if (WALK_IN_CAM == null)
                            {
                                WALK_IN_CAM = World.CreateCamera(new GTA.Math.Vector3(-778.5528f, 311.1851f, 86.30000f), new GTA.Math.Vector3(0.000f, 0.000f, 331.9400f), 50.00f);
                            }
                            else if (WALK_IN_CAM != null)
                            {
                                WALK_IN_CAM.Shake(CameraShake.Hand, 1.000f);
                                LosSantosHeists.HudandRadar(false, false);
                                World.RenderingCamera = WALK_IN_CAM;
                                index = 1;
                            }
                        }
                    }

                    #endregion
                    break;
                case 1:
                    #region Loading Apartment

                    // Loading waits until the walk-in scene is halfway so the interior, boombox
                    // and board are prepared while the player is still on camera at the door.
                    if (Anims.GET_SYNCHRONIZED_SCENE_PHASE(sceneanim) > 0.5f)
                    {
                        GTA.Native.Function.Call(GTA.Native.Hash.REQUEST_IPL, "apa_v_mp_h_06_b");
                        Apartments.Spawn_BoomBox(-765.853f, 336.203f, 196.045f, 0.9980046f);

                        // The board prop is created only when the field is null, so repeated
                        // visits reuse the existing prop.
                        if (HeiPlanningBoard == null)
                        {
                            HeiPlanningBoard = World.CreateProp("hei_prop_dlc_heist_board", new GTA.Math.Vector3(-760.9510f, 332.3420f, 195.7000f), new GTA.Math.Vector3(0.0000f, 0.0000f, 90.0000f), false, false);
                        }

                        // Both movies are released before being requested again so any render
                        // target or movie left from an earlier visit is freed before new handles
                        // are stored.
                        Delete_HEISTMAP_MP();
                        Request_HEISTMAP_MP();

                        TalmeraScaleforms.Delete_HEIST_MP();
                        TalmeraScaleforms.Request_HEIST_MP();

                        // The saved heist is applied before the fade, and its own waits add to the
                        // time the walk-in scene keeps playing.
                        _STARTUP_GET_HEIST();

                        // The fade covers the teleport: after 1000 ms the door is refrozen, the
                        // player is moved inside, the HUD and gameplay camera return, and the
                        // walk-in camera is deleted before fading back in.
                        Screen.FadeOut(1000);
                        Script.Wait(1000);

                        apa_prop_ss1_mpint_door_r.IsPositionFrozen = true;
                        Game.Player.Character.Position = new GTA.Math.Vector3(-773.9552f, 341.9892f, 196.6862f);

                        LosSantosHeists.HudandRadar(true, true);
                        World.RenderingCamera = null;

                        if (WALK_IN_CAM != null)
                        {
                            WALK_IN_CAM.Delete();
                            WALK_IN_CAM = null;
                        }

                        Script.Wait(1000);
                        Screen.FadeIn(1000);
                        index = 2;
                    }

                    #endregion
                    break;
                case 2:
                    #region Planning Room

                    // The movie is drawn every tick because scaleform drawing lasts one frame;
                    // text rendering is pointed at the board's render target for this draw and
                    // restored to the default target immediately after, otherwise later script
                    // drawing would land on the board too.
                    GTA.Native.Function.Call(Hash.SET_SCALEFORM_MOVIE_TO_USE_SUPER_LARGE_RT, HEISTMAP_MP, true);
                    GTA.Native.Function.Call(Hash.SET_TEXT_RENDER_ID, _RenderTarget);
                    GTA.Native.Function.Call(Hash.SET_SCRIPT_GFX_DRAW_ORDER, 4);
                    GTA.Native.Function.Call(Hash.SET_SCRIPT_GFX_DRAW_BEHIND_PAUSEMENU, 1);
                    GTA.Native.Function.Call(Hash.DRAW_SCALEFORM_MOVIE, HEISTMAP_MP, 0.125f, 0.5f, 0.25f, 0.99f, 255, 255, 255, 255, 0);
                    GTA.Native.Function.Call(Hash.SET_TEXT_RENDER_ID, GTA.Native.Function.Call<int>(Hash.GET_DEFAULT_SCRIPT_RENDERTARGET_RENDER_ID));
                    OGHeistBoard.DrawHeistBoard(-760.9640f, 332.5122f, 197.6086f);
                    Apartments.AptUseRadio();

                    // If the player's interior differs from the apartment's, they are moved back
                    // to the entry spot, which keeps them inside while state 2 is active.
                    InteriorID = GTA.Native.Function.Call<int>(Hash.GET_INTERIOR_AT_COORDS, -773.3891f, 334.8054f, 196.0859f);
                    if (!(GTA.Native.Function.Call<int>(Hash.GET_INTERIOR_FROM_ENTITY, Game.Player.Character) == InteriorID))
                    {
                        Game.Player.Character.Position = new GTA.Math.Vector3(-773.9552f, 341.9892f, 196.6862f);
                    }

                    // The bedroom door is looked up and the board blip added only while
                    // PlanningBlip is null, so both happen on the first state 2 tick after each
                    // blip deletion.
                    if (PlanningBlip == null)
                    {
                        if (HeiPlanningBoard != null)
                        {
                            Prop[] a = World.GetNearbyProps(new GTA.Math.Vector3(-767.0649f, 333.1606f, 196.2355f), 1.5f, new GTA.Model[]
                            {
                        new Model("apa_p_mp_door_mpa"),
                            });

                            if (a.Length > 0)
                            {
                                for (int i = 0; i < a.Length; ++i)
                                {
                                    if (a[i].Model == new GTA.Model("apa_p_mp_door_mpa"))
                                    {
                                        apa_p_mp_door_mpa = a[i];
                                    }
                                }
                            }

                            PlanningBlip = HeiPlanningBoard.AddBlip();
                        }
                    }
                    // Blip properties are rewritten every tick while the blip exists.
                    if (PlanningBlip != null)
                    {
                        PlanningBlip.Sprite = (BlipSprite)428;
                        PlanningBlip.Color = (BlipColor)2;
                        PlanningBlip.Name = "Planning Board";
                    }

                    // The board is frozen on the first tick it is found unfrozen, keeping it at
                    // its spawn position.
                    if (HeiPlanningBoard != null)
                    {
                        if (!HeiPlanningBoard.IsPositionFrozen)
                        {
                            HeiPlanningBoard.IsPositionFrozen = true;
                        }
                    }

                    if (Game.Player.Character.Position.DistanceTo(new GTA.Math.Vector3(-774.2420f, 342.0135f, 195.7070f)) < 100.000f)
                    {
                        World.DrawMarker(MarkerType.VerticalCylinder, new GTA.Math.Vector3(-774.2420f, 342.0135f, 195.7070f), Vector3.Zero, Vector3.Zero, new GTA.Math.Vector3(0.5f, 0.5f, 1.0f), Color.FromArgb(3, 152, 252));
                    }

                    // Leaving fades out, deletes the board blip and places the player outside at a
                    // point about 6.7 units from EnterPOS, beyond the 3-unit entry radius, so
                    // returning to state 0 does not immediately re-enter.
                    if (Game.Player.Character.Position.DistanceTo(new GTA.Math.Vector3(-774.2420f, 342.0135f, 195.7070f)) < 1.50)
                    {
                        Screen.ShowHelpTextThisFrame("Press ~INPUT_CONTEXT~ to leave the Apartment");

                        if (Game.IsControlJustPressed(GTA.Control.Context))
                        {
                            Screen.FadeOut(1000);
                            Script.Wait(1000);
                            if (PlanningBlip != null)
                            {
                                PlanningBlip.Delete();
                                PlanningBlip = null;
                            }
                            Game.Player.Character.Position = new GTA.Math.Vector3(-775.6170f, 306.4301f, 85.70641f);
                            Game.Player.Character.Heading = 179.4583f;
                            Script.Wait(500);
                            Screen.FadeIn(1000);
                            index = 0;
                        }
                    }

                    // apa_p_mp_door_mpa is only looked up while PlanningBlip is null, so it may
                    // still be null here; the null test below decides between starting the
                    // cutscene and searching for the door again.
                    if (IS_ON_FLEECA_FIN &&
                        CurrentHeist != 69 &&
                        mph_tut_fin_int_Played == false &&
                        (apa_p_mp_door_mpa == null || Game.Player.Character.Position.DistanceTo(apa_p_mp_door_mpa.Position) < 3.0f))
                    {
                        // The cutscene is loaded and the hidden ped registered on every tick this
                        // block runs; the ped is created only once and reused on later ticks.
                        Cutscenes.LoadCutscene("mph_tut_fin_int");
                        if (ExtraCutPed1 == null) ExtraCutPed1 = World.CreatePed(LosSantosHeists.RequestModel(PedHash.FreemodeMale01), Game.Player.Character.Position, 0.0f);
                        ExtraCutPed1.IsVisible = false;
                        Cutscenes.REGISTER_ENTITY_FOR_CUTSCENE(ExtraCutPed1, "MP_2");
                        // Without the bedroom door the cutscene is not started; the else branch
                        // searches for the door, and on later ticks the player must be within 3
                        // units of it before the block runs again.
                        if (apa_p_mp_door_mpa != null)
                        {
                            Cutscenes.REGISTER_ENTITY_FOR_CUTSCENE(apa_p_mp_door_mpa, "bedroom_door");
                            Cutscenes.StartCutscene(true, -771.3888f, 322.2050f, 188.9086f, 273.0481f);
                            Cine.CineIn();

                            // State 6 keeps the board drawn while the cutscene plays and brings
                            // the player back to state 2 near its end.
                            index = 6;
                        }
                        else
                        {
                            Prop[] p = World.GetNearbyProps(new GTA.Math.Vector3(-767.0649f, 333.1606f, 196.2355f), 1.5f, new GTA.Model[]
                            {
                        new Model("apa_p_mp_door_mpa"),
                            });

                            if (p.Length > 0)
                            {
                                for (int i = 0; i < p.Length; ++i)
                                {
                                    if (p[i].Model == new GTA.Model("apa_p_mp_door_mpa"))
                                    {
                                        apa_p_mp_door_mpa = p[i];
                                    }
                                }
                            }
                        }

                    }

                    // Within 2 units of the board the help prompt shows; accepting disables and
                    // destroys the phone, hides the player and HUD, and hands input to the
                    // CONTROLLING_HEI block.
                    if (Game.Player.Character.Position.DistanceTo(HeiPlanningBoard.Position) < 2f)
                    {
                        if (!CONTROLLING_HEI)
                        {
                            Screen.ShowHelpTextThisFrame("Press ~INPUT_CONTEXT~ to use the Planning Board");
                            if (Game.IsControlJustPressed(GTA.Control.Context))
                            {
                                iFruit.IS_ALLOW = false;
                                iFruit.DESTROY_MOBILE_PHONE();
                                Game.Player.Character.IsVisible = false;
                                LosSantosHeists.HudandRadar(false, false);

                                // In selection mode the highlight starts on item 20, the first of
                                // the three selectable entries.
                                if (CurrentHeist == 69)
                                {
                                    OGHeistBoard.Controls = 20;
                                }

                                CONTROLLING_HEI = true;
                            }
                        }
                    }

                    if (CONTROLLING_HEI)
                    {
                        // The phone scripts are terminated on every tick while the board is in
                        // use, not just once.
                        Respawn.TerminateAllScriptsWithThisName("cellphone_controller");
                        Respawn.TerminateAllScriptsWithThisName("cellphone_flashhand");

                        if (CurrentHeist == 69)
                        {
                            // The highlight uses the Controls value from before HEIST_CAM runs
                            // this tick, so the board shows a press one tick after it happens.
                            TalmeraScaleforms.CallFunction(TalmeraScaleforms.HEIST_MP, "HIGHLIGHT_ITEM", OGHeistBoard.Controls, 0, 1, 1);

                            // The instructional buttons are rebuilt and drawn every tick; the
                            // label strings pair each control's button icon with its action.
                            Scaleform Buttons = new Scaleform("instructional_buttons");
                            Buttons.CallFunction("CLEAR_ALL");
                            Buttons.CallFunction("TOGGLE_MOUSE_BUTTONS", 0);
                            Buttons.CallFunction("CREATE_CONTAINER");
                            Buttons.CallFunction("SET_DATA_SLOT", 1, GTA.Native.Function.Call<string>(GTA.Native.Hash.GET_CONTROL_INSTRUCTIONAL_BUTTONS_STRING, 0, 187, 0), "");
                            Buttons.CallFunction("SET_DATA_SLOT", 2, GTA.Native.Function.Call<string>(GTA.Native.Hash.GET_CONTROL_INSTRUCTIONAL_BUTTONS_STRING, 0, 188, 0), "Move");
                            Buttons.CallFunction("SET_DATA_SLOT", 3, GTA.Native.Function.Call<string>(GTA.Native.Hash.GET_CONTROL_INSTRUCTIONAL_BUTTONS_STRING, 0, 201, 0), "Start Heist");
                            Buttons.CallFunction("SET_DATA_SLOT", 4, GTA.Native.Function.Call<string>(GTA.Native.Hash.GET_CONTROL_INSTRUCTIONAL_BUTTONS_STRING, 0, 214, 0), "Exit");
                            Buttons.CallFunction("DRAW_INSTRUCTIONAL_BUTTONS", -1);
                            Buttons.Render2D();

                            HEIST_CAM();

                            // Each selectable item shows its own description; no help text matches
                            // while Controls is briefly outside 20 to 22.
                            if (OGHeistBoard.Controls == 20)
                            {
                                Screen.ShowHelpTextThisFrame("Take a Fleeca Bank franchise.");
                            }

                            if (OGHeistBoard.Controls == 21)
                            {
                                Screen.ShowHelpTextThisFrame("Help Rasko and his crew rob the biggest Nightclub in Los Santos with a corrupt operation run below by the one and only Duggans.");
                            }

                            if (OGHeistBoard.Controls == 22)
                            {
                                Screen.ShowHelpTextThisFrame("Vell has a job for you - some fucking internet scam company needs a visit. Steal the cash from a safe and whatever else you find is yours!");
                            }

                            // Wraps the list: pressing down at 22 makes 23 inside HEIST_CAM, no
                            // text matches that tick, and this sets 20; pressing up at 20 gives
                            // 19, which becomes 22.
                            if (OGHeistBoard.Controls > 22)
                            {
                                OGHeistBoard.Controls = 20;
                            }
                            if (OGHeistBoard.Controls < 20)
                            {
                                OGHeistBoard.Controls = 22;
                            }

                            // Items 20 and 21 save the choice, rebuild the board for that heist,
                            // set its plan flag and change CurrentHeist, which switches this block
                            // off and the plan branch on for later ticks.
                            if (Game.IsControlJustPressed(GTA.Control.FrontendAccept))
                            {
                                if (OGHeistBoard.Controls == 20)
                                {
                                    LosSantosHeists.scriptSettings.SetValue("HEIST", "Current", 0);//Fleeca
                                    LosSantosHeists.scriptSettings.Save();

                                    Script.Wait(1000);

                                    OGHeistBoard.CLEANUP();
                                    OGHeistBoard.FleecaSetup();

                                    IS_PLAN_FLEECA = true;
                                    CurrentHeist = 0;
                                }
                                if (OGHeistBoard.Controls == 21)
                                {
                                    LosSantosHeists.scriptSettings.SetValue("HEIST", "Current", 1);//Bahama
                                    LosSantosHeists.scriptSettings.Save();

                                    Script.Wait(1000);

                                    OGHeistBoard.CLEANUP();
                                    OGHeistBoard.BahamaSetup();

                                    IS_PLAN_BAHAMA = true;
                                    CurrentHeist = 1;
                                }
                                // Item 22 leaves CurrentHeist at 69, so state 3 sets the
                                // TheAgencyHeist trigger after the exit animation.
                                if (OGHeistBoard.Controls == 22)
                                {
                                    if (Game.IsControlJustPressed(GTA.Control.FrontendAccept))
                                    {
                                        CONTROLLING_HEI = false;

                                        if (PlanningBlip != null)
                                        {
                                            PlanningBlip.Delete();
                                            PlanningBlip = null;
                                        }

                                        // The exit sequence fades out, shows the player, unfreezes
                                        // the right door and plays the player, the new animated
                                        // camera and the door in one synchronized scene so all
                                        // three stay in step; state 3 then waits on this scene's
                                        // phase.
                                        DEFAULT_ANIMATED_CAMERA = GTA.Native.Function.Call<Camera>(GTA.Native.Hash.CREATE_CAM, "DEFAULT_ANIMATED_CAMERA", 0);
                                        LosSantosHeists.LoadDict("anim@mp_apt_ext@exit_all");
                                        Screen.FadeOut(1000);
                                        Script.Wait(2000);
                                        Game.Player.Character.IsVisible = true;
                                        apa_prop_ss1_mpint_door_r.IsPositionFrozen = false;
                                        sceneanim = GTA.Native.Function.Call<int>(GTA.Native.Hash.CREATE_SYNCHRONIZED_SCENE, -776.1967f, 313.5395f, 85.9f, 0.0f, 0.0f, 0.0f);
                                        GTA.Native.Function.Call(GTA.Native.Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, sceneanim, "anim@mp_apt_ext@exit_all", "apt_exit_right_ped_a", 1f, -1f, 3341, 16, 1148846080, 0);
                                        GTA.Native.Function.Call(GTA.Native.Hash.PLAY_SYNCHRONIZED_CAM_ANIM, DEFAULT_ANIMATED_CAMERA, sceneanim, "apt_exit_fincam", "anim@mp_apt_ext@exit_all", 1f, -1f, 0, 1148846080);
                                        GTA.Native.Function.Call(GTA.Native.Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, apa_prop_ss1_mpint_door_r, sceneanim, "apt_exit_right_r_door", "anim@mp_apt_ext@exit_all", 1f, -1f, 0, 1148846080);
                                        World.RenderingCamera = DEFAULT_ANIMATED_CAMERA;

                                        Screen.FadeIn(1000);
                                        index = 3;
                                    }
                                }
                            }
                        }

                        // In the IS_PLAN_FLEECA branch, accepting plays the screen effect and a
                        // 5000 ms loading prompt, then sets func_clicked so the check at the end
                        // of state 2 picks the mission from Controls.
                        if (IS_PLAN_FLEECA)
                        {
                            Scaleform Buttons = new Scaleform("instructional_buttons");
                            Buttons.CallFunction("CLEAR_ALL");
                            Buttons.CallFunction("TOGGLE_MOUSE_BUTTONS", 0);
                            Buttons.CallFunction("CREATE_CONTAINER");
                            Buttons.CallFunction("SET_DATA_SLOT", 1, GTA.Native.Function.Call<string>(GTA.Native.Hash.GET_CONTROL_INSTRUCTIONAL_BUTTONS_STRING, 0, 187, 0), "");
                            Buttons.CallFunction("SET_DATA_SLOT", 2, GTA.Native.Function.Call<string>(GTA.Native.Hash.GET_CONTROL_INSTRUCTIONAL_BUTTONS_STRING, 0, 188, 0), "Move");
                            Buttons.CallFunction("SET_DATA_SLOT", 3, GTA.Native.Function.Call<string>(GTA.Native.Hash.GET_CONTROL_INSTRUCTIONAL_BUTTONS_STRING, 0, 201, 0), "Accept");
                            Buttons.CallFunction("SET_DATA_SLOT", 4, GTA.Native.Function.Call<string>(GTA.Native.Hash.GET_CONTROL_INSTRUCTIONAL_BUTTONS_STRING, 0, 214, 0), "Exit");
                            Buttons.CallFunction("DRAW_INSTRUCTIONAL_BUTTONS", -1);
                            Buttons.Render2D();
                            OGHeistBoard.FleecaPlanUpdateController();

                            HEIST_CAM();

                            if (Game.IsControlJustPressed(GTA.Control.FrontendAccept))
                            {
                                CONTROLLING_HEI = false;
                                LosSantosHeists.HudandRadar(false, false);
                                TalmeraScaleforms.PlayAnimPostFX("MP_job_load", 0, false);
                                Audio.PlaySoundFrontend("SCREEN_FLASH", "CELEBRATION_SOUNDSET");
                                GTA.Native.Function.Call((GTA.Native.Hash)0xA328A24AAA6B7FDC, 1f);
                                GTA.Native.Function.Call((GTA.Native.Hash)0xDFC252D8A3E15AB7, false);
                                LoadingPrompt.Show("", LoadingSpinnerType.SocialClubSaving);
                                Script.Wait(5000);
                                if (LoadingPrompt.IsActive) LoadingPrompt.Hide();
                                if (PlanningBlip != null)
                                {
                                    PlanningBlip.Delete();
                                    PlanningBlip = null;
                                }
                                func_clicked = 1;
                            }
                        }

                        // Here the exit animation starts straight after the loading prompt,
                        // without a fade, and the screen effect is stopped first; state 3 then
                        // sets FleecaFin.TriggerFleecaFin.
                        if (IS_ON_FLEECA_FIN && !(CurrentHeist == 69))
                        {
                            Scaleform Buttons = new Scaleform("instructional_buttons");
                            Buttons.CallFunction("CLEAR_ALL");
                            Buttons.CallFunction("TOGGLE_MOUSE_BUTTONS", 0);
                            Buttons.CallFunction("CREATE_CONTAINER");
                            Buttons.CallFunction("SET_DATA_SLOT", 0, GTA.Native.Function.Call<string>(GTA.Native.Hash.GET_CONTROL_INSTRUCTIONAL_BUTTONS_STRING, 0, 201, 0), "Start Heist");
                            Buttons.CallFunction("SET_DATA_SLOT", 1, GTA.Native.Function.Call<string>(GTA.Native.Hash.GET_CONTROL_INSTRUCTIONAL_BUTTONS_STRING, 0, 214, 0), "Exit");
                            Buttons.CallFunction("DRAW_INSTRUCTIONAL_BUTTONS", -1);
                            Buttons.Render2D();
                            HEIST_CAM();

                            if (Game.IsControlJustPressed(GTA.Control.FrontendAccept))
                            {
                                CONTROLLING_HEI = false;
                                LosSantosHeists.HudandRadar(false, false);
                                TalmeraScaleforms.PlayAnimPostFX("MP_job_load", 0, false);
                                Audio.PlaySoundFrontend("SCREEN_FLASH", "CELEBRATION_SOUNDSET");
                                GTA.Native.Function.Call((GTA.Native.Hash)0xA328A24AAA6B7FDC, 1f);
                                GTA.Native.Function.Call((GTA.Native.Hash)0xDFC252D8A3E15AB7, false);
                                LoadingPrompt.Show("", LoadingSpinnerType.SocialClubSaving);
                                Script.Wait(5000);
                                if (LoadingPrompt.IsActive) LoadingPrompt.Hide();
                                if (PlanningBlip != null)
                                {
                                    PlanningBlip.Delete();
                                    PlanningBlip = null;
                                }

                                TalmeraScaleforms.StopAllAnimPostFX();
                                GTA.Native.Function.Call((GTA.Native.Hash)0xEFACC8AEF94430D5, 1f);
                                GTA.Native.Function.Call((GTA.Native.Hash)0xDFC252D8A3E15AB7, true);
                                DEFAULT_ANIMATED_CAMERA = GTA.Native.Function.Call<Camera>(GTA.Native.Hash.CREATE_CAM, "DEFAULT_ANIMATED_CAMERA", 0);
                                LosSantosHeists.LoadDict("anim@mp_apt_ext@exit_all");
                                Game.Player.Character.IsVisible = true;
                                apa_prop_ss1_mpint_door_r.IsPositionFrozen = false;
                                sceneanim = GTA.Native.Function.Call<int>(GTA.Native.Hash.CREATE_SYNCHRONIZED_SCENE, -776.1967f, 313.5395f, 85.9f, 0.0f, 0.0f, 0.0f);
                                GTA.Native.Function.Call(GTA.Native.Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, sceneanim, "anim@mp_apt_ext@exit_all", "apt_exit_right_ped_a", 1f, -1f, 3341, 16, 1148846080, 0);
                                GTA.Native.Function.Call(GTA.Native.Hash.PLAY_SYNCHRONIZED_CAM_ANIM, DEFAULT_ANIMATED_CAMERA, sceneanim, "apt_exit_fincam", "anim@mp_apt_ext@exit_all", 1f, -1f, 0, 1148846080);
                                GTA.Native.Function.Call(GTA.Native.Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, apa_prop_ss1_mpint_door_r, sceneanim, "apt_exit_right_r_door", "anim@mp_apt_ext@exit_all", 1f, -1f, 0, 1148846080);
                                World.RenderingCamera = DEFAULT_ANIMATED_CAMERA;

                                index = 3;
                            }
                        }

                        // The outfit is equipped while the screen is faded out, before the exit
                        // scene starts; state 3 later adds a duffel and sets the loud finale
                        // trigger.
                        if (IS_ON_BAHAMA_FIN && !(CurrentHeist == 69))
                        {
                            Scaleform Buttons = new Scaleform("instructional_buttons");
                            Buttons.CallFunction("CLEAR_ALL");
                            Buttons.CallFunction("TOGGLE_MOUSE_BUTTONS", 0);
                            Buttons.CallFunction("CREATE_CONTAINER");
                            Buttons.CallFunction("SET_DATA_SLOT", 0, GTA.Native.Function.Call<string>(GTA.Native.Hash.GET_CONTROL_INSTRUCTIONAL_BUTTONS_STRING, 0, 201, 0), "Start Heist");
                            Buttons.CallFunction("SET_DATA_SLOT", 1, GTA.Native.Function.Call<string>(GTA.Native.Hash.GET_CONTROL_INSTRUCTIONAL_BUTTONS_STRING, 0, 214, 0), "Exit");
                            Buttons.CallFunction("DRAW_INSTRUCTIONAL_BUTTONS", -1);
                            Buttons.Render2D();
                            HEIST_CAM();

                            if (Game.IsControlJustPressed(GTA.Control.FrontendAccept))
                            {
                                CONTROLLING_HEI = false;

                                if (PlanningBlip != null)
                                {
                                    PlanningBlip.Delete();
                                    PlanningBlip = null;
                                }

                                DEFAULT_ANIMATED_CAMERA = GTA.Native.Function.Call<Camera>(GTA.Native.Hash.CREATE_CAM, "DEFAULT_ANIMATED_CAMERA", 0);
                                LosSantosHeists.LoadDict("anim@mp_apt_ext@exit_all");

                                Screen.FadeOut(1000);
                                Script.Wait(1000);

                                FinBahama._EQUIP_FIRE_DRIP();

                                Game.Player.Character.IsVisible = true;
                                apa_prop_ss1_mpint_door_r.IsPositionFrozen = false;
                                sceneanim = GTA.Native.Function.Call<int>(GTA.Native.Hash.CREATE_SYNCHRONIZED_SCENE, -776.1967f, 313.5395f, 85.9f, 0.0f, 0.0f, 0.0f);
                                GTA.Native.Function.Call(GTA.Native.Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, sceneanim, "anim@mp_apt_ext@exit_all", "apt_exit_right_ped_a", 1f, -1f, 3341, 16, 1148846080, 0);
                                GTA.Native.Function.Call(GTA.Native.Hash.PLAY_SYNCHRONIZED_CAM_ANIM, DEFAULT_ANIMATED_CAMERA, sceneanim, "apt_exit_fincam", "anim@mp_apt_ext@exit_all", 1f, -1f, 0, 1148846080);
                                GTA.Native.Function.Call(GTA.Native.Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, apa_prop_ss1_mpint_door_r, sceneanim, "apt_exit_right_r_door", "anim@mp_apt_ext@exit_all", 1f, -1f, 0, 1148846080);
                                World.RenderingCamera = DEFAULT_ANIMATED_CAMERA;

                                Script.Wait(1000);
                                Screen.FadeIn(1000);
                                index = 3;
                            }
                        }

                        // In the IS_PLAN_BAHAMA branch Controls selects the prep mission: state 3
                        // maps 0 to 3 onto the four Prep triggers after the exit animation.
                        if (IS_PLAN_BAHAMA && !(CurrentHeist == 69))
                        {
                            Scaleform Buttons = new Scaleform("instructional_buttons");
                            Buttons.CallFunction("CLEAR_ALL");
                            Buttons.CallFunction("TOGGLE_MOUSE_BUTTONS", 0);
                            Buttons.CallFunction("CREATE_CONTAINER");
                            Buttons.CallFunction("SET_DATA_SLOT", 1, GTA.Native.Function.Call<string>(GTA.Native.Hash.GET_CONTROL_INSTRUCTIONAL_BUTTONS_STRING, 0, 187, 0), "");
                            Buttons.CallFunction("SET_DATA_SLOT", 2, GTA.Native.Function.Call<string>(GTA.Native.Hash.GET_CONTROL_INSTRUCTIONAL_BUTTONS_STRING, 0, 188, 0), "Move");
                            Buttons.CallFunction("SET_DATA_SLOT", 3, GTA.Native.Function.Call<string>(GTA.Native.Hash.GET_CONTROL_INSTRUCTIONAL_BUTTONS_STRING, 0, 201, 0), "Accept");
                            Buttons.CallFunction("SET_DATA_SLOT", 4, GTA.Native.Function.Call<string>(GTA.Native.Hash.GET_CONTROL_INSTRUCTIONAL_BUTTONS_STRING, 0, 214, 0), "Exit");
                            Buttons.CallFunction("DRAW_INSTRUCTIONAL_BUTTONS", -1);
                            Buttons.Render2D();
                            OGHeistBoard.BahamaUpdateController();
                            HEIST_CAM();

                            if (Game.IsControlJustPressed(GTA.Control.FrontendAccept))
                            {
                                CONTROLLING_HEI = false;

                                if (PlanningBlip != null)
                                {
                                    PlanningBlip.Delete();
                                    PlanningBlip = null;
                                }

                                DEFAULT_ANIMATED_CAMERA = GTA.Native.Function.Call<Camera>(GTA.Native.Hash.CREATE_CAM, "DEFAULT_ANIMATED_CAMERA", 0);
                                LosSantosHeists.LoadDict("anim@mp_apt_ext@exit_all");

                                Screen.FadeOut(1000);

                                Script.Wait(2000);
                                Game.Player.Character.IsVisible = true;
                                apa_prop_ss1_mpint_door_r.IsPositionFrozen = false;
                                sceneanim = GTA.Native.Function.Call<int>(GTA.Native.Hash.CREATE_SYNCHRONIZED_SCENE, -776.1967f, 313.5395f, 85.9f, 0.0f, 0.0f, 0.0f);
                                GTA.Native.Function.Call(GTA.Native.Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, sceneanim, "anim@mp_apt_ext@exit_all", "apt_exit_right_ped_a", 1f, -1f, 3341, 16, 1148846080, 0);
                                GTA.Native.Function.Call(GTA.Native.Hash.PLAY_SYNCHRONIZED_CAM_ANIM, DEFAULT_ANIMATED_CAMERA, sceneanim, "apt_exit_fincam", "anim@mp_apt_ext@exit_all", 1f, -1f, 0, 1148846080);
                                GTA.Native.Function.Call(GTA.Native.Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, apa_prop_ss1_mpint_door_r, sceneanim, "apt_exit_right_r_door", "anim@mp_apt_ext@exit_all", 1f, -1f, 0, 1148846080);
                                World.RenderingCamera = DEFAULT_ANIMATED_CAMERA;

                                Screen.FadeIn(1000);
                                index = 3;
                            }
                        }

                        // Exiting the board restores the gameplay camera, player visibility, phone
                        // and HUD; HEI_CAM is kept, so the next FORCE_CAM call renders it straight
                        // away.
                        if (Game.IsControlJustPressed(GTA.Control.FrontendDelete))
                        {
                            World.RenderingCamera = null;
                            Game.Player.Character.IsVisible = true;
                            iFruit.IS_ALLOW = true;
                            LosSantosHeists.HudandRadar(true, true);
                            CONTROLLING_HEI = false;
                        }
                    }

                    // Runs only after an accepted plan choice with Controls 0 or 1; 0 sets the
                    // scope-out trigger and jumps to state 5 with no exit animation, while 1 sets
                    // the FleecaKuruma trigger and plays the exit.
                    if ((OGHeistBoard.Controls == 0 && func_clicked == 1) || (OGHeistBoard.Controls == 1 && func_clicked == 1))
                    {
                        if (OGHeistBoard.Controls == 0)
                        {
                            CONTROLLING_HEI = false;
                            FleecaScopeOut.TriggerScopeOut = 1;
                            func_clicked = 0;

                            index = 5;
                        }
                        else if (OGHeistBoard.Controls == 1) //Kuruma
                        {
                            CONTROLLING_HEI = false;
                            FleecaKuruma.TriggerFleecaKuruma = 1;
                        }

                        // This path stops the screen effect left from the accept and starts the
                        // same exit scene as the other branches, leaving func_clicked at 0 and
                        // index at 3.
                        if (FleecaKuruma.TriggerFleecaKuruma == 1)
                        {
                            TalmeraScaleforms.StopAllAnimPostFX();
                            GTA.Native.Function.Call((GTA.Native.Hash)0xEFACC8AEF94430D5, 1f);
                            GTA.Native.Function.Call((GTA.Native.Hash)0xDFC252D8A3E15AB7, true);
                            DEFAULT_ANIMATED_CAMERA = GTA.Native.Function.Call<Camera>(GTA.Native.Hash.CREATE_CAM, "DEFAULT_ANIMATED_CAMERA", 0);
                            LosSantosHeists.LoadDict("anim@mp_apt_ext@exit_all");
                            Game.Player.Character.IsVisible = true;
                            apa_prop_ss1_mpint_door_r.IsPositionFrozen = false;
                            sceneanim = GTA.Native.Function.Call<int>(GTA.Native.Hash.CREATE_SYNCHRONIZED_SCENE, -776.1967f, 313.5395f, 85.9f, 0.0f, 0.0f, 0.0f);
                            GTA.Native.Function.Call(GTA.Native.Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, sceneanim, "anim@mp_apt_ext@exit_all", "apt_exit_right_ped_a", 1f, -1f, 3341, 16, 1148846080, 0);
                            GTA.Native.Function.Call(GTA.Native.Hash.PLAY_SYNCHRONIZED_CAM_ANIM, DEFAULT_ANIMATED_CAMERA, sceneanim, "apt_exit_fincam", "anim@mp_apt_ext@exit_all", 1f, -1f, 0, 1148846080);
                            GTA.Native.Function.Call(GTA.Native.Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, apa_prop_ss1_mpint_door_r, sceneanim, "apt_exit_right_r_door", "anim@mp_apt_ext@exit_all", 1f, -1f, 0, 1148846080);
                            World.RenderingCamera = DEFAULT_ANIMATED_CAMERA;

                            func_clicked = 0;
                            index = 3;
                        }
                    }

                    #endregion
                    break;
                case 3:
                    // Once the exit scene is halfway each matching flag sets its mission trigger
                    // and moves to state 4; if nothing matches, for example IS_PLAN_BAHAMA with
                    // Controls 4, index stays 3 and this repeats every tick.
                    if (Anims.GET_SYNCHRONIZED_SCENE_PHASE(sceneanim) > 0.5f)
                    {
                        // For IS_PLAN_BAHAMA with Controls 2, Prep3Bahama.TriggerPrep3 is set to 1
                        // and index becomes 4.
                        if (IS_PLAN_BAHAMA)
                        {
                            if (OGHeistBoard.Controls == 0)
                            {
                                Prep1Bahama.TriggerPrep1 = 1;
                                index = 4;
                            }

                            if (OGHeistBoard.Controls == 1)
                            {
                                Prep2Bahama.TriggerPrep2 = 1;
                                index = 4;
                            }

                            if (OGHeistBoard.Controls == 2)
                            {
                                Prep3Bahama.TriggerPrep3 = 1;
                                index = 4;
                            }

                            if (OGHeistBoard.Controls == 3)
                            {
                                Prep4Bahama.TriggerPrep4 = 1;
                                index = 4;
                            }
                            // The 500 ms wait runs on every tick this branch is reached, including
                            // ticks where Controls matched no prep.
                            Script.Wait(500);
                        }

                        // The IS_PLAN_FLEECA mission trigger was already set at the end of state
                        // 2, so this only advances the state.
                        if (IS_PLAN_FLEECA)
                        {
                            index = 4;
                        }

                        if (IS_ON_FLEECA_FIN)
                        {
                            FleecaFin.TriggerFleecaFin = 1;
                            index = 4;
                        }

                        if (IS_ON_BAHAMA_FIN)
                        {
                            OnTheGoLooting.trollygrabs.AddDuffel();

                            FinBahama.TriggerBahamaFinLoud = 1;
                            index = 4;
                        }

                        // CurrentHeist 69 here means the selection list's last item was chosen,
                        // which starts TheAgencyHeist.
                        if (CurrentHeist == 69)
                        {
                            TheAgencyHeist.TriggerAgencyHeist = 1;
                            index = 4;
                        }
                    }
                    break;
                case 4:
                    // Control returns to the player only when the scene has almost finished: the
                    // door is refrozen, phone and HUD come back, the gameplay camera returns and
                    // the scripted animation task is cleared.
                    if (Anims.GET_SYNCHRONIZED_SCENE_PHASE(sceneanim) > 0.999f)
                    {
                        apa_prop_ss1_mpint_door_r.IsPositionFrozen = true;
                        iFruit.IS_ALLOW = true;
                        LosSantosHeists.HudandRadar(true, true);
                        World.RenderingCamera = null;
                        Game.Player.Character.Task.ClearAll();
                        index = 5;
                    }
                    break;

                case 5:
                    // The board movie is released once, since the loaded check fails on later
                    // ticks after HEISTMAP_MP has been zeroed.
                    if (LanviTec.Heists.GRAPHICS.HAS_SCALEFORM_MOVIE_LOADED(HEISTMAP_MP))
                    {
                        Delete_HEISTMAP_MP();
                    }

                    // Each flag's branch returns to state 0 only when all of its triggers read 0
                    // again; for IS_PLAN_BAHAMA that means all four prep triggers.
                    if (IS_PLAN_BAHAMA)
                    {
                        if (Prep1Bahama.TriggerPrep1 == 0 && Prep2Bahama.TriggerPrep2 == 0 && Prep3Bahama.TriggerPrep3 == 0 && Prep4Bahama.TriggerPrep4 == 0)
                        {
                            index = 0;
                        }
                    }

                    if (IS_ON_BAHAMA_FIN)
                    {
                        if (FinBahama.TriggerBahamaFinLoud == 0)
                        {
                            index = 0;
                        }
                    }

                    // IS_PLAN_FLEECA waits on both the scope-out and FleecaKuruma triggers, since
                    // state 2 can set either.
                    if (IS_PLAN_FLEECA)
                    {
                        if (FleecaScopeOut.TriggerScopeOut == 0 && FleecaKuruma.TriggerFleecaKuruma == 0)
                        {
                            index = 0;
                        }
                    }

                    if (IS_ON_FLEECA_FIN)
                    {
                        if (FleecaFin.TriggerFleecaFin == 0)
                        {
                            index = 0;
                        }
                    }

                    // With CurrentHeist 69 the machine waits for TheAgencyHeist.TriggerAgencyHeist
                    // to return to 0.
                    if (CurrentHeist == 69)
                    {
                        if (TheAgencyHeist.TriggerAgencyHeist == 0)
                        {
                            index = 0;
                        }
                    }
                    break;

                case 6:
                    // Player input is disabled for the whole cutscene, and the board movie is
                    // drawn every tick so it shows on the board in the cutscene's shots.
                    Game.DisableAllControlsThisFrame();
                    GTA.Native.Function.Call(Hash.SET_SCALEFORM_MOVIE_TO_USE_SUPER_LARGE_RT, HEISTMAP_MP, true);
                    GTA.Native.Function.Call(Hash.SET_TEXT_RENDER_ID, _RenderTarget);
                    GTA.Native.Function.Call(Hash.SET_SCRIPT_GFX_DRAW_ORDER, 4);
                    GTA.Native.Function.Call(Hash.SET_SCRIPT_GFX_DRAW_BEHIND_PAUSEMENU, 1);
                    GTA.Native.Function.Call(Hash.DRAW_SCALEFORM_MOVIE, HEISTMAP_MP, 0.125f, 0.5f, 0.25f, 0.99f, 255, 255, 255, 255, 0);
                    GTA.Native.Function.Call(Hash.SET_TEXT_RENDER_ID, GTA.Native.Function.Call<int>(Hash.GET_DEFAULT_SCRIPT_RENDERTARGET_RENDER_ID));
                    OGHeistBoard.DrawHeistBoard(-760.9640f, 332.5122f, 197.6086f);

                    // The cutscene is ended with 1000 ms left: with a total of 60000 ms, the
                    // switch happens on the first tick where the time passes 59000.
                    if (GTA.Native.Function.Call<int>(Hash.GET_CUTSCENE_TIME) > GTA.Native.Function.Call<int>(Hash.GET_CUTSCENE_TOTAL_DURATION) - 1000)
                    {
                        Cine.CineOut();
                        if (ExtraCutPed1 != null)
                        {
                            ExtraCutPed1.Delete();
                            ExtraCutPed1 = null;
                        }

                        // Returning to state 2 with CONTROLLING_HEI already true and the HUD
                        // hidden puts the player straight onto the board; mph_tut_fin_int_Played
                        // blocks a replay.
                        CONTROLLING_HEI = true;
                        mph_tut_fin_int_Played = true;
                        LosSantosHeists.HudandRadar(false, false);
                        index = 2;
                    }
                    break;
                // Reached for index -1 and any value not handled above; nothing happens until
                // index is set to a handled state.
                default:
                    break;
            }
        }
    }
}
