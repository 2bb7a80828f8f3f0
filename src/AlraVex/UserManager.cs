using Jalbelio.Base;
using Jalbelio.Events;
using System;
using System.IO;
using MHIAP;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;


namespace AlraVex {
	/// <summary>
	/// Holds the local player and the paying tier, which is kept in player prefs, and announces
	/// itself on the event bus when built.
	/// </summary>
	public class UserManager : MHModel {

		/// <summary>
		/// Player prefs key under which the user's paying status is stored.
		/// </summary>
		const string userPayingStatusKey = "ppKeyUserPayingStatus";
		PayingStatus payingStatus = PayingStatus.nonPayer;
		private Player _userPlayer;

		public UserManager() {
			// Must run before the prefs read below so that a value moved from the old file is
			// picked up.
			CheckOldUserFile();
			// -1 marks that no tier has been stored yet.
			int oldPayingStatus = (int)MHPlayerPrefs.GetPref(PrefType.INT, userPayingStatusKey, -1);
			
			if(oldPayingStatus != -1) {
				payingStatus = (PayingStatus)oldPayingStatus;
			} else {
				// Goes through the setter so the default is written to prefs. No event fires
				// because old and new are both nonPayer.
				UserPayingStatus = PayingStatus.nonPayer;
			}

			EventBus.Instance.Publish(new StickyChannel.ProviderRequestAsync<UserManager>(this));

			EventBus.Instance.AddListener<FacebookChannel.Logout>(this, (e) => {
				// Reading userPlayer creates the local player if it does not exist yet.
				userPlayer.SetDefaultName();
			});
		}

		public Player userPlayer {
			get {
				// Created on first access. The default name and local flag are set only then.
				if(_userPlayer == null) {
					_userPlayer = new Player();
					_userPlayer.SetDefaultName();
					_userPlayer.isLocalPlayer = true;
				}
				return(_userPlayer);
			}
		}

		public PayingStatus UserPayingStatus {
			get {
				return(payingStatus);
			}
			set {
				var oldPayingStatus = payingStatus;
				payingStatus = value;
				// Saved even when unchanged. Only the event depends on a change.
				MHPlayerPrefs.SetPref(PrefType.INT, userPayingStatusKey, (int)payingStatus);
				try {
					// notify listeners that our user's paying status has changed
					if(oldPayingStatus != payingStatus) {
						EventBus.Instance.Publish(new PlayerPropertiesChannel.PayingStatusPropertyUpdate(oldPayingStatus, payingStatus));
					}
				} catch (Exception e) {
					Debug.LogException(e);
				}
			}
		}

		/// <summary>
		/// Checks for the old file version of paying status (fileName=userHelper) whose data was stored separately
		/// instead of via player prefs. If no player prefs entry exists yet, the value is moved there and the old file is deleted.
		/// </summary>
		protected void CheckOldUserFile() {

			var fileName = "/userHelper";
			if(File.Exists(StoragePath.persistentDataPath+fileName)) {
				BinaryFormatter formatter = new BinaryFormatter();
				formatter.Binder = new PayingStatusBinder();
				FileStream file = File.Open(StoragePath.persistentDataPath + fileName, FileMode.Open);
				try {
					var oldPayingStatus = (PayingStatus)(int)formatter.Deserialize(file);
					// An existing prefs value wins, and the old file is then kept.
					if((int)MHPlayerPrefs.GetPref(PrefType.INT, userPayingStatusKey, -1) == -1) {
						 
						MHPlayerPrefs.SetPref(PrefType.INT, userPayingStatusKey, (int)oldPayingStatus);
						if(enabledLogging) {
							Logger.Warn("UserModel : Found old userHelper save file, moved to player prefs!");
						}
						// Closed before the delete because the open stream holds the file. Closing
						// again below does no harm.
						file.Close();
						// delete the old file.
						File.Delete(StoragePath.persistentDataPath + fileName);
					} else {
						Logger.Warn("UserModel : Found old payingstatus save file, tried to save to playerprefs but value already present!");
					}
				} catch (Exception exception) {
					Logger.Exception(exception);
				}
				// Also closes the stream when deserialization throws.
				file.Close();
			}
		}

		/// <summary>
		/// Only lets the old save file resolve to a plain integer.
		/// </summary>
		sealed class PayingStatusBinder : SerializationBinder {
			/// <summary>
			/// Any type other than int throws, so Deserialize fails, the catch logs it, and prefs
			/// stay untouched.
			/// </summary>
			public override Type BindToType(string assemblyName, string typeName) {
				if(typeName == typeof(int).FullName) {
					return typeof(int);
				}
				throw new SerializationException("Unexpected type in userHelper file: " + typeName);
			}
		}
	}
}
