using System;
using System.Collections.Generic;
using Jalbelio.Base;
using Jalbelio.Events;
using AlraVex;
using UnityEngine;
using Jalbelio.Framework.FTUE;
using static Jalbelio.Events.FacebookChannel;
using static Jalbelio.Events.StickyChannel;
using Jalbelio.SplitTests;

namespace Jalbelio.SplitTests
{
    /// <summary>
    /// Split Test tool
    /// </summary>
    [DisallowMultipleComponent]
    public class SplitTestsManager : MHBehaviour {
        /// <summary>
        /// When false, Start returns before any listener is attached, so no request is ever made
        /// and the provider is never published.
        /// </summary>
        public bool featureEnabled = true;
        /// <summary>
        /// Sent to the server as sdk_version by SetDefaultParams.
        /// </summary>
        protected string featureVersion = "2";
        public String debugClientDevice;
        /// <summary>
        /// Minimum Minutes between refreshing data when the game is resumed from background
        /// </summary>
        public byte minMinutesBetweenRefresh = 15;

        /// <summary>
        /// set true to request data from server at init
        /// </summary>
        public bool requestAtInit = true;

        /// <summary>
        /// Guards UpdateDataFromServer against overlapping requests; cleared by both the success
        /// and fail callbacks.
        /// </summary>
        public bool requestInprogress { get; protected set; }

        /// <summary>
        /// Keep the current server data val
        /// </summary>
        protected SplitTestServerData currentData = null;

        /// <summary>
        /// parameters to be used at next refresh
        /// </summary>
        protected Dictionary<string, string> serverParams = new Dictionary<string, string>();

        protected UserManager userManager = null;
        protected StatsManager statsModel = null;
        protected MagicManager magicManager = null;
        protected FacebookManager facebookManager = null;
        protected bool facebookManagerLoginFailed = false;
        protected IFtueStorage ftueManager = null;
        /// <summary>
        /// Set once every dependency has arrived and the manager was set up and published.
        /// </summary>
        protected bool initialized = false;


        // Use this for initialization
        void Start () {
            // Runs the base setup first, so eventBus is available to the listeners registered
            // below.
            base.Start();
            
            if(!featureEnabled){ // skip feature init if not enabled
                return;
            }

            AttachListeners();
            // Cleared before any provider can arrive and trigger the first request.
            requestInprogress = false;

            /// Get references for key / paramenter reference
            eventBus.AddListener<ProviderRequestAsync<UserManager>>(this, delegate (ProviderRequestAsync<UserManager> ev) {
                userManager = ev.instance;
                // Every provider arrival re-runs the readiness check; only the last arrival passes
                // it.
                AfterProviderReceived();
                userManager.userPlayer.myBus.AddListener<Jalbelio.Events.PrivateChannel.PropertyUpdate<int>>(this, delegate(Jalbelio.Events.PrivateChannel.PropertyUpdate<int> e) {
                    if(e.name == "level"){
                        this.Log("SplitM", "Update level for next refresh");
                        // Keeps the parameter current between refreshes without forcing a new
                        // request.
                        serverParams["level"] = e.newValue.ToString();
                    }
                });
            });

            // Statistics are registered here before the statsModel listener below, so counters are
            // set before they can change.
            Jalbelio.Events.EventBus.Instance.AddListener<ProviderRequestAsync<StatsManager>> (this, delegate (ProviderRequestAsync<StatsManager> ev) {
                statsModel = ev.instance;
                AfterProviderReceived();
                // Listen to updates inside numPlayedGames
                statsModel.myBus.AddListener<Jalbelio.Events.PrivateChannel.PropertyUpdate<int>>(this, delegate (Jalbelio.Events.PrivateChannel.PropertyUpdate<int> e) {
                    switch (e.name)
                    {
                        case "numPlayedGames":
                            this.Log("SplitM", "Update played_games for next refresh");
                            serverParams["played_games"] = e.newValue.ToString();
                            break;

                        case  "tourney_wins":
                            this.Log("SplitM", "Update tourney_wins for next refresh");
                            serverParams["tourney_wins"] = e.newValue.ToString();
                            break;
                    }
                });
            });

            // update ftue step
            Jalbelio.Events.EventBus.Instance.AddListener<FtueChannel.FtueStepUpdated>(this, delegate (FtueChannel.FtueStepUpdated ev){
                // Overwrites the value from SetDefaultParams; used at the next request only.
                this.Log("SplitM", "Update ftue_step for next refresh");
                serverParams["ftue_step"] = ev.newValue.ToString();
            });

            // update paying status and magic
            Jalbelio.Events.EventBus.Instance.AddListener<PlayerPropertiesChannel.PayingStatusPropertyUpdate>(this, delegate (PlayerPropertiesChannel.PayingStatusPropertyUpdate e)
            {
                // Paying status is sent as its numeric enum value, not its name.
                serverParams["paying_status"] = ((int)e.newValue).ToString();
            });
            Jalbelio.Events.EventBus.Instance.AddListener<Jalbelio.Currencies.CurrenciesChannel.CurrencyQuantityHasBeenUpdated<Jalbelio.Currencies.Currency.Magic>>(this, delegate (Jalbelio.Currencies.CurrenciesChannel.CurrencyQuantityHasBeenUpdated<Jalbelio.Currencies.Currency.Magic> e)
            {
                serverParams["magic_qty"] = e.newValue.ToString();
            });

            // update magic
            Jalbelio.Events.EventBus.Instance.AddListener<ProviderRequestAsync<MagicManager> > (this, delegate (ProviderRequestAsync<MagicManager> ev) {
                magicManager = ev.instance;
                AfterProviderReceived();
            });

       
            // Facebook Manager - to check login status
            eventBus.AddListener<ProviderRequestAsync<FacebookManager> > (this, delegate (ProviderRequestAsync<FacebookManager> ev) {
                facebookManager = ev.instance;
                AfterProviderReceived();
            });

            // Login arrives after facebookManager was received, since the handler dereferences it.
            eventBus.AddListener<Login> (this, delegate (Login ev) {
                
                // This listener reads facebookManager, so it must have been received before Login
                // is raised.
                serverParams["fbid"] = facebookManager.userData.FbId;
                AfterProviderReceived();
                // cancel fallback
                CancelInvoke("FacebookWaitFallback");
            });

            eventBus.AddListener<LoginFailed> (this, delegate (LoginFailed ev) {
                // A failed login counts as a finished first try, so initialisation can proceed
                // without a Facebook ID.
                facebookManagerLoginFailed = true;
                AfterProviderReceived();
                // cancel fallback
                CancelInvoke("FacebookWaitFallback");
            });

            // ftue Manager
            Jalbelio.Events.EventBus.Instance.AddListener<Jalbelio.Events.StickyChannel.ProviderRequestAsync<IFtueStorage> >(this, delegate (ProviderRequestAsync<IFtueStorage> ev)
            {
                ftueManager = ev.instance;
                AfterProviderReceived();
            });

            // states checker
            Invoke("FacebookWaitFallback", 0.4f);
        }

