using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace PixelEngine
{
    /// <summary>
    /// A loaded sound effect. Play starts a fire-and-forget copy of it; CreateInstance gives one
    /// the caller controls. Pitch is a playback-rate multiplier, as in PixSoundInstance: 1 is
    /// normal, 2 an octave up, 0.5 an octave down.
    /// </summary>
    public class PixSound
    {
        SoundEffect soundEffect;
        List<SoundEffectInstance> playingInstances = new List<SoundEffectInstance>();

        public string Name { get; private set; }

        /// <summary>
        /// The most copies started by Play that may sound at once; a Play while that many are
        /// still sounding is skipped. 0 means no limit. Instances from CreateInstance are not
        /// counted.
        /// </summary>
        public int MaxInstances { get; set; }

        public PixSound(string name, SoundEffect soundEffect)
        {
            Name = name;
            this.soundEffect = soundEffect;
        }

        public void Play()
        {
            Play(1.0f, 1.0f, 0.0f);
        }

        /// <summary>
        /// Plays once at the given volume (0 to 1), pitch and pan (-1 left to 1 right).
        /// </summary>
        public void Play(float volume, float pitch, float pan)
        {
            SoundEffectInstance instance = StartInstance();
            if (instance == null)
            {
                return;
            }

            instance.Volume = volume;
            instance.Pitch = (float)Math.Log2(pitch);
            instance.Pan = pan;
            instance.Play();
        }

        /// <summary>
        /// Plays once at the given volume and pitch, placed at a 3D position relative to
        /// PixSoundInstance.AudioListener.
        /// </summary>
        public void Play(float volume, float pitch, Vector3 position)
        {
            SoundEffectInstance instance = StartInstance();
            if (instance == null)
            {
                return;
            }

            PixSoundInstance soundInstance = new PixSoundInstance(instance);
            soundInstance.SetVolume(volume);
            soundInstance.SetPitch(pitch);
            soundInstance.Apply3D(position);
            soundInstance.Play(false);
        }

        /// <summary>
        /// A new instance of the sound, stopped, for the caller to play and control.
        /// </summary>
        public PixSoundInstance CreateInstance()
        {
            return new PixSoundInstance(soundEffect.CreateInstance());
        }

        /// <summary>
        /// Frees the copies that have finished, then makes a new one unless MaxInstances are
        /// still sounding.
        /// </summary>
        SoundEffectInstance StartInstance()
        {
            for (int i = playingInstances.Count - 1; i >= 0; i--)
            {
                if (playingInstances[i].State == SoundState.Stopped)
                {
                    playingInstances[i].Dispose();
                    playingInstances.RemoveAt(i);
                }
            }

            if (MaxInstances > 0 && playingInstances.Count >= MaxInstances)
            {
                return null;
            }

            SoundEffectInstance instance = soundEffect.CreateInstance();
            playingInstances.Add(instance);
            return instance;
        }
    }
}
