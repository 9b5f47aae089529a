using System.Collections.Generic;
using UnityEngine;

public class StolenGoodsManager : MonoBehaviour
{
    public static StolenGoodsManager Instance { get; private set; }

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public void Add(int value, int heistID)
    {
    }

    public int GetAmountOfStolenGoodsFromHeistsWithValue(List<int> heists, int minValue)
    {
        return 0;
    }

    public int GetTotalAmountOfStolenGoodsFromHeist(List<int> heists)
    {
        return 0;
    }

    public int GetTotalAmountOfStolenGoods()
    {
        return 0;
    }

    public void RemoveAmountOfStolenGoodsFromHeist(int amount, int heistID)
    {
    }
}
