/*
 * Shows the player's stamina and the dialog for refilling it. Start asks the server for a stamina
 * check, listens for its updates and starts a once-per-second regeneration loop. Every change to
 * the shared Stamina values goes through OnStaminaUpdate, which stores them and redraws the bar.
 * The dialog opened by the stamina button offers waiting, paying crystals or a Facebook post, each
 * handled by its own click method.
 */
using System.Collections;
using UnityEngine;
#pragma warning disable 618

public class MenuStamina : MonoBehaviour
{
    public StaminaBar staminaBar;
    public tk2dUIItem staminaBtn;
    public GameObject energydialogPrefab;
    public GameObject staminaPlusIcon;

    private EnergyDialog energyDialog = null;

    void Start()
    {
        SocketServerLink.Instance.StaminaChecker();
        SocketServerLink.Instance.OnStaminaUpdate += OnStaminaUpdate;
        // Started by name so that OnDestroy can stop it with StopCoroutine("Regeneration").
        StartCoroutine("Regeneration");
        if (staminaBtn != null)
        {
            staminaBtn.OnClick += OnClick;
        }
    }

    /// <summary>
    /// A new dialog instance is created on each click, and its buttons are wired to this component.
    /// </summary>
    public void OnClick()
    {
        CreateEnergyDialog();
        SocketServerLink.Instance.StaminaChecker();
        energyDialog.Show();
        energyDialog.waitBtn.OnClick += OnWaitClick;
        energyDialog.closeBtn.OnClick += OnWaitClick;
        energyDialog.donateBtn.OnClick += OnDonateClick;
        energyDialog.facebookBtn.OnClick += OnFacebookClick;
        energyDialog.donateValueText.text = ServerData.STAMINA_RESTORE_COST.ToString();
        Sounds.gameMenu.PlaySound("click_button");
        // The Facebook option is hidden while its cooldown runs: with facebooktime 1000,
        // FACEBOOK_STAMINA 3600 and now 2000, 4600 > 2000 hides it.
        if (Stamina.facebooktime + ServerData.FACEBOOK_STAMINA > Util.GetUTCUnixTimeSecsLikeInt())
        {
            energyDialog.facebookBtn.gameObject.SetActive(false);
        }
    }

    private void OnFacebookClick()
    {
        if (!SAFacebook.Instance.IsAuth)
        {
            return;
        }
        SAFacebook.Instance.OnPostEvent += OnFacebookPost;
        SAFacebook.Instance.PostStaminaMessage();
    }

    private void OnFacebookPost()
    {
        // Unsubscribes first, so each post is handled once.
        SAFacebook.Instance.OnPostEvent -= OnFacebookPost;
        if (energyDialog == null)
        {
            return;
        }
        SocketServerLink.Instance.FacebookStamina();
        energyDialog.Hide();
        // Fills stamina to maxValue locally with both timestamps set to now; UseStamina(0) then
        // spends nothing and redraws again if Stamina.Use accepts it.
        OnStaminaUpdate(Stamina.maxValue, Util.GetUTCUnixTimeSecsLikeInt(), Util.GetUTCUnixTimeSecsLikeInt());
        UseStamina(0);
    }

    void Update()
    {
        if (staminaPlusIcon != null)
        {
            // The plus icon shows while stamina is below the cost of one match; the activeSelf
            // checks avoid calling SetActive every frame.
            if (Stamina.Value < ServerData.MATCH_ENERGY_COST && !staminaPlusIcon.activeSelf)
            {
                staminaPlusIcon.SetActive(true);
            }
            if (Stamina.Value >= ServerData.MATCH_ENERGY_COST && staminaPlusIcon.activeSelf)
            {
                staminaPlusIcon.SetActive(false);
            }
        }
    }

    void OnWaitClick()
    {
        energyDialog.Hide();
    }

    void OnDonateClick()
    {
        // Money.Pay decides whether the crystals suffice; in either case the close button is
        // hidden and the dialog closed.
        if (Money.Pay(ServerData.STAMINA_RESTORE_COST, Money.MoneyTypes.Crystals))
        {
            SocketServerLink.Instance.StaminaDonate();
            energyDialog.SuccessRestored();
        }
        else
        {
            MenuNotEnoughMoney.Instance.NotEnoughCrystals();
        }
        energyDialog.closeBtn.gameObject.SetActive(false);
        energyDialog.Hide();
    }

    public void OnStaminaUpdate(float value, int lastusingtime, int facebooktime)
    {
        Stamina.Value = value;
        Stamina.lastusingtime = lastusingtime;
        Stamina.facebooktime = facebooktime;
        if (staminaBar != null)
        {
            staminaBar.SetBars();
        }
    }

    /// <summary>
    /// Redraws only when Stamina.Use accepts the cost, and returns that result.
    /// </summary>
    public bool UseStamina(int cost)
    {
        bool result = Stamina.Use(cost);
        if (result)
        {
            OnStaminaUpdate(Stamina.Value, Stamina.lastusingtime, Stamina.facebooktime);
        }
        return result;
    }

    public bool CheckStamina(int cost)
    {
        return Stamina.Check(cost);
    }

    public void AddStamina(int count)
    {
        Stamina.Value += count;
        OnStaminaUpdate(Stamina.Value, Stamina.lastusingtime, Stamina.facebooktime);
    }

    public void SetStamina(float count)
    {
        Stamina.Value = count;
        OnStaminaUpdate(Stamina.Value, Stamina.lastusingtime, Stamina.facebooktime);
    }

    /// <summary>
    /// Each pass waits one second and credits (now - lastusingtime) / ENERGY_REFUEL_TIME points, so
    /// 90 s elapsed with a refuel time of 30 gives 3. lastusingtime moves to now only when
    /// something was credited. The coroutine then starts itself again by name, so the loop runs
    /// until OnDestroy stops it.
    /// </summary>
    IEnumerator Regeneration()
    {
        yield return new WaitForSeconds(1f);
        int time = Util.GetUTCUnixTimeSecsLikeInt();
        float regenpoints = (time - Stamina.lastusingtime) / ServerData.ENERGY_REFUEL_TIME;
        if (regenpoints > 0)
        {
            Stamina.Value += regenpoints;
            Stamina.lastusingtime = time;
            OnStaminaUpdate(Stamina.Value, Stamina.lastusingtime, Stamina.facebooktime);
        }
        if (staminaBar != null)
        {
            staminaBar.SetBars();
        }
        StartCoroutine("Regeneration");
    }

    void OnDestroy()
    {
        StopCoroutine("Regeneration");
        // The server link is checked before detaching, so destruction without one skips the
        // unsubscribe.
        if (SocketServerLink.GetServer() != null)
        {
            SocketServerLink.GetServer().OnStaminaUpdate -= OnStaminaUpdate;
        }
    }

    #region Dialog

    void CreateEnergyDialog()
    {
        GameObject dialogitem = Instantiate(energydialogPrefab) as GameObject;
        // The dialog is parented to the dialog camera's centerPosition and placed at its origin.
        dialogitem.transform.parent = GameObject.FindGameObjectWithTag("DialogCamera").GetComponent<DialogCamera>().centerPosition;
        dialogitem.transform.localPosition = Vector3.zero;
        energyDialog = dialogitem.GetComponent<EnergyDialog>();
    }

    #endregion
}
