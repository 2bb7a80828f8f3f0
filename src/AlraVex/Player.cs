/*
 * Holds one player's profile (name, country, picture, Facebook id, gender, level) together with
 * the per-game helpers that belong to it. Every constructor runs LoadData. LoadData first builds
 * the AI helper, managers and game data through Init, then reads the stored level. Most setters
 * publish a PropertyUpdate on the player's own bus, and only when the value really changes. Each
 * update carries a name ("name", "country", "avatar", "level", "gender", and "level_modifier" from
 * the game data) that listeners filter on. Only the local player's level is written to
 * preferences, and only the local player's Facebook id changes go to the global bus.
 */
using Jalbelio.BoardMessages;
using Jalbelio.Events;
using static Jalbelio.Events.PrivateChannel;
using UnityEngine;
using UnityEngine.UI;

namespace AlraVex
{
	public class Player : Jalbelio.Base.MHModel
	{
		/// <summary>
		/// Prefix of the preference key "&lt;uuid&gt;_level" that LoadLevel reads and SaveLevel
		/// writes.
		/// </summary>
		protected string uuid = "TODO";

		protected string _picture;

		protected string _firstName = string.Empty;

		protected string _facebookId;

		protected int _country;

		protected int _level;

		protected int _useCount;

		protected bool _hasAvatar;

		protected Gender _gender;

		public int defaultPictureAvatarIndex = -1;

		public bool isLocalPlayer = false;

		public bool isUsingOpponentBoard = false;

		public PlayerManagers managers;

		public PlayerGameData gameData;

		public PlayerAILevelHelper aiHelper;

		public bool isLdbPlayer;

		/// <summary>
		/// Per-player bus: the setters publish PropertyUpdate events here, PlayerGameData publishes
		/// its own updates here too, and OnDestroy clears its listeners.
		/// </summary>
		public IEventBus myBus = EventBus.BusFactory ();

		#region Init

		/// <summary>
		/// LoadData ensures aiHelper, managers and gameData exist and the stored level is loaded
		/// before the constructor returns.
		/// </summary>
		public Player()
		{
			LoadData();
		}

		public Player(string name)
		{
			LoadData();
			// The name is assigned directly after LoadData, so no "name" PropertyUpdate is
			// published and the bus keeps its default debug name.
			this._firstName = name;
		}

		/// <summary>
		/// Builds a player from an opponent record. HasAvatar and Bundle count as true only when
		/// equal to 1. Gender 1 maps to Male and any other value to Female, so NotSpecified never
		/// results here.
		/// </summary>
		public Player(Opponents opponent)
		{
			LoadData();
			_firstName = OpponentsDBHelper.TryToGetFirstName(opponent.Name);
			_country = opponent.Country;
			_facebookId = opponent.FacebookId;
			_useCount = opponent.UseCount;
			_hasAvatar = (opponent.HasAvatar == 1);
			_gender = (opponent.Gender == 1) ? Gender.Male : Gender.Female;
			if (gameData != null)
			{
				gameData.SetBundle(opponent.Bundle == 1);
			}
		}

		/// <summary>
		/// Each call replaces all three helpers with fresh instances, discarding any earlier score,
		/// board and modifier. Setting the modifier to 0 on a fresh PlayerGameData changes nothing,
		/// so no event is published.
		/// </summary>
		public void Init()
		{
			aiHelper = new PlayerAILevelHelper ();
			managers = new PlayerManagers();
			gameData = new PlayerGameData (this);
			if (gameData != null)
			{
				gameData.SetLevelTemporaryModifier(0);
			}
		}

		#endregion

		#region Core things

		/// <summary>
		/// Doing here player initialization
		/// Need call ensure init player
		/// will process player name, level etc
		/// </summary>
		private void LoadData()
		{
			// Order matters: LoadLevel throws when aiHelper is null, so Init must run first.
			Init();
			LoadLevel();
		}

        #endregion

        #region Getters n Setters

        public int GetCountry()
        {
            return _country;
        }

        public void SetCountry(int country)
        {
            if (_country != country)
            {
	            // The old value is captured before the field is overwritten, so the event carries
	            // both old and new.
	            var property = new PropertyUpdate<int>();
	            property.oldValue = _country;
                _country = country;
				property.newValue = _country;
				property.name = "country";
				myBus.Publish(property);
	        }
        }

        public string GetFirstName()
        {
			return _firstName;
        }
   
   	    public void SetFirstName(string firstName)
        {
            if (_firstName != firstName)
            {
	            var property = new PropertyUpdate<string>();
	            property.oldValue = _firstName;
                _firstName = firstName;
				property.newValue = _firstName;
				property.name = "name";
				myBus.Publish(property);

				// The bus debug name follows the player name, but only when the name actually
				// changes.
				myBus.SetNameForDebug("Player " + firstName);
	        }
        }

        public string GetDefaultName()
        {
		    return Language.Get ("ANONYMOUS_PLAYER_NAME");
	    }

