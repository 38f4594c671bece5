/*
 * Drives an armory screen that shows either weapons or helmets, chosen by the item field, and
 * keeps the stat bars, purchase button, flag icon, description and 3D model in step with the
 * selected entry. Selections come from the bottom navigator, or in tutorial mode from two fixed
 * buttons. Both sources go through OnBottomItemSelect, which resolves the entry, raises the
 * selection event, fills the stats and picks one purchase-state button. If the shown model already
 * matches, it is switched in place. Otherwise animStatus becomes hiding, Update slides the model
 * out to x 150 and requests the new model, and the switched callback sets showing so it slides
 * back to 0. Start reads the equipped entry that OnEnable loads, which relies on Unity running
 * OnEnable before Start.
 */
using System.Collections.Generic;
using UnityEngine;

public class MenuArmory : MonoBehaviour
{
    /// <summary>
    /// Selects weapon or helmet mode. Nearly every method branches on it and touches only the
    /// matching set of references.
    /// </summary>
    public SniperArena.Items item;
    public MenuArmoryButtons buttons;
    public tk2dSprite flagIcon;
    public tk2dTextMesh description;
    public MenuUpgradeStats stats;
    public LoadingBundle loadingbundle;
    public BottomScroll bottomNavigator;
    public GameObject loader;
    public MenuWeaponLights lights;
    public Transform model;
    public Menu3DElementInputRotate inputRotate;
    public MenuWeaponLoaded menuWeaponLoaded;
    public MenuHelmetsLoaded menuHelmetLoaded;
    
    /// <summary>
    /// Separate bundle loader for weapon camouflage textures. Its start and finish events toggle
    /// camoblock and modelblock, in weapon mode only.
    /// </summary>
    public LoadingBundle loadingweaponcamobundle;
    public GameObject camoblock;
    public GameObject modelblock;
    public GameObject girlRequired;
    public tk2dTextMesh girlRequiredText;
    /// <summary>
    /// Adding first removes the same delegate, so subscribing one handler twice still leaves a
    /// single registration.
    /// </summary>
    public event System.Action<Weapon> OnWeaponSelected
    {
        add { m_WeaponSelected -= value; m_WeaponSelected += value; }
        remove { m_WeaponSelected -= value; }
    }
    public event System.Action<Helmet> OnHelmetSelected
    {
        add { m_HelmetSelected -= value; m_HelmetSelected += value; }
        remove { m_HelmetSelected -= value; }
    }
    private System.Action<Weapon> m_WeaponSelected;
    private System.Action<Helmet> m_HelmetSelected;
    /// <summary>
    /// State of the slide animation run by Update: hiding moves the model out, showing moves it
    /// back, idle leaves it still.
    /// </summary>
    public AnimStatus animStatus = AnimStatus.idle;
    
    public enum AnimStatus { idle, hiding, showing }
    
    /// <summary>
    /// weapon and helmet hold the entry last picked in the list. activeWeapon and activeHelmet hold
    /// the equipped one and are reread on each enable.
    /// </summary>
    public Weapon weapon;
    public Helmet helmet;
    private Weapon activeWeapon;
    private Helmet activeHelmet;
    
    /// <summary>
    /// Kept so a failed bundle download can rerun the same selection.
    /// </summary>
    private Transform lastselectedtransform;
    /// <summary>
    /// When true, the two fixed buttons replace the bottom navigator for selection, and download
    /// errors are not retried.
    /// </summary>
    public bool turorial = false;
    /// <summary>
    /// One-element array so SmoothDamp can keep its velocity between frames through a ref. Hiding
    /// and showing share it.
    /// </summary>
    private float[] velo = new float[1];
    /// <summary>
    /// Multiplied by Time.deltaTime to give SmoothDamp's smooth time, so at 60 frames per second
    /// the default 3 gives 0.05 seconds.
    /// </summary>
    public float switchSpeed = 3;
    public tk2dUIItem buttonWeapon1;
    public tk2dUIItem buttonWeapon2;
    public GameObject selector;
    
