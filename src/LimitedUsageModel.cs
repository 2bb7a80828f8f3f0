/*
 * A counter of uses left that starts at a given quantity and is counted down by Use, which stops
 * at zero. UnityEvents tell listeners about every change and about depletion.
 */
using System;
using UnityEngine;
using Jalbelio.Base;
using UnityEngine.Events;

[System.Serializable]
public class LimitedUsageModel  : MHModel{
	public int quantityOriginal {get; private set;}

	public int quantityLeft { get; private set; }

	public UnityEvent AtQuantityUpdate;
	public UnityEvent AtDepletion;


	protected string debugName;



	public LimitedUsageModel (int quantity, string debugName)
	{
		this.quantityOriginal = this.quantityLeft  = quantity;
		this.debugName = debugName;
		AtQuantityUpdate = new UnityEvent();
		AtDepletion = new UnityEvent ();
	}

	/// <summary>
	/// Does nothing but warn once depleted, so Use never takes the count below zero. Each event is
	/// invoked in its own try, so an exception from an AtQuantityUpdate listener does not stop
	/// AtDepletion.
	/// </summary>
	public void Use()
	{
		if (IsDepleted())
		{
			Logger.Warn("LimitedUsageModel " + debugName + " used but is depleted!!");
			return;
		}

		this.quantityLeft--;

		try {
			this.AtQuantityUpdate.Invoke();
		} catch(Exception ex) {
			Debug.LogException(ex);
		}

		try {
			if (this.IsDepleted()) {
				Logger.Info("LimitedUsageModel " + debugName + " depleted");
				this.AtDepletion.Invoke();
			}
		} catch(Exception ex) {
			Debug.LogException(ex);
		}

		Logger.Info("LimitedUsageModel " + debugName + " used, remaining " + this.quantityLeft);
	}

	public bool IsDepleted()
	{
		return this.quantityLeft <= 0;
	}

	/// <summary>
	/// Changes neither quantityLeft nor any event; the new value takes effect on the next Reset.
	/// </summary>
	public void OverwriteOriginalQuantity(int newMaxQuantity)
	{
		this.quantityOriginal = newMaxQuantity;
	}

	/// <summary>
	/// Raises only AtQuantityUpdate, never AtDepletion, even when the original quantity is 0.
	/// </summary>
	public void Reset()
	{
		this.quantityLeft = this.quantityOriginal;

		try {
			this.AtQuantityUpdate.Invoke();
		} catch(Exception ex) {
			Debug.LogException(ex);
		}
	}
}
