using System;
using Jalbelio.Leaderboard;
using Jalbelio.Events;
using UnityEngine;
using System.Collections.Generic;
using AlraVex;
using UnityEngine.Events;
using Jalbelio.Base;
using DG.Tweening;
using Jalbelio.Timers;

namespace AlraVex
{
	// this is the "V" in MVC here
	// these are the one time operations necessary for each rank modal
	// this is instantiated on the main menu and when the modal needs
	[DisallowMultipleComponent]
	public class LeaderboardRanksViewModel : MHBehaviour
	{
		// all 3 leaderboards need calls from main menu to animate in
		// therefore we must have access to these from specific leaderboard requests
		public LeaderboardTypes.Types type = LeaderboardTypes.Types.NONE;

		/// <summary>
		/// Assigned only by AtLeaderboardManager and cleared by DetachListeners; most methods
		/// return early or show the no-data message while it is null.
		/// </summary>
		public LeaderboardManager ldb { get; private set; }
		// when showing a leaderboard for the first time, because there's a rank change with animation
		// retrieve the data from backups (the versions before the rank up)
		// use the retrieved data to animate to new positions, show win, etc
		// we don't animate (yet) the ranks below the users or all data individually (only the user "slot" travels)

		// these are all visible only on the win part of the modal, the error parts don't contain any of these
		// also they're not part of the slots
		protected Animator animator;
		protected GameObject elements;
		protected GameObject errorNoWins;
		protected GameObject errorNoData;
		protected GameObject highlightObject;
		protected GameObject winOnlyUIElements;
		protected GameObject swipeHint;
		protected GameObject parentForSwipeRows;
		protected bool hadSwipeAnimation = false;
		/// <summary>
		/// Keyed by each row's orderInModalAfterAnim as set on the prefab, so two rows sharing an
		/// order would overwrite each other and one row would never be reached.
		/// </summary>
		public Dictionary<int, LeaderboardRankRowViewModel> slotsByOrderAfterAnim = new Dictionary<int, LeaderboardRankRowViewModel>();
		/// <summary>
		/// Captured once in Init, before any animation moves a row, so every later move targets the
		/// layout saved in the prefab.
		/// </summary>
		public Dictionary<int, Vector3> slotsOriginalLocalPositions = new Dictionary<int, Vector3>();
		[SerializeField]
		// occupies directly the .location components from the row visuals prefab - so they don't overlay
		public List<Vector3> slotsAvatarsFinalPositions = new List<Vector3>() {
			new Vector3(-121.4f, 566, 0),
			new Vector3(-121.4f, 292.8f, 0),
			new Vector3(-121.4f, 22.2f, 0),
		};
		/// <summary>
		/// Pool of rival avatar indexes; it never holds the player's own index, so rivals never
		/// share the player's default picture.
		/// </summary>
		private List<int> defaultAvatarIndexesNotUsed = new List<int>(3);
		/// <summary>
		/// With 4 avatars and the player's excluded, the pool holds 3 indexes, exactly enough for
		/// the rival rows of one arrangement.
		/// </summary>
		private int availableNrOfAvatars = 4;

		// animation chain information
		protected List<Sequence> activeAnimations = new List<Sequence>();

		// UnityEvents are used only because the view component is actually part of the prefab
		// and measure contain owner is the prefab and not the parent container anymoer
		public UnityEvent AtSlotAnimationsFinished = new UnityEvent();
		public UnityEvent AtEnterAnimationFinished = new UnityEvent();
		public UnityEvent AtExitAnimationFinished = new UnityEvent();

		// model reference
		protected LeaderboardRanksRow userRow;
		protected LeaderboardRankRowViewModel userRowView;