    public Weapon GetCurrentWeapon(){ return weapon;}
    public Helmet GetCurrentHelmet(){ return helmet;}
	private MenuNavigatorEvents menuNavigatorEvents;
    /// <summary>
    /// Builds the navigator event wrapper from the parent MenuElements. When the menu is ready, the
    /// navigator jumps to a new item. When it is hidden, the unused weapons or helmets for this
    /// mode are unloaded.
    /// </summary>
    void Awake()
    {
		menuNavigatorEvents = new MenuNavigatorEvents(GetComponentInParent<MenuElements>());
        menuNavigatorEvents.OnMenuReady = (MenuElements element)=>{
            bottomNavigator.FindNewItemAndGo();
        };
        menuNavigatorEvents.OnMenuHided = (MenuElements element)=>{
            if(item == SniperArena.Items.weapon)
                Weapons.UnloadUnusedWeapons();
            if(item == SniperArena.Items.helmet)
                Helmets.UnloadUnusedHelmets();
        };
    }
    
    void Start()
    {
		// Tutorial mode wires the two buttons and simulates a click on the first, so a weapon is
		// selected at once.
		if(!turorial)
			bottomNavigator.OnPoseChange += OnBottomItemSelect;
		else{
			buttonWeapon1.OnClick += buttonWeapon1Click;
			buttonWeapon2.OnClick += buttonWeapon2Click;
			buttonWeapon1.SimulateClick();
		}
        // Shows the equipped entry's stats with applyPermament set. activeWeapon and activeHelmet
        // were filled in OnEnable, which Unity runs before Start.
        if(item == SniperArena.Items.weapon)
            SetStats(activeWeapon.baseAttributes.damage,
                    activeWeapon.baseAttributes.speed,
                    activeWeapon.baseAttributes.zoom,
                    activeWeapon.baseAttributes.stability,
                    activeWeapon.baseAttributes.amount,
                    activeWeapon.attributesMax.damage,
                    activeWeapon.attributesMax.speed,
                    activeWeapon.attributesMax.zoom,
                    activeWeapon.attributesMax.stability,
                    activeWeapon.attributesMax.amount,
                    activeWeapon.type,
                    activeWeapon.handling_type,
                    true, false);
        // Helmets pass zero for the weapon type and handling, so SetStats's headshot lookup uses
        // those zeros.
        if(item == SniperArena.Items.helmet)
            SetStats(activeHelmet.baseAttributes.armor,
                    activeHelmet.baseAttributes.seekpower,
                    activeHelmet.baseAttributes.camouflage,
                    activeHelmet.baseAttributes.battery,
                    activeHelmet.baseAttributes.frequency,
                    activeHelmet.attributesMax.armor,
                    activeHelmet.attributesMax.seekpower,
                    activeHelmet.attributesMax.camouflage,
                    activeHelmet.attributesMax.battery,
                    activeHelmet.attributesMax.frequency,
                    0
                     , 0,
                    true, false);
		// Subscribed once in Start rather than in OnEnable, so it stays attached across disable
		// and enable.
		loadingbundle.OnDownloadError += OnDownloadError;
        menuNavigatorEvents.OnStart();
    }
    
    /// <summary>
    /// Both handlers run the common selection path and then move the selector onto the clicked
    /// button.
    /// </summary>
    private void buttonWeapon1Click(){
		OnBottomItemSelect(buttonWeapon1.transform);
		selector.transform.localPosition = buttonWeapon1.transform.localPosition;
    }
    private void buttonWeapon2Click(){
		OnBottomItemSelect(buttonWeapon2.transform);
		selector.transform.localPosition = buttonWeapon2.transform.localPosition;
    }
    
    /// <summary>
    /// Clears Unity's asset bundle cache. Outside the tutorial it then reruns the last selection so
    /// that download starts again.
    /// </summary>
    private void OnDownloadError(){
        Caching.CleanCache();
		if(!turorial)
			OnBottomItemSelect(lastselectedtransform);
    }
    
