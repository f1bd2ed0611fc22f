using System;
using System.Collections.Generic;
using System.IO;
using Common;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;

namespace App.Pictures {
	/// <summary>
	/// The music track and sound engine: plays one Ogg Vorbis song at a time through MonoGame's
	/// MediaPlayer, and tells the sound banks built on it whether audio works at all.
	/// </summary>
	public class Bg {
		public enum bkh {
			/// <summary>
			/// Background music.
			/// </summary>
			BDc
		}

		private readonly bool loop;
		private Song song;
		private string songPath;
		private float volume = 1f;
		private bool audioAvailable;

		/// <summary>
		/// loop repeats the track; muted starts muted; with play set and a path the track starts
		/// at once.
		/// </summary>
		public Bg(GameContext game, bkh kind, bool loop, bool muted, bool play, string path = null) {
			this.loop = loop;
			try {
				// Touching the master volume starts the audio device, or throws without one.
				SoundEffect.MasterVolume = SoundEffect.MasterVolume;
				MediaPlayer.IsMuted = muted;
				audioAvailable = true;
			} catch (Exception ex) {
				Log.A(ex, "No audio");
				audioAvailable = false;
			}
			if (path != null && Load(path) && play) {
				Play(false);
			}
		}

		/// <summary>
		/// True when the audio device works.
		/// </summary>
		public bool IsAudioAvailable() {
			return audioAvailable;
		}

		/// <summary>
		/// Finds a sound file: as named, then under Assets/, then under Content/. Null when none
		/// exists.
		/// </summary>
		public static string ResolvePath(string path) {
			if (string.IsNullOrEmpty(path)) {
				return null;
			}
			if (File.Exists(path)) {
				return path;
			}
			string assetPath = Path.Combine(Tutorials.Platform2.AssetsFolder, path);
			if (File.Exists(assetPath)) {
				return assetPath;
			}
			string contentPath = Path.Combine("Content", path);
			if (File.Exists(contentPath)) {
				return contentPath;
			}
			return null;
		}

		/// <summary>
		/// Loads the track to play; loading the one already loaded does nothing.
		/// </summary>
		public bool Load(string path) {
			if (!audioAvailable) {
				return false;
			}
			string file = ResolvePath(path);
			if (file == null) {
				Log.e("Music not found: " + path);
				return false;
			}
			if (song != null && songPath == file) {
				return true;
			}
			Stop();
			try {
				Song loaded = Song.FromUri(Path.GetFileNameWithoutExtension(file), new Uri(Path.GetFullPath(file), UriKind.Relative));
				if (song != null) {
					song.Dispose();
				}
				song = loaded;
				songPath = file;
				return true;
			} catch (Exception ex) {
				Log.A(ex, file);
				return false;
			}
		}

		public bool B(string path) => Load(path);

		/// <summary>
		/// Plays the track: from where it was paused when resume is set, else from the start.
		/// </summary>
		public bool Play(bool resume) {
			if (!audioAvailable || song == null) {
				return false;
			}
			try {
				MediaPlayer.IsRepeating = loop;
				MediaPlayer.Volume = volume;
				if (resume && MediaPlayer.State == MediaState.Paused && MediaPlayer.Queue.ActiveSong == song) {
					MediaPlayer.Resume();
				} else {
					MediaPlayer.Play(song);
				}
				return true;
			} catch (Exception ex) {
				Log.A(ex, songPath);
				return false;
			}
		}

		public bool A(bool resume) => Play(resume);

		public void Stop() {
			if (!audioAvailable || song == null) {
				return;
			}
			try {
				if (MediaPlayer.State != MediaState.Stopped) {
					MediaPlayer.Stop();
				}
			} catch (Exception ex) {
				Log.A(ex, songPath);
			}
		}

		public void A() => Stop();

		/// <summary>
		/// Track volume, 0 to 1.
		/// </summary>
		public void SetVolume(float value) {
			volume = Math.Max(0f, Math.Min(1f, value));
			if (!audioAvailable) {
				return;
			}
			try {
				MediaPlayer.Volume = volume;
			} catch (Exception ex) {
				Log.A(ex, songPath);
			}
		}

		public void A(float value) => SetVolume(value);
	}

