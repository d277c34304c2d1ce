// Stand-in for tk2d (2D Toolkit): text mesh, button, camera and sprite collections.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
	public TextAnchor anchor;
	public Vector3 scale = Vector3.one;
	public Color color = Color.white;

	// Rebuilds the mesh from the text; there is no mesh here.
	public void Commit() { }
}

public class tk2dButton : MonoBehaviour
{
	public delegate void ButtonHandlerDelegate(tk2dButton source);
	public event ButtonHandlerDelegate ButtonUpEvent;

	public GameObject targetObject;
	public string messageName = "";

	// What a tap (press and release) on an enabled button does.
	public void Tap()
	{
		if (!enabled || !gameObject.activeInHierarchy) return;
		if (ButtonUpEvent != null) ButtonUpEvent(this);
		if (targetObject != null && messageName != "") targetObject.SendMessage(messageName);
	}
}

public class tk2dCamera : MonoBehaviour
{
	public static tk2dCamera inst;
	public Camera mainCamera;
	public Vector4 viewportRegion;
	public bool viewportClippingEnabled;

	// A clipping camera (a table view's) does not become the main one.
	void Awake()
	{
		mainCamera = GetComponent<Camera>();
		if (!viewportClippingEnabled) inst = this;
	}
}

public class tk2dSpriteCollectionData : MonoBehaviour
{
	public Material[] materials = new Material[0];
	public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];
}

namespace tk2dRuntime
{
	public class SpriteCollectionSize
	{
		public static SpriteCollectionSize ForTk2dCamera() { return new SpriteCollectionSize(); }
	}

	public static class SpriteCollectionGenerator
	{
		// A new collection holding one sprite made from the texture.
		public static tk2dSpriteCollectionData CreateFromTexture(Texture texture, SpriteCollectionSize size, Rect region, Vector2 anchor)
		{
			tk2dSpriteCollectionData data = new GameObject("SpriteCollection").AddComponent<tk2dSpriteCollectionData>();
			data.materials = new Material[] { new Material() };
			data.spriteDefinitions = new tk2dSpriteDefinition[] { new tk2dSpriteDefinition() };
			return data;
		}
	}
}