    /// <summary>
    /// Weapon mode hooks the model loader's bundle delegates and the camo loader's events here and
    /// releases them in OnDisable, so they exist only while the menu is enabled.
    /// </summary>
    void OnEnable()
    {
        if(item == SniperArena.Items.weapon)
        {
            menuWeaponLoaded.AddBundleDelegates();
            loadingweaponcamobundle.OnDownloadedTex2D += OnDownloadedCamo;
            loadingweaponcamobundle.OnStartDownload += OnStartCamoDownload;
        }
        if(!turorial)
			bottomNavigator.UnLockScroll();
        // Reread on every enable so the navigator scrolls to whatever is equipped now, not what
        // was equipped at the last visit.
        if(item == SniperArena.Items.weapon)
            activeWeapon = Weapons.GetActiveWeapon();
        if(item == SniperArena.Items.helmet)
            activeHelmet = Helmets.GetActiveHelmet();
        if(!turorial){
            if(item == SniperArena.Items.weapon)
                bottomNavigator.GoToWeaponElement(activeWeapon.type);
            if(item == SniperArena.Items.helmet)
                bottomNavigator.GoToHelmetElement(activeHelmet.type);
        }
        
        menuNavigatorEvents.OnEnable();
    }
    
    /// <summary>
    /// Any download still running is stopped so it doesn't finish while the menu is disabled. In
    /// helmet mode the helmet controller is also reset.
    /// </summary>
    void OnDisable()
    {
        if( item == SniperArena.Items.weapon)
        {
            menuWeaponLoaded.RemoveBundleDelegates();
            loadingweaponcamobundle.OnDownloadedTex2D -= OnDownloadedCamo;
            loadingweaponcamobundle.OnStartDownload -= OnStartCamoDownload;
            if(loadingweaponcamobundle.isLoading())
                loadingweaponcamobundle.StopDownload();
            if(loadingbundle.isLoading())
                loadingbundle.StopDownload();
        }
        if(item == SniperArena.Items.helmet)
        {
            if(menuHelmetLoaded.helmetcontroller.IsLoading())
                menuHelmetLoaded.helmetcontroller.StopDownload();
            menuHelmetLoaded.helmetcontroller.Reset();
        }
        menuNavigatorEvents.OnDisable();
    }
    
    /// <summary>
    /// While camo textures download, the model is hidden and the camo placeholder is shown.
    /// OnDownloadedCamo swaps them back.
    /// </summary>
    private void OnStartCamoDownload()
    {
        modelblock.SetActive(false);
        camoblock.SetActive(true);
    }
    
    /// <summary>
    /// Stores the downloaded textures on the camo tuning bundle for the selected weapon type, where
    /// SetupWeaponCamo reads them. Only the first model child whose name equals the weapon name is
    /// retextured and relit.
    /// </summary>
    private void OnDownloadedCamo(List<Texture2D> objects)
    {
        camoblock.SetActive(false);
        modelblock.SetActive(true);
        Tunings.BundleOptions camobundle = Tunings.GetTuningBundle(Tunings.TuningGroups.WeaponCamo, weapon.type);
        camobundle.tex2D = objects;
        foreach(Transform w in model.transform)
        {
            if(w.name == weapon.name)
            {
                SetupWeaponCamo(w.gameObject);
                lights.SetLightsOne();
                break;
            }
        }
    }
    
    /// <summary>
    /// Resolves camo_type to a tuning, then looks the camo up again by that tuning's type. It takes
    /// the first bundle texture whose name contains the result's name; if no name matches, tex
    /// keeps the texture created at the start.
    /// </summary>
    private void SetupWeaponCamo(GameObject wmodel)
    {
        Texture tex = new Texture();
        Tunings.BundleOptions camobundle = Tunings.GetTuningBundle(Tunings.TuningGroups.WeaponCamo, weapon.type);
        Tunings.Tuning camo = Tunings.GetCamouflage(weapon.type, Tunings.GetCamouflage(weapon.type,weapon.camo_type).tuningType);
        foreach(Texture2D c in camobundle.tex2D) {
            if(c.name.Contains(camo.name)) {
                tex = c;
                break;
            }
        }
        // Every direct child with a material gets the texture as _MainTex. Deeper descendants are
        // not visited.
        foreach(Transform c in wmodel.transform) {
            if(c.GetComponent<Renderer>().material!=null)
                c.GetComponent<Renderer>().material.SetTexture("_MainTex",tex);
        }
    }
    
