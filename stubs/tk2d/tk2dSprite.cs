// Stand-in for tk2d (2D Toolkit): sprites, keeping sprite id, colour, scale and size; blank placeholder art.
using System.Collections.Generic;
using UnityEngine;

public abstract class tk2dBaseSprite : MonoBehaviour, IViewSize
{
	static readonly Dictionary<string, int> spriteIds = new Dictionary<string, int>();

	public int spriteId;
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
	internal Vector2 size = new Vector2(100, 100);

	public tk2dSpriteCollectionData Collection { get; set; }
	public BoxCollider boxCollider { get { return GetComponent<BoxCollider>(); } }

	public void SetViewSize(Vector2 size) { this.size = size; }

	// Every distinct name gets an id of its own, the same in every collection.
	public int GetSpriteIdByName(string name)
	{
		if (!spriteIds.TryGetValue(name, out int id)) spriteIds[name] = id = spriteIds.Count + 1;
		return id;
	}

	public void SetSprite(string spriteName) { spriteId = GetSpriteIdByName(spriteName); }
	public void SwitchCollectionAndSprite(tk2dSpriteCollectionData newCollection, int newSpriteId) { Collection = newCollection; spriteId = newSpriteId; }
	public bool SwitchCollectionAndSprite(tk2dSpriteCollectionData newCollection, string spriteName)
	{
		SwitchCollectionAndSprite(newCollection, GetSpriteIdByName(spriteName));
		return true;
	}

	// Size in the parent's space: the view's size times the sprite scale and the object's local scale.
	public Bounds GetBounds()
	{
		Vector3 ls = transform.localScale;
		return new Bounds(Vector3.zero, new Vector3(Mathf.Abs(size.x * scale.x * ls.x), Mathf.Abs(size.y * scale.y * ls.y), 0));
	}
}

public class tk2dSprite : tk2dBaseSprite
{
	public static tk2dSprite AddComponent(GameObject go, tk2dSpriteCollectionData spriteCollection, int spriteId)
	{
		tk2dSprite sprite = go.AddComponent<tk2dSprite>();
		sprite.SwitchCollectionAndSprite(spriteCollection, spriteId);
		return sprite;
	}
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
	public Vector2 dimensions { get { return size; } set { size = value; } }
}

// A clip ends one second of game time after it starts, then calls animationCompleteDelegate.
public class tk2dAnimatedSprite : tk2dSprite
{
	public delegate void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId);
	public AnimationCompleteDelegate animationCompleteDelegate;

	int clipId;
	float clipTime = -1;

	public void Play(string name) { PlayFromFrame(name, 0); }
	public void PlayFromFrame(string name, int frame) { clipId = GetSpriteIdByName(name); clipTime = 0; }

	void Update()
	{
		if (clipTime < 0) return;
		clipTime += Time.deltaTime;
		if (clipTime < 1 - 1e-4f) return;
		clipTime = -1;
		if (animationCompleteDelegate != null) animationCompleteDelegate(this, clipId);
	}
}