        public void SetDefaultName()
        {
	        SetFirstName(GetDefaultName());
        }

        public string GetPhotoPath()
        {
            return _picture;    
        }
   
   	    public void SetPhotoPath(string path)
        {
            if (_picture != path)
            {
	            var property = new PropertyUpdate<string>();
	            property.oldValue = _picture;
                _picture = path;
				property.newValue = _picture;
				property.name = "avatar";
				myBus.Publish(property);
			}
        }

        public string GetFacebookId()
        {
			return _facebookId;
        }

        /// <summary>
        /// Unlike the other setters there is no change check. For the local player, every call
        /// publishes on the global EventBus.Instance rather than myBus, even when the id is the
        /// same.
        /// </summary>
        public void SetFacebookId(string facebookId)
        {
            this._facebookId = facebookId;
            if (isLocalPlayer)
            {
				EventBus.Instance.Publish(new PlayerPropertiesChannel.FacebookIdPropertyUpdate(_facebookId));
                Logger.Info("PlayerPropertiesChannel: facebookIdPropertyUpdate - " + _facebookId);

			}
        }

        public bool HasFacebookId()
        {
            // Null, empty and "0" all count as having no Facebook id.
            return _facebookId != null && _facebookId.Length > 0 && _facebookId != "0";
        }

        public int GetUseCount()
        {
            return _useCount;
        }   
   
   	    /// <summary>
   	    /// This and SetHasAvatar assign silently; no PropertyUpdate is published.
   	    /// </summary>
   	    public void SetUseCount(int use_count)
        {
            this._useCount = use_count;
        }

        public bool HasAvatar()
        {
            return _hasAvatar;
        }
   
   	    public void SetHasAvatar(bool local_avatar)
        {
            this._hasAvatar = local_avatar;
        }

        /// <summary>
        /// By default this returns the stored level plus the game data's temporary modifier. For
        /// example, stored level 10 with a round-2 modifier of 3 returns 13. Pass false to get the
        /// stored level alone.
        /// </summary>
        public int GetLevel(bool withTemporaryModifier = true)
        {
			if (withTemporaryModifier && gameData != null)
			{
				return _level + gameData.GetLevelTemporaryModifier();
			}
			return _level;
        }

		/// <summary>
		/// The argument passes through aiHelper.SanitizeLevel, so the stored level can differ from
		/// what was requested. The event and the save happen only when the sanitized value differs
		/// from the previous level.
		/// </summary>
		public void SetLevel(int level, bool saveOnDisk = true)
		{
			if (aiHelper == null)
			{
				throw new UnityException("aiHelper is null");
			}

			int oldLevel = _level;
			_level = aiHelper.SanitizeLevel(level);

			if (oldLevel != _level)
			{
				var property = new PropertyUpdate<int>();
				property.oldValue = oldLevel;
				property.newValue = _level;
				property.name = "level";
				myBus.Publish(property);

				// Only the local player's level is persisted, and only when the caller asks.
				if (isLocalPlayer && saveOnDisk)
				{
					SaveLevel();
				}
			}
		}

		private void LoadLevel()
		{
			if (aiHelper == null)
			{
				throw new UnityException("aiHelper is null");
			}

			string levelKey = uuid + "_level";
			// Loaded with saveOnDisk false, so the level just read is not written back.
			SetLevel((int)MHPlayerPrefs.GetPref(PrefType.INT, levelKey, aiHelper.GetDefaultLevel()), false);
		}

		/// <summary>
		/// Writes only the level without the temporary modifier, under the same key LoadLevel
		/// reads.
		/// </summary>
		private void SaveLevel()
		{
			string levelKey = uuid + "_level";
			MHPlayerPrefs.SetPref(PrefType.INT, levelKey, this._level);
		}

        public void SetGender(Gender gender)
        {
			if (_gender != gender)
			{
				var property = new PropertyUpdate<Gender>();
				property.oldValue = _gender;
				_gender = gender;
				property.newValue = _gender;
				property.name = "gender";
				myBus.Publish(property);
			}
        }

        public Gender GetGender()
        {
            return _gender;
        }
        #endregion

        /// <summary>
        /// Drops every listener registered on this player's bus.
        /// </summary>
        void OnDestroy()
		{
            myBus.ClearAllEventListeners();
        }


		public enum Gender
		{
			NotSpecified = 0,
			Male = 1,
			Female = 2
		};

		/// <summary>
		/// Throws when gameData is null; otherwise reports name, country, local flag, score and
		/// cards sent.
		/// </summary>
		public override string ToString()
		{
			if (gameData == null)
			{
				throw new UnityException("gameData is null");
			}

			return "Player " + _firstName + " with country id " + _country + " isLocal " + isLocalPlayer + " has score " + gameData.GetPlayerScore() + " and cards sent " + gameData.CardsSent;
		}
	}


}
