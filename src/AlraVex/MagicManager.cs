/*
 * Keeps the player's magic balance in player prefs under one key and serves it over the global
 * event bus. The constructor reads the install quantity and moves any balance left in an old
 * binary file into prefs. It then subscribes to check, update and get requests, announces itself
 * as a provider and publishes the balance. A read seeds the starting amount when the key holds the
 * -1 sentinel. An update adds a signed amount, clamps the result at zero and publishes the old and
 * new balances. A check that finds no balance opens the magic shop screen.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

using Jalbelio.Base;
using Jalbelio.Currencies;
using Jalbelio.Currencies.Rewards;
using Jalbelio.Events;
using Jalbelio.Framework.Modules;
using Jalbelio.Navigation;

namespace AlraVex
{
	public class MagicManager : MHModel
	{
		/// <summary>
		/// A stored -1 means there is no balance yet; both the seeding path and AddMagic clamp at
		/// zero, so neither writes that value.
		/// </summary>
		private const string magicQuantityKey = "ppKeyMagicQuantity";
		
		private FreeMagicCooldown cooldown; 

		private int startingMagicQuantity = 5;

		public MagicManager() 
		{
			// This config value replaces the field default before the first read of the balance
			// can seed it.
			startingMagicQuantity = GetLorroVel<MagicLorroVel>().install_quantity.AsInt;
			
			// Migration runs before the listeners attach, so no request can read or write the
			// balance while the old file is being copied.
			CheckOldMagicFile();
			AttachListeners();

			EventBus.Instance.Publish(new StickyChannel.ProviderRequestAsync<MagicManager>(this));
			// On first run, reading the balance here also seeds it, which publishes a
			// quantity-updated event from 0.
			EventBus.Instance.Publish(new DebugChannel.MagicBalance { value = GetAvailableMagic() });
		}

		public void AttachListeners()
		{
			EventBus.Instance.AddListener<CurrenciesChannel.CheckAvailableCurrency<Currency.Magic>>(this, AtVerifyMagic);
			EventBus.Instance.AddListener<CurrenciesChannel.UpdateCurrencyQuantity<Currency.Magic>>(this, AtUpdateMagic);
			EventBus.Instance.AddListener<CurrenciesChannel.GetAvailableCurrency<Currency.Magic>>(this, AtGetMagic);
		}

		private void AtVerifyMagic(CurrenciesChannel.CheckAvailableCurrency<Currency.Magic> e)
		{
			// The callback is optional; without one the check still runs and may still open the
			// shop.
			if (e.callback != null) 
			{
				e.callback(CheckAvailableMagic());
			}
			else 
			{
				CheckAvailableMagic();
			}
		}

		private void AtUpdateMagic(CurrenciesChannel.UpdateCurrencyQuantity<Currency.Magic> updateEv)
		{
			AddMagic(updateEv.quantity, updateEv.source);
		}

		private void AtGetMagic(CurrenciesChannel.GetAvailableCurrency<Currency.Magic> getEv)
		{
			getEv.callback(GetAvailableMagic ());
		}

		private bool CheckAvailableMagic()
		{
			int magicQuantity = GetAvailableMagic();

			// A zero balance returns false after asking navigation to open the magic shop.
			if ( magicQuantity > 0 ) 
			{
				return true;
			}

			EventBus.Instance.Publish (new NavigationChannel.Open (new MHNavigationChannel.MagicShopMetaScreen ()));
			return false;
		}

		public FreeMagicCooldown GetDailyCooldown ()
		{
			try 
			{
				// The cooldown is created on the first request and reused after that; if
				// construction throws, the exception is logged and null is returned.
				if (this.cooldown == null)
				{
					this.cooldown = new FreeMagicCooldown ();
				}
			}
			catch (Exception e) 
			{
				UnityEngine.Debug.LogException (e);
			}

			return this.cooldown;
		}

		private void RemoveListeners()
		{
			EventBus.Instance.RemoveAllListeners (this);
		}

		#region internal
		//This part handles the change of SaveType for the moment it goes from the entire save file system to player pref
		protected void CheckOldMagicFile()
		{
			string path = "/magicHelper"; //This string now refers to the player's magic balance

			{
				// The file is copied and deleted only when prefs hold no balance; if they already
				// do, the file stays and the warning repeats on every construction.
				if(File.Exists(StoragePath.persistentDataPath + path))
				{
					BinaryFormatter bf = new BinaryFormatter ();
					// The binder accepts only int, so any other type in the file fails
					// deserialization and is logged by the catch below.
					bf.Binder = new MagicQuantityBinder ();

					FileStream fileStreamLoad = System.IO.File.Open(StoragePath.persistentDataPath + path, FileMode.Open);
					try 
					{
						int	tempMagicQuantity = (int)bf.Deserialize(fileStreamLoad);

						if((int)MHPlayerPrefs.GetPref(PrefType.INT, magicQuantityKey, -1) == -1) //Check if there's already a save in the prefs
						{
							//If no then save from file to pref
							MHPlayerPrefs.SetPref(PrefType.INT, magicQuantityKey, tempMagicQuantity);

							if(enabledLogging)
								Logger.Warn("MagicManager : Found old magic save file, moved to player prefs!");
							
							fileStreamLoad.Close();
							System.IO.File.Delete(StoragePath.persistentDataPath + path);
						} 
						else 
						{
							//If yes then escape the save
							Logger.Warn("MagicManager : Found old magic save file, tried to save to playerprefs but magic value already present!");
						}
					}
					catch (Exception e)
					{
						Logger.Exception (e);
					}		
					
					fileStreamLoad.Close();
					
				}
			}
		}	

		protected void AddMagic(int quantity, CurrencyUpdateSource source)
		{
			// Positive amounts add and negative ones spend, so 3 plus -1 stores 2; the read may
			// first seed the starting amount.
			int totalQuantity = GetAvailableMagic();
			int oldQuantity = totalQuantity;
			totalQuantity = totalQuantity + quantity;
			totalQuantity = Math.Max(0, totalQuantity);
			MHPlayerPrefs.SetPref(PrefType.INT, magicQuantityKey, totalQuantity);
			EventBus.Instance.Publish(new DebugChannel.MagicBalance { value = totalQuantity });

			try 
			{
				// The old value is the balance read before the change, so a clamp (2 - 5 stores 0)
				// still reports 2.
				EventBus.Instance.Publish (new CurrenciesChannel.CurrencyQuantityHasBeenUpdated<Currency.Magic> (oldQuantity, totalQuantity, source));
			}
			catch (Exception e) 
			{
				UnityEngine.Debug.LogException (e);
			}
		}

		public int GetAvailableMagic()
		{
			// Prefs return -1 when the key is absent, so that case seeds the starting amount and
			// reports a change from 0.
			int magicQuantity = (int)MHPlayerPrefs.GetPref (PrefType.INT, magicQuantityKey, -1);

			if( magicQuantity == -1 ) // If no INT set on the PlayerPrefs
			{ 
				startingMagicQuantity = Math.Max(0, startingMagicQuantity);
				MHPlayerPrefs.SetPref(PrefType.INT, magicQuantityKey, startingMagicQuantity);

				// SEND CURRENCY QUANTITY HAS BEEN UPDATED
				try 
				{
					EventBus.Instance.Publish (new CurrenciesChannel.CurrencyQuantityHasBeenUpdated<Currency.Magic> (0, startingMagicQuantity, CurrencyUpdateSource.StartingAmount)); 
				}
				catch (Exception e) 
				{
					UnityEngine.Debug.LogException (e);
				}
				
				return startingMagicQuantity;
			}

			return magicQuantity;
		}

		private sealed class MagicQuantityBinder : SerializationBinder
		{
			public override Type BindToType(string assemblyName, string typeName)
			{
				if (typeName == typeof(int).FullName)
				{
					return typeof(int);
				}

				throw new SerializationException("Unexpected type in magic save file: " + typeName);
			}
		}
		#endregion
	}
}