		/// <summary>
		/// MHWrapper calls this
		/// </summary>
		public void Init()
		{
			elements = transform.Find("Elements").gameObject;
			errorNoWins = transform.Find("ErrorNoWins").gameObject;
			errorNoData = transform.Find("ErrorNoData").gameObject;
			highlightObject = elements.transform.Find("Highlight").gameObject;
			winOnlyUIElements = elements.transform.Find("Win").gameObject;

			// Only the first callback component found is wired, so the prefab is expected to hold
			// at least one, and any extras are ignored.
			var animCallbacks = GetComponentsInChildren<LeaderboardAnimationsCallbacks>(true);
			animCallbacks[0].AtEnterAnimationFinished.AddListener(() => AtEnterAnimationFinished.Invoke());
			animCallbacks[0].AtExitAnimationFinished.AddListener(() => AtExitAnimationFinished.Invoke());

			// prepare all rows
			LeaderboardRankRowViewModel[] slots = GetComponentsInChildren<LeaderboardRankRowViewModel>(true);
			foreach (var slot in slots) // all prepared in edit mode - and saved to prefabs - scene sfot 
			{
				// Slots are found including inactive ones, so rows hidden in the prefab are still
				// indexed.
				slotsByOrderAfterAnim[slot.orderInModalAfterAnim] = slot;
				slotsOriginalLocalPositions[slot.orderInModalAfterAnim] = slot.gameObject.transform.localPosition;
			}

			animator = elements.GetComponent<Animator>();

			// connect to LDB
			EventBus.Instance.AddListener<StickyChannel.ProviderRequestAsync<LeaderboardManager>>(this, AtLeaderboardManager);
			// The provider request may be answered synchronously inside AddListener; if ldb is
			// still null here no provider has answered yet, so the no-data message shows until one
			// does.
			if (ldb == null) // didn't get respone from predecessor components, perfect, return an empty version
			{
				Logger.Error("LDB noone responded to provider LeaderboardManager");
				ShowErrorNoData();
			}
		}

		/// <summary>
		/// Rank updates are subscribed only after a manager exists, because AutoUpdate needs ldb to
		/// read ranks.
		/// </summary>
		public void AtLeaderboardManager(StickyChannel.ProviderRequestAsync<LeaderboardManager> ev)
		{
			ldb = ev.instance;
			AutoUpdate();
			EventBus.Instance.AddListener<LeaderboardChannel.RankUpdate>(this, AtRankUpdate);
		}

		// visibility actions
		public void ShowErrorNoData()
		{
			elements.SetActive(false);
			errorNoWins.SetActive(false);
			errorNoData.SetActive(true);
		}
		public bool IsErrorNoDataActiveOnScreen() { return errorNoData.activeInHierarchy; }

		public void ShowErrorNoWins()
		{
			elements.SetActive(false);
			errorNoWins.SetActive(true);
			errorNoData.SetActive(false);
		}
		public bool IsErrorNoWinsActiveOnScreen() { return errorNoWins.activeInHierarchy; }

		public void ShowElements()
		{
			elements.SetActive(true);
			errorNoWins.SetActive(false);
			errorNoData.SetActive(false);
		}

		/// <summary>
		/// Moves both the user's starting row and target row under a front transform so the
		/// travelling row draws above the others; the old parent is kept for SwipeAnimationFinished
		/// to restore.
		/// </summary>
		public void ChangeParentForRowsToSwipe(Transform frontTransform)
		{
			var userRowBeforeAnim = slotsByOrderAfterAnim[userRow.orderInModalBeforeAnim];
			var userRowAfterAnim = slotsByOrderAfterAnim[userRow.orderInModalAfterAnim];

			parentForSwipeRows = userRowAfterAnim.transform.parent.gameObject;
			userRowBeforeAnim.transform.SetParent(frontTransform);
			userRowAfterAnim.transform.SetParent(frontTransform);

			hadSwipeAnimation = true;
		}
		/// <summary>
		/// Does nothing unless ChangeParentForRowsToSwipe ran first, since parentForSwipeRows is
		/// only set there.
		/// </summary>
		private void SwipeAnimationFinished()
		{
			if (!hadSwipeAnimation)
				return;

			var userRowBeforeAnim = slotsByOrderAfterAnim[userRow.orderInModalBeforeAnim];
			var userRowAfterAnim = slotsByOrderAfterAnim[userRow.orderInModalAfterAnim];
			userRowBeforeAnim.transform.SetParent(parentForSwipeRows.transform);
			userRowAfterAnim.transform.SetParent(parentForSwipeRows.transform);

		}

