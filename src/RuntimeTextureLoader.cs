/*
 * Downloads pictures one at a time and turns each into a runtime tk2d sprite collection stored by
 * key, which callers can check, fetch or instantiate. Download starts a coroutine that polls until
 * the response arrives or times out. The coroutine then adds the texture and reports success or
 * failure to the callback. Generated collections are parented under a root object created in
 * Awake.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class RuntimeTextureLoader : MonoBehaviour
{
	private GameObject root;
	private Dictionary<string, tk2dSpriteCollectionData> table = new Dictionary<string, tk2dSpriteCollectionData>();
	private bool downloading = false;
		
	void Awake()
	{
		root = new GameObject("RuntimeTextureRoot");
		root.transform.parent = transform;
	}
	
	public bool Contains(string key)
	{
		return table.ContainsKey(key);
	}
	
	public tk2dSpriteCollectionData GetCollectionData(string key)
	{
		if (table.ContainsKey(key) == true) {
			return table[key];
		}
		return null;
	}
	
	public GameObject CreateSpriteGameObject(string key)
	{
		if (table.ContainsKey(key) == false) {
			return null;
		}
		
		tk2dSpriteCollectionData data = table[key];
		
		GameObject spriteGameObject = new GameObject();
		tk2dSprite.AddComponent(spriteGameObject, data, 0);
		return spriteGameObject;
	}
	
	public bool AddTexture(string key, Texture texture)
	{
		// A key is added only once; a repeated key returns false and keeps the first collection.
		if (table.ContainsKey(key) == true)
			return false;
		
		Rect rect = new Rect(0, 0, texture.width, texture.height);
		tk2dRuntime.SpriteCollectionSize size = tk2dRuntime.SpriteCollectionSize.ForTk2dCamera();
		// The pivot is the texture's centre, for example (64, 64) for a 128 by 128 picture.
		Vector2 center = new Vector2(rect.width/2, rect.height/2);
		
		tk2dSpriteCollectionData newData = tk2dRuntime.SpriteCollectionGenerator.CreateFromTexture(texture, size, rect, center);
		if (newData == null)
			return false;
		
		table[key] = newData;
		newData.transform.parent = root.transform;
		newData.name = key;
		
		return true;
	}

	public bool Downloading
	{
		get {
			return downloading;
		}
	}

	public void Cancel()
	{
		// Stopping the coroutines also drops the pending callback, so a cancelled download never
		// reports.
		if (downloading == true) {
			downloading = false;
			StopAllCoroutines();
		}
	}
	
	public void Download(string url, string key, Action<string, bool> DidDownload, int timeoutMilliSeconds = 30000)
	{
		// A call made while another download is running is ignored, not queued.
		if (downloading == true)
			return;
		
		downloading = true;
		StartCoroutine(BeginDownload(url, key, DidDownload, timeoutMilliSeconds));
	}
	
	private IEnumerator BeginDownload(string url, string key, Action<string, bool> DidDownload, int timeoutMilliSeconds)
    {
		WWW www = new WWW(url);
		int waitingFrom = Environment.TickCount;
		bool timeout;
		while (NetworkHelper.WaitForResponse(www, out timeout, waitingFrom, timeoutMilliSeconds) == false) {
			yield return null;
		}
		
		Texture downloadedTexture = null;
		if (timeout == false) {
			downloadedTexture = NetworkHelper.ResponseTextureIfNotError(www);
		}

		// Cleared before the callback, so the callback can start the next download.
		downloading = false;
		if (downloadedTexture != null && AddTexture(key, downloadedTexture) == true) {
			DidDownload(key, true);
		} else {
			DidDownload(key, false);
		}
		
		// After a timeout on Android the request is not disposed.
		if (timeout == false || Application.platform != RuntimePlatform.Android) {
			www.Dispose();
		}
    }
}
