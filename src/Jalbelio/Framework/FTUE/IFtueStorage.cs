namespace Jalbelio.Framework.FTUE
{
    /// <summary>
    /// Where each first-time experience (FTUE) of the app stands, by name ("main" is the tutorial).
    /// </summary>
    public interface IFtueStorage
    {
        bool HasFinished(string ftue);
        int GetStepFor(string ftue);
        void Reset(string ftue);
        void Finish(string ftue, int lastStep);
    }
}
