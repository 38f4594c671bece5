using UnityEngine;

// On the level-up dialog's Facebook button: a click posts the new level.
public class FacebookLevelUpShare : MonoBehaviour
{
	void Start()
	{
		GetComponent<tk2dUIItem>().OnClick += Share;
	}

	void Share()
	{
		// Does nothing unless the player is logged in to Facebook.
		if (SAFacebook.Instance.IsAuth)
			SAFacebook.Instance.PostLevelUpMessage();
	}
}
