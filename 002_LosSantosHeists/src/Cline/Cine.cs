/*
 * Animates a pair of rectangles that grow in, hold and shrink out on each tick when the
 * "HEIST"/"CINE" setting is on. CineIn and CineOut only set the stage in Index, and the tick
 * advances it. The HUD and radar are hidden once the bars are fully in and restored once they are
 * gone.
 */
using System;

using GTA;
using GTA.Native;

namespace Cline
{
    internal class Cine : Script
    {
        public Cine()
        {
            Tick += Cine_Tick;
        }

        /// <summary>
        /// Overwritten from settings on every tick, so a value set through CineActive lasts only
        /// until the next tick.
        /// </summary>
        public static bool Active = false;
        /// <summary>
        /// -1 idle, 0 growing, 1 holding, 2 shrinking.
        /// </summary>
        public static int Index = -1;
        private float cine1 = 0;
        private float cine2 = 0;

        public static void CineActive(bool active)
        {
            Active = active;
        }
        public static void CineIn()
        {
            Index = 0;
        }

        public static void CineOut()
        {
            Index = 2;
        }
        private void Cine_Tick(object sender, System.EventArgs e)
        {
            Active = LosSantosHeists.LosSantosHeists.scriptSettings.GetValue<Boolean>("HEIST", "CINE", false);
            if (Active == true)
            {
                switch (Index)
                {
                    case 0:
                        // Both sizes move together by 0.01 per tick, so reaching past 0.2 takes
                        // about 21 ticks.
                        cine1 += 0.01f;
                        cine2 += 0.01f;
                        Function.Call(GTA.Native.Hash.DRAW_RECT, 1, 0f, 1280f, cine1, 0, 0, 0, 255);
                        Function.Call(GTA.Native.Hash.DRAW_RECT, 1, 1f, 1280f, cine2, 0, 0, 0, 255);
                        if (cine1 > 0.2f & cine2 > 0.2f)
                        {
                            LosSantosHeists.LosSantosHeists.HudandRadar(false, false);
                            Index = 1;

                        }
                        break;
                    case 1:
                        // Holds the bars at the fixed 0.2 size reached by stage 0.
                        Function.Call(GTA.Native.Hash.DRAW_RECT, 1, 0f, 1280f, 0.2, 0, 0, 0, 255);
                        Function.Call(GTA.Native.Hash.DRAW_RECT, 1, 1f, 1280f, 0.2, 0, 0, 0, 255);
                        break;
                    case 2:
                        cine1 -= 0.01f;
                        cine2 -= 0.01f;
                        Function.Call(GTA.Native.Hash.DRAW_RECT, 1, 0f, 1280f, cine1, 0, 0, 0, 255);
                        Function.Call(GTA.Native.Hash.DRAW_RECT, 1, 1f, 1280f, cine2, 0, 0, 0, 255);
                        // Starting near 0.21, falling below zero takes about 21 ticks, after which
                        // drawing stops until CineIn.
                        if (cine1 < 0f & cine2 < 0f)
                        {
                            LosSantosHeists.LosSantosHeists.HudandRadar(true, true);
                            Index = -1;

                        }
                        break;

                }



            }
        }
    }
}
