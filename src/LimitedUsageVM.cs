using UnityEngine;
using Jalbelio.Base;
using UnityEngine.UI;

/// <summary>
/// Shows a LimitedUsageModel's remaining count in texts and can disable child selectables when the
/// count runs out.
/// </summary>
public class LimitedUsageVM : MHBehaviour
{
	/// <summary> Drag n dropping model is possible as well as programically attaching but the good practice is have both the VM component and the prefab within GameObject </summary>
	public LimitedUsageModel model { get; private set; }

	public bool disableSelectablesAtDepletion;

	public string ID;

	public Text[] textsToUpdateQuantity;

	public int defaultQuantity = 3;

	public bool autoCreateModel = true;


	protected void Start()
	{
		base.Start();

		if (autoCreateModel)
		{
			this.AttachModel(new LimitedUsageModel(defaultQuantity, this.ID));
		}
	}

	/// <summary>
	/// Attachs from programmatically and overwrites (detaches) existing old controller inspector dragged model
	/// </summary>
	/// <param name="newModel">New model.</param>
	public void AttachModel(LimitedUsageModel newModel)
	{
		// Listeners are removed from the old model first so it no longer updates this view.
		this.DetachModel();
		this.model = newModel;

		this.model.AtQuantityUpdate.AddListener(UpdateTexts);
		this.model.AtDepletion.AddListener(AtDepletion);
		
		UpdateTexts();
	}

	protected void AtUse()
	{
		UpdateTexts();
	}

	protected void AtDepletion()
	{

		if (disableSelectablesAtDepletion)
		{
			// The true argument also finds inactive children, so they stay disabled when shown
			// later.
			var selectables = GetComponentsInChildren<Selectable>(true);
			foreach (var item in selectables)
			{
				Debug.Log("select found");
				item.interactable = false;
			}
		}
	}

	protected void UpdateTexts()
	{
		if (textsToUpdateQuantity == null)
			return;
		
		foreach (var text in textsToUpdateQuantity)
		{
			// Needs an attached model; this runs only from AttachModel or the model's own events.
			text.text = this.model.quantityLeft.ToString();
		}
	}

	public void DetachModel()
	{
		if (this.model == null)
			return;

		model.AtQuantityUpdate.RemoveListener(UpdateTexts);
		model.AtDepletion.RemoveListener(AtDepletion);

		this.model = null;
	}

	void OnDestroy()
	{
		DetachModel();
	}
}
