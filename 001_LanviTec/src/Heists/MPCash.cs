using System;
using GTA;
using GTA.Native;

namespace LanviTec.Heists
{
    /// <summary>
    /// The player's bank money, shown in the online-style HUD. The balance is kept here and in the
    /// game's BANK_BALANCE stat, which the HUD's bank display reads. Nothing here writes it to the
    /// settings file; the caller that owns the file has to do that.
    /// </summary>
    public class MPCash : Script
    {
        public static int Bank = 0;

        /// <summary>
        /// Set when freemode starts. Until then pressing the info control shows no bank.
        /// </summary>
        public static bool Active = false;

        // How long the bank stays up after the info control is pressed; the same time the rank bar
        // stays on screen.
        private const int ShowTime = 6000;
        private static int ShowTimer = 0;
        private static bool Showing = false;

        public MPCash()
        {
            Tick += MPCash_Tick;
            Aborted += MPCash_Aborted;
        }

        private void MPCash_Tick(object sender, EventArgs e)
        {
            if (Active)
            {
                // Pressing the info control shows the bank beside the rank bar; pressing it again
                // while shown keeps it up for another full period.
                if (Game.IsControlJustPressed(GTA.Control.MultiplayerInfo))
                {
                    SET_MULTIPLAYER_BANK_CASH();
                    ShowTimer = Game.GameTime + ShowTime;
                    Showing = true;
                }

                if (Showing && Game.GameTime > ShowTimer)
                {
                    REMOVE_MULTIPLAYER_BANK_CASH();
                    Showing = false;
                }
            }
            else if (Showing)
            {
                REMOVE_MULTIPLAYER_BANK_CASH();
                Showing = false;
            }
        }

        private void MPCash_Aborted(object sender, EventArgs e)
        {
            if (Showing)
            {
                REMOVE_MULTIPLAYER_BANK_CASH();
                Showing = false;
            }
        }

        /// <summary>
        /// Sets the balance without showing a change, e.g. when the profile is loaded.
        /// </summary>
        public static void SET_BANK(int amount)
        {
            Bank = amount;
            SetBankStat(Bank);
        }

        /// <summary>
        /// Adds to the balance and flashes the change ("+$amount") under the HUD's cash.
        /// </summary>
        public static void ADD_BANK(int amount)
        {
            Bank += amount;
            SetBankStat(Bank);
            Function.Call((Hash)0x0772DF77852C2E30, 0, amount); // CHANGE_FAKE_MP_CASH (wallet change, bank change)
        }

        private static void SetBankStat(int amount)
        {
            Function.Call((Hash)0xB3271D7AB655B441, Game.GenerateHash("BANK_BALANCE"), amount, true); // STAT_SET_INT
        }

        private static void SET_MULTIPLAYER_BANK_CASH()
        {
            Function.Call((Hash)0xDD21B55DF695CD0A);
        }

        private static void REMOVE_MULTIPLAYER_BANK_CASH()
        {
            Function.Call((Hash)0xC7C6789AA1CFEDD0);
        }
    }
}
