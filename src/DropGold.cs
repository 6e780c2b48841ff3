/*
 * Animates a dropped coin or relic to a random spot, pays its value once when tapped or collected,
 * then moves it to a collection point and disables it.
 */
using UnityEngine;
using UnityEngine.UI;

public class DropGold : MonoBehaviour
{
    private float goldToAdd;

    private Vector3 position;

    private bool isCollected;

    public Transform min;
    public Transform max;
    public Transform end;
    public bool isRelic;

    void OnEnable()
    {
        // The spawn position is kept here and restored in OnDisable, so a reused object starts
        // each drop from the same place.
        position = transform.position;
        isCollected = false;
    }

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Drop(float value)
    {
        isCollected = false;
        goldToAdd = value;
        // Target x and y are picked inside the box spanned by min and max.
        iTween.MoveTo(gameObject, iTween.Hash("x", UnityEngine.Random.Range(min.position.x, max.position.x), "y", UnityEngine.Random.Range(max.position.y, min.position.y), "time", 1.7f, "easetype", iTween.EaseType.easeOutBounce));
    }

    void OnMouseDown()
    {
        Singleton<SoundManager>.Instance.OnCollectCoins();
        Collect();
    }

    public void Collect()
    {
        // Keeps the value from being paid twice when a tap and a direct Collect call both arrive.
        if (isCollected)
        {
            return;
        }

        isCollected = true;
        iTween.MoveTo(gameObject, iTween.Hash("position", end.position, "time", 0.6f, "easetype", iTween.EaseType.linear, "oncomplete", "Disable","islocal",true));

        if(isRelic)
        {
            // Relic amounts are truncated to whole numbers.
            Singleton<StatsManager>.Instance.AddRelicks((int)goldToAdd);
        }
        else
        {
            Singleton<StatsManager>.Instance.AddEarnings(goldToAdd);
        }
    }

    private void Disable()
    {
        gameObject.SetActive(false);
    }

    void OnDisable()
    {
        transform.position = position;
    }

}
