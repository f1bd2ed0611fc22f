using System;
using System.Runtime.Serialization;
using Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace App.Options {
	/// <summary>
	/// One player: name, id, country and photo, plays made, the game's extra data, and the folder
	/// and file names of the player's files. Saved as JSON by UserFileManager.SaveUser.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class UserProfile {
		/// <summary>
		/// Sub-folder of the data folder that holds every player's files.
		/// </summary>
		public const string UsersFolder = "Users";
		public const float CurrentFileVersion = 7f;

		[JsonProperty]
		public float FileVersion = CurrentFileVersion;
		[JsonProperty]
		public float Version;
		[JsonProperty("Name")]
		private string name;
		[JsonProperty("Id")]
		private ushort id;
		/// <summary>
		/// Two-letter country code.
		/// </summary>
		[JsonProperty("Country")]
		public string afX;
		[JsonProperty("PhotoLink")]
		private string photoLink;
		[JsonProperty("Birth")]
		private uint birth;
		/// <summary>
		/// Games started by this player.
		/// </summary>
		[JsonProperty("Plays")]
		public int afx;
		[JsonProperty("Extra")]
		private JToken extraJson;

		/// <summary>
		/// The game's own data for this player (UserOptionsManager.UserExtraData).
		/// </summary>
		public object afy;
		/// <summary>
		/// True once the player's files are loaded.
		/// </summary>
		public bool afZ;
		/// <summary>
		/// Paths of the player's files.
		/// </summary>
		public UserFileManager afV;

		private GameContext context;
		private bi resources;

		[JsonConstructor]
		private UserProfile() {
		}

		public UserProfile(GameContext context, bi resources, object unused, string name, object unused2, string photoLink, uint birth, object extra) {
			this.name = name;
			this.photoLink = photoLink;
			this.birth = birth;
			this.afy = extra;
			this.id = (ushort)new Random().Next(1, ushort.MaxValue);
			this.afX = context?.QM;
			Attach(context, resources);
		}

		public bool loaded {
			get { return afZ; }
			set { afZ = value; }
		}

		public UserFileManager saFolder => afV;

		public UserFileManager FilePather => afV;

		/// <summary>
		/// Connects a profile read from its file to the game, and turns its stored extra data back
		/// into the given type.
		/// </summary>
		public void Attach(GameContext context, bi resources, Type extraType = null) {
			this.context = context;
			this.resources = resources;
			this.afV = new UserFileManager(B(), name);
			if (extraType != null && extraJson != null) {
				try {
					afy = extraJson.ToObject(extraType);
				} catch (Exception ex) {
					Log.A(ex, "User extra data");
					afy = null;
				}
			}
			if (StringUtil.A(afX)) {
				afX = context?.QM;
			}
		}

		/// <summary>
		/// The player's id, never 0.
		/// </summary>
		public ushort A() {
			return id;
		}

		/// <summary>
		/// The player's name.
		/// </summary>
		public string A(bool unused) {
			return name;
		}

		public string GetPhotoLink() {
			return photoLink;
		}

		/// <summary>
		/// Folder of the players' files.
		/// </summary>
		public string B() {
			return GameContext.A(GameContext.FolderKind.azW, UsersFolder);
		}

		public string MSI() => B();

		public string GetRoamingAppData() => B();

		/// <summary>
		/// Finishes a profile made from an old user file: the file's header must have been read
		/// (size not 0); the profile then takes the current file version.
		/// </summary>
		public bool ConvertUserFile(uint headerSize) {
			if (headerSize == 0) {
				Log.e("Bad user file header size " + headerSize + ".");
				return false;
			}
			FileVersion = CurrentFileVersion;
			return true;
		}

		[OnSerializing]
		private void OnSerializing(StreamingContext streamingContext) {
			extraJson = afy != null ? JToken.FromObject(afy) : null;
		}
	}
}
