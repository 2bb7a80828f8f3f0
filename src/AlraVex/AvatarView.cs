/*
 * Pooled UI view showing a player's avatar and country flag. Init caches child objects found by
 * fixed paths. AttachModel binds a Player, subscribes to that player's property updates and picks
 * a picture. Other players get an image loaded through ImageUtil from a path built from their
 * Facebook id, or a default sprite. Local and ldb players first get a default sprite, then a
 * downloaded photo if they have a photo path. Reset, ReleaseObject and ReleaseObjectDelayed unbind
 * the player, clear the images and hand the object back to PoolManager.
 */
using System;
using System.Collections;
using Jalbelio.Base;
using Jalbelio.Events;
using UnityEngine;
using UnityEngine.UI;

namespace AlraVex
{
	public class AvatarView : MHBehaviour {

		public Sprite[] defaultAvatars;

		private Player playerModel;

		GameObject avatarGO; // + photomask
		GameObject flagGO;
		RawImage avatarAsRaw;
		Image avatarAsImage;
		Image avatarMaskImage;
		Sprite avatarMaskDefaultImage;
		Mask avatarMask;
		RawImage ui_flag;
		GameObject loadingGO;
		GameObject hightlightGO;
		GameObject glowGO;
		/// <summary>
		/// Set by a failed download. It makes the next finished download fall back to the default
		/// avatar, and is then cleared.
		/// </summary>
		bool couldNotLoadImage = false;
		public int AvatarWidth = 134, AvatarHeight = 134, FlagWidth = 14, FlagHeight = 22;
		/// <summary>
		/// The photo this view currently expects. Download callbacks compare against it to drop
		/// stale results.
		/// </summary>
		string photoPath = string.Empty;
		
		void Start()
		{
			base.Start();
			Init();
		}
		
		
		/// <summary>
		/// Runs its lookups only once, since avatarGO is set on the first pass. A missing child
		/// path makes Find return null and the following member access throw.
		/// </summary>
		void Init()
		{            		
			if(avatarGO != null)
				return;
			
			avatarGO = transform.Find("PhotoMask").gameObject;
			avatarAsRaw = transform.Find("PhotoMask/PhotoRaw").GetComponent<RawImage>();
			avatarAsImage = transform.Find("PhotoMask/PhotoImage").GetComponent<Image>();
			avatarMaskImage = transform.Find("PhotoMask").GetComponent<Image>(); 
			avatarMaskDefaultImage = avatarMaskImage.sprite;
			avatarMask = transform.Find("PhotoMask").GetComponent<Mask>();
			
			loadingGO = transform.Find("Loading").gameObject;
			hightlightGO = transform.Find("Hightlight").gameObject;
			flagGO = transform.Find("FlagMask").gameObject;

			glowGO = transform.Find("Glow").gameObject;
			ui_flag = flagGO.GetComponentsInChildren<RawImage>(true)[0];

		}
		
		/// <summary>
		/// Calls Init itself, so a model can be attached before Start has run. The flag is set from
		/// the player's current country before the avatar is chosen.
		/// </summary>
		public void AttachModel(Player newModel)
		{
			Init();
			
			this.playerModel = newModel;
			photoPath = string.Empty;
			AttachListeners();
			UpdateFlagWith(this.playerModel.GetCountry());
			
			if(!(playerModel.isLocalPlayer || playerModel.isLdbPlayer))
			{
				if(playerModel.GetFacebookId() != null)
					SetRealOpponentAvatar();
				else
					SetDefaultAvatar();
			}
			else
			{
				SetDefaultAvatar();
				if(playerModel.HasFacebookId() && playerModel.GetPhotoPath() != null && playerModel.GetPhotoPath().Length > 0)
				{
					photoPath = playerModel.GetPhotoPath();
					StartDownloadingPhoto();
				}
			}

			SetActualAvatarVisible(true);
			gameObject.name = "Avatar " + newModel.GetFirstName();
		}
		
		/// <summary>
		/// The flag is shown only for a non-zero country, matching UpdateFlagWith, where 0 hides
		/// it.
		/// </summary>
		private void SetActualAvatarVisible(bool newValue)
		{
			if(playerModel == null)
				return;
			avatarGO.SetActive(newValue);
			if(playerModel.GetCountry() != 0)
				flagGO.SetActive(newValue);
		}
		
