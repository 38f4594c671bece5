using System;
using UnityEngine;

// A row of a selector list: a click hands its value to OnSelect.
public class GUICellElement : MonoBehaviour
{
	public object objectValue;
	public event Action<object> OnSelect;

	void Start()
	{
		GetComponent<tk2dUIItem>().OnClick += Click;
	}

	void Click()
	{
		// A click with no subscriber does nothing; objectValue is passed as is, null included.
		if (OnSelect != null)
			OnSelect(objectValue);
	}
}
