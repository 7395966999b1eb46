/*
 * Runs a painting-cutting sequence for a game script. SPAWN_ART records where each painting
 * belongs, spawns it at its animation start offset with a map blip, and switches on the per-tick
 * check. Each tick, every spawned painting within 2 m of the player goes to StealArtAnim, which
 * performs one step of a numbered state machine held in the static ArtworkIndex. The steps build a
 * cabinet anchor, knife, bag and animated camera, then chain synchronized scenes and finally add a
 * random sum to the take. All state is static and shared, and the abort handler deletes what was
 * created.
 */
using System;
using System.Linq;
using Collections = System.Collections.Generic;
using GTA;
using GTA.Math;
using GTA.Native;
using GTA.UI;
using LanviTec.Scaleforms;
namespace LanviTec.Anims
{
    /// <summary>
    /// A Script subclass, so the script host creates it and raises Tick and Aborted on it. Every
    /// other member is static, so the spawn and animation helpers can be called without an
    /// instance, but they only act while this script's tick runs.
    /// </summary>
    public class StealArt : Script
    {
        /// <summary>
        /// Handles returned by CREATE_SYNCHRONIZED_SCENE, one per stage. Each stage stores its
        /// handle so that the waiting step after it can poll GET_SYNCHRONIZED_SCENE_PHASE on the
        /// same scene.
        /// </summary>
        public static int EnterArt;
        /// <summary>
        /// Reused by all four looping idle stages (steps 4, 8, 12 and 16). Each one overwrites the
        /// handle of the idle before it.
        /// </summary>
        public static int IdleArt;
        public static int ArtLtoR;
        /// <summary>
        /// Each cut stage has a second scene that holds only the painting. Once the player's cut
        /// scene ends, this second scene can be frozen on its last frame so the canvas keeps its
        /// cut shape.
        /// </summary>
        public static int ArtLtoRProp;
        public static int ArtRdown;
        public static int ArtRdownProp;
        public static int ArtLine;
        public static int ArtLineProp;
        public static int ArtFin;
        public static int ArtDone;
        public static int ArtDoneProp;
        public static int IdleLtoR;
        public static int ExitArt;
        /// <summary>
        /// Step number for StealArtAnim. Steps 1 to 21 move forward one at a time, and step 21 sets
        /// it back to 0. Steps 22 to 27 form a separate re-cut path that starts when the value 22
        /// is assigned. Because the field is static, every painting shares one position in the
        /// sequence.
        /// </summary>
        public static int ArtworkIndex = 0;
        /// <summary>
        /// Set to true by SPAWN_ART. Until it is set, the tick handler does nothing.
        /// </summary>
        public static bool AllowArtCut = false;
        public static bool FinalEnter = false;
        /// <summary>
        /// Counts how many times step 0 has run, and serves as the next index into realPOS and
        /// realROT. So the Nth setup uses the Nth SPAWN_ART placement, whichever prop is passed in.
        /// </summary>
        public static int currentartnum = 0;
        /// <summary>
        /// Clip-name fragments for steps 22 and 26, joined as ver + "_" + fragment. EnterString
        /// names the player's clip. EnterStringProp builds the painting, knife, bag and camera clip
        /// names, with each entity's suffix added.
        /// </summary>
        public static string ExitString;
        public static string EnterString;
        public static string EnterStringProp;
        /// <summary>
        /// Paintings created by SPAWN_ART, in call order. The tick handler walks a copy of this
        /// list every frame, and the abort handler deletes its entries.
        /// </summary>
        public static Collections.List<Prop> artProps = new Collections.List<Prop>();
        /// <summary>
        /// Paintings already cut. The tick handler adds one when the shared step reaches 21 next to
        /// it, and checks the list to stop a finished painting from starting a new sequence.
        /// </summary>
        public static Collections.List<Prop> artPropsLooted = new Collections.List<Prop>();
        /// <summary>
        /// Blips kept so the abort handler can delete them.
        /// </summary>
        public static Collections.List<Blip> artBlips = new Collections.List<Blip>();
        /// <summary>
        /// Adds the blip only when it is not null, and returns its argument unchanged so the call
        /// can wrap an expression.
        /// </summary>
        public static Blip AddBlipList(Blip blip)
        {
            if (blip != null) artBlips.Add(blip);
            return blip;
        }
        public static Blip ArtBlip;
        /// <summary>
        /// Cabinet prop placed at the painting's recorded position and rotation. Every synchronized
        /// scene in StealArtAnim takes its origin from this prop, so it must exist from step 0
        /// until the sequence ends.
        /// </summary>
        public static Prop Cab;
        /// <summary>
        /// Knife and bag props. They are spawned hidden at the painting in step 0, made visible in
        /// step 2, and deleted in step 21.
        /// </summary>
        public static Prop Blade;
        public static Prop Bag;
        /// <summary>
        /// Animated camera created in step 0. Each scene drives it, it becomes the rendering camera
        /// in step 2, and gameplay view returns in step 21.
        /// </summary>
        public static Camera ArtCam;
        /// <summary>
        /// Results of the offset queries in SPAWN_ART for the painting's enter clip. The painting
        /// prop is spawned at fakePOS, not at the requested point.
        /// </summary>
        public static Vector3 fakePOS;
        public static Vector3 fakeROT;
        /// <summary>
        /// Requested placements, one pair per SPAWN_ART call, appended in the same order. Steps 0
        /// and 1 read them by currentartnum.
        /// </summary>
        public static Collections.List<Vector3> realPOS = new Collections.List<Vector3>();
        public static Collections.List<Vector3> realROT = new Collections.List<Vector3>();
        /// <summary>
        /// Hooks the per-frame handler and the cleanup handler to this script's events.
        /// </summary>
        public StealArt()
        {
            Tick += StealArt_Tick;
            Aborted += StealArt_Aborted;
        }
        /// <summary>
        /// Gives the player's model its bag clothing back. Franklin, Michael and Trevor get
        /// component 9 set to drawable 1, and the two freemode models get component 5 set to
        /// drawable 45, all with texture 0 and palette 2. Any other model is left unchanged. Step
        /// 21 calls it after the bag prop is deleted.
        /// </summary>
        public static void AddDuffel()
        {
            if (Game.Player.Character.Model == PedHash.Franklin)
            {
                Ped p = Game.Player.Character;
                Function.Call(Hash.SET_PED_COMPONENT_VARIATION, p, 9, 1, 0, 2);
            }
            if (Game.Player.Character.Model == PedHash.Michael)
            {
                Ped p = Game.Player.Character;
                Function.Call(Hash.SET_PED_COMPONENT_VARIATION, p, 9, 1, 0, 2);
            }
            if (Game.Player.Character.Model == PedHash.Trevor)
            {
                Ped p = Game.Player.Character;
                Function.Call(Hash.SET_PED_COMPONENT_VARIATION, p, 9, 1, 0, 2);
            }
            if (Game.Player.Character.Model == PedHash.FreemodeMale01)
            {
                Ped p = Game.Player.Character;
                Function.Call(Hash.SET_PED_COMPONENT_VARIATION, p, 5, 45, 0, 2);
            }
            if (Game.Player.Character.Model == PedHash.FreemodeFemale01)
            {
                Ped p = Game.Player.Character;
                Function.Call(Hash.SET_PED_COMPONENT_VARIATION, p, 5, 45, 0, 2);
            }
        }
        /// <summary>
        /// Mirror of AddDuffel. It sets drawable 0 in the same component slot for each of the five
        /// models. Step 2 calls it just before the animated bag prop is shown, so the clothing bag
        /// and the prop do not appear together.
        /// </summary>
        public static void DelDuffel()
        {
            if (Game.Player.Character.Model == PedHash.Franklin)
            {
                Ped p = Game.Player.Character;
                Function.Call(Hash.SET_PED_COMPONENT_VARIATION, p, 9, 0, 0, 2);
            }
            if (Game.Player.Character.Model == PedHash.Michael)
            {
                Ped p = Game.Player.Character;
                Function.Call(Hash.SET_PED_COMPONENT_VARIATION, p, 9, 0, 0, 2);
            }
            if (Game.Player.Character.Model == PedHash.Trevor)
            {
                Ped p = Game.Player.Character;
                Function.Call(Hash.SET_PED_COMPONENT_VARIATION, p, 9, 0, 0, 2);
            }
            if (Game.Player.Character.Model == PedHash.FreemodeMale01)
            {
                Ped p = Game.Player.Character;
                Function.Call(Hash.SET_PED_COMPONENT_VARIATION, p, 5, 0, 0, 2);
            }
            if (Game.Player.Character.Model == PedHash.FreemodeFemale01)
            {
                Ped p = Game.Player.Character;
                Function.Call(Hash.SET_PED_COMPONENT_VARIATION, p, 5, 0, 0, 2);
            }
        }
        /// <summary>
        /// Runs every frame. It does nothing until SPAWN_ART has enabled cutting, then tests each
        /// painting's distance to the player.
        /// </summary>
        private void StealArt_Tick(object sender, EventArgs e)
        {
            if (AllowArtCut == true)
            {
                // Works on a copy, so the list can change while the loop runs without breaking the
                // enumeration.
                foreach (var art in artProps.ToList())
                {
                    if (art != null)
                    {                     
                        if (Game.Player.Character.Position.DistanceTo(art.Position) < 2f && (artPropsLooted.Contains(art) == false || ArtworkIndex != 0))
                        {
                            // StealArtAnim runs once per tick for every painting within 2 m, but
                            // a looted one only to finish its cut, never to set up again, and
                            // moves the shared ArtworkIndex forward by at most one step per call.
                            // The index is static and shared, so only one cutting sequence can be
                            // in progress at a time. The variant passed here is always "ver_02".
                            StealArtAnim(art, "ver_02", false);
                        }
                        // Runs after StealArtAnim, on the same tick. Trace: on the tick where the
                        // call moves the step from 20 to 21, this check sees 21 and marks the
                        // painting looted at once. Later ticks keep calling for it because the
                        // step is not 0, until step 21 resets it. The Contains test keeps the list
                        // free of duplicates.
                        if (Game.Player.Character.Position.DistanceTo(art.Position) < 2f && artPropsLooted.Contains(art) == false)
                        {
                            if(ArtworkIndex == 21)
                            {
                                artPropsLooted.Add(art);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Spawns the painting model at the given point and sets its rotation to (0, 0, heading),
        /// so only its yaw is set.
        /// </summary>
        public static Prop Art(Vector3 pposition, float HHeading)
        {
            Model tv = new Model("h4_prop_h4_painting_01a");
            Prop propiyo = World.CreateProp(tv, pposition, false, false);
            propiyo.Rotation = new Vector3(0, 0, HHeading);
            return (propiyo);
        }

        /// <summary>
        /// Registers one painting. It stores the requested placement first, so realPOS and realROT
        /// line up with spawn order. Then it loads the animation dictionary, spawns the prop at the
        /// start offset, lists it, enables the tick check and adds a blip.
        /// </summary>
        public static void SPAWN_ART(Vector3 pposition, float HHeading)
        {
            realPOS.Add(pposition);
            realROT.Add(new Vector3(0, 0, HHeading));
            Function.Call(Hash.REQUEST_ANIM_DICT, "anim_heist@hs3f@ig11_steal_painting@male@");
            // Blocks, yielding one frame per Wait(0), until the dictionary reports loaded. The
            // offset query below reads clip data from it.
            while (!Function.Call<bool>(Hash.HAS_ANIM_DICT_LOADED, "anim_heist@hs3f@ig11_steal_painting@male@"))
            {
                Wait(0);
            }
            // Asks where the painting clip starts when the scene origin is the requested point
            // with yaw HHeading. The prop is spawned there so it lines up with the animation, and
            // step 1 moves it back to the stored position.
            fakePOS = Function.Call<Vector3>(Hash.GET_ANIM_INITIAL_OFFSET_POSITION, "anim_heist@hs3f@ig11_steal_painting@male@", "ver_01_top_left_enter_ch_prop_vault_painting_01a", pposition.X, pposition.Y, pposition.Z, 0f, 0f, HHeading, 0f, 2);
            fakeROT = Function.Call<Vector3>((Hash)5440452117463473735L, "anim_heist@hs3f@ig11_steal_painting@male@", "ver_01_top_left_enter_ch_prop_vault_painting_01a", pposition.X, pposition.Y, pposition.Z, 0f, 0f, HHeading, 0f, 2);
            Prop art = Art(fakePOS, HHeading);
            artProps.Add(art);
            AllowArtCut = true;
            // The blip is added and listed only when the prop has none. The styling below runs
            // whenever a blip exists, including one that was already attached.
            if (art.AttachedBlip == null)
            {
                art.AddBlip();
                AddBlipList(art.AttachedBlip);
            }
            if(art.AttachedBlip != null)
            {
                art.AttachedBlip.IsShortRange = true;
                art.AttachedBlip.Sprite = (BlipSprite)776;
                art.AttachedBlip.Color = BlipColor.Green;
                art.AttachedBlip.Name = "Painting";
            }
        }
        /// <summary>
        /// Runs when the script stops. It deletes every listed painting and blip, then each single
        /// camera, blip and prop, clearing those fields. The lists keep their entries.
        /// </summary>
        private void StealArt_Aborted(object sender, EventArgs e)
        {
            if (artProps.Count > 0)
            {
                foreach (Prop art in artProps.ToList())
                {
                    if (art != null)
                    {
                        art.Delete();
                    }
                }
            }
            if (artBlips.Count > 0)
            {
                foreach (Blip artblip in artBlips.ToList())
                {
                    if (artblip != null)
                    {
                        artblip.Delete();
                    }
                }
            }
            if (ArtCam != null)
            {
                ArtCam.Delete();
                ArtCam = null;
            }
            if (ArtBlip != null)
            {
                ArtBlip.Delete();
                ArtBlip = null;
            }
            if (Cab != null)
            {
                Cab.Delete();
                Cab = null;
            }
            if (Blade != null)
            {
                Blade.Delete();
                Blade = null;
            }
            if (Bag != null)
            {
                Bag.Delete();
                Bag = null;
            }
        }
        /// <summary>
        /// Performs exactly one step of the sequence per call. The caller has to keep calling it
        /// each frame to move forward. Art is the painting being cut, ver is the prefix added to
        /// every clip name, and toggleCab sets whether the cabinet is visible. Marked unsafe only
        /// for the pointer arguments in step 25.
        /// </summary>
        public static unsafe void StealArtAnim(Prop Art, string ver, bool toggleCab)
        {
            // Every step is one of three kinds. Setup steps start a scene and move on at once.
            // Wait steps move on when the player's scene phase passes 0.999. Input steps show a
            // prompt and move on when the key is just pressed. The cut order is top edge left to
            // right, right edge down, bottom edge right to left, then left edge down.
            switch (ArtworkIndex)
            {
                case 0:
                    // Requests and then releases the named audio bank in the same step, calling
                    // each native with both -1 and false as its second argument.
                    Function.Call(Hash.REQUEST_SCRIPT_AUDIO_BANK, "DLC_HEIST3/HEIST_FINALE_STEAL_PAINTING", -1);
                    Function.Call(Hash.REQUEST_SCRIPT_AUDIO_BANK, "DLC_HEIST3/HEIST_FINALE_STEAL_PAINTING", false);
                    Function.Call(Hash.RELEASE_NAMED_SCRIPT_AUDIO_BANK, "DLC_HEIST3/HEIST_FINALE_STEAL_PAINTING", false);
                    Function.Call(Hash.RELEASE_NAMED_SCRIPT_AUDIO_BANK, "DLC_HEIST3/HEIST_FINALE_STEAL_PAINTING", -1);
                    ArtCam = Function.Call<Camera>(Hash.CREATE_CAM, "DEFAULT_ANIMATED_CAMERA", 0);
                    // The cabinet takes the painting's recorded placement, not its spawn offset.
                    // That makes the cabinet the scene origin that SPAWN_ART's offset query
                    // assumed.
                    Cab = World.CreateProp("ch_prop_ch_sec_cabinet_02a", realPOS[currentartnum], false, false);
                    Cab.Rotation = realROT[currentartnum];
                    // The increment comes after realPOS and realROT are read for the cabinet, so
                    // later steps read this painting's entry at currentartnum - 1.
                    currentartnum = currentartnum + 1;
                    Cab.IsVisible = toggleCab;
                    Cab.IsCollisionEnabled = false;
                    // Knife and bag start hidden at the painting so they exist before step 2
                    // starts the scenes that animate them.
                    Blade = World.CreateProp("w_me_switchblade", new Vector3(Art.Position.X, Art.Position.Y, Art.Position.Z), false, false);
                    Blade.IsVisible = false;
                    Bag = World.CreateProp("hei_p_m_bag_var22_arm_s", new Vector3(Art.Position.X, Art.Position.Y, Art.Position.Z), false, false);
                    Bag.IsVisible = false;
                    ArtworkIndex = 1;
                    break;
                case 1:
                    // While the player is farther than 2 m or the painting is already looted, the
                    // step stays at 1 and the prompt is hidden.
                    if (Game.Player.Character.Position.DistanceTo(Art.Position) < 2f && artPropsLooted.Contains(Art) == false)
                    {
                        Screen.ShowHelpText("Press ~INPUT_CONTEXT~ to cut the painting", -1, true, false);
                        if (Game.IsControlJustPressed(GTA.Control.Context))
                        {
                            // Moves the painting from its offset spawn to the recorded spot. For
                            // the first painting, step 0 has raised currentartnum to 1, so entry 0
                            // is read here.
                            Art.Position = realPOS[currentartnum - 1];
                            Art.Rotation = realROT[currentartnum - 1];
                            if (Art.AttachedBlip != null)
                            {
                                Art.AttachedBlip.Delete();
                            }
                            // Weapon switching stays blocked from here until step 21 (or step 23)
                            // turns it back on.
                            Game.Player.Character.CanSwitchWeapons = false;
                            ArtworkIndex = 2;
                        }
                    }
                    break;
                // Starts the enter scene at the cabinet and moves the player, painting, knife, bag
                // and camera with it. Clip names are built from ver: with "ver_02", the player
                // clip is "ver_02_top_left_enter" and the camera clip is
                // "ver_02_top_left_enter_cam_tre".
                case 2:
                    DelDuffel();
                    Art.IsVisible = true;
                    Blade.IsVisible = true;
                    Bag.IsVisible = true;
                    Function.Call(Hash.REQUEST_SCRIPT_AUDIO_BANK, "DLC_HEIST3/HEIST_FINALE_STEAL_PAINTINGS", -1);
                    Function.Call(Hash.REQUEST_SCRIPT_AUDIO_BANK, "DLC_HEIST3/HEIST_FINALE_STEAL_PAINTINGS", false);
                    Function.Call(Hash.RELEASE_NAMED_SCRIPT_AUDIO_BANK, "DLC_HEIST3/HEIST_FINALE_STEAL_PAINTINGS", false);
                    Function.Call(Hash.RELEASE_NAMED_SCRIPT_AUDIO_BANK, "DLC_HEIST3/HEIST_FINALE_STEAL_PAINTINGS", -1);
                    EnterArt = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, Cab.Position.X, Cab.Position.Y, Cab.Position.Z, Cab.Rotation.X, Cab.Rotation.Y, Cab.Rotation.Z);
                    Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, EnterArt, "anim_heist@hs3f@ig11_steal_painting@male@", ver + "_top_left_enter", 1f, -1f, 3341, 16, 1148846080, 0);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Art, EnterArt, ver + "_top_left_enter_ch_prop_vault_painting_01a", "anim_heist@hs3f@ig11_steal_painting@male@", 1f, -1f, 0, 1148846080);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Blade, EnterArt, ver + "_top_left_enter_w_me_switchblade", "anim_heist@hs3f@ig11_steal_painting@male@", 1f, -1f, 0, 1148846080);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Bag, EnterArt, ver + "_top_left_enter_hei_p_m_bag_var22_arm_s", "anim_heist@hs3f@ig11_steal_painting@male@", 1f, -1f, 0, 1148846080);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_CAM_ANIM, ArtCam, EnterArt, ver + "_top_left_enter_cam_tre", "anim_heist@hs3f@ig11_steal_painting@male@", 1f, -1f, 0, 1148846080);
                    // From here the view comes from the scene-driven camera instead of the
                    // gameplay camera.
                    World.RenderingCamera = ArtCam;
                    ArtworkIndex = 3;
                    break;
                case 3:
                    // Moves on during the first frame in which the enter scene's phase is above
                    // 0.999, and clears the stored handle.
                    if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, EnterArt) > 0.999f)
                    {
                        EnterArt = 0;
                        ArtworkIndex = 4;
                    }
                    break;
                // Starts the looping idle at the top-left corner. The step moves on right away,
                // and step 5 then waits for input while the loop plays.
                case 4:
                    IdleArt = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, Cab.Position.X, Cab.Position.Y, Cab.Position.Z, Cab.Rotation.X, Cab.Rotation.Y, Cab.Rotation.Z);
                    Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, IdleArt, "anim_heist@hs3f@ig11_steal_painting@male@", ver + "_cutting_top_left_idle", 1f, -1f, 3341, 16, 1148846080, 0);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Art, IdleArt, ver + "_cutting_top_left_idle_ch_prop_vault_painting_01a", "anim_heist@hs3f@ig11_steal_painting@male@", 1f, -1f, 0, 1148846080);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Blade, IdleArt, ver + "_cutting_top_left_idle_w_me_switchblade", "anim_heist@hs3f@ig11_steal_painting@male@", 1f, -1f, 0, 1148846080);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Bag, IdleArt, ver + "_cutting_top_left_idle_hei_p_m_bag_var22_arm_s", "anim_heist@hs3f@ig11_steal_painting@male@", 1f, -1f, 0, 1148846080);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_CAM_ANIM, ArtCam, IdleArt, ver + "_cutting_top_left_idle_cam", "anim_heist@hs3f@ig11_steal_painting@male@", 1f, -1f, 0, 1148846080);
                    Function.Call(Hash.SET_SYNCHRONIZED_SCENE_LOOPED, IdleArt, true);
                    ArtworkIndex = 5;
                    break;
                case 5:
                    Screen.ShowHelpText("Use ~INPUT_MOVE_RIGHT_ONLY~ to cut right", -1, true, false);
                    // Uses the just-pressed test, so holding the key counts as a single press.
                    if (Game.IsControlJustPressed(GTA.Control.MoveRight))
                    {
                        ArtworkIndex = 6;
                    }
                    break;
                // The player, knife, bag and camera share one scene. The painting gets its own
                // scene, created at the same origin on the same frame, so the two run side by
                // side.
                case 6:
                    ArtLtoR = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, Cab.Position.X, Cab.Position.Y, Cab.Position.Z, Cab.Rotation.X, Cab.Rotation.Y, Cab.Rotation.Z);
                    Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, ArtLtoR, "anim_heist@hs3f@ig11_steal_painting@male@", ver + "_cutting_top_left_to_right", 1f, -1f, 3341, 16, 1148846080, 0);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Blade, ArtLtoR, ver + "_cutting_top_left_to_right_w_me_switchblade", "anim_heist@hs3f@ig11_steal_painting@male@", 1f, -1f, 0, 1148846080);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Bag, ArtLtoR, ver + "_cutting_top_left_to_right_hei_p_m_bag_var22_arm_s", "anim_heist@hs3f@ig11_steal_painting@male@", 1f, -1f, 0, 1148846080);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_CAM_ANIM, ArtCam, ArtLtoR, ver + "_cutting_top_left_to_right_cam", "anim_heist@hs3f@ig11_steal_painting@male@", 1f, -1f, 0, 1148846080);
                    ArtLtoRProp = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, Cab.Position.X, Cab.Position.Y, Cab.Position.Z, Cab.Rotation.X, Cab.Rotation.Y, Cab.Rotation.Z);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Art, ArtLtoRProp, ver + "_cutting_top_left_to_right_ch_prop_vault_painting_01a", "anim_heist@hs3f@ig11_steal_painting@male@", 1f, -1f, 0, 1148846080);
                    ArtworkIndex = 7;
                    break;
                case 7:
                    // Waits on the player's scene only. When it ends, the painting's scene is
                    // frozen on its last frame until the next idle scene takes the painting over.
                    if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, ArtLtoR) > 0.999f)
                    {
                        Function.Call(Hash.SET_SYNCHRONIZED_SCENE_HOLD_LAST_FRAME, ArtLtoRProp, true);
                        ArtworkIndex = 8;
                    }
                    break;
                // Same as step 4, but for the top-right corner. It overwrites IdleArt with the new
                // looping scene.
                case 8:
                    IdleArt = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, Cab.Position.X, Cab.Position.Y, Cab.Position.Z, Cab.Rotation.X, Cab.Rotation.Y, Cab.Rotation.Z);
                    Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, IdleArt, "anim_heist@hs3f@ig11_steal_painting@male@", ver + "_cutting_top_right_idle", 1f, -1f, 3341, 16, 1148846080, 0);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Art, IdleArt, ver + "_cutting_top_right_idle_ch_prop_vault_painting_01a", "anim_heist@hs3f@ig11_steal_painting@male@", 1f, -1f, 0, 1148846080);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Blade, IdleArt, ver + "_cutting_top_right_idle_w_me_switchblade", "anim_heist@hs3f@ig11_steal_painting@male@", 1f, -1f, 0, 1148846080);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Bag, IdleArt, ver + "_cutting_top_right_idle_hei_p_m_bag_var22_arm_s", "anim_heist@hs3f@ig11_steal_painting@male@", 1f, -1f, 0, 1148846080);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_CAM_ANIM, ArtCam, IdleArt, ver + "_cutting_top_right_idle_cam", "anim_heist@hs3f@ig11_steal_painting@male@", 1f, -1f, 0, 1148846080);
                    Function.Call(Hash.SET_SYNCHRONIZED_SCENE_LOOPED, IdleArt, true);
                    ArtworkIndex = 9;
                    break;
                case 9:
                    Screen.ShowHelpText("Use ~INPUT_MOVE_DOWN_ONLY~ to cut down", -1, true, false);
                    if (Game.IsControlJustPressed(GTA.Control.MoveDown))
                    {
                        ArtworkIndex = 10;
                    }
                    break;
                // Right-edge cut. It uses the same two-scene split as step 6, and step 11 freezes
                // the painting's scene the same way.
                case 10:
                    ArtRdown = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, Cab.Position.X, Cab.Position.Y, Cab.Position.Z, Cab.Rotation.X, Cab.Rotation.Y, Cab.Rotation.Z);
                    Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, ArtRdown, "anim_heist@hs3f@ig11_steal_painting@male@", ver + "_cutting_right_top_to_bottom", 1f, -1f, 3341, 16, 1148846080, 0);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Blade, ArtRdown, ver + "_cutting_right_top_to_bottom_w_me_switchblade", "anim_heist@hs3f@ig11_steal_painting@male@", 1f, -1f, 0, 1148846080);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Bag, ArtRdown, ver + "_cutting_right_top_to_bottom_hei_p_m_bag_var22_arm_s", "anim_heist@hs3f@ig11_steal_painting@male@", 1f, -1f, 0, 1148846080);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_CAM_ANIM, ArtCam, ArtRdown, ver + "_cutting_right_top_to_bottom_cam", "anim_heist@hs3f@ig11_steal_painting@male@", 1f, -1f, 0, 1148846080);
                    ArtRdownProp = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, Cab.Position.X, Cab.Position.Y, Cab.Position.Z, Cab.Rotation.X, Cab.Rotation.Y, Cab.Rotation.Z);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Art, ArtRdownProp, ver + "_cutting_right_top_to_bottom_ch_prop_vault_painting_01a", "anim_heist@hs3f@ig11_steal_painting@male@", 1f, -1f, 0, 1148846080);
                    ArtworkIndex = 11;
                    break;
                case 11:
                    if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, ArtRdown) > 0.999f)
                    {
                        Function.Call(Hash.SET_SYNCHRONIZED_SCENE_HOLD_LAST_FRAME, ArtRdownProp, true);
                        ArtworkIndex = 12;
                    }
                    break;
                // Looping idle at the bottom-right corner, before the bottom cut.
                case 12:
                    IdleArt = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, Cab.Position.X, Cab.Position.Y, Cab.Position.Z, Cab.Rotation.X, Cab.Rotation.Y, Cab.Rotation.Z);
                    Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, IdleArt, "anim_heist@hs3f@ig11_steal_painting@male@", ver + "_cutting_bottom_right_idle", 1f, -1f, 3341, 16, 1148846080, 0);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Art, IdleArt, ver + "_cutting_bottom_right_idle_ch_prop_vault_painting_01a", "anim_heist@hs3f@ig11_steal_painting@male@", 1f, -1f, 0, 1148846080);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Blade, IdleArt, ver + "_cutting_bottom_right_idle_w_me_switchblade", "anim_heist@hs3f@ig11_steal_painting@male@", 1f, -1f, 0, 1148846080);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Bag, IdleArt, ver + "_cutting_bottom_right_idle_hei_p_m_bag_var22_arm_s", "anim_heist@hs3f@ig11_steal_painting@male@", 1f, -1f, 0, 1148846080);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_CAM_ANIM, ArtCam, IdleArt, ver + "_cutting_bottom_right_idle_cam", "anim_heist@hs3f@ig11_steal_painting@male@", 1f, -1f, 0, 1148846080);
                    Function.Call(Hash.SET_SYNCHRONIZED_SCENE_LOOPED, IdleArt, true);
                    ArtworkIndex = 13;
                    break;
                case 13:
                    Screen.ShowHelpText("Use ~INPUT_MOVE_LEFT_ONLY~ to cut across", -1, true, false);
                    if (Game.IsControlJustPressed(GTA.Control.MoveLeftOnly))
                    {
                        ArtworkIndex = 14;
                    }
                    break;
                // Bottom-edge cut from right to left. It uses the same two-scene split and freeze
                // as the other cuts.
                case 14:
                    ArtLine = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, Cab.Position.X, Cab.Position.Y, Cab.Position.Z, Cab.Rotation.X, Cab.Rotation.Y, Cab.Rotation.Z);
                    Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, ArtLine, "anim_heist@hs3f@ig11_steal_painting@male@", ver + "_cutting_bottom_right_to_left", 1f, -1f, 3341, 16, 1148846080, 0);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Blade, ArtLine, ver + "_cutting_bottom_right_to_left_w_me_switchblade", "anim_heist@hs3f@ig11_steal_painting@male@", 1f, -1f, 0, 1148846080);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Bag, ArtLine, ver + "_cutting_bottom_right_to_left_hei_p_m_bag_var22_arm_s", "anim_heist@hs3f@ig11_steal_painting@male@", 1f, -1f, 0, 1148846080);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_CAM_ANIM, ArtCam, ArtLine, ver + "_cutting_bottom_right_to_left_cam", "anim_heist@hs3f@ig11_steal_painting@male@", 1f, -1f, 0, 1148846080);
                    ArtLineProp = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, Cab.Position.X, Cab.Position.Y, Cab.Position.Z, Cab.Rotation.X, Cab.Rotation.Y, Cab.Rotation.Z);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Art, ArtLineProp, ver + "_cutting_bottom_right_to_left_ch_prop_vault_painting_01a", "anim_heist@hs3f@ig11_steal_painting@male@", 1f, -1f, 0, 1148846080);
                    ArtworkIndex = 15;
                    break;
                case 15:
                    if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, ArtLine) > 0.999f)
                    {
                        Function.Call(Hash.SET_SYNCHRONIZED_SCENE_HOLD_LAST_FRAME, ArtLineProp, true);
                        ArtworkIndex = 16;
                    }
                    break;
                // Goes back to the top-left idle clip before the last cut. These clip names are
                // the same as in step 4.
                case 16:
                    IdleArt = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, Cab.Position.X, Cab.Position.Y, Cab.Position.Z, Cab.Rotation.X, Cab.Rotation.Y, Cab.Rotation.Z);
                    Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, IdleArt, "anim_heist@hs3f@ig11_steal_painting@male@", ver + "_cutting_top_left_idle", 1f, -1f, 3341, 16, 1148846080, 0);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Art, IdleArt, ver + "_cutting_top_left_idle_ch_prop_vault_painting_01a", "anim_heist@hs3f@ig11_steal_painting@male@", 1f, -1f, 0, 1148846080);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Blade, IdleArt, ver + "_cutting_top_left_idle_w_me_switchblade", "anim_heist@hs3f@ig11_steal_painting@male@", 1f, -1f, 0, 1148846080);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Bag, IdleArt, ver + "_cutting_top_left_idle_hei_p_m_bag_var22_arm_s", "anim_heist@hs3f@ig11_steal_painting@male@", 1f, -1f, 0, 1148846080);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_CAM_ANIM, ArtCam, IdleArt, ver + "_cutting_top_left_idle_cam", "anim_heist@hs3f@ig11_steal_painting@male@", 1f, -1f, 0, 1148846080);
                    Function.Call(Hash.SET_SYNCHRONIZED_SCENE_LOOPED, IdleArt, true);
                    ArtworkIndex = 17;
                    break;
                case 17:
                    Screen.ShowHelpText("Use ~INPUT_MOVE_DOWN_ONLY~ to cut down", -1, true, false);
                    if (Game.IsControlJustPressed(GTA.Control.MoveDownOnly))
                    {
                        ArtworkIndex = 18;
                    }
                    break;
                // The last cut puts the painting in the same scene as the player. It has no
                // separate painting scene and nothing is frozen when step 19 sees it end.
                case 18:
                    ArtFin = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, Cab.Position.X, Cab.Position.Y, Cab.Position.Z, Cab.Rotation.X, Cab.Rotation.Y, Cab.Rotation.Z);
                    Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, ArtFin, "anim_heist@hs3f@ig11_steal_painting@male@", ver + "_cutting_left_top_to_bottom", 1f, -1f, 3341, 16, 1148846080, 0);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Art, ArtFin, ver + "_cutting_left_top_to_bottom_ch_prop_vault_painting_01a", "anim_heist@hs3f@ig11_steal_painting@male@", 1f, -1f, 0, 1148846080);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Blade, ArtFin, ver + "_cutting_left_top_to_bottom_w_me_switchblade", "anim_heist@hs3f@ig11_steal_painting@male@", 1f, -1f, 0, 1148846080);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Bag, ArtFin, ver + "_cutting_left_top_to_bottom_hei_p_m_bag_var22_arm_s", "anim_heist@hs3f@ig11_steal_painting@male@", 1f, -1f, 0, 1148846080);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_CAM_ANIM, ArtCam, ArtFin, ver + "_cutting_left_top_to_bottom_cam", "anim_heist@hs3f@ig11_steal_painting@male@", 1f, -1f, 0, 1148846080);
                    ArtworkIndex = 19;
                    break;
                case 19:
                    if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, ArtFin) > 0.999f)
                    {
                        ArtworkIndex = 20;
                    }
                    break;
                // Exit scene carrying the painting. The camera clip depends on ver: "ver_01" adds
                // "_cam_re1" and "ver_02" adds "_cam". Any other value plays no camera clip on
                // this scene. The painting again gets its own scene so it can be frozen at the
                // end.
                case 20:
                    ArtDone = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, Cab.Position.X, Cab.Position.Y, Cab.Position.Z, Cab.Rotation.X, Cab.Rotation.Y, Cab.Rotation.Z);
                    Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, ArtDone, "anim_heist@hs3f@ig11_steal_painting@male@", ver + "_with_painting_exit", 1f, -1f, 3341, 16, 1148846080, 0);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Blade, ArtDone, ver + "_with_painting_exit_w_me_switchblade", "anim_heist@hs3f@ig11_steal_painting@male@", 1f, -1f, 0, 1148846080);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Bag, ArtDone, ver + "_with_painting_exit_hei_p_m_bag_var22_arm_s", "anim_heist@hs3f@ig11_steal_painting@male@", 1f, -1f, 0, 1148846080);
                    if (ver == "ver_01")
                    {
                        Function.Call(Hash.PLAY_SYNCHRONIZED_CAM_ANIM, ArtCam, ArtDone, ver + "_with_painting_exit_cam_re1", "anim_heist@hs3f@ig11_steal_painting@male@", 1f, -1f, 0, 1148846080);
                    }
                    if (ver == "ver_02")
                    {
                        Function.Call(Hash.PLAY_SYNCHRONIZED_CAM_ANIM, ArtCam, ArtDone, ver + "_with_painting_exit_cam", "anim_heist@hs3f@ig11_steal_painting@male@", 1f, -1f, 0, 1148846080);
                    }
                    ArtDoneProp = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, Cab.Position.X, Cab.Position.Y, Cab.Position.Z, Cab.Rotation.X, Cab.Rotation.Y, Cab.Rotation.Z);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Art, ArtDoneProp, ver + "_with_painting_exit_ch_prop_vault_painting_01a", "anim_heist@hs3f@ig11_steal_painting@male@", 1f, -1f, 0, 1148846080);
                    ArtworkIndex = 21;
                    break;
                case 21:
                    if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, ArtDone) > 0.999f)
                    {
                        // Adds a random amount of at least 300000 to the shared take.
                        int rand2 = Function.Call<int>(Hash.GET_RANDOM_INT_IN_RANGE, 300000, 500000);
                        TalmeraScaleforms.take = TalmeraScaleforms.take + rand2;
                        Function.Call(Hash.SET_SYNCHRONIZED_SCENE_HOLD_LAST_FRAME, ArtDoneProp, true);
                        Game.Player.Character.CanSwitchWeapons = true;
                        // Undoes the scene setup: weapon switching comes back, the player's tasks
                        // are cleared, and the gameplay camera returns.
                        Game.Player.Character.Task.ClearAll();
                        World.RenderingCamera = null;
                        // The two props are deleted and cleared only when both still exist.
                        // Otherwise both fields keep their references.
                        if (Blade.IsAlive && Bag.IsAlive)
                        {
                            Blade.Delete();
                            Blade = null;
                            Bag.Delete();
                            Bag = null;
                        }
                        StealArt.AddDuffel();
                        // Back at step 0. The tick handler has already marked this painting
                        // looted, so it will not start again for it. Another painting within 2 m
                        // will run step 0 on its next call.
                        ArtworkIndex = 0;
                    }
                    break;
                // Exit for the re-cut path. The player clip is ver + "_" + ExitString, and the
                // other entities add their usual suffixes.
                case 22:
                    ExitArt = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, Cab.Position.X, Cab.Position.Y, Cab.Position.Z, Cab.Rotation.X, Cab.Rotation.Y, Cab.Rotation.Z);
                    Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, ExitArt, "anim_heist@hs3f@ig11_steal_painting@male@", ver + "_" + ExitString, 1f, -1f, 3341, 16, 1148846080, 0);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Art, ExitArt, ver + "_" + ExitString + "_ch_prop_vault_painting_01a", "anim_heist@hs3f@ig11_steal_painting@male@", 1f, -1f, 0, 1148846080);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Blade, ExitArt, ver + "_" + ExitString + "_w_me_switchblade", "anim_heist@hs3f@ig11_steal_painting@male@", 1f, -1f, 0, 1148846080);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Bag, ExitArt, ver + "_" + ExitString + "_hei_p_m_bag_var22_arm_s", "anim_heist@hs3f@ig11_steal_painting@male@", 1f, -1f, 0, 1148846080);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_CAM_ANIM, ArtCam, ExitArt, ver + "_" + ExitString + "_cam", "anim_heist@hs3f@ig11_steal_painting@male@", 1f, -1f, 0, 1148846080);
                    ArtworkIndex = 23;
                    break;
                case 23:
                    if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, ExitArt) > 0.999f)
                    {
                        Game.Player.Character.CanSwitchWeapons = true;
                        Game.Player.Character.Task.ClearAll();
                        World.RenderingCamera = null;
                        // On this path the knife and bag are hidden, not deleted, so the same
                        // fields still point to them.
                        if (Blade.IsAlive && Bag.IsAlive)
                        {
                            Blade.IsVisible = false;
                            Bag.IsVisible = false;
                        }
                        ExitArt = 0;
                        ArtworkIndex = 24;
                    }
                    break;
                // Makes sure the painting is visible, then spawns a fresh hidden knife and bag at
                // it. The fields now point to the new props.
                case 24:
                    if (Art.IsVisible == false)
                    {
                        Art.IsVisible = true;
                    }
                    Blade = World.CreateProp("w_me_switchblade", new Vector3(Art.Position.X, Art.Position.Y, Art.Position.Z), false, false);
                    Blade.IsVisible = false;
                    Bag = World.CreateProp("hei_p_m_bag_var22_arm_s", new Vector3(Art.Position.X, Art.Position.Y, Art.Position.Z), false, false);
                    Bag.IsVisible = false;
                    ArtworkIndex = 25;
                    break;
                case 25:
                    if (Game.Player.Character.Position.DistanceTo(Art.Position) < 2f)
                    {
                        Screen.ShowHelpText("Press ~INPUT_CONTEXT~ to cut the painting again", -1, true, false);
                        if (Game.IsControlJustPressed(GTA.Control.Context))
                        {
                            // Finds the start point and start rotation of the clip
                            // "top_left_enter", with the painting's position and yaw as the scene
                            // origin. No ver prefix is added to this clip name.
                            Vector3 fake2 = Function.Call<Vector3>(Hash.GET_ANIM_INITIAL_OFFSET_POSITION, "anim_heist@hs3f@ig11_steal_painting@male@", "top_left_enter", Art.Position.X, Art.Position.Y,
                                Art.Position.Z, 0f, 0f, Art.Rotation.Z,
                                0f, 2);
                            Vector3 fake2rot = Function.Call<Vector3>((Hash)5440452117463473735L, "anim_heist@hs3f@ig11_steal_painting@male@", "top_left_enter", Art.Position.X, Art.Position.Y,
                                Art.Position.Z, 0f, 0f, Art.Rotation.Z,
                                0f, 2);
                            // The address of k is passed to natives given as raw hashes, and the
                            // value of k is passed between those calls. The start point and the Z
                            // part of the start rotation go to one of them.
                            int k = 0;
                            Function.Call(unchecked((Hash)(-1691864432734772949L)), (void*)&k);
                            Function.Call((Hash)1572784988947265811L, 0, fake2.X, fake2.Y, fake2.Z, 1.0f, 20000, 0.1f, 512, fake2rot.Z);
                            Function.Call((Hash)4172351724727787723L, k);
                            Function.Call((Hash)6537601060411640379L, Game.Player.Character, k);
                            Function.Call((Hash)4053593907568086412L, (void*)&k);
                            // Pauses this script for 2000 ms before showing the props and moving
                            // on. No other step of the sequence runs during that time.
                            Wait(2000);
                            Game.Player.Character.CanSwitchWeapons = false;
                            EnterArt = 0;
                            Blade.IsVisible = true;
                            Bag.IsVisible = true;
                            ArtworkIndex = 26;
                        }
                    }
                    break;
                case 26:
                    // Starts the re-cut enter scene. The player clip is built from EnterString.
                    // The painting, knife, bag and camera clips are built from EnterStringProp,
                    // and the camera's name ends in "_cam_tre".
                    EnterArt = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, Cab.Position.X, Cab.Position.Y, Cab.Position.Z, Cab.Rotation.X, Cab.Rotation.Y, Cab.Rotation.Z);
                    Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, EnterArt, "anim_heist@hs3f@ig11_steal_painting@male@", ver + "_" + EnterString, 1f, -1f, 3341, 16, 1148846080, 0);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Art, EnterArt, ver + "_" + EnterStringProp + "_ch_prop_vault_painting_01a", "anim_heist@hs3f@ig11_steal_painting@male@", 1f, -1f, 0, 1148846080);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Blade, EnterArt, ver + "_" + EnterStringProp + "_w_me_switchblade", "anim_heist@hs3f@ig11_steal_painting@male@", 1f, -1f, 0, 1148846080);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Bag, EnterArt, ver + "_" + EnterStringProp + "_hei_p_m_bag_var22_arm_s", "anim_heist@hs3f@ig11_steal_painting@male@", 1f, -1f, 0, 1148846080);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_CAM_ANIM, ArtCam, EnterArt, ver + "_" + EnterStringProp + "_cam_tre", "anim_heist@hs3f@ig11_steal_painting@male@", 1f, -1f, 0, 1148846080);
                    World.RenderingCamera = ArtCam;
                    ArtworkIndex = 27;
                    break;
            }
        }
    }
}
