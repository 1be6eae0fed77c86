// Stand-ins for the ad and billing services: they print what they are asked. Billing always answers
// unpaid.
using System;

namespace AdmobAdLib
{
	public class AdmobAd
	{
		static readonly AdmobAd instance = new AdmobAd();
		public static AdmobAd Instance() { return instance; }
		public void RefreshBannerAd() { Console.WriteLine("ads: small banner refreshed"); }
	}
}

public class ManagerGoogle
{
	public static readonly ManagerGoogle Instance = new ManagerGoogle();
	public void ShowFullscreenBanner() { Console.WriteLine("ads: fullscreen banner shown"); }
}

public class BillingManager
{
	public static readonly BillingManager Instance = new BillingManager();
	public void Purchase(string id) { Console.WriteLine("billing: " + id + " not purchased (unpaid)"); }
}
