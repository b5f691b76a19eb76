/*
 * Animates a reward box. OpenBox swaps the closed box for the open one, plays a sound and spawns
 * physics coins, eggs and gems thrown with set forces, while Update spins the reward holder and
 * the starburst. The parameterless overload rolls and credits its own coins and grants one random
 * item. The other overload only shows the counts it is given and can grant a random item. In both,
 * topText is set to a summary of the reward.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LevelUpRewardRenderer : MonoBehaviour
{
    [SerializeField]
    GameObject closedBox = null;
    [SerializeField]
    GameObject openedBox = null;
    [SerializeField]
    GameObject coinPrefab = null;
    [SerializeField]
    GameObject eggPrefab = null;
    [SerializeField]
    GameObject gemPrefab = null;
    [SerializeField]
    GameObject rewardRotater = null;
    [SerializeField]
    AudioSource sound = null;
    [SerializeField]
    GameObject starburst = null;
    /// <summary>
    /// Pairs a display object with the item it grants; all are hidden in Start and one is revealed
    /// when a random item is given.
    /// </summary>
    [SerializeField]
    ItemLink[] rewards = null;

    public string topText = "TAP TO OPEN";

    [System.Serializable]
    public class ItemLink
    {
        public GameObject reward;
        public Item itemPrefab;
    }

    void Start()
    {
        starburst.SetActive(false);
        foreach (ItemLink link in rewards)
        {
            link.reward.SetActive(false);
        }
    }

    void Update()
    {
        // Both spin at 90 degrees per second, independent of frame rate.
        rewardRotater.transform.Rotate(0, Time.deltaTime * 90, 0);
        starburst.transform.Rotate(0, 0, Time.deltaTime * 90, Space.Self);
    }

    internal void OpenBox(int coins, int eggs, int gems, bool randomItem = false)
    {
        closedBox.SetActive(false);
        openedBox.SetActive(true);
        sound.Play();

        // Only visual here: this overload adds no coins, gems or eggs to SaveData.
        for (int i = 0; i < coins; i++)
        {
            GameObject coin = Instantiate(coinPrefab, transform, false);
            float range = 200;
            // The upward push is 1.3 times range (260), and the sideways pushes fall within ±200,
            // so the coins scatter upward.
            coin.GetComponent<Rigidbody>().AddForce(Random.Range(-range, range), range * 1.3f, Random.Range(-range, range));
            coin.GetComponent<Rigidbody>().AddTorque(new Vector3(Random.Range(-range, range), Random.Range(-range, range), Random.Range(-range, range)));
        }
        for (int i = 0; i < eggs; i++)
        {
            GameObject egg = Instantiate(eggPrefab, transform, false);
            float range = 100;
            // With float bounds each sideways push is between 10 and 100, so the eggs all drift
            // toward positive x and z.
            egg.GetComponent<Rigidbody>().AddForce(Random.Range(10, range), 400, Random.Range(10, range));
            egg.GetComponent<Rigidbody>().AddTorque(new Vector3(Random.Range(-range, range), Random.Range(-range, range), Random.Range(-range, range)));
        }
        for (int i = 0; i < gems; i++)
        {
            GameObject gem = Instantiate(gemPrefab, transform, false);
            float range = -100;
            // Gems get no random push: x and z start at -50 and 50 and rise 20 per gem, e.g. gem 2
            // gets (-10, 400, 90).
            gem.GetComponent<Rigidbody>().AddForce(-50 + (i * 20), 400, 050 + (i * 20));
            gem.GetComponent<Rigidbody>().AddTorque(new Vector3(Random.Range(-range, range), Random.Range(-range, range), Random.Range(-range, range)));
        }

        if (randomItem)
        {
            // Needs at least one entry in rewards; GiveAFreeOne grants the item at once.
            ItemLink link = rewards[Random.Range(0, rewards.Length)];
            link.reward.SetActive(true);
            link.reward.transform.localScale = Vector3.zero;
            StartCoroutine(ExpandReward(link.reward.transform));
            link.itemPrefab.GiveAFreeOne();

            topText = coins.ToString("N0") + " COINS" + System.Environment.NewLine + "+ " + gems + " GEM(S)" + System.Environment.NewLine + "+ " + link.itemPrefab.DisplayName;
        }
        else
        {
            topText = coins.ToString("N0") + " COINS" + System.Environment.NewLine + "+ " + gems + " GEM(S)" + System.Environment.NewLine + "+  FREE EGG";
        }
    }

    internal void OpenBox()
    {
        closedBox.SetActive(false);
        openedBox.SetActive(true);
        sound.Play();

        // The int Range excludes 20, so this gives 6 to 19 times 5, i.e. 30 to 95 coins in steps
        // of 5; e.g. a roll of 11 gives 55.
        int coins = Random.Range(6, 20) * 5;
        for (int i = 0; i < coins; i++)
        {
            GameObject coin = Instantiate(coinPrefab, transform, false);
            float range = 200;
            coin.GetComponent<Rigidbody>().AddForce(Random.Range(-range, range), range * 1.3f, Random.Range(-range, range));
            coin.GetComponent<Rigidbody>().AddTorque(new Vector3(Random.Range(-range, range), Random.Range(-range, range), Random.Range(-range, range)));
        }
        // Unlike the other overload, this one credits the coins itself.
        SaveData.Money += coins;

        ItemLink link = rewards[Random.Range(0, rewards.Length)];
        link.reward.SetActive(true);
        link.reward.transform.localScale = Vector3.zero;

        StartCoroutine(ExpandReward(link.reward.transform));
        link.itemPrefab.GiveAFreeOne();

        topText = coins.ToString("N0") + " COINS" + System.Environment.NewLine + "+ " + link.itemPrefab.DisplayName;
        starburst.transform.localScale = Vector3.zero;
        StartCoroutine(ExpandStarBurst());
    }

    /// <summary>
    /// The parameter hides the component's own transform, so only the passed reward grows. It grows
    /// at three units per second, about a third of a second, and the last frame may leave it
    /// slightly above 1.
    /// </summary>
    IEnumerator ExpandReward(Transform transform)
    {
        float time = 0;
        while (time < 1)
        {
            time += Time.deltaTime * 3;
            yield return new WaitForEndOfFrame();
            transform.localScale = new Vector3(time, time, time);
        }
    }

    IEnumerator ExpandStarBurst()
    {
        float time = 0;
        while (time < 1)
        {
            time += Time.deltaTime * 3;
            yield return new WaitForEndOfFrame();
            starburst.transform.localScale = new Vector3(time * 80, time * 80, time * 80);
        }
        // Once growth ends, the scale is set to 80, 80, 850, replacing the last grown value.
        starburst.transform.localScale = new Vector3(80, 80, 850);
    }
}
