using UnityEngine;
using System.Collections;

/// <summary>
/// Gold drop manager.
/// </summary>
public class GoldDropManager : Singleton<GoldDropManager>
{
    public DropGold[] goldItems;
    public DropGold[] relic;
    Coroutine autoCollect;

    void Start()
    {
        
    }

    void Update()
    {

    }

// METHODS ---------------------------------------------------------------------------------------

    public void DropGold(float goldToDrop)
    {
        // reset all gold before dropping
        foreach (DropGold item in goldItems)
        {
            // Every coin is collected first so a drop that lands while an earlier one is still out
            // starts from a clean set.
            item.Collect();
        }

        // drop the gold
        float DropValue = goldToDrop / goldItems.Length;
        foreach (DropGold item in goldItems)
        {
            item.gameObject.SetActive(true);
            item.Drop(DropValue);
        }

        // play a sound and auto collect (countdown start) 
        Singleton<SoundManager>.Instance.OnCollectCoins();
        // Each drop restarts the countdown, so an older one does not collect a newer drop early.
        if (autoCollect != null)
        {
            StopCoroutine(autoCollect);
        }
        autoCollect = StartCoroutine(AutoCollect());
    }

    IEnumerator AutoCollect()
    {
        // Coins left on screen are collected after 7 seconds even if never tapped.
        yield return new WaitForSeconds(7);

        // auto collect the gold
        foreach (DropGold item in goldItems)
        {
            item.Collect();
        }
    }

    public void DropRelic(float value)
    {
        // drop the relics
        foreach (DropGold item in relic)
        {
            item.gameObject.SetActive(true);
            item.Drop(value);
        }

        // Unlike gold, relics are not collected before dropping, and every relic receives the full
        // value rather than a share.
        StartCoroutine(AutoCollectRelic());
    }

    IEnumerator AutoCollectRelic()
    {
        yield return new WaitForSeconds(7);

        // auto collect the relics
        foreach (DropGold item in relic)
        {
            item.Collect();
        }
    }
}
