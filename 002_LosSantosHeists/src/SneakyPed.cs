using LanviTec.Heists;
using GTA;
using GTA.Math;
using GTA.Native;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LosSantosHeists
{
    // This class is one of the important classes in the heist.
    // It is extremely useful for spawning a ped and creating their "flashlight" type vision
    // You should use the SetPedsStuff() function to implement different weapons for a list of SneakyPed'
    // The CheckPed() function is what causes the ped to alert other peds if the player is spotted or if they hear a gunshot

    internal class SneakyPed : Script
    {
        /// <summary>
        /// Only the spawning constructor assigns handle; the parameterless one leaves it null,
        /// which CheckPed and ShootAtPlayer test before use.
        /// </summary>
        public Ped handle;
        public Blip blipHandle;

        public int AlertTimer;
        public bool pedSilent;
        public List<Blip> PedBlips = new List<Blip>();
        public static List<SneakyPed> SneakyPeds = new List<SneakyPed>();
        /// <summary>
        /// Static, so it gathers the peds of every SneakyPed; the abort cleanup, SetPedsStuff and
        /// the alert loop all act on the whole list.
        /// </summary>
        public static List<Ped> sneakyPeds = new List<Ped>();
        /// <summary>
        /// Shared by all instances: once any ped's timer runs out, the next CheckPed in state 1 by
        /// any ped turns every listed ped hostile.
        /// </summary>
        public static bool Alerted;
        /// <summary>
        /// 0 is watching, 1 is suspicious with AlertTimer running, 2 is finished; any other value
        /// makes CheckPed return at once.
        /// </summary>
        public int pedEyeIndex = 0;
        public bool PedsInWorld = false;
        // Ped Cone drawing
        // This is used to allow us to use the cone best suited for each enemy type
        public static void AddPedCone(Ped ped, Blip blip, float seeing_range, float hearing_range, float peripheral_range, int color = 11)
        {
            Function.Call(Hash.SET_PED_SEEING_RANGE, ped, seeing_range);
            Function.Call(Hash.SET_PED_HEARING_RANGE, ped, hearing_range);
            Function.Call(Hash.SET_PED_ID_RANGE, ped, peripheral_range);
            // The default colour 11 matches the value HidePedCone passes when it turns the cone
            // off.
            Function.Call(Hash.SET_BLIP_SHOW_CONE, blip, true, color);
        }
        public static void HidePedCone(Ped ped)
        {
            Function.Call(Hash.SET_BLIP_SHOW_CONE, ped.AttachedBlip, false, 11);
        }
        public SneakyPed()
        {
            Aborted += SneakyPed_Aborted;
        }

        // This code is run if the heist fails. Its useful for deleting things that won't be needed anymore or else it becomes a clutter in world space
        private void SneakyPed_Aborted(object sender, EventArgs e)
        {
            // Looping over a snapshot keeps the loop valid even if sneakyPeds changes while it
            // runs.
            foreach (Ped entityToDelete in sneakyPeds.ToList())
            {
                if (entityToDelete != null)
                {
                    entityToDelete.Delete();
                }
                if (entityToDelete.AttachedBlip != null)
                {
                    entityToDelete.AttachedBlip.Delete();
                }
            }
        }


        // The main constructor for the SneakyPed
        // Currently the default weapon for the enemies is the pistol
        public SneakyPed(PedHash pedHash, Vector3 pos, float heading, float seeing_range, float hearing_range, float peripheral_range,
            float blipScale = 0.7f, BlipSprite blipSprite = BlipSprite.Enemy, BlipColor blipColor = BlipColor.Red, bool isShortRange = true,
            WeaponHash weaponHash = WeaponHash.Pistol)
        {
            handle = World.CreatePed(pedHash, pos, heading);
            PedsInWorld = true;
            handle.Weapons.Give(weaponHash, 10000, true, true);
            blipHandle = handle.AddBlip();
            // Only a ped that got a blip gets a cone and joins sneakyPeds; without a blip it is
            // spawned but never reached by the static helpers.
            if(blipHandle != null)
            {
                blipHandle.Scale = blipScale;
                blipHandle.Sprite = blipSprite;
                blipHandle.Color = blipColor;
                if (isShortRange) blipHandle.IsShortRange = true;
                AddPedCone(handle, blipHandle, seeing_range, hearing_range, peripheral_range);
                sneakyPeds.Add(handle);
                PedBlips.Add(blipHandle);
            }
        }
        public void Delete()
        {
            if (handle != null) handle.Delete();
            if (handle.AttachedBlip != null)
            {
                handle.AttachedBlip.Delete();
            }
        }

        // This is the Check Ped function's little helper
        // Use this to force a ped to shoot at the player
        public void ShootAtPlayer()
        {
            if (handle != null)
            {
                if (handle.IsAlive)
                {
                    handle.Task.ShootAt(Game.Player.Character);
                }
            }
        }

        // We can use this to give some peds a longer range weapon
        public static void SetPedsStuff(WeaponHash weaponHash, bool isWander = true)
        {
            foreach (Ped entityToManage in sneakyPeds.ToList())
            {
                if (entityToManage != null && entityToManage.IsAlive)
                {
                    // The third argument is false, so the new weapon is not equipped and the
                    // constructor's weapon stays in hand.
                    entityToManage.Weapons.Give(weaponHash, 10000, false, true);
                    if (isWander) entityToManage.Task.WanderAround();
                }
            }
        }

        // This is where the magic happens
        public void CheckPed()
        {
            FM_Mission_Controller.DELETE_DEAD_PED_BLIPS_FROM_LIST(sneakyPeds);
            if (handle == null) return;

            switch (pedEyeIndex)
            {
                case 0: // Ped hasn't seen an anomaly and isnt in combat (yet)

                    // Suspicious when the ped has line of sight ahead to the player, already
                    // fights the player or has alertness 1 or 3, or when the player shoots and the
                    // native check on the player returns false.
                    if (!(!Function.Call<bool>(Hash.HAS_ENTITY_CLEAR_LOS_TO_ENTITY_IN_FRONT, handle, Game.Player.Character) && !handle.IsInCombatAgainst(Game.Player.Character) && Function.Call<int>(Hash.GET_PED_ALERTNESS, handle) != 1 && Function.Call<int>(Hash.GET_PED_ALERTNESS, handle) != 3) || Game.Player.Character.IsShooting && !Function.Call<bool>((Hash)7345588343449861831L, Game.Player.Character))
                    {
                        handle.Task.AimAt(Game.Player.Character);
                        // A five second window: at GameTime 120000 the alarm is due once GameTime
                        // passes 125000.
                        AlertTimer = Game.GameTime + 5000;
                        pedEyeIndex = 1;
                    }
                    return;
                case 1: // Ped has seen the player or heard a sound therefore it will check if he should make a call

                    // A set amount of time will pass always when a ped picks up on something suspicious.
                    // This is deliberately a short time to add to the tension and help keep the player's heart beating!
                    // This is controlled by an integer called AlertTimer that is defined above
                    // The AlertTimer is defined and added to the Game's TIMER
                    if (Alerted)
                    {
                        foreach (Ped entityToAlert in sneakyPeds.ToList())
                        {
                            if (entityToAlert != null && entityToAlert.IsAlive)
                            {
                                // All alerted peds share the GOON group, and Dislike is set in
                                // both directions so each side treats the other as hostile.
                                entityToAlert.RelationshipGroup = "GOON";
                                entityToAlert.RelationshipGroup.SetRelationshipBetweenGroups(Game.Player.Character.RelationshipGroup, Relationship.Dislike, false);
                                Game.Player.Character.RelationshipGroup.SetRelationshipBetweenGroups(entityToAlert.RelationshipGroup, Relationship.Dislike, false);
                                
                                // Hey peds, lets go and stomp this player out
                                entityToAlert.Task.FightAgainst(Game.Player.Character);
                                HidePedCone(entityToAlert);
                            }
                            // Set inside the loop, so the ped moves to state 2 here only when
                            // sneakyPeds holds at least one entry; the checks below still run in
                            // this call.
                            pedEyeIndex = 2; // Set this ped as WASTED and just see out the rest of the script as this ped is done for the mission!
                        }
                    }
                    if (handle.IsShooting)
                    {
                        pedSilent = false;
                        HidePedCone(handle);
                        // With the timer at zero, the first later check where the ped is neither
                        // shooting nor dead finds it expired and raises the alarm.
                        AlertTimer = 0;
                    }
                    else if(handle.IsDead)
                    {
                        pedSilent = true;
                        AlertTimer = 0;
                        // A dead ped falls back to state 0 and is marked silent.
                        pedEyeIndex = 0;
                    }
                    else if (Game.GameTime > AlertTimer)
                    {
                        if (!pedSilent || handle.IsAlive)
                        {
                            Alerted = true;
                            HidePedCone(handle);
                            pedEyeIndex = 2; // Set this ped as WASTED and just see out the rest of the script as this ped is done for the mission!
                        }
                    }
                    return;
                default: return;
            }
        }
    }
}
