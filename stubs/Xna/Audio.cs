// Stand-in for XNA 3.0's audio (Microsoft.Xna.Framework.Audio): it opens no file and plays
// nothing; PlayCue names the cue on the console.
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
        public void Stop(AudioStopOptions options) { }
    }

    public class SoundBank
    {
        public SoundBank(AudioEngine audioEngine, string filename) { }

        public void PlayCue(string name)
        {
            Console.WriteLine("Cue: " + name);
        }

        public Cue GetCue(string name)
        {
            return new Cue();
        }
    }
}
