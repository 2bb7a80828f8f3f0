/*
 * Builds the in-game debug menu from event-bus messages: it collects named debug actions and
 * status values, then shows them as a sorted column of pooled buttons and a text block of key =
 * value lines. The listeners only change state, either _debugFunctions or infoFields, and set the
 * dirty flag. LateUpdate then redraws both panels at most once per frame while the object is
 * active. Awake registers the listeners, and Start runs Init, which finds the panels by child
 * index, so the prefab hierarchy must keep that layout. Outside debug builds the object
 * deactivates itself in Awake and registers nothing.
 */
using System;
using Jalbelio.Events;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.UI;
using AlraVex;


public class DebugMenuFunctionality : MonoBehaviour
{
  private Transform contentPanel;
  private Transform debugFunctionsPanel;
  
  private Transform infoPanel;
  private Text infoPanelText;
  private Text currentModalText;
  
  /// <summary>
  /// Maps each button label to the action it runs; labels are unique, so a later AddDebugFunction
  /// with the same name replaces the action.
  /// </summary>
  private Dictionary<string, UnityAction> _debugFunctions;
  
  public GameObject InfoPanelLine;
  public GameObject DebugButton;
  
  /// <summary>
  /// Starts true so the first LateUpdate draws both panels even before any event arrives.
  /// </summary>
  private bool dirty = true;
  
  /// <summary>
  /// Seeded with null values so these keys appear in the info panel as "Key = " before any value
  /// arrives; updateInfoPanelFields can add further keys, such as CrossPromoParams.
  /// </summary>
  public Dictionary<string, string> infoFields;
  
  public DebugMenuFunctionality() {
    this._debugFunctions = new Dictionary<string, UnityAction>();
    
    this.infoFields = new Dictionary<string, string> {
      { typeof(DebugChannel.ShuffleID).Name, null },
      { "DeviceLevel", null },
      { "LevelModifier", null },
      { "PayingStatus", null },
      { typeof(DebugChannel.MagicBalance).Name, null },
      { typeof(DebugChannel.DailyCooldown).Name, null },
      { typeof(DebugChannel.Lifetime).Name, null },
      { typeof(DebugChannel.NumPlayedGames).Name, null },
      { typeof(DebugChannel.FTUEStep).Name, null },
      { typeof(DebugChannel.TournamentWins).Name, null },
      { typeof(DebugChannel.TournamentsPlayed).Name, null }
    };
  }
  
