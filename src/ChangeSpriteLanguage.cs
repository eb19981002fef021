/*
 * On each enable, switches this object's sprite to its Japanese variant ("_J") or English variant
 * ("_E") based on the system language.
 */
using UnityEngine;

public class ChangeSpriteLanguage : MonoBehaviour
{
	public string SpriteBaseName {
		get;
		set;
	}
	
	private tk2dSprite sprite;

	void OnDestroy()
	{
		sprite = null;
	}

	void OnEnable ()
	{
		// Runs only on the first enable. If no base name was set, it is taken from the current
		// sprite name minus its last two characters, so "Title_E" gives "Title".
		if (sprite == null) {
			sprite = gameObject.GetComponent<tk2dSprite>();
			if(sprite == null) {
				Debug.Log("error!!");
				return;
			}
			
			string text = sprite.CurrentSprite.name;
			if (SpriteBaseName == null) {
				SpriteBaseName = text.Substring(0, text.Length-2);
			}
		}
		
		if (Application.systemLanguage == SystemLanguage.Japanese ) {
			sprite.SetSprite(SpriteBaseName+"_J");
		}
		else {
			sprite.SetSprite(SpriteBaseName+"_E");
		}
	}
	
}
