/*
 * Wraps a Java banner ad object; the nested proxy implements the SDK's Java banner interaction
 * listener and passes click and show events on to a C# listener.
 */
using UnityEngine;

namespace ByteDance.Union
{
	public sealed class BannerAd
	{
		private readonly AndroidJavaObject ad;

		internal BannerAd(AndroidJavaObject ad)
		{
			this.ad = ad;
		}

		private sealed class AdInteractionListener : AndroidJavaProxy
		{
			private readonly IBannerAdInteractionListener listener;

			public AdInteractionListener(IBannerAdInteractionListener listener)
				: base("com.bytedance.sdk.openadsdk.TTBannerAd$AdInteractionListener")
			{
				this.listener = listener;
			}

			/// <summary>
			/// Only the type code reaches the listener, and the call is queued through
			/// UnityDispatcher.PostTask.
			/// </summary>
			public void onAdClicked(AndroidJavaObject view, int type)
			{
				UnityDispatcher.PostTask(() => listener.OnAdClicked(type));
			}

			public void onAdShow(AndroidJavaObject view, int type)
			{
				UnityDispatcher.PostTask(() => listener.OnAdShow(type));
			}
		}
	}
}
