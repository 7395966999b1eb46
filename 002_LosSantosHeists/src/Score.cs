/*
 * Static helpers that pass fixed or caller-supplied name strings to native functions identified by
 * hash. Most call a single hash, while the CasinoFin methods first pass the same name to a second
 * hash. Nothing is checked or returned.
 */
using GTA.Native;

namespace LosSantosHeists
{
    class Score
    {
        public static void STOP_GTAO_SCORE()
        {
            Function.Call ((Hash)0x706D57B0F50DA710, "GTA_ONLINE_STOP_SCORE");
        }

        public static void TRIGGER_MUSIC_EVENT(string eventname)
        {
            // The caller's string is forwarded unchanged, with no check for null or empty.
            Function.Call ((Hash)0x706D57B0F50DA710, eventname);
        }

        public static void CasinoPrepStart()
        {
            // The two names are sent in this order, one call each.
            Function.Call ((Hash)0x706D57B0F50DA710, "CH_IDLE_START");
            Function.Call ((Hash)0x706D57B0F50DA710, "CH_SUSPENSE");
        }

        public static void CasinoPrepAction()
        {
            Function.Call ((Hash)0x706D57B0F50DA710, "CH_GUNFIGHT");
        }

        public static void CasinoFinStart()
        {
            // The same name goes to this other hash before the shared one.
            Function.Call ((Hash)0x1E5185B72EF5158A, "MP_CHF_START");
            Function.Call ((Hash)0x706D57B0F50DA710, "MP_CHF_START");
            Function.Call ((Hash)0x706D57B0F50DA710, "MP_CHF_SUSPENSE_LOW");
        }

        public static void CasinoFinAction()
        {
            Function.Call ((Hash)0x1E5185B72EF5158A, "MP_CHF_ACTION");
            Function.Call ((Hash)0x706D57B0F50DA710, "MP_CHF_ACTION");
        }
    }
}
