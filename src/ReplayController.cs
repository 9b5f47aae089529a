using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ReplayController : MonoBehaviour
{
    public bool isPaused = false;
    public bool canPause = false;
    public bool isBlackJackDealInProgress = false;

    public void StartReplay(List<ReplayCardData> cardsDealt, ReplayPlayerPosition playerPosition)
    {
    }

    public IEnumerator CoReplayDealCards()
    {
        yield break;
    }
}
