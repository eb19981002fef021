/*
 * Tints a tk2dSprite gray whenever it is enabled and the PlayerPrefs count named by dataName is
 * zero or below. SetGrayScale forces gray and does nothing if OnEnable already grayed the sprite.
 */
using UnityEngine;
public class GrayScaleFilter : MonoBehaviour
{
    [SerializeField]
    string dataName;
    tk2dSprite sprite;
    bool isGray;
	void OnEnable () {
		sprite = gameObject.GetComponent<tk2dSprite>();
        sprite.color = (isGray = PlayerPrefs.GetInt(dataName) <= 0) ? Color.grey : Color.white;
	}

    void OnDestroy()
    {
        sprite = null;
    }

    public void SetGrayScale()
    {
        if (isGray)
        {
            return;
        }
        if (sprite == null)
        {
            sprite = gameObject.GetComponent<tk2dSprite>();
        }
        sprite.color = Color.gray;
    }
}
