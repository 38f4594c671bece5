/*
 * Builds a scrolling credits list and scrolls it automatically. Start appends role and name
 * localization key pairs to workers, clones the first child of the scroll content once per entry
 * and stacks the clones downward. It then removes the template and hooks the scroll events. Update
 * advances a looping scroll position while no press is held on the background. A press pauses it,
 * a release resumes it, and OnScroll copies a dragged position back so autoscroll continues from
 * there.
 */
using System.Collections.Generic;
using UnityEngine;

public class CreditsMenu : MonoBehaviour 
{
    /// <summary>
    /// Entries set in the inspector stay first; Start appends its own after them.
    /// </summary>
    public List<Worker> workers;

    [System.Serializable]
    public class Worker
    {
        public string role;
        public string name;

        /// <summary>
        /// Both values are localization keys, resolved later by LocalizationTextMesh components on
        /// each row.
        /// </summary>
        public Worker(string _role, string _name)
        {
            role = _role;
            name = _name;
        }
    }

    public tk2dUIScrollableArea scrollablearea;
    /// <summary>
    /// Scroll percent in the 0 to 1 range, which Update advances and OnScroll overwrites.
    /// </summary>
    private float scrollpose = 0f;
    /// <summary>
    /// Vertical distance between consecutive rows, in the content container's local units.
    /// </summary>
    public float step = 110f;
    /// <summary>
    /// Scroll percent gained per second, so one full pass lasts 1/speed seconds; for example, a
    /// speed of 0.05 gives 20 seconds.
    /// </summary>
    public float speed = 10f;
    private bool allowautoscroll = true;

