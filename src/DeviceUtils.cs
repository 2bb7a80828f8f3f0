using UnityEngine;

/// <summary>
/// What the game asks of the device: its kind (sent to the split tests as a number) and its
/// network connection (a tracking label).
/// </summary>
public static class DeviceUtils
{
	public enum DeviceType
	{
		phone,
		tablet
	}

	public enum NetworkConnectionType
	{
		no_internet,
		mobile_internet,
		wifi
	}

	/// <summary>
	/// A tablet's screen is 7 inches or more across.
	/// </summary>
	public static DeviceType GetDeviceType()
	{
		float inches = Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height) / Screen.dpi;
		return Screen.dpi > 0 && inches >= 7f ? DeviceType.tablet : DeviceType.phone;
	}

	public static NetworkConnectionType GetNetworkConnectionType()
	{
		switch (Application.internetReachability)
		{
			case NetworkReachability.ReachableViaCarrierDataNetwork:
				return NetworkConnectionType.mobile_internet;
			case NetworkReachability.ReachableViaLocalAreaNetwork:
				return NetworkConnectionType.wifi;
			default:
				return NetworkConnectionType.no_internet;
		}
	}
}
