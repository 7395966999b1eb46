using System.Collections.Generic;
using GTA;
using GTA.Native;

namespace LanviTec.Heists
{
    /// <summary>
    /// Thin wrappers over the game's cutscene natives. Starting a cutscene does not wait for it to
    /// end; callers follow it with GET_CUTSCENE_TIME themselves.
    /// </summary>
    public class Cutscenes
    {
        /// <summary>
        /// The name of the cutscene last loaded through LoadCutscene.
        /// </summary>
        public static string CurrentCutsene = "";

        // Outfits saved by SetPedOutfitCutscene, by cutscene entity name, for GetPedOutfitCutscene
        // to put back: drawable, texture and palette of components 0-11, then index and texture of
        // the props.
        private static readonly Dictionary<string, int[]> SavedOutfits = new Dictionary<string, int[]>();

        // Peds whose outfit has to be handed to the next cutscene that is requested, because the
        // game only takes it while the cutscene's assets are being requested.
        private static readonly Dictionary<string, Ped> PendingOutfits = new Dictionary<string, Ped>();

        private static readonly int[] PropAnchors = { 0, 1, 2, 6, 7 };

        /// <summary>
        /// Requests the cutscene and blocks the calling script, frame by frame, until it is loaded.
        /// </summary>
        public static void LoadCutscene(string name)
        {
            Function.Call((Hash)0x7A86743F475D9E09, name, 8); // REQUEST_CUTSCENE

            foreach (KeyValuePair<string, Ped> pending in PendingOutfits)
            {
                if (pending.Value != null && pending.Value.Exists())
                {
                    SET_CUTSCENE_PED_COMPONENT_VARIATION_FROM_PED(pending.Key, pending.Value);
                }
            }
            PendingOutfits.Clear();

            while (!Function.Call<bool>(Hash.HAS_THIS_CUTSCENE_LOADED, name))
            {
                Script.Wait(0);
            }

            CurrentCutsene = name;
        }

        /// <summary>
        /// Lets an existing ped, vehicle or prop play the cutscene entity of that name.
        /// </summary>
        public static void REGISTER_ENTITY_FOR_CUTSCENE(Entity entity, string name)
        {
            // 0: animate the existing entity. 64: take it whatever its model, as the cutscene's
            // MP_ peds and cars are stand-ins for the player's own.
            Function.Call(Hash.REGISTER_ENTITY_FOR_CUTSCENE, entity, name, 0, entity.Model, 64);
        }

        public static void StartCutscene()
        {
            PendingOutfits.Clear();
            Function.Call(Hash.START_CUTSCENE, 0);
        }

        /// <summary>
        /// With useOrigin the cutscene is played around the given origin and heading instead of
        /// where it was authored, e.g. the apartment scenes in the player's own apartment.
        /// </summary>
        public static void StartCutscene(bool useOrigin, float x, float y, float z, float heading)
        {
            if (useOrigin)
            {
                Function.Call((Hash)0xB812B3FD1C01CF27, x, y, z, heading, 0); // SET_CUTSCENE_ORIGIN
            }

            StartCutscene();
        }

        public static void StartCutsceneCoord(float x, float y, float z)
        {
            PendingOutfits.Clear();
            Function.Call((Hash)0x1C9ADDA3244A1FBF, x, y, z, 0); // START_CUTSCENE_AT_COORDS
        }

        /// <summary>
        /// Saves the ped's outfit under the cutscene entity name and dresses that cutscene entity in
        /// it. Before LoadCutscene the outfit is handed over once the cutscene is requested.
        /// </summary>
        public static void SetPedOutfitCutscene(string name, Ped ped)
        {
            int[] outfit = new int[12 * 3 + PropAnchors.Length * 2];
            int i = 0;

            for (int component = 0; component < 12; component++)
            {
                outfit[i++] = Function.Call<int>((Hash)0x67F3780DD425D4FC, ped, component); // GET_PED_DRAWABLE_VARIATION
                outfit[i++] = Function.Call<int>((Hash)0x04A355E041E004E6, ped, component); // GET_PED_TEXTURE_VARIATION
                outfit[i++] = Function.Call<int>((Hash)0xE3DD5F2A84B42281, ped, component); // GET_PED_PALETTE_VARIATION
            }

            foreach (int anchor in PropAnchors)
            {
                outfit[i++] = Function.Call<int>((Hash)0x898CC20EA75BACD8, ped, anchor); // GET_PED_PROP_INDEX
                outfit[i++] = Function.Call<int>((Hash)0xE131A28626F81AB2, ped, anchor); // GET_PED_PROP_TEXTURE_INDEX
            }

            SavedOutfits[name] = outfit;
            PendingOutfits[name] = ped;
            SET_CUTSCENE_PED_COMPONENT_VARIATION_FROM_PED(name, ped);
        }

        /// <summary>
        /// Puts the outfit saved by SetPedOutfitCutscene for that entity name back on the ped. A
        /// name that was never saved leaves the ped as it is.
        /// </summary>
        public static void GetPedOutfitCutscene(string name, Ped ped)
        {
            if (SavedOutfits.TryGetValue(name, out int[] outfit))
            {
                int i = 0;

                for (int component = 0; component < 12; component++)
                {
                    Function.Call((Hash)0x262B14F48D29DE80, ped, component, outfit[i], outfit[i + 1], outfit[i + 2]); // SET_PED_COMPONENT_VARIATION
                    i += 3;
                }

                foreach (int anchor in PropAnchors)
                {
                    // -1 means no prop on that anchor.
                    if (outfit[i] < 0)
                    {
                        Function.Call((Hash)0x0943E5B8E078E76E, ped, anchor); // CLEAR_PED_PROP
                    }
                    else
                    {
                        Function.Call(Hash.SET_PED_PROP_INDEX, ped, anchor, outfit[i], outfit[i + 1], true);
                    }
                    i += 2;
                }
            }
        }

        private static void SET_CUTSCENE_PED_COMPONENT_VARIATION_FROM_PED(string name, Ped ped)
        {
            Function.Call((Hash)0x2A56C06EBEF2B0D9, name, ped, 0);
        }
    }
}
