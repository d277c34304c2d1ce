using UnityEngine;

public class PluginHelper
{
	public static bool IPhone {
		get { return Application.platform == RuntimePlatform.IPhonePlayer; }
	}

	public static bool Android {
		get { return Application.platform == RuntimePlatform.Android; }
	}

	// The Android plugin is reached only on a device, which is not rebuilt here: log and do nothing.
	public static void AndroidCall(string method, params object[] args)
	{
		Logger.WriteLine("Android plugin call {0} off a device", method);
	}

	public static T AndroidCall<T>(string method, params object[] args)
	{
		AndroidCall(method, args);
		return default(T);
	}
}
