using UnityEngine;
using System;

public class NetworkHelper
{
	/// <summary>
	/// True once the request is done or, with timeout set, once more than timeoutMilliSeconds have
	/// passed since waitingFrom (Environment.TickCount). A negative limit waits for good.
	/// </summary>
	public static bool WaitForResponse(WWW www, out bool timeout, int waitingFrom, int timeoutMilliSeconds)
	{
		timeout = false;
		if (www.isDone) {
			return true;
		}
		if (timeoutMilliSeconds >= 0 && Environment.TickCount - waitingFrom > timeoutMilliSeconds) {
			timeout = true;
			return true;
		}
		return false;
	}

	public static string ResponseTextIfNotEmpty(WWW www)
	{
		if (www.error == null && string.IsNullOrEmpty(www.text) == false) {
			return www.text;
		}
		return null;
	}

	public static Texture ResponseTextureIfNotError(WWW www)
	{
		if (www.error == null) {
			return www.texture;
		}
		return null;
	}

	public static void CloseIfNotAndroidTimeout(WWW www, bool timeout)
	{
		if (timeout == false || Application.platform != RuntimePlatform.Android) {
			www.Dispose();
		}
	}
}