  void Awake()
  {
    // Check if it is a debug build
    if (!Debug.isDebugBuild)
    {
      gameObject.SetActive(false);
      return;
    }

    // Pre-creates 50 instances of the button prefab in the pool that refreshDebugFunctions spawns
    // from.
    PoolManager.WarmPool(DebugButton, 50);

    var bus = Jalbelio.Events.EventBus.Instance;

    // registering for getting info from UserManager as provider
    bus.AddListener<Jalbelio.Events.StickyChannel.ProviderRequestAsync<UserManager>>(this, (Jalbelio.Events.StickyChannel.ProviderRequestAsync<UserManager> ev) =>
    {
      UserManager user = ev.instance;
      Jalbelio.Events.IEventBus playerBus = user.userPlayer.myBus;
      playerBus.AddListener<Jalbelio.Events.PrivateChannel.PropertyUpdate<int>>(this, (Jalbelio.Events.PrivateChannel.PropertyUpdate<int> evUpdate) =>
      {
        // DeviceLevel is re-read through GetLevel(false) rather than taken from the event's
        // newValue.
        if(evUpdate.name == "level") updateInfoPanelFields("DeviceLevel", user.userPlayer.GetLevel(false).ToString());
      });
      updateInfoPanelFields("DeviceLevel", user.userPlayer.GetLevel(false).ToString());
      playerBus.AddListener<Jalbelio.Events.PrivateChannel.PropertyUpdate<int>>(this, (Jalbelio.Events.PrivateChannel.PropertyUpdate<int> evUpdate) =>
      {
        if(evUpdate.name == "level_modifier") updateInfoPanelFields("LevelModifier", evUpdate.newValue.ToString());
      });
      updateInfoPanelFields("LevelModifier", "0");
      updateInfoPanelFields("PayingStatus", user.UserPayingStatus.ToString());
    });
    
    bus.AddListener<DebugChannel.EnabledMenu>(this, (DebugChannel.EnabledMenu ev) => { 
      dirty = true;
    });
    
    bus.AddListener<DebugChannel.GetAllFunctions>(this, (DebugChannel.GetAllFunctions ev) => {
      // Hands the live dictionary to the caller's callback, so changes the caller makes affect the
      // menu.
      ev.callback(this._debugFunctions);
    });
    
    // These listeners key the info line by the event's type name, which matches the
    // typeof(...).Name keys seeded in the constructor.
    bus.AddListener<DebugChannel.ShuffleID>(this, (DebugChannel.ShuffleID ev) => {
      updateInfoPanelFields(ev.GetType().Name, ev.value.ToString());
    });
    
    bus.AddListener<PlayerPropertiesChannel.PayingStatusPropertyUpdate>(this, (PlayerPropertiesChannel.PayingStatusPropertyUpdate ev) => {
      updateInfoPanelFields("PayingStatus", ev.newValue.ToString());
    });
    
    
    bus.AddListener<DebugChannel.MagicBalance>(this, (DebugChannel.MagicBalance ev) => {
      updateInfoPanelFields(ev.GetType().Name, ev.value.ToString());
    });
    
    bus.AddListener<DebugChannel.DailyCooldown>(this, (DebugChannel.DailyCooldown ev) => {
      updateInfoPanelFields(ev.GetType().Name, ev.value.ToString());
    });
    
    bus.AddListener<DebugChannel.Lifetime>(this, (DebugChannel.Lifetime ev) => {
      updateInfoPanelFields(ev.GetType().Name, ev.value.ToString());
    });
    
    bus.AddListener<DebugChannel.NumPlayedGames>(this, (DebugChannel.NumPlayedGames ev) => {
      updateInfoPanelFields(ev.GetType().Name, ev.value.ToString());
    });
    
    
    bus.AddListener<DebugChannel.FTUEStep>(this, (DebugChannel.FTUEStep ev) => {
      updateInfoPanelFields(ev.GetType().Name, ev.value.ToString());
    });
    
    bus.AddListener<DebugChannel.TournamentWins>(this, (DebugChannel.TournamentWins ev) => {
      updateInfoPanelFields(ev.GetType().Name, ev.value.ToString());
    });
    
    bus.AddListener<DebugChannel.TournamentsPlayed>(this, (DebugChannel.TournamentsPlayed ev) => {
      updateInfoPanelFields(ev.GetType().Name, ev.value.ToString());
    });

    bus.AddListener<DebugChannel.CurrentModal>(this, (DebugChannel.CurrentModal ev) => {
      // Ignored until Init has found the optional seventh child. A non-null toggle flips the
      // label's visibility, and a non-empty modalName replaces its text; the two apply
      // independently.
      if (currentModalText != null)
      {
        if (ev.toggle != null)
        {
          currentModalText.gameObject.SetActive(!currentModalText.gameObject.activeSelf);
        }
        if (!string.IsNullOrEmpty(ev.modalName))
        {
          currentModalText.text = ev.modalName;
        }
      }
    });

    bus.AddListener<DebugChannel.AddDebugFunction> (this, (DebugChannel.AddDebugFunction ev) => { 
      // Remove-then-Add replaces the action for a name that is already registered, instead of
      // throwing on a duplicate key.
      if(this._debugFunctions.ContainsKey(ev.name)) {
        this._debugFunctions.Remove(ev.name);
      }
      this._debugFunctions.Add(ev.name, ev.function);
      dirty = true;
    });
    
    bus.AddListener<DebugChannel.RemoveDebugFunction>(this, (DebugChannel.RemoveDebugFunction ev) => {
      if(this._debugFunctions.ContainsKey(ev.name)) {
        this._debugFunctions.Remove(ev.name);
      }
      // Removing an unknown name changes nothing but still marks the menu for a redraw.
      dirty = true;
    });
    
    bus.AddListener<DebugChannel.ClearAllDebugFunctions>(this, (DebugChannel.ClearAllDebugFunctions ev) => {
      this._debugFunctions.Clear();
      dirty = true;
    });
    
    bus.AddListener<DebugChannel.CrossPromoParams>(this, (DebugChannel.CrossPromoParams e) => {
      var msg = "{hasFb = "+e.hasFacebook+" magicQty = "+e.magicQty+" pStatus = "+e.payingStatus+" aiLvl = "+e.aiLevel+" deviceType = "+e.deviceType+" lifetime = "+e.lifetime+"}";
      // CrossPromoParams is not seeded, so its line appears only after the first such event.
      updateInfoPanelFields(e.GetType().Name, msg);
    });
  }
  
