using UnityEngine;

// On a quest reward dialog's Facebook button: a click posts the quest done.
public class FacebookQuestCompleteShare : MonoBehaviour
{
	public string description;

	void Start()
	{
		GetComponent<tk2dUIItem>().OnClick += Share;
	}

	void Share()
	{
		// Does nothing unless the player is logged in to Facebook.
		if (SAFacebook.Instance.IsAuth)
			SAFacebook.Instance.PostQuestCompleteMessage(description);
	}
}
