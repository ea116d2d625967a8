using UnityEngine;

/// <summary>
/// One asset loaded from a bundle; texture stays null until Loaded, and after a failed load.
/// </summary>
public class AssetsBundleObj {
	public Texture texture;
	public bool Loaded;
}
