/*
 * gives SoundEffect Play overloads that start a new SoundEffectInstance and hand it back, so the
 * caller can stop, change or check it later.
 */
using Microsoft.Xna.Framework.Audio;

namespace Relativity
{
    // the XNA 3.1 SoundEffect.Play overloads that returned the playing instance
    public static class SoundEffectExtensions
    {
        public static SoundEffectInstance Play(this SoundEffect effect, float volume)
        {
            return Play(effect, volume, 0.0f, 0.0f, false);
        }

        public static SoundEffectInstance Play(this SoundEffect effect, float volume, float pitch, float pan, bool loop)
        {
            // every call makes its own instance, so plays overlap instead of restarting one.
            SoundEffectInstance instance = effect.CreateInstance();
            instance.Volume = volume;
            instance.Pitch = pitch;
            instance.Pan = pan;
            instance.IsLooped = loop;
            instance.Play();
            return instance;
        }
    }
}