        /// <summary>
        /// Wait to receive FB events. If Not Executed, Trigger the LoginFailed Event and ignore it
        /// </summary>
        protected void FacebookWaitFallback(){
            // Same effect as LoginFailed: after 0.4 seconds without a login result, stop waiting
            // for Facebook.
            facebookManagerLoginFailed = true;
            AfterProviderReceived();
        }

        /// <summary>
        /// Return true if the Facebook ID is available or Auto Login is false. It triggers the Success at FB module, so we wait some time to receive the messages, if not, we ignore it
        /// </summary>
        /// <returns></returns>
        protected bool HasFacebookIdIfAutoLogin()
        {
            // check if there is fb in game
            if(GetLorroVel<FacebookLorroVel>() == null){
                // Without the Facebook module there is nothing to wait for.
                this.Log("SplitM", "HasFacebookIdIfAutoLogin true - missing FacebookLorroVel");
                return true;
            }
            // check fb init
            if(facebookManager == null || !facebookManager.IsInitialized())
            {
                this.Log("SplitM", "HasFacebookIdIfAutoLogin false - no FB init");
                return false;
            }
            // check if the first login try has finished
            if((facebookManager.autoLoginAtInit && (facebookManager.isLoggedInAndHasData() || facebookManagerLoginFailed )) || !facebookManager.autoLoginAtInit)
            {
                this.Log("SplitM", "HasFacebookIdIfAutoLogin true - finish 1st try to login");
                return true;
            }
            this.Log("SplitM", "HasFacebookIdIfAutoLogin false - waiting to FB login");
            return false;
        }

        /// <summary>
        /// verify if all sticky data that have requests 
        /// </summary>
        protected void AfterProviderReceived()
        {
            // All five dependencies must be present; this check runs on each provider and login
            // event and returns until the last one arrives, and for any event after that.
            if(initialized || userManager == null || statsModel == null || magicManager == null || !HasFacebookIdIfAutoLogin() ||
                ftueManager == null)
            {
                return;
            }
            initialized = true;
            // Defaults are written before the request so every key exists on the first call. Later
            // property events only overwrite single keys.
            SetDefaultParams();
            
            // update data
            if(requestAtInit)
            {
                this.Log("SplitM", "Update data after Init");
                UpdateDataFromServer();
            }
            // SET Module
            Jalbelio.Events.EventBus.Instance.Publish(new ProviderRequestAsync<SplitTestsManager>(this));
        }

        protected void AttachListeners()
        {
            Jalbelio.Events.EventBus.Instance.AddListener<PlayerPropertiesChannel.FacebookIdPropertyUpdate>(this, delegate (PlayerPropertiesChannel.FacebookIdPropertyUpdate e)
            {
                this.Log("SplitM", "Update facebook_id for next refresh");
                if(!String.IsNullOrEmpty(e.facebookId)){
                    serverParams["fbid"] = e.facebookId.ToString();
                }else{
                    // "0" is sent when there is no Facebook ID, matching Logout and
                    // SetDefaultParams.
                    serverParams["fbid"] = "0";
                }
            });
            Jalbelio.Events.EventBus.Instance.AddListener<Jalbelio.Events.FacebookChannel.Logout>(this, delegate (Jalbelio.Events.FacebookChannel.Logout ev)
            {
                serverParams["fbid"] = "0";
            });
            // update at resume
            Jalbelio.Events.EventBus.Instance.AddListener<global::ApplicationChannel.ApplicationResumed>(this, AtApplicationResumed);
        }

