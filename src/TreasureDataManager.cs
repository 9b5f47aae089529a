using UnityEngine;

public class TreasureDataManager : MonoBehaviour
{
    public static TreasureDataManager Instance { get; private set; }

    public TreasureItems treasureItems = new TreasureItems();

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

    public void Save()
    {
    }
}
