/*
 * Holds one sign board's text fields; login responses group these by string key.
 */
using UnityEngine;

public class AliceSignBoard
{
	public string title;
	public string detail;
	public string link;
}
