/*
 * Yes/no dialog built on DialogBasic. Init fills the header and message text and stores the
 * callbacks; each button hides the dialog, then calls its callback if one was given.
 */
using UnityEngine;
using System;

public class YesNoDialog : DialogBasic {

    public tk2dUIItem okbutton;
    public tk2dUIItem cancelbutton;
    public tk2dTextMesh header;
    public tk2dTextMesh message;

    public bool resources;
    public tk2dTextMesh messageResources;
    public GameObject crystals;
    public tk2dTextMesh crystalsValue;

    System.Action OnYes;
    System.Action OnCancel;

    public void Init(string headerText, string messageText, System.Action yesHandler, System.Action cancelAction)
    {
        // The resources flag picks which message mesh shows the text and whether the crystal
        // display is visible; Init writes only to the visible mesh.
        message.gameObject.SetActive(!resources);
        messageResources.gameObject.SetActive(resources);
        crystals.SetActive(resources);
        if (resources)
            messageResources.text = messageText;
        else
            message.text = messageText;

        header.text = headerText;
        OnYes = yesHandler;
        OnCancel = cancelAction;
    }


    public override void Start()
    {
        base.Start();
        okbutton.OnClick += OnOkClick;
        cancelbutton.OnClick += OnCancelClick;
    }

	void OnCancelClick()
	{
        Hide();
		if(OnCancel!=null)
			OnCancel();    
	}
	void OnOkClick()
	{
        Hide();        
        if (OnYes != null)
            OnYes();
    }

    public void SetHeader(string text) {
        // maxChars is raised to the text length so the whole string can be shown.
        header.maxChars = text.Length;
        header.text = text;
    }
    public void SetMessage(string text)
    {
        message.maxChars = text.Length;
        message.text = text;
    }

}
