using AlraVex.MHSerializationChannel;
using Jalbelio.Base;
using Jalbelio.Events;
using UnityEngine.UI;

/// <summary>
/// A button that closes its screen to go on to the tournament, telling where it was started from.
/// </summary>
public class PlayTournamentButton : MHBehaviour
{
	public TournamentStartOrigin origin = TournamentStartOrigin.MainMenu;

	void Start()
	{
		base.Start();
		GetComponent<Button>().onClick.AddListener(() =>
		{
			eventBus.Publish(new TournamentChannel.TournamentOriginChanged(origin));
			GetComponentInParent<ModalViewModel>().Finish();
		});
	}
}
