/*
 * Wraps XNA audio in one static class: named sound effects are loaded into a dictionary, one song
 * is held for MediaPlayer, and a shared sound-on flag gates every play, stop and volume change.
 * LoadStuff must run first, because it creates the dictionary and sets the flag; LoadSound and
 * LoadMusic then fill in content. Turning sound off through SoundOn stops the music, and the
 * PlaySound overloads look effects up by the name they were loaded under.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Content;

namespace GameStateManagement
{
    static class AudioPlayer
    {
        private static Song song;

        /// <summary>
        /// Keyed by the asset name passed to LoadSound; it stays null until LoadStuff runs.
        /// </summary>
        private static Dictionary<string, SoundEffect> sounds;

        private static SoundEffectInstance soundEffectInstance;

        private static bool soundOn = false;

        public static bool SoundOn
        {
            set
            {
                // Turning sound off stops the music before sound is marked off.
                if (!value)
                    StopMusic();
                soundOn = value;
            }
            get { return soundOn; }
        }

        public static void LoadStuff(ContentManager content, bool _soundOn)
        {
            soundOn = _soundOn;
            // The music volume is set to the normal level whether sound is on or off, so music
            // starts at 0.02 now or when sound is switched on later.
            MediaPlayer.Volume = 0.02f;
            sounds = new Dictionary<string, SoundEffect>();
            LoadSound("sound01", content);
        }
        public static void LoadSound(string name, ContentManager content)
        {
            // Assets come from the sounds folder of the content root, and Dictionary.Add throws if
            // the same name is loaded twice.
            sounds.Add(name, content.Load<SoundEffect>("sounds/" + name));
        }

        public static void SetPauseVolume(bool paused)
        {
            if (!soundOn)
                return;
            // Paused music plays at a tenth of the normal level, 0.002 against 0.02.
            if (paused)
                MediaPlayer.Volume = 0.002f;
            else
                MediaPlayer.Volume = 0.02f;
        }

        public static void LoadMusic(string name, ContentManager content)
        {
            song = content.Load<Song>("music/" + name);
        }

        public static void RemoveStuff()
        {
            if (!soundOn)
                return;
            sounds.Clear();
            song = null;
        }


        public static void PlayMusic(bool loop)
        {
            if (!soundOn)
                return;
            MediaPlayer.IsRepeating = true;
            MediaPlayer.Play(song);
        }

        public static void LoadAndPlayMusic(string name, bool loop, ContentManager content)
        {
            LoadMusic(name, content);
            // The song is loaded even with sound off, so a later PlayMusic call can start it.
            if (!soundOn)
                return;
            MediaPlayer.IsRepeating = true;
            MediaPlayer.Play(song);
        }


        public static void StopMusic()
        {
            if (!soundOn)
                return;
            MediaPlayer.Stop();
        }

        public static void PlaySound(string name)
        {
            if (!soundOn)
                return;
            // Plays at volume 0.1 with no pitch change and centred pan; a name that was never
            // loaded throws KeyNotFoundException.
            sounds[name].Play(0.1f, 0, 0);
        }
        public static void PlaySound(string name, float volume, float pitch, float pan)
        {
            if (!soundOn)
                return;
            sounds[name].Play(volume, pitch, pan);
        }

    }
}
