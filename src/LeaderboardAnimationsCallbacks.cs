/*
 * Public entry points that raise the two Inspector-wired UnityEvents when an enter or exit
 * animation reports it has finished.
 */
using UnityEngine;
using UnityEngine.Events;

public class LeaderboardAnimationsCallbacks : MonoBehaviour {

    public UnityEvent AtEnterAnimationFinished;
    public UnityEvent AtExitAnimationFinished;

    public void EnterAnimationFinished()
    {
        AtEnterAnimationFinished.Invoke();
    }

    public void ExitAnimationFinished()
    {
        AtExitAnimationFinished.Invoke();
    }
}
