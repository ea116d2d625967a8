using UnityEngine;

/// <summary>
/// Sets the sprite of a child found by path to a sprite of a loaded collection.
/// </summary>
public class AS_EditorSetSprite {

	public static void SetSprite(Transform parent, string path, tk2dSpriteCollectionData data, string spriteName)
	{
		Transform tf = parent.Find(path);
		if (tf == null)
			return;
		tk2dSprite sprite = tf.GetComponent<tk2dSprite>();
		if (sprite != null)
			sprite.SetSprite(data, spriteName);
	}

	public static void SetSprite(GameObject parent, string path, tk2dSpriteCollectionData data, string spriteName)
	{
		SetSprite(parent.transform, path, data, spriteName);
	}

	/// <summary>
	/// Switches the child to the collection, keeping its sprite name.
	/// </summary>
	public static void SetSprite(GameObject parent, string path, tk2dSpriteCollectionData data)
	{
		Transform tf = parent.transform.Find(path);
		if (tf == null)
			return;
		tk2dSprite sprite = tf.GetComponent<tk2dSprite>();
		if (sprite != null && sprite.CurrentSprite != null)
			sprite.SetSprite(data, sprite.CurrentSprite.name);
	}
}
