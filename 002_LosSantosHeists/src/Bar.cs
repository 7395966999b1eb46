/*
 * Draws heist HUD timer bars in the bottom-right of the screen on every script tick. The bars are
 * a TAKE money counter, a DETECTION meter and a HEAT meter. All state is static, so other scripts
 * switch bars on and feed values through these fields without holding an instance. The take
 * display briefly flashes green each time the shared take value rises. The detection and heat
 * meters both read barperc, and both draw at the same screen slot.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GTA;
using GTA.Math;
using GTA.Native;

namespace LosSantosHeists
{
    internal class Bar : Script
    {
        public enum BarTypes { Take, Detect, Heat }
        /// <summary>
        /// Master switches for the two switch blocks in Bar_Tick; the CAN_DRAW_* flags then choose
        /// which bar inside each block is shown.
        /// </summary>
        public static bool takebar = true;
        public static bool heatbar = true;
        public static bool CAN_DRAW_TAKE = false;
        public static bool BAHAMA_BAR = false;
        public static bool CAN_DRAW_HEAT = false;
        public static bool CAN_DRAW_DETECT = false;
        public static bool DRAW_FLEECA_KURUMA = false;

        /// <summary>
        /// Forwards to a static field in another class, so both classes read and write one shared
        /// take value.
        /// </summary>
        public static int take { get => LanviTec.Scaleforms.TalmeraScaleforms.take; set => LanviTec.Scaleforms.TalmeraScaleforms.take = value; }
        /// <summary>
        /// The take value at the last green flash; a new flash starts only once take exceeds it.
        /// </summary>
        public static int lasttake = 0;
        /// <summary>
        /// Stage of the FLASH_GREEN state machine, running 0 → 1 → 2 → 3 → 0.
        /// </summary>
        public static int check1 = 0;
        /// <summary>
        /// Selectors for the two switch blocks in Bar_Tick; only value 0 draws anything.
        /// </summary>
        public static int takebarint = 0;
        public static int caughtint = 0;
        public static int heatbarint = 0;

        /// <summary>
        /// Fill fraction shared by the detection and heat meters. It is clamped to 0..1 during
        /// drawing, so an out-of-range value is shown for one tick first.
        /// </summary>
        public static float barperc = 0.0f;
        public static float detectionwidthX;
        public static float detectionwidthScreenX;

        /// <summary>
        /// Game-time deadline, in milliseconds, for the current FLASH_GREEN stage.
        /// </summary>
        public static int flashGreentimer = 0;

        /// <summary>
        /// RGB colour of the TAKE label and number; white unless a flash is running.
        /// </summary>
        public static int color1 = 255;
        public static int color2 = 255;
        public static int color3 = 255;

        public static List<Bar> bars = new List<Bar>();

        public float NitroTimer = 1.0f;
        public bool DepletedTank = false;

        public Bar()
        {
            // Hooks Bar_Tick so this instance draws the bars every frame.
            this.Tick += Bar_Tick;
        }
        /// <summary>
        /// The barType argument is not read here. The new Bar built here is the one that gets the
        /// Tick hook; this instance's own Tick is not subscribed.
        /// </summary>
        public Bar(BarTypes barType)
        {
            Bar b = new Bar();
            bars.Add(b);
        }
        /// <summary>
        /// Called every tick while TAKE is drawn. The stages run in order within one call, so stage
        /// 0 sets the 500 ms deadline and checks it at once. Stage 2 then waits as long as needed
        /// for a rise in take. For example, if take goes from 0 to 5000, the text turns green
        /// (32,167,53) for about 500 ms, lasttake becomes 5000, and the cycle restarts.
        /// </summary>
        public static void FLASH_GREEN()
        {
            if (check1 == 0)
            {
                flashGreentimer = Game.GameTime + 500;
                check1 = 1;
            }
            if (check1 == 1)
            {
                if (Game.GameTime > flashGreentimer)
                {
                    check1 = 2;
                }
            }
            if (check1 == 2)
            {
                if (take > lasttake)
                {
                    color1 = 32;
                    color2 = 167;
                    color3 = 53;
                    flashGreentimer = Game.GameTime + 500;
                    lasttake = take;
                    check1 = 3;
                }
            }
            if (check1 == 3)
            {
                if (Game.GameTime > flashGreentimer)
                {
                    color1 = 255;
                    color2 = 255;
                    color3 = 255;
                    check1 = 0;
                }
            }
        }
        private void Bar_Tick(object sender, EventArgs e)
        {
            if (Bar.takebar == true)
            {
                switch (Bar.takebarint)
                {
                    case 0:
                        if (Bar.CAN_DRAW_TAKE == true)
                        {
                            Bar.drawSprite2("timerbars", "all_black_bg", 0.93f, 0.97f, 0.12f, 0.03f, 255, 255, 255, 150);
                            this.drawText2("TAKE", 0.87f, 0.963f, 0.25f, Bar.color1, Bar.color2, Bar.color3);

                            // Smaller fonts are used for longer amounts. Below 1,000,000 the scale
                            // is 0.48; below 10,000,000 it is 0.38; otherwise it is 0.28. The y
                            // value moves down as the scale shrinks.
                            if (Bar.take < 1000000)
                            {
                                this.drawNumber(Bar.take, 0.87f, 0.952f, 0.48f, Bar.color1, Bar.color2, Bar.color3);
                            }
                            else if (Bar.take < 10000000)
                            {
                                this.drawNumber(Bar.take, 0.87f, 0.956f, 0.38f, Bar.color1, Bar.color2, Bar.color3);
                            }
                            else
                            {
                                this.drawNumber(Bar.take, 0.87f, 0.96f, 0.28f, Bar.color1, Bar.color2, Bar.color3);
                            }
                            Bar.FLASH_GREEN();
                        }
                        if (Bar.CAN_DRAW_DETECT == true)
                        {
                            Bar.drawSprite2("timerbars", "all_black_bg", 0.93f, 0.935f, 0.12f, 0.025f, 255, 255, 255, 150);
                            Bar.drawSprite2("timerbars", "damagebarfill_128", 0.95f, 0.935f, 0.06f, 0.023f, 255, 255, 255, 30);
                            Bar.drawSprite2("timerbars", "damagebarfill_128", Bar.progressxcoord(Bar.barperc), 0.935f, Bar.progresswidth(Bar.barperc), 0.023f, 255, 255, 255, 255);
                            Bar.drawText("DETECTION", 0.87f, 0.927f, 0.25f, 255, 255, 255);

                            // Clamping runs after drawing, so the draw above may use a value
                            // outside 0..1 for a single frame.
                            if (Bar.barperc > 1.0f)
                            {
                                Bar.barperc = 1.0f;
                            }
                            if (Bar.barperc < 0.0f)
                            {
                                Bar.barperc = 0.0f;
                            }
                        }
                        break;

                    default:
                        break;
                }
            }
            if (Bar.heatbar == true)
            {
                switch (Bar.heatbarint)
                {
                    case 0:
                        if (Bar.CAN_DRAW_HEAT == true)
                        {
                            Bar.drawSprite2("timerbars", "all_black_bg", 0.93f, 0.935f, 0.12f, 0.025f, 255, 255, 255, 150);
                            Bar.drawSprite2("timerbars", "damagebarfill_128", 0.95f, 0.935f, 0.06f, 0.023f, 255, 255, 255, 30);
                            Bar.drawSprite2("timerbars", "damagebarfill_128", Bar.progressxcoord(Bar.barperc), 0.935f, Bar.progresswidth(Bar.barperc), 0.023f, 255, 255, 255, 255);
                            Bar.drawText("HEAT BAR", 0.87f, 0.927f, 0.25f, 255, 255, 255);

                            // Sets the screen tint strength to barperc each tick. Here only the
                            // upper bound is clamped.
                            Function.Call(Hash.SET_TIMECYCLE_MODIFIER, "IslandGlassPlinthHeat");
                            Function.Call(Hash.SET_TIMECYCLE_MODIFIER_STRENGTH, Bar.barperc);
                        }

                        if (Bar.barperc > 1.0f)
                        {
                            Bar.barperc = 1.0f;
                        }

                        break;

                    default:
                        break;
                }
            }
        }
        public static void drawSprite2(string textureDict, string textureName, float screenX, float screenY, float width, float height, int r, int g, int b, int alpha)
        {
            // Requests the texture dictionary on every call. The sprite is skipped until the
            // dictionary reports loaded, so the first frames may show nothing.
            Function.Call(Hash.REQUEST_STREAMED_TEXTURE_DICT, textureDict, 0);
            if (Function.Call<bool>(Hash.HAS_STREAMED_TEXTURE_DICT_LOADED, textureDict))
            {
                Function.Call(Hash.DRAW_SPRITE, textureDict, textureName, screenX, screenY, width, height, 0, r, g, b, alpha, 0);
            }
        }
        /// <summary>
        /// Width of the filled part of a meter: 0.063 × percent. At 0.5 this gives 0.0315.
        /// </summary>
        public static float progresswidth(float percent)
        {
            float addon = 0.063f * percent;
            float progresswidth = addon;
            return progresswidth;
        }
        /// <summary>
        /// Centre x of the filled part: 0.92 + 0.03 × percent. With the centred sprite and the
        /// width above, the left edge stays close to 0.92, so the bar grows to the right. At
        /// percent 1 the fill is centred at 0.95 and about matches the 0.06-wide background.
        /// </summary>
        public static float progressxcoord(float percent)
        {
            float addon = 0.03f * percent;
            float progresswidth = 0.920f + addon;
            return progresswidth;
        }
        public static void drawText(string text, float x, float y, float scale, int r, int g, int b)
        {
            Function.Call(Hash.BEGIN_TEXT_COMMAND_DISPLAY_TEXT, "STRING");
            Function.Call(Hash.ADD_TEXT_COMPONENT_SUBSTRING_PLAYER_NAME, text);

            Function.Call(Hash.SET_TEXT_COLOUR, r, g, b, 255);
            Function.Call(Hash.SET_TEXT_SCALE, 0.0f, scale);
            Function.Call(Hash.END_TEXT_COMMAND_DISPLAY_TEXT, x, y, 0.1);
        }
        private void drawText2(string text, float x, float y, float scale, int r, int g, int b)
        {
            Function.Call(Hash.BEGIN_TEXT_COMMAND_DISPLAY_TEXT, "STRING");
            Function.Call(Hash.ADD_TEXT_COMPONENT_SUBSTRING_PLAYER_NAME, text);

            Function.Call(Hash.SET_TEXT_COLOUR, r, g, b, 255);
            Function.Call(Hash.SET_TEXT_SCALE, 0.0f, scale);
            Function.Call(Hash.END_TEXT_COMMAND_DISPLAY_TEXT, x, y, 0.1);
        }
        private void drawNumber(int moneh, float x, float y, float scale, int r, int g, int b)
        {
            // Formats the amount through the game text label "ESDOLLA". The integer is added
            // twice, once plain and once formatted.
            Function.Call(Hash.BEGIN_TEXT_COMMAND_DISPLAY_TEXT, "ESDOLLA");
            Function.Call(Hash.ADD_TEXT_COMPONENT_INTEGER, moneh);
            Function.Call(Hash.ADD_TEXT_COMPONENT_FORMATTED_INTEGER, moneh, 1);
            // With wrap end 0.985 and justification 2, the amount is right-aligned against the
            // 0.985 edge rather than starting at x.
            Function.Call(Hash.SET_TEXT_WRAP, 0.0, 0.985);
            Function.Call(Hash.SET_TEXT_JUSTIFICATION, 2);

            Function.Call(Hash.SET_TEXT_COLOUR, r, g, b, 255);
            Function.Call(Hash.SET_TEXT_SCALE, 0.0f, scale);
            Function.Call(Hash.END_TEXT_COMMAND_DISPLAY_TEXT, x, y, 0.1);
        }
    }
}
