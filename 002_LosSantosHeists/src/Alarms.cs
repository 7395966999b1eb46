/*
 * Drives alarm audio for the heist as small step-by-step state machines. With BahamaFloorIndex at
 * 0, BahamaFloor sets the active flag and requests the bell audio bank; each tick then calls it
 * until five seconds of game time have passed and the bell plays once at a fixed spot.
 * BahamaBasement follows the same steps for a klaxon but only advances when a caller invokes it.
 * StopAlarm clears the flag and stops all alarm sound.
 */
using GTA;
using GTA.Native;

namespace LosSantosHeists
{
    internal class Alarms : Script
    {
        public Alarms()
        {
            Tick += Alarms_Tick;
        }

        private void Alarms_Tick(object sender, System.EventArgs e)
        {
            // With the flag unset or the index still -1, the tick does nothing, since no switch
            // case matches -1.
            if (BAHAMA_ALARM_ACTIVE == true)
            {
                BahamaFloor();
            }
        }

        public static bool BAHAMA_ALARM_ACTIVE = false;

        /// <summary>
        /// -1 means idle, 0 starts a sequence and 2 is the resting state once the sound is playing.
        /// </summary>
        public static int BahamaFloorIndex = -1;
        public static int BahamaBasementIndex = -1;

        public static int AlarmTimer = 0;

        /// <summary>
        /// One sound ID, obtained once when the class is first used, serves both the bell and the
        /// klaxon; StopAlarm stops and releases it.
        /// </summary>
        public static int AlarmSoundID = Function.Call<int>(Hash.GET_SOUND_ID);

        public static void Start_Alarm(string alarmName) //Start an alarm
        {
            Function.Call(Hash.START_ALARM, alarmName);
        }

        public static void Stop_Alarm(string alarmName) //Stop an alarm
        {
            Function.Call(Hash.STOP_ALARM, alarmName);
        }

        public static void BahamaFloor()
        {
            switch (BahamaFloorIndex)
            {
                case 0:
                    BAHAMA_ALARM_ACTIVE = true;

                    Function.Call(Hash.REQUEST_SCRIPT_AUDIO_BANK, "ALARM_BELL_01", false, -1);
                    Function.Call(Hash.REQUEST_SCRIPT_AUDIO_BANK, "ALARM_BELL_01", false, -1);                

                    // GameTime counts milliseconds, so at 120000 the bell waits until GameTime
                    // passes 125000.
                    AlarmTimer = Game.GameTime + 5000;

                    BahamaFloorIndex = 1;
                    break;

                case 1:
                    if (Game.GameTime > AlarmTimer)
                    {
                        Function.Call<int>(Hash.PLAY_SOUND_FROM_COORD, AlarmSoundID, "Bell_01", -1402.266f, -605.0255f, 30.32324f, "ALARMS_SOUNDSET", true, 50f, false);

                        // Moving to 2 makes the bell start only once; later ticks fall into the
                        // empty case.
                        BahamaFloorIndex = 2;
                    }
                    break;

                case 2:
                    break;
            }
        }
        public static void BahamaBasement()
        {
            switch (BahamaBasementIndex)
            {
                case 0:
                    Function.Call(Hash.REQUEST_SCRIPT_AUDIO_BANK, "ALARM_KLAXON_02", false, -1);
                    Function.Call(Hash.REQUEST_SCRIPT_AUDIO_BANK, "ALARM_KLAXON_02", false, -1);

                    BahamaBasementIndex = 1;
                    break;

                case 1:
                    // Unlike the bell, the klaxon has no delay and plays on the call after its
                    // bank request.
                    Function.Call<int>(Hash.PLAY_SOUND_FROM_COORD, AlarmSoundID, "Klaxon_02", 994.5925f, -3002.594f, -39.64699f, "ALARMS_SOUNDSET", true, 200f, false);

                    BahamaBasementIndex = 2;
                    break;

                case 2:
                    break;
            }
        }

        public static void StopAlarm()
        {
            // Clearing the flag stops the tick calling BahamaFloor, but the indices stay at 2, so
            // a restart needs them set back to 0.
            BAHAMA_ALARM_ACTIVE = false;

            Function.Call(Hash.STOP_SOUND, AlarmSoundID);
            Function.Call(Hash.RELEASE_SOUND_ID, AlarmSoundID);
            Function.Call(Hash.STOP_ALL_ALARMS);    
        }
    }
}
