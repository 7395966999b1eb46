using System.Linq;
using GTA;
using GTA.Native;
using GTA.Math;

namespace LanviTec.Audio
{
    public class ScriptAudio
    {
        // Misc helper methods for playing audio.
        public static void PlaySoundFrontend(string audioName, string audioRef) // Used for most frontend sounds.
        {
            Function.Call((GTA.Native.Hash)0x67C540AA08E4A6F5, -1, audioName, audioRef); // PLAY_SOUND_FRONTEND
        }

        /// <summary>
        /// The incoming soundId value is always replaced by a freshly requested id, so the argument
        /// is ignored; callers must keep the returned id to stop and release it later.
        /// </summary>
        public static int PlaySoundFromCoord(string audioName, string audioRef, Vector3 pos, float range, int soundId = 0) // Returns created id.
        {
            // Get free sound id.
            soundId = Function.Call<int>((GTA.Native.Hash)0x430386FE9BF80B45);

            // Play sound onto id.
            Function.Call(unchecked((GTA.Native.Hash)0x8D8686B622B88120), soundId, audioName, pos.X, pos.Y, pos.Z, audioRef, false, range, 0); // PLAY_SOUND_FROM_COORD

            return soundId;
        }

        /// <summary>
        /// Stopping does not free the id; call ReleaseSoundId afterwards or the id stays taken.
        /// </summary>
        public static void StopSound(int soundId) // Used for sounds played from coordinates.
        {
            Function.Call(unchecked((GTA.Native.Hash)0xA3B0C41BA5CC0BB5), soundId);
        }

        public static void ReleaseSoundId(int soundId) // Used for sounds played from coordinates.
        {
            Function.Call((GTA.Native.Hash)0x353FC880830B88FA, soundId);
        }

        /// <summary>
        /// Toggles the game's flag for loading online-mode audio data.
        /// </summary>
        public static void EnableMPAudio(bool toggle)
        {
            GTA.Audio.SetAudioFlag(AudioFlags.LoadMPData, toggle);
        }
    }
}
