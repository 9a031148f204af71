/*
 * Implements the SDK's Java dislike callback and forwards each selection (position and value) or
 * cancel to a C# listener, queued with UnityDispatcher.PostTask instead of run inside the Java
 * call.
 */
using UnityEngine;

namespace ByteDance.Union
{
	internal sealed class DislikeInteractionCallback : AndroidJavaProxy
	{
		private readonly IDislikeInteractionListener listener;

		public DislikeInteractionCallback(IDislikeInteractionListener listener)
			: base("com.bytedance.sdk.openadsdk.TTAdDislike$DislikeInteractionCallback")
		{
			this.listener = listener;
		}

		public void onSelected(int position, string value)
		{
			UnityDispatcher.PostTask(() => listener.OnSelected(position, value));
		}

		public void onCancel()
		{
			UnityDispatcher.PostTask(() => listener.OnCancel());
		}
	}
}