		public void SetLoadingVisible(bool newValue)
		{
			if(loadingGO == null)
				loadingGO =  transform.Find("Loading").gameObject;
			
			loadingGO.SetActive(newValue);
		}
		/// <summary>
		/// Binds the player at once but keeps the avatar hidden. After loadingTime seconds the
		/// callback gets true, the loading indicator is hidden and the avatar is shown.
		/// </summary>
		public void AttachModelWithDelay(Player newModel, float loadingTime, BoardChannel.AtFinish finishLoadingCallback, bool loadAnimation = false)
		{
			AttachModel(newModel);
			
			SetActualAvatarVisible(false);
			if(loadAnimation)
				SetLoadingVisible(true);
			
			StartCoroutine(LoadThenCallback(loadingTime, finishLoadingCallback));					
			
		}
		private IEnumerator LoadThenCallback(float loadingTime, BoardChannel.AtFinish finishLoadingCallback)
		{            
			yield return new WaitForSeconds(loadingTime);
			
			finishLoadingCallback(true);
			
			SetLoadingVisible(false);
			SetActualAvatarVisible(true);
		}
		
		public Player GetModel()
		{
			return playerModel;
		}
		
		/// <summary>
		/// Only the "avatar" property matters. An empty or null value switches back to the default
		/// sprite, any other value starts a new download.
		/// </summary>
		void AtPlayerPropertyStringChanged(PrivateChannel.PropertyUpdate<string> e) {
			// el único que me interesa es el nuevo avatar
			// level no me sirve mas
			if(e.name == "avatar")
			{
				if(e.newValue == null || e.newValue.Length == 0)
				{
					SetDefaultAvatar();
				}
				else
				{
					photoPath = e.newValue;
					StartDownloadingPhoto();
				}
			}
		}

		void AtPlayerPropertyIntChanged(PrivateChannel.PropertyUpdate<int> e){
			if(e.name == "country"){
				UpdateFlagWith(e.newValue);

			}
		}

		/// <summary>
		/// Country 0 hides the flag. Any other value loads the flag texture at FlagWidth by
		/// FlagHeight. If loading fails or returns null, the error is logged and the previous
		/// texture stays.
		/// </summary>
		void UpdateFlagWith(int newFlag)
		{   
			if (newFlag != 0) {
				
				flagGO.SetActive (true);
				if (ui_flag == null) {
					Logger.Error("av-- UpdateFlagWith cannot find GO flag "+ gameObject.name +" in "+ transform.parent.gameObject.name);
					return;
				}
				Texture2D tex = null;
				try {
					tex = ImageUtil.LoadTextureFromBytes(GetFlagByCountryID(newFlag), FlagWidth, FlagHeight);
				} catch (UnityException e) {
					Logger.Exception(e);
				}
				if (tex == null) {
					Logger.Error("av-- Flag texture is null for country " + newFlag);
					return;
				}
				ui_flag.texture = tex;
				
			} else {				
				flagGO.SetActive (false);
			}            
		}
		
		private void StartDownloadingPhoto()
		{
			if(photoPath == null || photoPath.Length == 0)
				return;
			
			// An answer for a photo this view no longer shows (another player, another avatar) is
			// dropped.
			string path = photoPath;
			LeanLoader.load(photoPath, new LLOptions()
				.setOnLoad(tex => { if(path == photoPath) OnPhotoFinishDownload(tex); })
				.setUseCache(true)
				.setOnError(error => { if(path == photoPath) OnDownloadFailed(error); })
			);
		}
		
		/// <summary>
		/// A square 8-by-8 texture is treated as a placeholder and replaced by a default sprite, as
		/// is a null texture or an earlier failed download.
		/// </summary>
		private void OnPhotoFinishDownload(Texture2D tex)
		{
			bool isFBDefaultAvatar = tex != null && tex.height == tex.width && tex.height == 8;
			
			if(!couldNotLoadImage && tex != null && !isFBDefaultAvatar)
				SetRealAvatar(tex);
			else
				SetDefaultAvatar();
			
			couldNotLoadImage = false;
		}

