// Stands in for the ad SDK's entry (SDK.Api.SDKControl): each call prints what it was given; the
// native SDK behind it is not rebuilt.
using UnityEngine;
using SDK.Common;

namespace SDK.Api
{
	public class SDKControl : SDKClient
	{
		public void startSDK (string app_id)
		{
			Debug.Log ("startSDK " + app_id);
		}

		public void showTest (string str)
		{
			Debug.Log ("showTest " + str);
		}
	}
}
