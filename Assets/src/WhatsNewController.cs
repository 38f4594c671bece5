/*
 * Swaps between the main dialog panel and the info panel. The agreement button opens the info
 * panel, the close button returns to the dialog, and the info panel starts hidden.
 */
using UnityEngine;

public class WhatsNewController : MonoBehaviour
{
	public tk2dTextMesh message;
	
	public tk2dUIItem agreementButton;
	public tk2dUIItem okButton;
	public tk2dUIItem closeButton;

	public GameObject dialog;
	public GameObject dialogInfo;

	void Start()
	{
		dialogInfo.SetActive (false);

		agreementButton.OnClick += () => {
			dialog.SetActive(false);
			dialogInfo.SetActive(true);
		};
		
		closeButton.OnClick += () => {
			dialog.SetActive(true);
			dialogInfo.SetActive(false);
		};
	}
}