	/// <summary>
	/// A bank of short sounds (WAV) played through MonoGame's SoundEffect. Each loaded sound gets
	/// an id and a number of instances, so it can overlap itself that many times.
	/// </summary>
	public class BH {
		private class Sound {
			public SoundEffect Effect;
			public SoundEffectInstance[] Instances;
			public float Pitch;
			public float Volume = 1f;
		}

		private readonly Bg engine;
		private readonly List<Sound> sounds = new List<Sound>();

		public BH(GameContext game, Bg engine) {
			this.engine = engine;
		}

		/// <summary>
		/// Releases every sound; ids handed out before are no longer valid.
		/// </summary>
		public void Clear() {
			for (int i = 0; i < sounds.Count; i++) {
				if (sounds[i] == null) {
					continue;
				}
				for (int j = 0; j < sounds[i].Instances.Length; j++) {
					sounds[i].Instances[j].Dispose();
				}
				sounds[i].Effect.Dispose();
			}
			sounds.Clear();
		}

		public void A() => Clear();

		/// <summary>
		/// Loads a WAV file with room for instances overlapping plays; returns its id, or -1.
		/// </summary>
		public int Load(string path, int instances) {
			if (engine == null || !engine.IsAudioAvailable()) {
				return -1;
			}
			string file = Bg.ResolvePath(path);
			if (file == null) {
				Log.e("Sound not found: " + path);
				return -1;
			}
			try {
				Sound sound = new Sound();
				sound.Effect = SoundEffect.FromFile(file);
				sound.Instances = new SoundEffectInstance[Math.Max(1, instances)];
				for (int i = 0; i < sound.Instances.Length; i++) {
					sound.Instances[i] = sound.Effect.CreateInstance();
				}
				sounds.Add(sound);
				return sounds.Count - 1;
			} catch (Exception ex) {
				Log.A(ex, file);
				return -1;
			}
		}

		public int A(string path, int instances) => Load(path, instances);
		public int a(string path, int instances) => Load(path, instances);

		private Sound Get(int id) {
			if (id < 0 || id >= sounds.Count) {
				Log.e("Bad sound id: " + id);
				return null;
			}
			return sounds[id];
		}

		/// <summary>
		/// Pitch of a sound, -1 (an octave down) to 1 (an octave up).
		/// </summary>
		public float GetPitch(int id) {
			Sound sound = Get(id);
			return sound != null ? sound.Pitch : 0f;
		}

		public float A(int id) => GetPitch(id);

		public void SetPitch(int id, float pitch) {
			Sound sound = Get(id);
			if (sound == null) {
				return;
			}
			sound.Pitch = Math.Max(-1f, Math.Min(1f, pitch));
			for (int i = 0; i < sound.Instances.Length; i++) {
				sound.Instances[i].Pitch = sound.Pitch;
			}
		}

		public void a(int id, float pitch) => SetPitch(id, pitch);

		/// <summary>
		/// Volume of a sound, 0 to 1.
		/// </summary>
		public void SetVolume(int id, float volume) {
			Sound sound = Get(id);
			if (sound == null) {
				return;
			}
			sound.Volume = Math.Max(0f, Math.Min(1f, volume));
			for (int i = 0; i < sound.Instances.Length; i++) {
				sound.Instances[i].Volume = sound.Volume;
			}
		}

		public void A(int id, float volume) => SetVolume(id, volume);

		/// <summary>
		/// Plays a sound on a free instance; with restart set, the sound is stopped and started
		/// again instead. False when no instance was free or playing failed.
		/// </summary>
		public bool Play(int id, bool restart) {
			Sound sound = Get(id);
			if (sound == null) {
				return false;
			}
			try {
				if (restart) {
					for (int i = 0; i < sound.Instances.Length; i++) {
						sound.Instances[i].Stop();
					}
					sound.Instances[0].Play();
					return true;
				}
				for (int i = 0; i < sound.Instances.Length; i++) {
					if (sound.Instances[i].State == SoundState.Stopped) {
						sound.Instances[i].Play();
						return true;
					}
				}
				return false;
			} catch (Exception ex) {
				Log.A(ex, "Sound " + id);
				return false;
			}
		}

		public bool A(int id, bool restart) => Play(id, restart);
	}
}
