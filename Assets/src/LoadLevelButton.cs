/*
 * Loads the scene named levelName when its tk2d button is clicked.
 */
using UnityEngine;

public class LoadLevelButton : MonoBehaviour
{
	public string levelName;
	
	private tk2dUIItem btn;
	
	void Start () 
	{		
		btn = GetComponent<tk2dUIItem>();
		btn.OnClick += LoadLevel;
	}
	
	void LoadLevel()
	{		
		UnityEngine.SceneManagement.SceneManager.LoadScene(levelName);
	}
}
