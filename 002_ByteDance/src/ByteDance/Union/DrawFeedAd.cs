/*
 * Adds nothing to FeedAd; it only builds one from a Java ad object.
 */
using UnityEngine;

namespace ByteDance.Union
{
	/// <summary>
	/// 扩展型feed流广告
	/// </summary>
	public sealed class DrawFeedAd : FeedAd
	{
		internal DrawFeedAd(AndroidJavaObject ad) : base(ad) { }
	}
}
