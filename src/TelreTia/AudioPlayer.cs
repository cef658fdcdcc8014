/*
 * Loads a set of named sound effects and one song, then plays them through the XNA MediaPlayer and
 * SoundEffect classes. LoadStuff must run first because it creates the sound table that LoadSound
 * and PlaySound use. A shared soundOn flag gates playback, volume changes and clearing.
 */
using System;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Content;
using System.Collections.Generic;

namespace TelreTia
{
  static class AudioPlayer
  {
    private static Song song;
    private static Dictionary<String, SoundEffect> sounds;
    private static SoundEffectInstance soundEffectInstance;

    /// <summary>
    /// Off by default until LoadStuff sets it from the caller; clearing it through the setter also
    /// stops the music.
    /// </summary>
    private static bool soundOn = false;
    public static bool SoundOn
    {
      get { return soundOn;  }
      set
      {
        soundOn = value;
        if (!value) MediaPlayer.Stop();
      }
    }

    

    public static void LoadStuff(ContentManager content, bool _soundOn)
    {
      soundOn = _soundOn;
      
      // SetPauseVolume lowers this tenfold to 0.002 while paused and restores 0.02 on resume.
      MediaPlayer.Volume = 0.02f;

      sounds = new Dictionary<string, SoundEffect>();
      LoadSound("intro", content);
      LoadSound("fall", content);
      LoadSound("urgh", content);
      LoadSound("sword", content);
      LoadSound("player1Win", content);
      LoadSound("player2Win", content);
      LoadSound("draw", content);
    }

    public static void LoadSound(string name, ContentManager content)
    {
      // For example, "fall" loads "sounds/fall"; adding a name twice throws, since dictionary keys
      // must be unique.
      sounds.Add(name, content.Load<SoundEffect>("sounds/" + name));
    }

    public static void SetPauseVolume(bool paused)
    {
      if (!soundOn) return;
      if (paused)
      {
        MediaPlayer.Volume = 0.002f;
      }
      else
      {
        MediaPlayer.Volume = 0.02f;
      }
    }

    public static void LoadMusic(string name, ContentManager content)
    {
      song = content.Load<Song>("music/" + name);
    }

    public static void RemoveStuff()
    {
    
      if (!soundOn) return;
      sounds.Clear();
      song = null;
    }

    public static void PlayMusic(bool loop)
    {
      if (!soundOn) return;
      MediaPlayer.IsRepeating = true;
      MediaPlayer.Play(song);
    }

    public static void LoadAndPlayMusic(string name, bool loop, ContentManager content)
    {
      LoadMusic(name, content);
      // The song is loaded even with sound off, so PlayMusic can start it later.
      if (!soundOn) return;
      MediaPlayer.IsRepeating = true;
      MediaPlayer.Play(song);
    }

    public static void StopMusic()
    {
      if (!soundOn) return;
      MediaPlayer.Stop();
      
    }

    public static void PlaySound(string name)
    {
      if (!soundOn) return;
      // An unregistered name throws KeyNotFoundException.
      sounds[name].Play(1f, 0f, 0f);
    }

    public static void PlaySound(string name, float volume, float pitch, float pan)
    {
      if (!soundOn) return;
      sounds[name].Play(volume, pitch, pan);
    }

    
  }
}
