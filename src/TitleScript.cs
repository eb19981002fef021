/*
 * Loads the Loading scene when the title screen is tapped.
 */
using UnityEngine;
using UnityEngine.SceneManagement;  


public class TitleScript : MonoBehaviour {

	public void onTapToScreen()
	{
		SceneManager.LoadScene("Loading");
	}
}
