/*
 * Shows a freemode-style player card scaleform for the local player, driven by a two-state machine
 * that runs each tick only while PlayerListActive is set. In state 0, a press of the
 * multiplayer-info control registers a headshot of the player's character, waits until it is
 * ready, fills the movie through Update, arms a ten-second Timer and moves to state 1. State 1
 * draws the movie every tick and returns to state 0 once the timer passes or the control is
 * pressed again. Index, Timer and handle are static and shared by every member, and Update reads
 * the headshot texture through handle, so the headshot must be registered before Update runs.
 */
using GTA;
using GTA.Native;
using System;
using LanviTec.Heists;

namespace LanviTec.Scaleforms
{
    public class MPPlayerList : Script
    {   
        /// <summary>
        /// State of the tick machine: 0 waits for the key press, 1 shows the card.
        /// </summary>
        public static int Index = 0;
        /// <summary>
        /// Absolute game time in milliseconds at which state 1 ends; a press at GameTime 50000 sets
        /// 60000.
        /// </summary>
        public static int Timer = 0;
        /// <summary>
        /// Ped headshot handle used by the headshot natives and texture lookups; set to 0 before
        /// each new registration.
        /// </summary>
        public static int handle;
        public static bool PlayerListActive = false;

        public static string HeadShotString;

        public MPPlayerList()
        {
            Tick += MPPlayerList_Tick;
        }

        private void MPPlayerList_Tick(object sender, EventArgs e)
        {
            if (PlayerListActive)
            {
                switch (Index)
                {
                    case 0:
                        if (Game.IsControlJustPressed(GTA.Control.MultiplayerInfo))
                        {
                            // Releases any headshot still held in handle and then clears it, so
                            // the new registration below replaces the old one.
                            for (int idx = 0; idx < 33; idx++)
                            {
                                if (Function.Call<bool>(Hash.IS_PEDHEADSHOT_VALID, handle))
                                {
                                    Function.Call(Hash.UNREGISTER_PEDHEADSHOT, handle);
                                }

                                handle = 0;
                            }

                            handle = Function.Call<int>(Hash.REGISTER_PEDHEADSHOT, Game.Player.Character.Handle);
                            // Script.Wait(0) yields to the game on each pass, so this tick stays
                            // inside the loop across frames until the headshot is ready.
                            while (Function.Call<bool>(Hash.IS_PEDHEADSHOT_READY, handle) == false)
                            {
                                Script.Wait(0);
                            }
                            // Update has to come after the wait, because SetSlot takes its picture
                            // texture names from the headshot behind handle.
                            Update();
                            Timer = (Game.GameTime + 10000);
                            Index = 1;
                        }
                        break;

                    case 1:
                        Draw();

                        if (Game.GameTime > Timer)
                        {
                            Index = 0;
                        }

                        // The press that closes the card is not also read by case 0 in this tick,
                        // since the switch has already chosen case 1.
                        if (Game.IsControlJustPressed(GTA.Control.MultiplayerInfo))
                        {
                            Index = 0;
                        }
                        break;
                }


            }
        }



        /// <summary>
        /// Static initializer, so the movie is requested once when the type is first initialized
        /// and that handle is used by every call.
        /// </summary>
        public static int Scaleform = Function.Call<int>(GTA.Native.Hash.REQUEST_SCALEFORM_MOVIE, "MP_MM_CARD_FREEMODE");
       


        public static string GET_PEDHEADSHOT_TXD_STRING()
        {
            return Function.Call<string>(Hash.GET_PEDHEADSHOT_TXD_STRING, handle);
        }

        /// <summary>
        /// Sets the title, clears slot 0 and fills it for the player before DISPLAY_VIEW, so the
        /// view is shown with the data already in place.
        /// </summary>
        public static void Update()
        {
            SetTitle("Los Santos Heists", "Freemode", BannerIconType.HeistPrep);
            SetupPed(Game.Player.Character, 0);
            // Both picture arguments get the same texture name from the registered headshot.
            SetSlot(0, Game.Player.Name, 18, RightIconType.NONE, "", "GTAB", false, GET_PEDHEADSHOT_TXD_STRING(), GET_PEDHEADSHOT_TXD_STRING(), "");
            TalmeraScaleforms.CallFunction(Scaleform, "DISPLAY_VIEW", Array.Empty<object>()); 
        }

        public static void SetTitle(string title, string subtitle, BannerIconType iconType)
        {
            TalmeraScaleforms.CallFunction(Scaleform, "SET_TITLE", new object[] { title, subtitle, (int)iconType });
        }

        public static void SetupPed(Ped ped, int index)
        {
            TalmeraScaleforms.CallFunction(Scaleform, "SET_DATA_SLOT_EMPTY", new object[] { 0, index });

            string csf = Function.Call<string>(Hash.GET_PEDHEADSHOT_TXD_STRING, handle);
        }

        public static void SetSlot(int i, string name, int color, RightIconType iconType, string rightText, string crewTag, bool jobPointsVisible, string pictureTxd, string pictureTxn, string pictureNote)
        {
            // Enum arguments are cast to int, and the array order matches what the movie's
            // SET_DATA_SLOT takes; UpdateSlot sends the same layout to UPDATE_SLOT.
            TalmeraScaleforms.CallFunction(Scaleform, "SET_DATA_SLOT", new object[] { i, "", name, color, (int)iconType, "", rightText, "123" + crewTag, jobPointsVisible, pictureTxd, pictureTxn, pictureNote });
        }

        public static void UpdateSlot(int i, string name, int color, RightIconType iconType, string rightText, string crewTag, bool jobPointsVisible, string pictureTxd, string pictureTxn, string pictureNote)
        {
            TalmeraScaleforms.CallFunction(Scaleform, "UPDATE_SLOT", new object[] { i, "", name, color, (int)iconType, "", rightText, "123" + crewTag, jobPointsVisible, pictureTxd, pictureTxn, pictureNote });
        }

        public static void Draw()
        {
            Function.Call(Hash.SET_SCRIPT_GFX_DRAW_ORDER, 7);
            // Draws centred at x 0.12, y 0.3 with a width of 0.28 and a height of 0.6 screen
            // fractions, white and fully opaque; draw order is raised to 7 only for this call and
            // then set back to 4.
            Function.Call(Hash.DRAW_SCALEFORM_MOVIE, Scaleform, 0.12f, 0.3f, 0.28f, 0.6f, 255, 255, 255, 255, 0);
            Function.Call(Hash.SET_SCRIPT_GFX_DRAW_ORDER, 4);
        }
    }

    public enum BannerIconType
    {
        HeistPrep
    }

    public enum RightIconType
    {
        NONE
    }
}