		public void SparkleMe()
		{
			AnimationHelper.StartAllAnimationsInChildren(highlightObject, "HIGHLIGHT_RANKS_UP");
		}

		/// <summary>
		/// Each ranked row gets its own sequence; AtSlotAnimationsFinished fires once the last
		/// sequence completes and activeAnimations is empty.
		/// </summary>
		public void TriggerSlotDragAnimation()
		{
			// Rows are put back under their original parent before the drag starts.
			SwipeAnimationFinished();

			// Without data there is nothing to animate, so listeners are released at once rather
			// than left waiting.
			if (ldb == null || !ldb.HasRanksFor(type))
			{
				AtSlotAnimationsFinished.Invoke();
				return;
			}

			var ranks = ldb.GetLatestRank(type).modalRanks3;

			float pauseBeforeFirstAnim = 0.5f;
			float maximStepDuration = 0.28f;
			float minimumInterStepDuration = 0.07f;
			// The player's move lasts 0.28 + 0.07 = 0.35 s, matching the scale up (0.28 s) then
			// back down (0.07 s) inserted over the same span.
			float userSlotMoveUpDuration = maximStepDuration + minimumInterStepDuration;
			float otherRowsMoveUpDuration = 0.3f;
			float userFinalPauseDuration = 1;

			var userSlotOvershootWidening = new Vector3(1.2f, 1.2f);

			foreach (var rank in ranks)
			{
				var rowView = slotsByOrderAfterAnim[rank.orderInModalAfterAnim];

				bool isPlayer = rank.isUser;

				var seq = DOTween.Sequence();
				if (rank.orderInModalBeforeAnim != rank.orderInModalAfterAnim)
				{
					seq.AppendInterval(pauseBeforeFirstAnim);
					if (isPlayer)
					{
						// The target is read before the callbacks so the highlight and the move
						// both use the same slot position.
						var moveToLocalPos = slotsOriginalLocalPositions[rank.orderInModalAfterAnim];
						seq.AppendCallback(() =>
						{
							// Drawn last among its siblings so the moving row passes over the rows
							// it overtakes.
							rowView.transform.SetAsLastSibling();
							if (highlightObject.gameObject != null)
							{
								highlightObject.transform.localPosition = moveToLocalPos;
							}
						});
						seq.Append(rowView.transform.DOLocalMove(moveToLocalPos, userSlotMoveUpDuration, false));
						// zoom from sitting to moving
						seq.Insert(pauseBeforeFirstAnim, rowView.transform.DOScale(userSlotOvershootWidening, maximStepDuration));
						// Starts at 0.5 + 0.28 = 0.78 s, right as the scale-up ends, returning the
						// row to normal size by 0.85 s, when the move also ends.
						seq.Insert(pauseBeforeFirstAnim + maximStepDuration, rowView.transform.DOScale(Vector3.one, minimumInterStepDuration));

						seq.AppendCallback(() => {
							try
							{
								rowView.UpdateWithDataAfterAnim();

								AnimationHelper.StartAllAnimationsInChildren(highlightObject, "HIGHLIGHT_RANKS_UP");

							}
							catch (Exception ex) { Debug.LogError(ex); }
						});
						// A 1 s hold lets the highlight play before completion is reported.
						seq.AppendInterval(userFinalPauseDuration);
						seq.OnComplete(() => {
							try
							{
								SlotDragAnimationFinished(seq, rowView);
							}
							catch (Exception ex) { Debug.LogError(ex); }
						});
					}
					else
					{
						seq.Append(rowView.transform.DOLocalMove(slotsOriginalLocalPositions[rank.orderInModalAfterAnim], otherRowsMoveUpDuration, false));
						seq.OnComplete(() => {
							try
							{
								SlotDragAnimationFinished(seq, rowView);
							}
							catch (Exception ex) { Debug.LogError(ex); }
						});
					}
				}
				else
				{	// probably unused because we are now only dealing with user animations
					// Rows that do not change position still complete through the same path, so
					// the finished count includes them.
					seq.OnComplete(() => {
						SlotDragAnimationFinished(seq, rowView);
					});
				}
				seq.Play();
				// Added after Play; each sequence removes itself from the list in
				// SlotDragAnimationFinished.
				activeAnimations.Add(seq);
			}
		}

