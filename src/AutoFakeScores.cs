/*
 * Sets starting scores on game start: each local player gets myScoreAtStart and every other player
 * oppScoreAtStart. The byte fields limit both scores to 0–255.
 */
using DG.Tweening;
using DG.Tweening.Core;
using Jalbelio.Events;
using UnityEngine;

public class AutoFakeScores : MonoBehaviour
{
    public byte myScoreAtStart;
    public byte oppScoreAtStart;
    
    void Start()
    {
        EventBus.Instance.AddListener<GameChannel.StartGame>(this, AtStartGame);
    }

    void AtStartGame(GameChannel.StartGame e)
    {
        // no encontré manera de que se actualize automatico desde acá
        foreach (var pl in e.players)
        {
            if(pl.isLocalPlayer)
                pl.gameData.SetPlayerScore(myScoreAtStart);
            else
                pl.gameData.SetPlayerScore(oppScoreAtStart);
        }
            
    }

}
