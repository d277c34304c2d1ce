using UnityEngine;
using System;
using LitJson;

public static class StaticFunction {

  /// <summary>
  /// Creates a picture object.
  /// 게임에 전시할 픽쳐(tk2dSprite)를 만든다.
  /// </summary>
  /// <param name="collectionData"> The sprite collection data. </param>
  public static GameObject MakePictureObject(tk2dSpriteCollectionData collectionData) {
    // With null collection data the result is still an empty GameObject, not null.
    GameObject result = new GameObject();
    if (collectionData != null) {
      tk2dSprite sprite = tk2dSprite.AddComponent(result, collectionData, 0);
      // Every picture is scaled to 1.4 times on X and Y; Z stays 1.
      float scaleX = 1.4f;
      float scaleY = 1.4f;
      result.transform.localScale = new Vector3(scaleX, scaleY, 1.0f);
    }

    return result;

  }


  /// <summary>
  /// Only logs; it does not throw, so the caller must still handle the null itself.
  /// </summary>
  public static void LogIfNullObject(UnityEngine.Object obj, string name) {
    if (obj == null) {
      Debug.Log(name + " does not exist.");
    }
  }

}