    /// <summary>
    /// Public refresh of the selected entry's stats with applyEasy set and permanent apply off.
    /// </summary>
    public void ApplyStats()
    {
        if(item == SniperArena.Items.weapon)
            SetStats(weapon.baseAttributes.damage,
                    weapon.baseAttributes.speed,
                    weapon.baseAttributes.zoom,
                    weapon.baseAttributes.stability,
                    weapon.baseAttributes.amount,
                    weapon.attributesMax.damage,
                    weapon.attributesMax.speed,
                    weapon.attributesMax.zoom,
                    weapon.attributesMax.stability,
                    weapon.attributesMax.amount,
                     weapon.type,
                     weapon.handling_type,
                    false, true);
        if(item == SniperArena.Items.helmet)
            SetStats(helmet.baseAttributes.armor,
                    helmet.baseAttributes.seekpower,
                    helmet.baseAttributes.camouflage,
                    helmet.baseAttributes.battery,
                    helmet.baseAttributes.frequency,
                    helmet.attributesMax.armor,
                    helmet.attributesMax.seekpower,
                    helmet.attributesMax.camouflage,
                    helmet.attributesMax.battery,
                    helmet.attributesMax.frequency,
                    0, 0,
                    false, true);
    }
    
    /// <summary>
    /// Common path for every selection. It stops the current bundle download, resets the loader,
    /// resolves the entry from the button's component and raises the matching event. It then fills
    /// flag, description, stats, the required panel and the purchase button before deciding how to
    /// change the model.
    /// </summary>
    private void OnBottomItemSelect(Transform t)
    {
        lastselectedtransform = t;

        loader.SetActive(false);
        if(loadingbundle.isLoading())
            loadingbundle.StopDownload();
        // The loader's parent may hold a MenuLoaderActivateOffset; its OnEnable is called directly
        // on each selection, just after the loader is deactivated.
        MenuLoaderActivateOffset changeImageSB = loader.transform.parent.GetComponent<MenuLoaderActivateOffset>();
        if(changeImageSB!=null)
            changeImageSB.OnEnable();
        if(item == SniperArena.Items.weapon)
        {
            if(loadingweaponcamobundle.isLoading())
                loadingweaponcamobundle.StopDownload();
            
            // The selected transform must carry a MenuArmoryWeaponButton, whose weaponType and
            // flagId drive the lookup and the flag.
            weapon = Weapons.GetWeaponViaType(t.GetComponent<MenuArmoryWeaponButton>().weaponType);
            if(m_WeaponSelected != null)
                m_WeaponSelected(weapon);
            // The flag sprite is named by the server flag info entry at the button's flagId.
            flagIcon.SetSprite(ServerData.flagInfo[t.GetComponent<MenuArmoryWeaponButton>().flagId].name);
            description.text = weapon.GetLocalizedName();
            // The rank point bonus text is appended right after the localized name.
            description.text += weapon.rankpointsBonus();
            //stats
            SetStats(weapon.baseAttributes.damage,
                    weapon.baseAttributes.speed,
                    weapon.baseAttributes.zoom,
                    weapon.baseAttributes.stability,
                    weapon.baseAttributes.amount,
                    weapon.attributesMax.damage,
                    weapon.attributesMax.speed,
                    weapon.attributesMax.zoom,
                    weapon.attributesMax.stability,
                    weapon.attributesMax.amount,
                     weapon.type, weapon.handling_type,
                    false, false);
            //стоимость
            string wname = string.Empty;
            bool needToHide;
            // The girlRequired panel replaces the description only when the rank is too low and
            // the weapon isn't owned. An owned weapon keeps its description regardless of rank.
            if(Rankpoints.Value < weapon.rankpoints_required && !weapon.IsOwned()) {
                girlRequired.SetActive(true);
                description.gameObject.SetActive(false);
                girlRequiredText.text = weapon.DefaultName+" "+Localization.GetTranslationForWordIndex("ARMORY_UNBLOCK_TEXT")+
                        " "+Localization.GetTranslationForWordIndex(Title.GetName(weapon.rankpoints_required)).ToUpper();
            }else{
                girlRequired.SetActive(false);
                description.gameObject.SetActive(true);
            }
            // When mod_required is set, totalparts is the total stage of the weapon given by
            // weapon_required. For example, mod_required 3 against a total stage of 2 gives
            // requiredMaxPart below.
            int totalparts = 0;
            if( weapon.mod_required > 0){
                totalparts = Weapons.GetWeaponViaType(weapon.weapon_required).GetTotalStage();
            }
            // The first matching case wins: ownership and install state, then part, cup and rank
            // requirements, then buying and delivery. With rankpoints_required 500, 300 points and
            // cup 2 not yet won, this gives requiredCupRank with 500 and 2. Once that cup is won,
            // the same weapon shows required with 500.
            if(weapon.purchasingOptions.owned && weapon.purchasingOptions.active){
                buttons.ShowButton(buttons.installed,0);
            }else if(weapon.purchasingOptions.owned && weapon.purchasingOptions.delivered && !weapon.purchasingOptions.active){
                buttons.ShowButton(buttons.install,0);
            }else if(weapon.mod_required>0 && weapon.mod_required>totalparts){
                buttons.ShowButton(buttons.requiredMaxPart,0);
            }else if(Rankpoints.Value<weapon.rankpoints_required && weapon.cup_required>0 && SAUser.cups[weapon.cup_required]==0){
                buttons.ShowButton(buttons.requiredCupRank,(long)weapon.rankpoints_required,weapon.cup_required);
            }else if(Rankpoints.Value < weapon.rankpoints_required){
                buttons.ShowButton(buttons.required,(long)weapon.rankpoints_required);
            }else if(weapon.cup_required>0 && SAUser.cups[weapon.cup_required]==0 ){
                buttons.ShowButton(buttons.requiredCup,0,weapon.cup_required);
            }else if( !weapon.purchasingOptions.owned){
                buttons.ShowButton(buttons.upgrade,0);
            }else if(!weapon.purchasingOptions.delivered){
                buttons.ShowButton(buttons.delivery,0);
            }else{
                buttons.ShowButton(buttons.installed,0);
            }
            // Only the first active child of model is checked. If its name without the (Clone)
            // suffix contains the weapon name, the model stays put; with no active child,
            // needToHide stays true.
            wname = weapon.name;
            needToHide = true;
            foreach(Transform c in model) {
                if(c.gameObject.activeSelf){
                    if(c.name.Replace("(Clone)",string.Empty).Contains(wname))
                    {
                        needToHide = false;
                    }
                    break;
                }
            }
            // Hiding lets Update slide the old model out before asking for the new one. A matching
            // model is switched in place with the current camo_type, without animation.
            if(needToHide)
            {
                ///Если модель выбранного оружия не равна уже загруженному
                ///сначала спрятать, переключить, показать обратно
                animStatus = AnimStatus.hiding;
            }else
            {
                menuWeaponLoaded.StopDownload();
                menuWeaponLoaded.SwitchWeapon(weapon.type, weapon.camo_type);
            }
        }
        if(item == SniperArena.Items.helmet)
        {
            // Same flow as weapon mode, using the helmet button component. The description is
            // committed explicitly after its text changes.
            helmet = Helmets.GetHelmetViaType(t.GetComponent<MenuArmoryHelmetsButton>().helmetType);
            if(m_HelmetSelected != null)
                m_HelmetSelected(helmet);
            flagIcon.SetSprite(ServerData.flagInfo[t.GetComponent<MenuArmoryHelmetsButton>().flagId].name);
            description.text = helmet.GetLocalizedName();
            description.Commit();
            //stats
            SetStats(helmet.baseAttributes.armor,
                    helmet.baseAttributes.seekpower,
                    helmet.baseAttributes.camouflage,
                    helmet.baseAttributes.battery,
                    helmet.baseAttributes.frequency,
                    helmet.attributesMax.armor,
                    helmet.attributesMax.seekpower,
                    helmet.attributesMax.camouflage,
                    helmet.attributesMax.battery,
                    helmet.attributesMax.frequency,
                    0, 0,
                    false, false);
            bool needToHide = true;
            // Unlike weapons, a missing cup also brings up the required panel. Its translation key
            // ends in the cup number, so cup 2 uses ARMORY_UNBLOCK_CUP_TEXT2.
            if(Rankpoints.Value < helmet.rankpoints_required && !helmet.IsOwned()) {
                girlRequired.SetActive(true);
                description.gameObject.SetActive(false);
                girlRequiredText.text = helmet.DefaultName+" "+Localization.GetTranslationForWordIndex("ARMORY_UNBLOCK_TEXT")+
                        " "+Localization.GetTranslationForWordIndex(Title.GetName(helmet.rankpoints_required)).ToUpper();
            }else if(helmet.cup_required > 0 && SAUser.cups[helmet.cup_required] == 0){
                girlRequired.SetActive(true);
                description.gameObject.SetActive(false);
                girlRequiredText.text = helmet.DefaultName+" "+Localization.GetTranslationForWordIndex("ARMORY_UNBLOCK_CUP_TEXT"+helmet.cup_required);
            }else{
                girlRequired.SetActive(false);
                description.gameObject.SetActive(true);
            }
            // Helmet order has no owned-and-active case at the top. An active, delivered helmet
            // reaches installed at the end unless a rank or cup requirement matches first.
            if(helmet.purchasingOptions.owned && helmet.purchasingOptions.delivered && !helmet.purchasingOptions.active){
                buttons.ShowButton(buttons.install,0);
            }else if(Rankpoints.Value<helmet.rankpoints_required && helmet.cup_required>0 && SAUser.cups[helmet.cup_required]==0){
                buttons.ShowButton(buttons.requiredCupRank,helmet.rankpoints_required, helmet.cup_required);
            }else if(Rankpoints.Value < helmet.rankpoints_required){
                buttons.ShowButton(buttons.required, helmet.rankpoints_required);
            }else if(helmet.cup_required > 0 && SAUser.cups[helmet.cup_required] == 0 ){
                buttons.ShowButton(buttons.requiredCup,0, helmet.cup_required);
            }else if( !helmet.purchasingOptions.owned){
                buttons.ShowButton(buttons.upgrade,0);
            }else if(!helmet.purchasingOptions.delivered){
                buttons.ShowButton(buttons.delivery,0);
            }else{
                buttons.ShowButton(buttons.installed,0);
            }
            needToHide = true;
            // The test reads currentHelmet, not the loop entry, so the storage only decides
            // whether any non-null entry exists. Empty storage or no current helmet leaves
            // needToHide true.
            foreach(GameObject c in menuHelmetLoaded.helmetcontroller.HelmetStorage) {
                if(c == null)
                    continue;
                if(menuHelmetLoaded.helmetcontroller.currentHelmet == null)
                    break;
                if(menuHelmetLoaded.helmetcontroller.currentHelmet.name.Contains(helmet.name))
                {
                    needToHide = false;
                    break;
                }
            }
            
            if(needToHide)
            {
                animStatus = AnimStatus.hiding;
            }else
            {
                menuHelmetLoaded.helmetcontroller.StopDownload();
                menuHelmetLoaded.helmetcontroller.SwitchHelmet(helmet.type, Helmets.GetUpgradeLevel(helmet) , helmet.aero_type, helmet.camo_type);
            }
        }
        // Only while the menu is active does a NewOpenItemLabel under the selected button get its
        // CheckAndGo call. The assignment in the condition relies on Unity's object-to-bool check.
        if(menuNavigatorEvents.isActive)
        {
            NewOpenItemLabel newopenitemlabel;
            if(newopenitemlabel = t.GetComponentInChildren<NewOpenItemLabel>())
                newopenitemlabel.CheckAndGo();
        }
    }
    /// <summary>
    /// Delivery reloads the model from the selected helmet's own fields; the arguments are not
    /// passed to the switch.
    /// </summary>
    public void OnHelmetDelivered(int type, int camo_type, int camo_leftuses, int aero_type, int aero_leftuses){
		menuHelmetLoaded.helmetcontroller.StopDownload();
		menuHelmetLoaded.helmetcontroller.SwitchHelmet(helmet.type, Helmets.GetUpgradeLevel(helmet) , helmet.aero_type, helmet.camo_type);
	}
	/// <summary>
	/// Same for weapons: switches with the selected weapon's type and camo.
	/// </summary>
	public void OnWeaponDelivered(int type, int camo_type, int camo_leftuses, int handling_type, int handling_leftuses){
        
        menuWeaponLoaded.StopDownload();
        menuWeaponLoaded.SwitchWeapon(weapon.type,weapon.camo_type);
    }
    
