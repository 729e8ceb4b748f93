// Stand-in for the XNA Framework 3.1, written for Double Beer Blaster from the game's own calls (not Microsoft's code).
// There is no sound device: the audio files are not opened and no sound is played, but each cue keeps its state.
namespace Microsoft.Xna.Framework.Audio
{
    public enum AudioStopOptions { AsAuthored, Immediate }

    public class AudioEngine
    {
        public AudioEngine(string settingsFile)
        {
        }

        public void Update()
        {
        }
    }

    public class WaveBank
    {
        public WaveBank(AudioEngine audioEngine, string nonStreamingWaveBankFilename)
        {
        }
    }

    public class SoundBank
    {
        public SoundBank(AudioEngine audioEngine, string filename)
        {
        }

        public Cue GetCue(string name)
        {
            return new Cue(name);
        }

        public void PlayCue(string name)
        {
            GetCue(name).Play();
        }
    }

    public class Cue
    {
        internal Cue(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
        public bool IsPlaying { get; private set; }
        public bool IsStopped { get; private set; }

        public void Play()
        {
            IsPlaying = true;
            IsStopped = false;
        }

        public void Stop(AudioStopOptions options)
        {
            IsPlaying = false;
            IsStopped = true;
        }
    }
}

// The game only names these namespaces in using directives; a namespace exists in an assembly only through a type.
namespace Microsoft.Xna.Framework.GamerServices
{
    internal static class NamespaceMarker
    {
    }
}

namespace Microsoft.Xna.Framework.Media
{
    internal static class NamespaceMarker
    {
    }
}
