// Stand-in for XNA 3.0's audio (Microsoft.Xna.Framework.Audio): it opens no file and plays
// nothing; a cue names itself on the console when it plays, and when it stops while playing.
using System;

namespace Microsoft.Xna.Framework.Audio
{
    public enum AudioStopOptions { AsAuthored }

    public class AudioEngine
    {
        public AudioEngine(string settingsFile) { }
    }

    public class WaveBank
    {
        public WaveBank(AudioEngine audioEngine, string filename) { }
    }

    public class Cue
    {
        private string name;
        private bool playing;

        internal Cue(string name)
        {
            this.name = name;
        }

        public void Play()
        {
            playing = true;
            Console.WriteLine("Cue: " + name);
        }

        public void Stop(AudioStopOptions options)
        {
            if (playing)
            {
                Console.WriteLine("Cue stopped: " + name);
            }
            playing = false;
        }
    }

    public class SoundBank
    {
        public SoundBank(AudioEngine audioEngine, string filename) { }

        public void PlayCue(string name)
        {
            GetCue(name).Play();
        }

        public Cue GetCue(string name)
        {
            return new Cue(name);
        }
    }
}