    void Update()
    {
        GA.LogScreen((item == SniperArena.Items.weapon)?"Armory Weapons":"Armory Helmets");
        // SmoothDamp only approaches 150, so reaching 149 counts as arrived. The model then jumps
        // to -150 so it can slide back in from the other side.
        if(animStatus == AnimStatus.hiding)
        {
            model.localPosition = new Vector3(Mathf.SmoothDamp(model.localPosition.x, 150.0f, ref velo[0], switchSpeed*Time.deltaTime) , model.localPosition.y, model.localPosition.z);
            if(model.localPosition.x>=149.0f)
            {
                model.localPosition = new Vector3(-150.0f , model.localPosition.y , model.localPosition.z);
                if(item == SniperArena.Items.weapon)
                {
                    menuWeaponLoaded.StopDownload();
                    // Removing before adding keeps one subscription across repeated switches.
                    // animStatus is set to idle before SwitchWeapon, so a switched callback fired
                    // during that call leaves showing in place. Until that callback sets showing,
                    // the model waits at -150.
                    menuWeaponLoaded.OnWeaponSwitched -= OnWeaponSwitched;
                    menuWeaponLoaded.OnWeaponSwitched += OnWeaponSwitched;
                    animStatus =  AnimStatus.idle;
                    menuWeaponLoaded.SwitchWeapon(weapon.type, weapon.camo_type);
                    // On low-memory devices, unused weapons are unloaded right after each switch,
                    // not only when the menu hides.
                    if(NativePlugin.IsLowMemModel())
                        Weapons.UnloadUnusedWeapons();
                }
                if(item == SniperArena.Items.helmet)
                {
                    // Helmet mode repeats the same order with the helmet controller and its
                    // switched event.
                    menuHelmetLoaded.helmetcontroller.StopDownload();
                    menuHelmetLoaded.helmetcontroller.OnHelmetSwitched -= OnHelmetSwitched;
                    
                    menuHelmetLoaded.helmetcontroller.OnHelmetSwitched += OnHelmetSwitched;
                    animStatus =  AnimStatus.idle;
                    menuHelmetLoaded.helmetcontroller.SwitchHelmet(helmet.type, Helmets.GetUpgradeLevel(helmet), helmet.aero_type, helmet.camo_type);
                    if(NativePlugin.IsLowMemModel())
                        Helmets.UnloadUnusedHelmets();
                }
            }
        }
        // Slides back toward 0 and snaps exactly to 0 once past -1, since SmoothDamp would not
        // land on 0 exactly.
        if(animStatus == AnimStatus.showing)
        {
            model.localPosition = new Vector3(Mathf.SmoothDamp(model.localPosition.x, 0.0f, ref velo[0], switchSpeed*Time.deltaTime) , model.localPosition.y, model.localPosition.z);
            if(model.localPosition.x>=-1.0f)
            {
                model.localPosition = new Vector3(0.0f , model.localPosition.y , model.localPosition.z);
                animStatus =  AnimStatus.idle;
            }
        }
    }
    
