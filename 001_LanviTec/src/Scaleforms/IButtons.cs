/*
 * Builds the instructional-buttons scaleform overlay from static lists of controls and labels that
 * every instance shares. The constructor resets the scaleform and adds the first pair, and
 * AddButton appends more. Draw, called each frame, fills one data slot per call until every button
 * is loaded, then renders. ClearAll empties the lists and counters so building can start again.
 */
using System.Collections.Generic;
using GTA;
using GTA.Native;
using GTA.Math;

namespace LanviTec.Scaleforms
{
    public class IButtons
    {
        public static List<Control> buttons = new List<Control>();
        /// <summary>
        /// Paired with buttons by index.
        /// </summary>
        public static List<string> buttonsText = new List<string>();
        public static int buttonNum = 0;
        public static int gen = 0;
        public static Scaleform InstructionButtons;

        public IButtons(Control control, string text)
        {
            // Call this function first to create the scaleform call.
            InstructionButtons = new Scaleform("instructional_buttons");
            InstructionButtons.CallFunction("CLEAR_ALL");
            InstructionButtons.CallFunction("TOGGLE_MOUSE_BUTTONS", 0);
            InstructionButtons.CallFunction("CREATE_CONTAINER");

            buttons.Add(control);
            buttonsText.Add(text);

            buttonNum++;
        }

        public void AddButton(Control control, string text)
        {
            buttons.Add(control);
            buttonsText.Add(text);
            buttonNum++;
        }

        public void ClearAll()
        {
            buttons.Clear();
            buttonsText.Clear();
            buttonNum = 0;
            // Resetting gen makes Draw refill slots from zero.
            gen = 0;
            InstructionButtons.CallFunction("CLEAR_ALL");
        }

        public void Draw()
        {
            // gen counts filled slots; with three buttons, calls fill slots 0, 1 and 2, and the
            // fourth call draws.
            if (gen != buttonNum)
            {
                InstructionButtons.CallFunction("SET_DATA_SLOT", gen, Function.Call<string>((GTA.Native.Hash)0x0499D7B09FC9B407, 0, (int)buttons[gen], 0), buttonsText[gen]); // GET_CONTROL_INSTRUCTIONAL_BUTTONS_STRING
                gen++;
                Script.Wait(0);
            }
            else if (gen == buttonNum)
            {
                InstructionButtons.CallFunction("DRAW_INSTRUCTIONAL_BUTTONS", -1);
                InstructionButtons.Render2D();
            }
        }
    }
}
