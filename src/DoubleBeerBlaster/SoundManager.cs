/*
 * Plays sound effects and sectioned music through XACT, with one shared instance reached through
 * Get. LoadMusic reads an XML file into songs, each made of cue names plus a loop index. PlayMusic
 * starts a song at its first section, and Update, which must be called every frame, starts the
 * next section whenever the current one stops. Effects can be fired freely with PlayNewSound, or
 * limited to one running instance per name with PlaySound and StopSound.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace DoubleBeerBlaster
{
    class SongData
    {
        public string Name;
        public List<string> Cues;
        /// <summary>
        /// Index into Cues that playback returns to after the last section; it stays zero unless
        /// the song has a LoopStart element.
        /// </summary>
        public int LoopIndex;
        /// <summary>
        /// Index of the cue now playing.
        /// </summary>
        public int Progress;
    }

    public class SoundManager
    {
        static private SoundManager Self;

        private AudioEngine Engine;
        private WaveBank Waves;
        private WaveBank MusicWaves;
        private SoundBank Sounds;
        private SoundBank MusicSounds;
        private List<SongData> Songs;
        private SongData CurrentSong;
        private Cue CurrentMusicCue;
        private Dictionary<string, Cue> PlayingCues;


        private SoundManager()
        {
            Engine = new AudioEngine("Content\\Audio\\DoubleBeerBlasterAudio.xgs");
            Waves = new WaveBank(Engine, "Content\\Audio\\Wave Bank.xwb");
            Sounds = new SoundBank(Engine, "Content\\Audio\\Sound Bank.xsb");
            MusicWaves = new WaveBank(Engine, "Content\\Audio\\Music Bank.xwb");
            MusicSounds = new SoundBank(Engine, "Content\\Audio\\Music Bank.xsb");
            Songs = new List<SongData>();
            PlayingCues = new Dictionary<string, Cue>();
        }

        /// <summary>
        /// Created on first call. The constructor loads the audio engine and all four banks, so the
        /// first call pays that cost.
        /// </summary>
        static public SoundManager Get()
        {
            if (Self == null)
            {
                Self = new SoundManager();
            }
            return Self;
        }

        public void Update(GameTime time)
        {
            Engine.Update();

            // Example: Cues [intro, a, b] with LoopIndex 1 play intro, a, b, a, b and so on, each
            // section starting once the previous cue has stopped.
            if (CurrentMusicCue == null || CurrentMusicCue.IsStopped)
            {
                if (CurrentSong != null)
                {
                    CurrentSong.Progress++;
                    if (CurrentSong.Progress >= CurrentSong.Cues.Count)
                    {
                        CurrentSong.Progress = CurrentSong.LoopIndex;
                    }

                    CurrentMusicCue = MusicSounds.GetCue(CurrentSong.Cues[CurrentSong.Progress]);
                    if (CurrentMusicCue != null) CurrentMusicCue.Play();
                }
            }
        }

        public void PlayNewSound(string sound)
        {
            // Fire and forget: nothing is kept, so the same sound can overlap itself.
            Sounds.PlayCue(sound);
        }

        public void PlaySound(string sound)
        {
            Cue currentCue;
            // A new cue starts only if none is tracked under this name or the tracked one has
            // stopped, so repeated calls while it plays do nothing.
            if (!PlayingCues.TryGetValue(sound, out currentCue) || currentCue.IsStopped)
            {
                Cue newCue = Sounds.GetCue(sound);
                if (newCue != null)
                {
                    newCue.Play();
                    // Only a cue that actually started replaces the tracked entry.
                    if (newCue.IsPlaying)
                    {
                        PlayingCues.Remove(sound);
                        PlayingCues.Add(sound, newCue);
                    }
                }
            }
        }

        public void StopSound(string sound)
        {
            Cue currentCue;
            if (PlayingCues.TryGetValue(sound, out currentCue))
                currentCue.Stop(AudioStopOptions.AsAuthored);
        }

        public void PlayMusic(string songName)
        {
            // The first song with a matching name wins; an unknown name leaves the current music
            // untouched.
            foreach (SongData sd in Songs)
            {
                if (sd.Name == songName)
                {
                    if (CurrentMusicCue != null)
                    {
                        CurrentMusicCue.Stop(AudioStopOptions.AsAuthored);
                    }

                    CurrentSong = sd;
                    CurrentSong.Progress = 0;
                    CurrentMusicCue = MusicSounds.GetCue(sd.Cues[CurrentSong.Progress]);
                    if (CurrentMusicCue != null) CurrentMusicCue.Play();
                    break;
                }
            }
        }

        public void StopMusic()
        {
            // A music cue must already exist, so music must have been started first. Clearing
            // CurrentSong stops Update from queueing further sections.
            CurrentMusicCue.Stop(AudioStopOptions.AsAuthored);
            CurrentSong = null;
        }

        public void LoadMusic(string filename)
        {
            XmlTextReader xtr = new XmlTextReader(filename);
            // With no resolver, external entities and DTDs that the file references are not
            // fetched.
            xtr.XmlResolver = null;
            SongData currentSong = null;
            using (xtr)
            while (xtr.Read())
            {
                if (xtr.NodeType == XmlNodeType.Element)
                {
                    if (xtr.Name == "Song")
                    {
                        currentSong = new SongData();
                        currentSong.Cues = new List<string>();
                        while(xtr.MoveToNextAttribute())
                        {
                            if (xtr.Name == "Name")
                            {
                                currentSong.Name = xtr.Value;
                            }
                        }
                        Songs.Add(currentSong);
                    }
                    else if (xtr.Name == "LoopStart" && currentSong != null)
                    {
                        // LoopStart records how many sections came before it, so the loop resumes
                        // at the first section listed after the marker.
                        currentSong.LoopIndex = currentSong.Cues.Count;
                    }
                    else if (xtr.Name == "Section" && currentSong != null)
                    {
                        while (xtr.MoveToNextAttribute())
                        {
                            if (xtr.Name == "Cue")
                            {
                                currentSong.Cues.Add(xtr.Value);
                            }
                        }
                    }
                }
            }
        }
    }
}