		/// <summary>
		/// Compares length first, then byte by byte, and returns false at the first difference. A
		/// null array throws.
		/// </summary>
		public static bool Equivalent(byte[] bytes1, byte[] bytes2)
		{
			if(bytes1.Length != bytes2.Length)
				return false;

			for (int i = 0; i < bytes1.Length; i++)
			{
				if(!bytes1[i].Equals(bytes2[i]))
					return false;
			}
			return true;
		}
		
		private void OnDownloadFailed(string errorString)
		{
			couldNotLoadImage = true;
		}
		
		/// <summary>
		/// The chosen index is stored on the player, so the same player keeps the same default
		/// picture across views. Example: with 4 sprites and index -1, Random.Range(0, 4) picks 0
		/// to 3. With no sprites, indexing throws and the exception is only logged.
		/// </summary>
		private void SetDefaultAvatar()
		{
			try
			{
				if(playerModel == null)
				{
					Debug.LogError("SetDefaultAvatar but no playerModel");
					return;
				}
				
				if(avatarAsRaw == null || avatarAsImage == null)
					Init();
				
				avatarAsRaw.gameObject.SetActive(false);
				avatarAsImage.gameObject.SetActive(true);
				
				// pick a random avatar
				if(playerModel.defaultPictureAvatarIndex < 0 || playerModel.defaultPictureAvatarIndex >= defaultAvatars.Length)
					playerModel.defaultPictureAvatarIndex = UnityEngine.Random.Range(0, defaultAvatars.Length);

                avatarAsImage.sprite = defaultAvatars[playerModel.defaultPictureAvatarIndex];
			}
			catch (Exception exp)
			{
				Debug.LogException(exp);
				return;
			}
		}
		
		/// <summary>
		/// Any exception while loading falls back to the default avatar instead of leaving an empty
		/// image.
		/// </summary>
		private void SetRealOpponentAvatar()
		{
			try
			{
				avatarAsRaw.gameObject.SetActive(false);
				avatarAsImage.gameObject.SetActive(true);

				avatarAsImage.sprite = ImageUtil.LoadSpriteFromBytes(GetAvatarByFbID(playerModel.GetFacebookId()), AvatarWidth, AvatarHeight);

				// verify that it's NOT the default alien
				bool isFBDefaultAvatar = avatarAsImage.sprite.texture.height == avatarAsImage.sprite.texture.width && avatarAsImage.sprite.texture.height == 8;

				if(isFBDefaultAvatar)
					SetDefaultAvatar();
			}
			catch (Exception exp)
			{
				Debug.LogException(exp);
				SetDefaultAvatar();
				return;
			}
		}
		
		/// <summary>
		/// Shows the raw texture and enables the mask image and Mask component, so the photo is
		/// clipped by the mask shape.
		/// </summary>
		private void SetRealAvatar(Texture tex)
		{            
			if(tex == null)
			{
				Debug.LogError("SetRealAvatar with a null texture :|");
				return;
			}
			
			if(avatarAsRaw == null || avatarAsImage == null || avatarMaskImage == null)
				Init();
			
			try
			{
				avatarAsRaw.gameObject.SetActive(true);
				avatarAsImage.gameObject.SetActive(false);
				
				avatarMaskImage.enabled = true;
				avatarMask.enabled = true;
				
				avatarAsRaw.texture = tex;
			}
			catch (Exception exp)
			{
				Debug.LogException(exp);
			}
		}
		
		string GetFlagByCountryID(int countryID) {
			return "Images/flags/flag_" + countryID;
		}
		
		string GetAvatarByFbID(string fbID) {
			return "Images/opponents_avatar/" + fbID;
		}          

		
		void AttachListeners() {
			
			if(playerModel != null)
			{
				playerModel.myBus.AddListener<PrivateChannel.PropertyUpdate<string>>(this, AtPlayerPropertyStringChanged);
				playerModel.myBus.AddListener<PrivateChannel.PropertyUpdate<int>>(this, AtPlayerPropertyIntChanged);
			}
		}
		
