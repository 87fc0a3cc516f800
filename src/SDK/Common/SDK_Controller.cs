/*
 * Internal contracts for starting an SDK, loading and showing interstitial ads, and receiving
 * their ad callbacks.
 */
using UnityEngine;

namespace SDK.Common
{
	internal interface SDKClient
	{
		void startSDK (string app_id);
		void showTest(string str);
	}

	internal interface  IntertitialAdClient
	{
		void setAdListener ();
		void loadAds (string param);
		void loadAndShowAds (string param);
		void showAds (string param);

		void showTest (string str);
	}

	/// <summary>
	/// Each callback receives its details as a single string.
	/// </summary>
	internal interface IAdListener  
	{
		void onLoaded (string param);
		void onError (string param);
		void onDismissed (string param);
	}
}
