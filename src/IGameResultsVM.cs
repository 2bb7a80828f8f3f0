/// <summary>
/// The view of the results modal, started when the modal shows.
/// </summary>
public interface IGameResultsVM
{
	void Init();
}
