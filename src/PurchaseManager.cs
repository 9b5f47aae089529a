using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// The game's wrapper of the app store's full-version purchase. A paid answer writes "isUnlocked",
/// which the guild master reads when it loads; either answer gives the buttons back that Buy took.
/// </summary>
public class PurchaseManager : MonoBehaviour
{
    public static PurchaseManager Instance { get; private set; }

    const string productID = "unlock";

    public string localizedPrice;

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
        localizedPrice = AppStore.GetLocalizedPrice(productID);
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public void Unlock()
    {
        AppStore.Purchase(productID, OnPurchase);
    }

    void OnPurchase(bool paid)
    {
        if (paid)
        {
            ObscuredPrefs.SetBool("isUnlocked", true);
            ObscuredPrefs.Save();
        }
        UIUtility.ToggleButtons(true);
    }
}
