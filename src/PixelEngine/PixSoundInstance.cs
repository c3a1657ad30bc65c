/*
 * Wraps a SoundEffectInstance with play, pause, volume, pitch and 3D placement controls. One
 * static AudioListener and one static AudioEmitter are shared by every instance. Apply3D moves
 * that single emitter to the sound's position before applying it, so each call overwrites the
 * position the previous call set.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using System;

namespace PixelEngine;

public class PixSoundInstance
{
    /// <summary>
    /// Public and static, so moving the listener affects the 3D result of every instance.
    /// </summary>
    public static AudioListener AudioListener;

    private static AudioEmitter audioEmitter;

    static PixSoundInstance()
    {
        AudioListener = new AudioListener();
        audioEmitter = new AudioEmitter();
        // Sets the global SoundEffect.DistanceScale once for all 3D sound in the process.
        SoundEffect.DistanceScale = 5f;
    }

    internal SoundEffectInstance instance;

    public bool IsPlaying => instance.State == SoundState.Playing;

    public bool IsDisposed => instance.IsDisposed;

    public PixSoundInstance(SoundEffectInstance instance)
    {
        this.instance = instance;
    }

    public void Play(bool loop)
    {
        // Looping is set right before Play, so each call to Play decides whether that playback
        // loops.
        instance.IsLooped = loop;
        instance.Play();
    }

    public void Stop()
    {
        instance.Stop();
    }

    public void Pause()
    {
        instance.Pause();
    }

    public void Resume()
    {
        instance.Resume();
    }

    public void SetVolume(float volume)
    {
        instance.Volume = volume;
    }

    public void SetPitch(float pitch)
    {
        // Converts a frequency ratio to the octave offset that SoundEffectInstance.Pitch expects.
        // A ratio of 2 gives 1 (one octave up), 1 gives 0 and 0.5 gives -1.
        instance.Pitch = (float)Math.Log2(pitch);
    }

    /// <summary>
    /// The body is empty, so pan requests have no effect.
    /// </summary>
    public void SetPan(float pan)
    {
    }

    public void Apply3D(Vector3 position)
    {
        audioEmitter.Position = position;
        // The listener and emitter are read at the moment of this call, so the position is applied
        // immediately.
        instance.Apply3D(AudioListener, audioEmitter);
    }
}