    void Start()
    {
        workers.Add(new Worker("CREDITS_PUBLISHER_TITLE","CREDITS_PUBLISHER_NAME"));
        // Pairs of empty keys act as blank spacer rows, since they still take a step in the
        // layout.
        workers.Add(new Worker(string.Empty,string.Empty));

        workers.Add(new Worker("CREDITS_DEVELOPER_TITLE","CREDITS_DEVELOPER_NAME"));
        workers.Add(new Worker(string.Empty,string.Empty));

        workers.Add(new Worker("CREDITS_CORE_DEVELOPERS","CREDITS_PERSON_01"));
        workers.Add(new Worker("CREDITS_CORE_DEVELOPERS","CREDITS_PERSON_02"));
        workers.Add(new Worker("CREDITS_CORE_DEVELOPERS","CREDITS_PERSON_03"));
        workers.Add(new Worker("CREDITS_CORE_DEVELOPERS","CREDITS_PERSON_04"));
        workers.Add(new Worker("CREDITS_CORE_DEVELOPERS","CREDITS_PERSON_05"));
        workers.Add(new Worker("CREDITS_CORE_DEVELOPERS","CREDITS_PERSON_06"));
        workers.Add(new Worker("CREDITS_CORE_DEVELOPERS","CREDITS_PERSON_07"));
        workers.Add(new Worker("CREDITS_CORE_DEVELOPERS","CREDITS_PERSON_08"));

        workers.Add(new Worker("CREDITS_DEVELOPERS","CREDITS_PERSON_09"));
        workers.Add(new Worker("CREDITS_DEVELOPERS","CREDITS_PERSON_10"));
        workers.Add(new Worker("CREDITS_DEVELOPERS","CREDITS_PERSON_11"));
        workers.Add(new Worker("CREDITS_DEVELOPERS","CREDITS_PERSON_12"));
        workers.Add(new Worker("CREDITS_DEVELOPERS","CREDITS_PERSON_13"));
        workers.Add(new Worker("CREDITS_DEVELOPERS","CREDITS_PERSON_14"));
        workers.Add(new Worker("CREDITS_DEVELOPERS","CREDITS_PERSON_15"));
		workers.Add(new Worker("CREDITS_DEVELOPERS","CREDITS_PERSON_16"));
		workers.Add(new Worker("CREDITS_DEVELOPERS","CREDITS_PERSON_17"));
        workers.Add(new Worker("CREDITS_DEVELOPERS","CREDITS_PERSON_18"));
        workers.Add(new Worker("CREDITS_DEVELOPERS","CREDITS_PERSON_19"));
        workers.Add(new Worker("CREDITS_DEVELOPERS","CREDITS_PERSON_20"));
        workers.Add(new Worker("CREDITS_DEVELOPERS","CREDITS_PERSON_21"));
        workers.Add(new Worker("CREDITS_DEVELOPERS","CREDITS_PERSON_22"));
        workers.Add(new Worker("CREDITS_DEVELOPERS","CREDITS_STUDIO_01"));
        workers.Add(new Worker("CREDITS_DEVELOPERS","CREDITS_PERSON_23"));
        workers.Add(new Worker("CREDITS_DEVELOPERS","CREDITS_PERSON_24"));
        workers.Add(new Worker("CREDITS_DEVELOPERS","CREDITS_PERSON_25"));
        workers.Add(new Worker("CREDITS_DEVELOPERS", "CREDITS_PERSON_26"));
        workers.Add(new Worker("CREDITS_DEVELOPERS", "CREDITS_PERSON_27"));
        workers.Add(new Worker("CREDITS_DEVELOPERS", "CREDITS_PERSON_28"));
        workers.Add(new Worker("CREDITS_DEVELOPERS", "CREDITS_PERSON_29"));
        workers.Add(new Worker("CREDITS_DEVELOPERS", "CREDITS_PERSON_30"));
        workers.Add(new Worker("CREDITS_DEVELOPERS", "CREDITS_PERSON_31"));
        workers.Add(new Worker("CREDITS_DEVELOPERS", "CREDITS_STUDIO_02"));
        workers.Add(new Worker("CREDITS_DEVELOPERS", "CREDITS_PERSON_32"));
        workers.Add(new Worker("CREDITS_DEVELOPERS", "CREDITS_PERSON_33"));
        workers.Add(new Worker("CREDITS_DEVELOPERS", "CREDITS_PERSON_34"));
        workers.Add(new Worker("CREDITS_DEVELOPERS", "CREDITS_PERSON_35"));

        workers.Add(new Worker("CREDITS_SPECIALTHANKS","CREDITS_PERSON_36"));
        workers.Add(new Worker("CREDITS_SPECIALTHANKS","CREDITS_PERSON_37"));
        workers.Add(new Worker("CREDITS_SPECIALTHANKS","CREDITS_PERSON_38"));
        workers.Add(new Worker("CREDITS_SPECIALTHANKS","CREDITS_PERSON_39"));
        workers.Add(new Worker("CREDITS_SPECIALTHANKS","CREDITS_PERSON_40"));
        workers.Add(new Worker("CREDITS_SPECIALTHANKS","CREDITS_PERSON_41"));
        workers.Add(new Worker("CREDITS_SPECIALTHANKS","CREDITS_ARABIC_1"));
        workers.Add(new Worker("CREDITS_SPECIALTHANKS","CREDITS_PERSON_42"));
        workers.Add(new Worker("CREDITS_SPECIALTHANKS","CREDITS_PERSON_43"));
        workers.Add(new Worker("CREDITS_SPECIALTHANKS","CREDITS_PERSON_44"));
        workers.Add(new Worker("CREDITS_SPECIALTHANKS","CREDITS_PERSON_45"));
        workers.Add(new Worker("CREDITS_SPECIALTHANKS", "CREDITS_PERSON_46"));
        workers.Add(new Worker("CREDITS_SPECIALTHANKS", "CREDITS_PERSON_47"));
        workers.Add(new Worker("CREDITS_SPECIALTHANKS", "CREDITS_PERSON_48"));
        workers.Add(new Worker("CREDITS_SPECIALTHANKS", "CREDITS_PERSON_49"));
        workers.Add(new Worker(string.Empty, string.Empty));
        workers.Add(new Worker("CREDITS_GAMEIMAGE", "CREDITS_MAINMENUIMAGE"));
        workers.Add(new Worker("CREDITS_CREATOR", "CREDITS_PERSON_50"));
        workers.Add(new Worker("CREDITS_LICENCE", "CREDITS_CREATIVECOMMON"));
        workers.Add(new Worker(string.Empty, string.Empty));
        workers.Add(new Worker(string.Empty, string.Empty));

        workers.Add(new Worker("CREDITS_COPYRIGHTS",string.Empty));


        // The first child of the content container serves as the row template; it is cloned once
        // per entry and destroyed afterwards.
        CreditsElement element = scrollablearea.contentContainer.transform.GetChild(0).GetComponent<CreditsElement>();
        if (element == null)
        {
            if (SniperArena.APP_DEBUGMODE) Debug.LogWarning("Credits element not found");
            return;
        }

        for (int i = 0, c = workers.Count; i < c; i ++)
        {
            CreditsElement row = Instantiate(element);
            row.transform.parent = scrollablearea.contentContainer.transform;
            // Copying the template's world position first gives the clone the template's x and z
            // under the new parent before y is overwritten.
            row.transform.position = element.transform.position;
            if (workers[i].role == "CREDITS_COPYRIGHTS")
            {
                row.transform.localPosition = new Vector3(row.transform.localPosition.x - 100, element.transform.localPosition.y + step * i * -1, row.transform.localPosition.z);
            }
            else
            {
                // Row i sits step*i below the template; with a step of 110, the fourth row (i = 3)
                // lands 330 below.
                row.transform.localPosition = new Vector3(row.transform.localPosition.x, element.transform.localPosition.y + step * i * -1, row.transform.localPosition.z);
            }
            if (i > 0)
            {
                // A role label appears only on the first row of a run of equal roles; later rows
                // with the same role have their role text cleared, so each heading shows once per
                // group.
                if (workers[i].role != workers[i-1].role)
                {
                    LocalizationTextMesh localization = row.role.gameObject.AddComponent<LocalizationTextMesh>();
                    localization.wordIndex = workers[i].role;
                }
                else
                {
                    row.role.text = string.Empty;
                }
            }
            else
            {
                LocalizationTextMesh localization = row.role.gameObject.AddComponent<LocalizationTextMesh>();
                localization.wordIndex = workers[i].role;
            }
            // The name text is always localized, even on rows whose role label was cleared.
            LocalizationTextMesh localizationname = row.peoplename.gameObject.AddComponent<LocalizationTextMesh>();
            localizationname.wordIndex = workers[i].name;
        }

        // 1024 is added to the measured length of the rows, extending the scrollable range past
        // the last row.
        scrollablearea.ContentLength = scrollablearea.MeasureContentLength() + 1024;
        // The template is destroyed only after every clone has been positioned relative to it.
        Destroy(element.gameObject);
        scrollablearea.backgroundUIItem.OnDown += OnDownScroll;
        scrollablearea.backgroundUIItem.OnUp += OnUpScroll;
        scrollablearea.OnScroll += OnScroll;
    }

    void OnScroll(tk2dUIScrollableArea area)
    {
        // Keeps autoscroll in step with a manual drag, so it resumes from the dragged position.
        scrollpose = scrollablearea.Value;
    }

    void Update()
    {
        if (allowautoscroll)
        {
            scrollpose += speed * Time.deltaTime;
            // Once the position passes 1 it jumps back to 0, restarting from the start of the
            // content.
            scrollpose = scrollpose > 1f ? 0f : scrollpose;
            // The no-event setter avoids raising OnScroll for the automatic move.
            scrollablearea.SetScrollPercentWithoutEvent(scrollpose);
        }
    }

    void OnDownScroll()
    {
        // Holding the background stops automatic scrolling so the user can drag.
        allowautoscroll = false;
    }

    void OnUpScroll()
    {
        allowautoscroll = true;
    }
}
