/*
 * Tests AudioManager.Instance and the SceneMusic objects that hand it tracks, checking the clip,
 * volume and play state of its AudioSources as Host moves time on. The asserted volumes are
 * products of the track's or sound's own volume and the profile's music or sound volume. They are
 * rescaled when that setting changes.
 */
using Belmera.Common.Audio;
using Belmera.Common.Profiles;
using UnityEngine;
using Xunit;

namespace Belmera.Tests
{
    /// <summary>AudioManager and SceneMusic.</summary>
    public class AudioTests
    {
        /// <summary>
        /// The clip has seconds × 44100 mono samples at 44100 Hz, so it lasts the given number of
        /// seconds. The sound test relies on a 0.5-second click having ended after 0.6 seconds.
        /// </summary>
        private static AudioClip Clip(string name, float seconds)
        {
            return AudioClip.Create(name, (int) (seconds * 44100), 1, 44100, false);
        }

        private static SceneMusic Music(AudioClip clip, float volume, MusicSwitchType switchType)
        {
            return Scene.Make<SceneMusic>("SceneMusic",
                "_musicClip", clip, "_musicVolume", volume, "_musicSwitchType", switchType);
        }

        /// <summary>
        /// A profile volume of 0.5 times a track volume of 0.8 gives 0.4. After 0.3 seconds of
        /// fading, the town track still plays but more quietly. The clip becomes forest only once
        /// the volume is below 0.05. Forest then rises to 0.5, the profile volume alone with no 0.8
        /// factor.
        /// </summary>
        [Fact]
        public void SceneMusicStartsAndFadesToTheNextTrack()
        {
            Host.Reset();
            ProfileManager.Instance.GetActiveProfile<PlayerProfile>().MusicVolume = 0.5f;
            AudioClip town = Clip("Town", 30f);
            AudioClip forest = Clip("Forest", 30f);
            Music(town, 0.8f, MusicSwitchType.Instant);
            Host.Frame();
            AudioSource music = AudioManager.Instance.GetComponent<AudioSource>();
            Assert.Same(town, music.clip);
            Assert.True(music.isPlaying);
            Assert.Equal(0.4f, music.volume, 3);

            AudioManager.Instance.PlayMusic(forest, MusicSwitchType.Fade);
            Host.Run(0.3f);
            Assert.Same(town, music.clip);
            Assert.InRange(music.volume, 0.05f, 0.35f);
            Assert.True(Host.RunUntil(() => music.clip == forest, 1f));
            Assert.True(music.volume < 0.05f);
            Assert.True(Host.RunUntil(() => music.volume >= 0.5f, 2f));
            Host.Frame();
            Assert.Equal(0.5f, music.volume, 3);
            Assert.True(music.isPlaying && music.loop);
        }

        /// <summary>
        /// The track plays at 0.8, its own volume, under the profile left by Host.Reset. It has
        /// played 1 + 0.5 seconds, so a time above 1.4 shows it kept going. SetMusicVolume(0.5)
        /// then gives 0.8 × 0.5 = 0.4.
        /// </summary>
        [Fact]
        public void Audio_SameTrackIsKeptAndMusicVolumeRescales()
        {
            Host.Reset();
            AudioClip town = Clip("Town", 30f);
            Music(town, 0.8f, MusicSwitchType.Instant);
            Host.Run(1f);
            AudioSource music = AudioManager.Instance.GetComponent<AudioSource>();

            // The next scene asks for the same track: it neither fades nor restarts.
            Music(town, 0.2f, MusicSwitchType.Fade);
            Host.Run(0.5f);
            Assert.Equal(0.8f, music.volume, 3);
            Assert.True(music.time > 1.4f);

            AudioManager.Instance.SetMusicVolume(0.5f);
            Assert.Equal(0.4f, music.volume, 3);
        }

        /// <summary>
        /// A sound volume of 0.5 gives 0.6 × 0.5 = 0.3 for the click and 0.8 × 0.5 = 0.4 for the
        /// hum. At 0.25 these become 0.15 and 0.2.
        /// </summary>
        [Fact]
        public void Audio_SoundsArePooledAndRescaledUntilStopped()
        {
            Host.Reset();
            ProfileManager.Instance.GetActiveProfile<PlayerProfile>().SoundVolume = 0.5f;
            AudioData click = Scene.Asset<AudioData>("Click", "_sound", Clip("Click", 0.5f), "_volume", 0.6f);
            AudioData hum = Scene.Asset<AudioData>("Hum", "_sound", Clip("Hum", 0.5f), "_volume", 0.8f, "_loop", true);
            AudioManager audio = AudioManager.Instance;

            AudioSource first = audio.PlaySound(null, click);
            AudioSource second = audio.PlaySound(null, hum);
            Assert.NotSame(first, second);
            Assert.Equal(0.3f, first.volume, 3);
            Assert.Equal(0.4f, second.volume, 3);
            audio.SetSoundVolume(0.25f);
            Assert.Equal(0.15f, first.volume, 3);
            Assert.Equal(0.2f, second.volume, 3);

            // The click has run out, so its source is handed out again; the looping hum plays on.
            Host.Run(0.6f);
            Assert.Same(first, audio.PlaySound(null, click));
            Assert.True(second.isPlaying);

            // A stopped source is no longer rescaled; a harmless null stop does nothing.
            audio.StopSound(first);
            audio.StopSound(null);
            audio.SetSoundVolume(1f);
            Assert.False(first.isPlaying);
            Assert.Null(first.clip);
            Assert.Equal(0.15f, first.volume, 3);
            Assert.Equal(0.8f, second.volume, 3);
            // StopAllSounds also stops the looping hum, which is still playing after the run.
            audio.StopAllSounds();
            Assert.False(second.isPlaying);
        }
    }
}
