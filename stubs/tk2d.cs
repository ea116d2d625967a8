// Stand-in for 2D Toolkit (tk2d*, global namespace): plain components holding the values the
// scripts set and read; nothing is drawn.
using UnityEngine;

public class tk2dSpriteDefinition
{
	public string name;
}

public class tk2dSpriteCollectionData : MonoBehaviour
{
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text = string.Empty;
	public Color color = new Color(1f, 1f, 1f, 1f);
}

public class tk2dBaseSprite : MonoBehaviour
{
	public Color color = new Color(1f, 1f, 1f, 1f);
	public int spriteId;
	public tk2dSpriteDefinition CurrentSprite = new tk2dSpriteDefinition();

	public bool SetSprite(string spriteName)
	{
		CurrentSprite = new tk2dSpriteDefinition { name = spriteName };
		return true;
	}

	public bool SetSprite(tk2dSpriteCollectionData newCollection, string spriteName)
	{
		return SetSprite(spriteName);
	}

	public void SetSprite(int newSpriteId)
	{
		spriteId = newSpriteId;
	}
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
	public Vector2 dimensions = new Vector2(50f, 50f);
}

public class tk2dUIScrollbar : MonoBehaviour
{
}

public class tk2dUIScrollableArea : MonoBehaviour
{
	public float ContentLength;
	GameObject content;

	// A placeholder scroll area (its prefab is not in the tree) gets a placeholder "Content" child.
	public GameObject contentContainer
	{
		get
		{
			if (content == null && gameObject.isPlaceholder)
				content = transform.Find("Content").gameObject;
			return content;
		}
		set { content = value; }
	}
	public tk2dUIScrollbar scrollBar;
}

public class tk2dUIItem : MonoBehaviour
{
	public GameObject sendMessageTarget;
	public string SendMessageOnDownMethodName = string.Empty;
	public string SendMessageOnUpMethodName = string.Empty;
	public string SendMessageOnClickMethodName = string.Empty;
}