		public void TriggerInAnimationIfARankUp()
		{
			if (ldb == null)
				return;
			if (HasInAnimationForRankUp())
				AnimationHelper.StartAllAnimationsInChildren(gameObject, "RANKS_IN");
			else
			{
				// If it was not animated gameobjects become active right away so we can move on
				AtEnterAnimationFinished.Invoke();
			}
		}

		public bool HasInAnimationForRankUp()
		{
			// Unlike HasLastWeekData this does not check ldb for null, so it relies on the caller
			// having a manager.
			return ldb.HasRanksFor(type) && ldb.GetLatestRank(type).UserIsInLeaderboardAndHasRankUpAnimation();
		}

		public bool HasLastWeekData()
		{
			if (ldb == null || !ldb.HasRanksFor(type))
				return false;
			return ldb.GetLatestRank(type).HasLastVersionData();
		}
		public int GetLastWeekRank()
		{
			// Callers are expected to check HasLastWeekData first; no null or data check is made
			// here.
			return ldb.GetLatestRank(type).GetLastVersionRank();
		}
		public int GetLastWeekTournamentsCount()
		{
			return ldb.GetLatestRank(type).GetLastVersionPoints();
		}

		public bool HasRankUpAnimation()
		{
			if (!ldb.HasRanksFor(type))
			{
				return false;
			}
			var ranks = ldb.GetLatestRank(type).modalRanks3;
			foreach (var rank in ranks)
			{
				if (rank.orderInModalBeforeAnim != rank.orderInModalAfterAnim)
					return true;
			}
			return false;
		}

		public Vector3? GetUserAvatarOriginalPosition()
		{
			if (userRow == null)
				return null;
			// Indexed by the order before the animation, so the avatar starts where the user's row
			// sits before moving; it must be below the 3 listed positions.
			return slotsAvatarsFinalPositions[userRow.orderInModalBeforeAnim];
		}

		public void DetachListeners()
		{
			EventBus.Instance.RemoveAllListeners(this);
			ldb = null;
			// After this the slot dictionary is gone, so any later animation or arrange call on
			// this instance would fail.
			slotsByOrderAfterAnim = null;
		}

		public void SetUserAvatarVisibility(bool visible)
		{
			if (userRowView == null)
			{
				Debug.LogWarning("Cannot find userRowView SetUserAvatarVisibility");
				return;
			}
			userRowView.transform.FindChild("winner").gameObject.SetActive(visible);
		}


