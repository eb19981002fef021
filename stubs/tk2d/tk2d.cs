// Stand-in for the 2D Toolkit add-on (tk2d): text meshes, sprites with a named collection, the UI
// progress bar, toggle button, sprite animator and scrollable area, holding their state.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
	public string text = string.Empty;
	public Vector3 scale = Vector3.one;
	public void Commit() { }
}

public class tk2dSpriteDefinition
{
	public string name;
}

public class tk2dSprite : MonoBehaviour
{
	/// <summary>The names of the sprites of its collection, by id.</summary>
	public string[] spriteNames = new string[0];
	public int spriteId;
	public Vector3 scale = Vector3.one;
	public Color color = Color.white;

	public tk2dSpriteDefinition CurrentSprite =>
		new tk2dSpriteDefinition { name = spriteId >= 0 && spriteId < spriteNames.Length ? spriteNames[spriteId] : null };

	public void SetSprite(int newSpriteId) { spriteId = newSpriteId; }
	public void SetSprite(string spriteName)
	{
		int id = System.Array.IndexOf(spriteNames, spriteName);
		if (id < 0)
			Debug.LogError("tk2dSprite: no sprite " + spriteName);
		else
			spriteId = id;
	}
}

public class tk2dUIProgressBar : MonoBehaviour
{
	public float Value;
}

public class tk2dUIToggleButton : MonoBehaviour
{
	public bool IsOn;
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	public bool Playing { get; private set; }
	public void Play() { Playing = true; }
	public void Stop() { Playing = false; }
}

public class tk2dUIScrollableArea : MonoBehaviour
{
	public GameObject contentContainer;
	public float ContentLength;

	/// <summary>The extent along y of the container's active children.</summary>
	public float MeasureContentLength()
	{
		float top = 0f, bottom = 0f;
		Transform t = contentContainer.transform;
		for (int i = 0; i < t.childCount; i++)
		{
			if (!t.GetChild(i).gameObject.activeSelf)
				continue;
			float y = t.GetChild(i).localPosition.y;
			top = Mathf.Max(top, y);
			bottom = Mathf.Min(bottom, y);
		}
		return top - bottom;
	}
}
