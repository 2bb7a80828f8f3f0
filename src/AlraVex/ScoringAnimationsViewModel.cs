/*
 * Shows a floating score number whenever cards land on a foundation pile of the attached board.
 * AttachToBoardBus must be called first, since it stores the board and subscribes to its bus. A
 * foundation arrival spawns a pooled number, places it on the moved card for the local player or
 * on the opponent's foundation for that suit, jitters it and tweens it toward this object. A
 * positive score update writes the gained points into whichever number was spawned last.
 * ReleaseObject unsubscribes, returns every spawned number to the pool and then returns this
 * object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Jalbelio.MHResources;
using Jalbelio.Events;
using DG.Tweening;
using System.Collections.Generic;

namespace AlraVex
{

	public class ScoringAnimationsViewModel : Jalbelio.Base.MHBehaviour, IPoolRelease
	{
		
		protected SolitaireBoardKlondikeVM boardView;
		protected IEventBus boardBus;
		/// <summary>
		/// Holds each spawned number once, even when the pool hands back the same object again, so
		/// ReleaseObject can release them all.
		/// </summary>
		protected List<GameObject> allFloatingScores = new List<GameObject>();
		protected GameObject lastFloatingScoreInstance;
		public float numberMoveAnimDuration = 2f;
		/// <summary>
		/// 0 means not measured yet; it is set from the first number's width.
		/// </summary>
		protected float maxRandomOffset = 0;
		public float widthRandomFactor = 0.3f;

		public void AttachToBoardBus(SolitaireBoardKlondikeVM boardView)
		{
			this.boardView = boardView;
			this.boardBus = boardView.getModel().myBus;
			AddListeners();
		}

		protected virtual void AddListeners()
		{
			boardBus.AddListener<BoardChannel.ScoreUpdateEvent>(this, AtScoreUpdateEvent);
			boardBus.AddListener<BoardChannel.AfterCardsReachedDestination>(this, AtAfterCardsReachedDestination);
		}	

		protected virtual void AtScoreUpdateEvent(BoardChannel.ScoreUpdateEvent e)
		{
			if (!enabled)
				return;
			try
			{
				if (!e.isPositive())
					return;
				if (lastFloatingScoreInstance == null)
				{
					Debug.LogError("AtScoreUpdateEvent but lastFloatingScoreInstance is null ");
					return;
				}
				// e.g. oldScore 100 and score 115 give "+15"; negative changes were skipped above.
				string modValue = "+" + (e.score - e.oldScore).ToString();
				var text = lastFloatingScoreInstance.GetComponent<Text>();
				if (text == null)
				{
					Debug.LogError("Floating text does not have Text component");
					return;
				}
				text.text = modValue;
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);
			}
		}
				
		protected virtual void AtAfterCardsReachedDestination(BoardChannel.AfterCardsReachedDestination e)
		{
			if (!enabled)
				return;

			// These two checks throw outside the try, so the caller gets the exception instead of
			// a log.
			if (e.pileTo == null)
			{
				throw new UnityException("ScoringAnim afterCards e.pileTo is null");
			}
			if (e.cards.Count == 0)
			{
				throw new UnityException("ScoringAnim afterCards e.cards is empty");
			}
			try
			{
				if (e.pileTo.pileType == CardPileType.Foundation)
				{
					GenerateFloatingScore();
					if (lastFloatingScoreInstance == null)
						throw new UnityException("lastFloatingScoreInstance is null after generate");
					if (boardView == null || boardView.getModel() == null || boardView.getModel().player == null)
						throw new UnityException("boardView/is null after cards destination");
					if (boardView.getModel().player.isLocalPlayer)
					{
						if (boardView.cardModelToViewModel == null)
						{
							Logger.Warn("ScoringAnimationsViewModel CardsReach The game is finished or not started");
							return;
						}
						if (!boardView.cardModelToViewModel.ContainsKey(e.cards[0]))
						{ 
							throw new UnityException("ScoringAnim cannot find the model for card " + e.cards[0].ToString());
						}
						CardViewModel cvm = boardView.cardModelToViewModel[e.cards[0]];
						// Sets the world position; the random jitter below is then added in local
						// coordinates.
						lastFloatingScoreInstance.transform.position = cvm.transform.position;
					}
					else 
					{
						// A board whose player is not local is cast to the opponent view, and a
						// failed cast is logged by the catch below.
						lastFloatingScoreInstance.transform.position = ((SolitaireBoardOpponentViewModel)boardView).suitFoundations[e.cards[0].Suit].gameObject.transform.position;
					}
					if (maxRandomOffset == 0)
						maxRandomOffset = lastFloatingScoreInstance.GetComponent<RectTransform>().sizeDelta.x * widthRandomFactor;
					lastFloatingScoreInstance.transform.localPosition = new Vector3 (lastFloatingScoreInstance.transform.localPosition.x + UnityEngine.Random.Range (-maxRandomOffset, maxRandomOffset)
					                                                                 ,lastFloatingScoreInstance.transform.localPosition.y + UnityEngine.Random.Range (-maxRandomOffset, maxRandomOffset)
					);
					lastFloatingScoreInstance.gameObject.SetActive(true);
					if (lastFloatingScoreInstance == null)
						throw new UnityException("lastFloatingScoreInstance is null after generate (2)");
					// Moves to this object's position over numberMoveAnimDuration seconds, 2 by
					// default.
					lastFloatingScoreInstance.transform.DOMove(this.transform.position, this.numberMoveAnimDuration, false);
				}
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);
			}
		}

		protected void GenerateFloatingScore()
		{			
			lastFloatingScoreInstance = PoolManager.SpawnObject(Jalbelio.MHResources.ResourceLoader.LoadPrefab("FloatingScores", "ScoreAnimationNumber"));
			if (lastFloatingScoreInstance == null)
			{
				Debug.LogError("ScoreAnimationNumber prefab was destroyed but put to Pool.");
				return;
			}
			if (!allFloatingScores.Contains(lastFloatingScoreInstance))
			{
				allFloatingScores.Add(lastFloatingScoreInstance);
			}
			lastFloatingScoreInstance.SetActive(true);
			lastFloatingScoreInstance.gameObject.name = "ScoreAnimationNumber(on)";
			// Parents to the board's animation layer before resetting local position, scale and
			// rotation, so the reset is relative to that layer.
			lastFloatingScoreInstance.transform.SetParent(boardView.animationLayer.transform);
			GameObjectHelper.ResetLocalPositionScaleRotation(lastFloatingScoreInstance);
			var anims = lastFloatingScoreInstance.GetComponentsInChildren<DOTweenAnimation>(true);
			foreach (DOTweenAnimation a in anims)
			{
				if (a.tween != null)
					a.tween.Play();
			}
		}

		void RemoveListeners()
		{
			if (boardBus != null)
				boardBus.RemoveAllListeners(this);
			EventBus.Instance.RemoveAllListeners(this);			
		}

		public void ReleaseObject()
		{
			RemoveListeners();
			boardBus = null;
			boardView = null;
			lastFloatingScoreInstance = null;
			foreach (GameObject go in allFloatingScores)
			{
				// Each number returns itself to the pool only if its animation had marked it used.
				go.GetComponent<IPoolRelease>().ReleaseObject();
			}
			allFloatingScores.Clear();
			PoolManager.ReleaseObject(gameObject);
		}
		
	}

}