		// after everything has been assigned, all the slots are now shown
		private void PrearrangeSlotsPosition()
		{
			// Every slot is hidden first, so only rows present in modalRanks3 end up visible.
			var ranks = ldb.GetLatestRank(type).modalRanks3;

			foreach (var s in slotsByOrderAfterAnim.Values)
			{
				s.SetVisibility(false);
			}

			bool hadHigherLevelPosition = false;
			// Cleared per arrangement so rivals are drawn from a freshly shuffled pool each time.
			defaultAvatarIndexesNotUsed.Clear();

			foreach (var rank in ranks)
			{
				var slotView = slotsByOrderAfterAnim[rank.orderInModalAfterAnim];
				var rectTr = slotView.gameObject.GetComponent<RectTransform>();

				if (rank.isUser)
				{
					userRow = rank;
					userRowView = slotView;
				}

				slotView.AttachModel(rank);
				if (!rank.isUser)
					rank.GetDummyPlayer().defaultPictureAvatarIndex = GetUniqueDefaultAvatar();
				// Rows are placed at their pre-animation slot; TriggerSlotDragAnimation later
				// moves them to the after-animation slot.
				rectTr.localPosition = slotsOriginalLocalPositions[rank.orderInModalBeforeAnim];

				slotView.SetVisibility(true);

				hadHigherLevelPosition = hadHigherLevelPosition || (rank.orderInModalBeforeAnim != rank.orderInModalAfterAnim);

				Logger.Info("Leaderboard ranks " + rank.points
					+ " points " + (rank.name==null?"null":rank.name));
				if(slotView.pointsNumber!=null)
					Logger.Info("Leaderboard ranks in view " + slotView.pointsNumber.text
						+ " activeInHierarchy " + slotView.pointsNumber.gameObject.activeInHierarchy);
			}
		// temporary - setting it to true for now to always show this rankings text
		// for some reason the if doesn't seem to work
			hadHigherLevelPosition = true;
			winOnlyUIElements.SetActive(hadHigherLevelPosition);
		}

		private int GetUniqueDefaultAvatar()
		{
			// Refilled through the UserManager provider; the list is read right after, so an
			// answer must arrive synchronously or index 0 on an empty list fails. The listener is
			// removed once it has answered, so refills do not pile listeners up.
			if (defaultAvatarIndexesNotUsed.Count == 0)
			{
				Action<StickyChannel.ProviderRequestAsync<UserManager>> refill = (StickyChannel.ProviderRequestAsync<UserManager> ev) => {
					// Negative means the player has no default avatar yet; it is picked once and
					// kept on the player.
					if (ev.instance.userPlayer.defaultPictureAvatarIndex < 0)
					{
						// set it only once ever
						ev.instance.userPlayer.defaultPictureAvatarIndex = UnityEngine.Random.Range(0, availableNrOfAvatars);
					}
					for (int i = 0; i < availableNrOfAvatars; i++)
					{
						if (ev.instance.userPlayer.defaultPictureAvatarIndex != i)
						{
							defaultAvatarIndexesNotUsed.Add(i);
						}
					}
					// randomize the order in which the others will get chosen
					var shuffler = new Shuffler<int>();
					shuffler.ShuffleList(defaultAvatarIndexesNotUsed, UnityEngine.Random.Range(0, 1000000));
				};
				EventBus.Instance.AddListener(this, refill);
				EventBus.Instance.RemoveListener(this, refill);
			}
			// Takes the front of the shuffled pool and removes it, so repeated calls return
			// distinct indexes until the pool runs out.
			var res = defaultAvatarIndexesNotUsed[0];
			defaultAvatarIndexesNotUsed.RemoveAt(0);
			return res;
		}

		protected void SlotDragAnimationFinished(Sequence seq, LeaderboardRankRowViewModel rowView)
		{
			try
			{
				// The row shows its post-animation data even when it never moved.
				rowView.UpdateWithDataAfterAnim();
				activeAnimations.Remove(seq);
				if (activeAnimations.Count == 0)
				{
					AtSlotAnimationsFinished.Invoke();
				}
			}
			catch (Exception ex) { Debug.LogError(ex); }
		}

		protected void AtRankUpdate(LeaderboardChannel.RankUpdate ev)
		{
			AutoUpdate();
		}

		protected void AutoUpdate()
		{
			// Called early on rank updates before a manager is connected; AtLeaderboardManager
			// repeats it once ldb is set.
			if (ldb == null) // early update when the ldb isn't connected yet, we'l be called by the external request
				return;
			if (ldb.HasRanksFor(type))
			{
				var rank = ldb.GetLatestRank(type);
				// Ranks exist but the user has none: show no wins rather than no data.
				if (rank.UserIsInLeaderboard())
				{
					PrearrangeSlotsPosition();
					ShowElements();
				}
				else
					ShowErrorNoWins();
			}
			else
				ShowErrorNoData();
		}
	}
}
