/*
 * Builds the rows once, in Start. It collects keys until the first missing one, clones the first
 * child of the scroll content once per key and spaces the clones step apart downward. Then it sets
 * the scroll length and destroys the template.
 */
using System.Collections.Generic;
using UnityEngine;

// A scrolling list of localized texts LocalizationPrefix + 1, 2, ... laid out as the credits are.
public class InfoMenu : MonoBehaviour
{
	public string LocalizationPrefix;
	public string headerIndex;
	public LocalizationTextMesh header;
	public tk2dUIScrollableArea scrollablearea;
	public float step = 110f;

	protected List<CreditsMenu.Worker> workers = new List<CreditsMenu.Worker>();

	void Start()
	{
		if (!string.IsNullOrEmpty(headerIndex))
			header.wordIndex = headerIndex;

		// Keys start at 1 and must have no gap: with keys 1, 2 and 4, only two rows are made.
		for (int i = 1; Localization.GetWordUnsafe(LocalizationPrefix + i) != null; i++)
			workers.Add(new CreditsMenu.Worker(string.Empty, LocalizationPrefix + i));

		CreditsElement element = scrollablearea.contentContainer.transform.GetChild(0).GetComponent<CreditsElement>();
		for (int i = 0; i < workers.Count; i++)
		{
			CreditsElement row = Instantiate(element);
			row.transform.parent = scrollablearea.contentContainer.transform;
			row.transform.localPosition = element.transform.localPosition + new Vector3(0f, -step * i, 0f);
			OnPrepareCell(row, i);
		}
		scrollablearea.ContentLength = scrollablearea.MeasureContentLength();
		Destroy(element.gameObject);
	}

	/// <summary>
	/// Subclasses may override this to fill a row. This version clears the role and shows the
	/// localized text of the key in the name field.
	/// </summary>
	protected virtual void OnPrepareCell(CreditsElement newelement, int i)
	{
		newelement.role.text = string.Empty;
		LocalizationTextMesh text = newelement.peoplename.gameObject.AddComponent<LocalizationTextMesh>();
		text.wordIndex = workers[i].name;
	}
}
