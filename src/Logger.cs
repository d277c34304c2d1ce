/*
 * Wraps the engine console: messages are built with composite formatting from the arguments, and
 * exceptions are logged as they are.
 */
using UnityEngine;
using System;

public class Logger : MonoBehaviour
{
	public static void WriteLine(string text, params object[] args)
	{
		if (text == null) {
			Debug.Log("Logger.WriteLine with null text");
			return;
		}

		string message = string.Format(text, args);
		
		Debug.Log(message);
	}
	
	public static void WriteException(Exception e)
	{
		Debug.LogException(e);
	}
}
