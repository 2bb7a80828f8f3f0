using System;
using Jalbelio.Base;

public abstract class Banner : MHModel
{
	public CrossPromo.MHxPromo.Type type;

	public string slug = string.Empty;

	public int chance;

	public CrossPromo.Condition condition = new CrossPromo.Condition();

	public string url = string.Empty;

	public string ios_app_id = string.Empty;

	public string bundle_id = string.Empty;

	public long dateStart;

	public long dateEnd;

	/// <summary>
	/// Treats a banner as expired whenever the current Unix time falls outside the inclusive
	/// window, so one not yet started also counts; with start 100 and end 200, time 50 returns
	/// true.
	/// </summary>
	protected bool IsExpired()
	{
		int unixTimestamp = DateTimeUtil.GetUnixTimestamp();
		// A bound of zero or below means no window, so the banner never expires.
		if (dateStart <= 0 || dateEnd <= 0)
		{
			return false;
		}
		if (unixTimestamp >= dateStart && unixTimestamp <= dateEnd)
		{
			return false;
		}
		return true;
	}

	public abstract bool CanShow(CrossPromo.MHBannerVersion.Orientation orientation);
}
