using UnityEngine;

[System.Serializable]
public class AppLovinLorroVel : LorroVel
{
		private AppLovinManager appLovin; // AppLovinManager object

		public AppLovinLorroVel ()
		{
		}
		
		/// <summary>
		/// Runs at app start; each call replaces any earlier AppLovinManager held here.
		/// </summary>
		public override void AtStartApp ()
		{
				// Create new AppLovinManager
				appLovin = new AppLovinManager ();
		
				// Make sure AppLovinManager was created correctly
				if (appLovin == null)
						throw new UnityException ("Could not create AppLovinManager");
		}
}
