using UnityEngine;

// On a reward dialog's Facebook button: a click posts the new rank.
public class FacebookRankUpShare : MonoBehaviour
{
   void Start()
   {
      GetComponent<tk2dUIItem>().OnClick += Share;
   }

   void Share()
   {
      // Does nothing unless the player is logged in to Facebook.
      if (SAFacebook.Instance.IsAuth)
         SAFacebook.Instance.PostRankUpMessage();
   }
}
