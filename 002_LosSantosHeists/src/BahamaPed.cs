/*
 * Dresses a given ped in one fixed outfit. It sets all twelve clothing component slots (0–11),
 * sets prop anchors 0–9, and applies a head blend. Each call overwrites whatever the ped wore
 * before.
 */
using GTA;
using GTA.Math;
using GTA.Native;

namespace LosSantosHeists
{
    class BahamaPed
    {
        public static void SetPedFox(Ped ped)
        {
            // Arguments after the ped are the slot, drawable, texture and palette; only slots 2,
            // 3, 4, 6, 8 and 11 get a non-zero drawable.
            Function.Call(Hash.SET_PED_COMPONENT_VARIATION, ped, 0, 0, 1, 0);
            Function.Call(Hash.SET_PED_COMPONENT_VARIATION, ped, 1, 0, 0, 0);
            Function.Call(Hash.SET_PED_COMPONENT_VARIATION, ped, 2, 57, 0, 0);
            Function.Call(Hash.SET_PED_COMPONENT_VARIATION, ped, 3, 33, 0, 0);
            Function.Call(Hash.SET_PED_COMPONENT_VARIATION, ped, 4, 24, 0, 0);
            Function.Call(Hash.SET_PED_COMPONENT_VARIATION, ped, 5, 0, 0, 0);
            Function.Call(Hash.SET_PED_COMPONENT_VARIATION, ped, 6, 10, 0, 0);
            Function.Call(Hash.SET_PED_COMPONENT_VARIATION, ped, 7, 0, 0, 0);
            Function.Call(Hash.SET_PED_COMPONENT_VARIATION, ped, 8, 75, 3, 0);
            Function.Call(Hash.SET_PED_COMPONENT_VARIATION, ped, 9, 0, 0, 0);
            Function.Call(Hash.SET_PED_COMPONENT_VARIATION, ped, 10, 0, 0, 0);
            Function.Call(Hash.SET_PED_COMPONENT_VARIATION, ped, 11, 142, 0, 0);

            // Only anchor 1 gets a real prop (drawable 5, texture 1); every other anchor is passed
            // -1 for both drawable and texture.
            Function.Call(Hash.SET_PED_PROP_INDEX, ped, 0, -1, -1, 0);
            Function.Call(Hash.SET_PED_PROP_INDEX, ped, 1, 5, 1, 0);
            Function.Call(Hash.SET_PED_PROP_INDEX, ped, 2, -1,- 1, 0);
            Function.Call(Hash.SET_PED_PROP_INDEX, ped, 3, -1,-1, 0);
            Function.Call(Hash.SET_PED_PROP_INDEX, ped, 4,-1, -1, 0);
            Function.Call(Hash.SET_PED_PROP_INDEX, ped, 5,-1, -1, 0);
            Function.Call(Hash.SET_PED_PROP_INDEX, ped, 6,-1, -1, 0);
            Function.Call(Hash.SET_PED_PROP_INDEX, ped, 7, -1, -1, 0);
            Function.Call(Hash.SET_PED_PROP_INDEX, ped, 8, -1, -1, 0);
            Function.Call(Hash.SET_PED_PROP_INDEX, ped, 9, -1, -1, 0);
            // Blends head shapes 44 and 31 at a 0.5 shape mix. All three skin IDs are 0 and the
            // skin mix is 0.5.
            Function.Call(Hash.SET_PED_HEAD_BLEND_DATA, ped, 44, 31, 0, 0, 0, 0, 0.5f, 0.5f, 0, true);
        }
    }
}