  void Start() {
    if (!Debug.isDebugBuild)
    {
      return;
    }
    Init();
  }
  
  
  
  void LateUpdate() {
    if(!Debug.isDebugBuild || !(gameObject.activeSelf)) return;
    if(this.dirty) {
      this.refreshInfoPanel();
      this.refreshDebugFunctions();
      this.dirty = false;
    }
  }
  
  void Init()
  {
    // The third child must hold a panel whose child 0 is the info panel and whose child 1 is the
    // functions panel; any other layout makes these GetChild calls fail.
    this.contentPanel = this.gameObject.transform.GetChild(2).GetChild(0);
    this.debugFunctionsPanel = this.contentPanel.GetChild(1);
    this.infoPanel = this.contentPanel.GetChild(0);
    this.infoPanelText = infoPanel.GetChild(0).GetComponent<Text>();
    // The current-modal label is optional and is taken from the seventh child only when that child
    // exists.
    if (this.transform.childCount >= 7)
      this.currentModalText = this.transform.GetChild(6).GetComponent<Text>();
  }
  
  void updateInfoPanelFields(string key, string value) {
    // The indexer adds unknown keys as well as overwriting known ones.
    this.infoFields[key] = value;
    this.dirty = true;
  }
  
  void refreshInfoPanel() {
    if(!this.gameObject.activeSelf) return;
    // Runs Init lazily if the text reference has not been set yet.
    if(this.infoPanelText == null) Init();
    // Rebuilt from scratch on each refresh, with one "Key = Value" line per entry; a null value
    // prints as nothing after "= ".
    this.infoPanelText.text = string.Empty;
    foreach (KeyValuePair<string, string> entry in infoFields) {
      this.infoPanelText.text += entry.Key + " = " + entry.Value + "\n";
    }
  }
  
  void refreshDebugFunctions() {
    if(!this.gameObject.activeSelf || this.debugFunctionsPanel == null) return;
    
    // first delete all existing debug buttons
    List<GameObject> toBeDeleted = new List<GameObject>();
    // Collected into a list first so the release loop does not run while the panel's children are
    // being iterated.
    foreach (Transform child in this.debugFunctionsPanel) {
      toBeDeleted.Add(child.gameObject);
    }
    
    foreach (GameObject btn in toBeDeleted) {
      PoolManager.ReleaseObject(btn.gameObject);
      btn.name = "DebugButton recycled";
      // Clearing the listeners keeps a recycled button from still running the action it was given
      // before.
      btn.GetComponent<Button>().onClick.RemoveAllListeners();
    }
    
    // adds this._debugFunctions on the parent gameobject (set on the inspector)
    List<string> keysOrdered = new List<string>(this._debugFunctions.Keys);
    // Sorting gives the buttons alphabetical order, for example "Open RateUs" before "Reset RateUs
    // flag".
    keysOrdered.Sort();
    foreach (string btnKey in keysOrdered) {
      GameObject newBtnSetup = PoolManager.SpawnObject(this.DebugButton);
      newBtnSetup.name = btnKey + " Button";
      newBtnSetup.transform.GetChild(0).GetComponent<Text>().text = btnKey;
      newBtnSetup.transform.SetParent(this.debugFunctionsPanel);
      // Scale is reset to 1 after reparenting, because SetParent keeps world scale by default.
      newBtnSetup.transform.localScale = new Vector3(1f, 1f, 1f);
      newBtnSetup.GetComponent<Button>().onClick.AddListener(this._debugFunctions[btnKey]);
    }
  }
  
  void executeDebugFunction(string name) {
    // Throws KeyNotFoundException for a name that is not registered.
    this._debugFunctions[name]();
  }
}