		void DetachListeners() {
			if(playerModel != null)
			{
				playerModel.myBus.RemoveAllListeners(this);                
			}
		}
		
		void OnDestroy()
		{
			DetachListeners();
		}
		
		public void SetHightlight(bool newValue)
		{
			if(hightlightGO != null)
				hightlightGO.SetActive(newValue);
		}
		
		public void SetGlow(bool newValue)
		{
			if(glowGO != null)
				glowGO.SetActive(newValue);
		}
		
		public void SetMask(bool newValue)
		{
			if(avatarMaskImage == null)
				avatarMaskImage = transform.FindChild("PhotoMask").GetComponent<Image> ();
			
			avatarMaskImage.gameObject.SetActive(newValue);
		}
		
		/// <summary>
		/// Unbinds the player and clears every image. The mask sprite goes back to the one captured
		/// in Init, so the pooled view can be reused for another player.
		/// </summary>
		public void Reset()
		{
			DetachListeners();
			
			SetGlow(false);
			SetHightlight(false);
			SetLoadingVisible(false);
			
			playerModel = null;
			couldNotLoadImage = false;
			photoPath = string.Empty;
			
			SetMask(true);
			
			if(flagGO != null)
				flagGO.SetActive(false);
			
			if(avatarAsRaw != null)
				avatarAsRaw.texture = null;
			
			if(avatarAsImage != null)
				avatarAsImage.sprite = null;
			
			if(avatarMaskImage != null)
				avatarMaskImage.sprite = avatarMaskDefaultImage;
			
			if(ui_flag != null)
				ui_flag.texture = null;
			
		}

		/// <summary>
		/// The NodeTransitionCommonElement is removed before pooling. If anything fails, the
		/// GameObject is destroyed instead of being returned to the pool.
		/// </summary>
		public void ReleaseObject()
		{
			try {
				Reset();

				this.gameObject.name = "AvatarRecycled";
				
				// incase of vs transitions, they are com moved to another canvas
				NodeTransitionCommonElement elem = this.GetComponent<NodeTransitionCommonElement>();
				if(elem != null)
					Destroy(elem);
				
				PoolManager.ReleaseObject(this.gameObject);
			}
			catch(Exception e)
			{
                Logger.Exception(e);
                Destroy(this.gameObject);
			}
		}

		
		/// <summary>
		/// Unbinds the player at once, so no further updates or downloads touch the view. The
		/// visual reset and the pool release wait delayInFrames frames.
		/// </summary>
		public void ReleaseObjectDelayed(int delayInFrames)
		{
			DetachListeners();
			
			playerModel = null;
			couldNotLoadImage = false;            
			photoPath = string.Empty;
			
			this.transform.SetParent(Singleton<PoolManager>.Instance.root);
			
			StartCoroutine(ResetDelayedCoroutine(delayInFrames));
		}
		
		// This is necessary to avoid calling OnRectTransformDimensionsChange during windows scrollnig
		IEnumerator ResetDelayedCoroutine(int delayInFrames) {
			
			// Each yield waits one frame. With 0, the reset runs on the first step of the
			// coroutine.
			for (int i = 0; i < delayInFrames; i++) {
				yield return true;
			}
            try
            {
                SetGlow(false);
                SetHightlight(false);
                SetLoadingVisible(false);

                SetMask(true);

                if (flagGO != null)
                    flagGO.SetActive(false);

                if (avatarAsRaw != null)
                    avatarAsRaw.texture = null;

                if (avatarAsImage != null)
                    avatarAsImage.sprite = null;

                if (avatarMaskImage != null)
                    avatarMaskImage.sprite = avatarMaskDefaultImage;

                if (ui_flag != null)
                    ui_flag.texture = null;

                this.gameObject.name = "AvatarRecycled";

                // incase of vs transitions, they are com moved to another canvas
                NodeTransitionCommonElement elem = this.GetComponent<NodeTransitionCommonElement>();
                if (elem != null)
                    Destroy(elem);

                PoolManager.ReleaseObject(this.gameObject);
            }
            catch(Exception ex)
            {
                Logger.Exception(ex);
                Destroy(this.gameObject);
            }
        }
	}
}