    /// <summary>
    /// Both callbacks start the slide back in once the loader reports the new model is in place.
    /// </summary>
    void OnHelmetSwitched()
    {
        animStatus =  AnimStatus.showing;
    }
    
    void OnWeaponSwitched()
    {
        animStatus =  AnimStatus.showing;
    }
    
    /// <summary>
    /// Writes the current and max_current values of each of the five stat widgets, casting doubles
    /// to float. applyPermament calls ApplyChangesPermanent on each widget right after its values
    /// are set. applyEasy only sets the apply flag to true and never clears it.
    /// </summary>
    private void SetStats(double damage,
                            double speed,
                            double zoom,
                            double stability,
                            double amount,
                            double max_damage,
                            double max_speed,
                            double max_zoom,
                            double max_stability,
                            double max_amount,
                              int weapon_type, int headshoot,
                            bool applyPermament, bool applyEasy)
        {
            stats.damage.GetComponent<MenuUpgradeStat>().current = (float)damage;
            stats.damage.GetComponent<MenuUpgradeStat>().max_current = (float)max_damage;
            if(applyPermament)
                stats.damage.GetComponent<MenuUpgradeStat>().ApplyChangesPermanent();
            if(applyEasy)
                stats.damage.GetComponent<MenuUpgradeStat>().apply = applyEasy;
            
            // The headshot percent comes from the WeaponHandling tuning for the given type and
            // handling, and a missing tuning gives 0. Only the damage widget receives it.
            Tunings.Tuning headshootTuning = Tunings.GetTuning(Tunings.TuningGroups.WeaponHandling, weapon_type, headshoot);
            if(headshootTuning!=null)
                stats.damage.GetComponent<MenuUpgradeStat>().headshot = headshootTuning.headshotDamagePercent;
            else
                stats.damage.GetComponent<MenuUpgradeStat>().headshot = 0;
            
            stats.speed.GetComponent<MenuUpgradeStat>().current = (float)speed;
            stats.speed.GetComponent<MenuUpgradeStat>().max_current = (float)max_speed;
            if(applyPermament)
                stats.speed.GetComponent<MenuUpgradeStat>().ApplyChangesPermanent();
            if(applyEasy)
                stats.speed.GetComponent<MenuUpgradeStat>().apply = applyEasy;
                
            stats.zoom.GetComponent<MenuUpgradeStat>().current = (float)zoom;
            stats.zoom.GetComponent<MenuUpgradeStat>().max_current = (float)max_zoom;
            if(applyPermament)
                stats.zoom.GetComponent<MenuUpgradeStat>().ApplyChangesPermanent();
            if(applyEasy)
                stats.zoom.GetComponent<MenuUpgradeStat>().apply = applyEasy;
                
            stats.stability.GetComponent<MenuUpgradeStat>().current = (float)stability;
            stats.stability.GetComponent<MenuUpgradeStat>().max_current = (float)max_stability;
            if(applyPermament)
                stats.stability.GetComponent<MenuUpgradeStat>().ApplyChangesPermanent();
            if(applyEasy)
                stats.stability.GetComponent<MenuUpgradeStat>().apply = applyEasy;
                
            stats.amount.GetComponent<MenuUpgradeStat>().current = (float)amount;
            stats.amount.GetComponent<MenuUpgradeStat>().max_current = (float)max_amount;
            if(applyPermament)
                stats.amount.GetComponent<MenuUpgradeStat>().ApplyChangesPermanent();
            if(applyEasy)
              stats.amount.GetComponent<MenuUpgradeStat>().apply = applyEasy;
    }
}
