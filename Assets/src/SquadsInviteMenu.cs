/*
 * Shows the squad invites the player has received as a scrolling list of rows. Enabling clears old
 * rows and starts GetItems, which waits a quarter second and then builds one row per entry in
 * SAUser.squad_invites before swapping the loading indicator for the content. The inprocess flag
 * keeps loads from overlapping. Refresh reloads the list once updateTime is reached, but On sets
 * updateTime to long.MaxValue, so OnGetItems does not start it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SquadsInviteMenu : MonoBehaviour
{
    public GameObject loadinggo;
    public GameObject contentgo;
    public GameObject squadsInvitePrefab;

    public tk2dUIScrollableArea scroll;
    public tk2dSlicedSprite border;

    //panel vars
    public GameObject baseSquadsInviteElement;

    private bool inprocess = false;

    private long updateTime;

    //********************************************************************************
    private void OnEnable()
    {
        // On another player's profile nothing is loaded and both panels stay hidden.
        if (PlayerProfile.Instance.user_id != SAUser.USER_DB_ID)
        {
            loadinggo.SetActive(false);
            contentgo.SetActive(false);
            return;
        }
        
        Reset();
        On();
        
    }

    public void On()
    {
        StartCoroutine(GetItems());        
        // StartCoroutine runs GetItems only up to its first wait, so this assignment still happens
        // before OnGetItems reads updateTime.
        updateTime = long.MaxValue;
    }

    public void Reset()
    {
        // Children are gathered into a list first and destroyed afterwards, rather than while the
        // transform is being enumerated.
        List<GameObject> toRemove = new List<GameObject>();
        foreach (Transform child in scroll.contentContainer.transform)
        {            
            toRemove.Add(child.gameObject);
        }

        toRemove.ForEach(child => UnityEngine.Object.Destroy(child));


        loadinggo.SetActive(true);
        contentgo.SetActive(false);
    }

    private void OnDisable()
    {
        StopCoroutine("GetItems");
        // Clears the guard so the next enable can load again.
        inprocess = false;
    }

    private IEnumerator GetItems()
    {
        // While a load is already running, this call does nothing.
        if (!inprocess)
        {
            inprocess = true;            

            loadinggo.SetActive(true);
            contentgo.SetActive(false);

            yield return new WaitForSeconds(0.25f);
            OnGetItems();
        }
    }

    private void OnGetItems()
    {
        int i = 0;


        List<SquadInvite> invites = SAUser.squad_invites;


        tk2dCamera cam = GameObject.FindGameObjectWithTag("GuiCamera").GetComponent<tk2dCamera>();
        float x = (cam.ScreenExtents.xMax * 2f - 96f) / 1900f;
        for (int count = invites.Count; i < count; ++i)
        { 
            GameObject newObj = GameObject.Instantiate(squadsInvitePrefab) as GameObject;

            newObj.transform.parent = scroll.contentContainer.transform;

            // Rows are stacked downward 113.4 units apart; e.g. the third row sits at y -226.8.
            newObj.transform.localPosition = new Vector3(0, i * 113.4f * -1f, 0);

            SquadInviteShortRow m = newObj.GetComponent<SquadInviteShortRow>();

            m.border = border;

            m.squad_id = invites[i].squad_id;

            // The emblem, flag and avatar ids must be keys of their lookup tables; goose overrides
            // the avatar with the "Goose" sprite.
            m.squadEmblem.spriteId = m.squadEmblem.GetSpriteIdByName(Shop.emblems[invites[i].emblem_id].name);
            m.squadName.text = invites[i].squad_name;
            m.userBadge.spriteId = m.userBadge.GetSpriteIdByName(Title.GetImageName(invites[i].rankpoints));
            m.userFlag.spriteId = m.userFlag.GetSpriteIdByName(ServerData.flagInfo[invites[i].flag_id].name);
            m.userAvatar.spriteId = m.userAvatar.GetSpriteIdByName(invites[i].goose > 0 ? "Goose" : Shop.avatars[invites[i].avatar_id].name);
            m.userName.text = invites[i].name;
        }

        loadinggo.SetActive(false);
        contentgo.SetActive(true);

        // Scroll length and position are updated only when at least one row exists.
        if (i > 0)
        {
            scroll.ContentLength = scroll.MeasureContentLength();           
            scroll.Value = 1;
            scroll.contentContainer.transform.localPosition = new Vector3(0, 0, 32);
        }

        if (updateTime != long.MaxValue)
            StartCoroutine("Refresh");
        inprocess = false;
    }

    private void Update()
    {
    }

    private IEnumerator Refresh()
    {
        yield return new WaitForSeconds(1);

        // Checks once a second and reschedules itself until the UTC time reaches updateTime, then
        // reloads.
        if (Util.GetUTCUnixTimeSecsLikeInt() < updateTime)
        {
            StartCoroutine("Refresh");
            yield break;
        }

        Reset();
        On();

        
    }


    //********************************************************************************
}
