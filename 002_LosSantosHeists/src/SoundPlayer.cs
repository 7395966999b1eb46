/*
 * Plays an MP3 through NAudio and, while it plays, blocks the pause menu and sends a native call
 * with true. The file-name constructor fills two static fields that every instance shares. The
 * parameterless instance's tick acts on whatever output was created last. CleanUp disposes both
 * fields and sets them to null, which stops the tick from acting.
 */
using GTA;
using GTA.Math;
using GTA.Native;
using NAudio.Wave;

namespace LosSantosHeists
{
    internal class SoundPlayer : Script
    {
        public SoundPlayer(string name)
        {
            waveout = new WaveOutEvent();
            audio = new Mp3FileReader(name);
        }
        public static WaveOutEvent waveout;
        public static Mp3FileReader audio;

        public SoundPlayer()
        {
            Tick += SoundPlayer_Tick;
        }

        private void SoundPlayer_Tick(object sender, System.EventArgs e)
        {
            if (waveout != null)
            {
                if (IS_SOUND_PLAYING())
                {
                    // This runs every frame while playback lasts, since DisableControlThisFrame
                    // only holds for the current frame.
                    Function.Call((Hash)1864505033887250523L, true);
                    Game.DisableControlThisFrame(GTA.Control.FrontendPause);
                    Game.DisableControlThisFrame(GTA.Control.FrontendPauseAlternate);
                }
                else
                {
                    Function.Call((Hash)1864505033887250523L, false);
                }
            }
        }

        public bool IS_SOUND_PLAYING()
        {
            // This reads waveout directly, so a file-name SoundPlayer must have been created
            // first.
            return (waveout.PlaybackState == PlaybackState.Playing);
        }
        public void Play(float volume = 0.5f)
        {
            waveout.Init(audio);
            waveout.Play();
            waveout.Volume = volume;
        }

        public static void CleanUp()
        {
            if (audio != null)
            {
                audio.Dispose();
                audio = null;
            }

            if (waveout != null)
            {
                waveout.Dispose();
                waveout = null;
            }
        }
    }
}