        protected void SetDefaultParams(){
            // facebook
            if(userManager.userPlayer.HasFacebookId()){
                serverParams["fbid"] = userManager.userPlayer.GetFacebookId().ToString();
            }else{
                serverParams["fbid"] = "0";
            }
            // magic
            serverParams["magic_qty"] = magicManager.GetAvailableMagic().ToString();
            // user player
            serverParams["level"] = userManager.userPlayer.GetLevel(false).ToString();
            serverParams["paying_status"] = ((int)userManager.UserPayingStatus).ToString();
            // device type
            serverParams["device_type"] = ((int)DeviceUtils.GetDeviceType()).ToString();
            //lifetime
            serverParams["lifetime"] = MHSessionID.GetUserLifetime().ToString();
            // played games
            serverParams["played_games"] = statsModel.GetNumPlayedGames().ToString();
            // tourney wins
            serverParams["tourney_wins"] = statsModel.GetTournamentWins().ToString();
            // send ftue step
            serverParams["ftue_step"] = ftueManager.GetStepFor("main").ToString();
            // version
            serverParams["sdk_version"] = featureVersion.ToString();
        }

        /// <summary>
        /// Checks for refresh data when the game is resumed from background.
        /// </summary>
        /// <param name="e">E.</param>
        protected void AtApplicationResumed(global::ApplicationChannel.ApplicationResumed e)
        {
            if(!HasData()){ // there is no critical data to refresh
                return;
            }
            // trigger 
            if(GetCurrentData().GetDataAgeSeconds() / 60 > minMinutesBetweenRefresh)
            {
                this.Log("SplitM", "Triggered refresh data after "+minMinutesBetweenRefresh+" and resume from background");
                UpdateDataFromServer();
            }
        }

        /// <summary>
        /// Saves the references on device.
        /// </summary>
        protected void SaveReferencesOnDevice()
        {
            // Keeps the latest reference list in player prefs after each successful response.
            MHPlayerPrefs.SetPref(PrefType.STRING_ARRAY,"split_tests_refs",currentData.allReferences.ToArray());
        }

        /// <summary>
        /// Updates the data from server.
        /// </summary>
        public void UpdateDataFromServer()
        {
            // prevent  double request
            if(requestInprogress)return;

             // Set before the web call so a second call made before the callback returns early.
             requestInprogress = true;
            WebRequest wr = new WebRequest();
            Dictionary<string,string> headers = new Dictionary<string,string>();

            // update client device
            if (UnityEngine.Debug.isDebugBuild && debugClientDevice!=null && debugClientDevice.Length > 0) headers["client_device"] = debugClientDevice;
            // Example: a project code "ABC" gives the path <base>/abc/v1/AbTests.
            string url =  ConfigManager.ConfigUrls.Mhapi_base+"/"+ConfigManager.ConfigMain.projectCode.ToString().ToLower() +"/v1/AbTests";
   
            // Sends the live serverParams dictionary, so any value updated since the last call
            // goes with it.
            wr.Execute(url,serverParams,new WebRequest.WebRequestCallback(
                new WebRequest.WebRequestCallback.OnSuccess(delegate(WebRequest.Result result)
                {
                    this.Log("SplitM", "success request");
                    requestInprogress = false;
                    currentData = new SplitTestServerData(result.GetResponseAsJSON());
                    
                    SaveReferencesOnDevice();
                    // notify that the data was updated
                    eventBus.Publish<SplitTestChannel.SplitTestDataUpdate>(new SplitTestChannel.SplitTestDataUpdate(this,currentData));
                }), 
                new WebRequest.WebRequestCallback.OnFail(
                    delegate(WebRequest.Result result)
                    {
                        requestInprogress = false;
                        // A statusCode of -1 fails silently; any other failure throws after the
                        // flag has already been cleared.
                        if(result.statusCode != -1){
                            throw new UnityException("SplitM/request failed"+result.response+result.statusCode);
                        }
                    }
                )
            ), headers);
        }

        /// <summary>
        /// Determines if exists slits and reference data.
        /// </summary>
        /// <returns><c>true</c> if this instance has data.; otherwise, <c>false</c>.</returns>
        public bool HasData(){
            return currentData != null;
        }

        /// <summary>
        /// Gets the current data.
        /// </summary>
        /// <returns>The current data.</returns>
        public SplitTestServerData GetCurrentData(){
            return currentData;
        }

        public void LogServerParams()
        {
            Logger.Info("SplitTest Manager serverParams :");
            foreach (KeyValuePair<string, string> pair in serverParams)
             {
                    Logger.Info(pair.Key + " : " + pair.Value);
             }   
        }
    }
}
