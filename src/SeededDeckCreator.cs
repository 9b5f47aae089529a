using UnityEngine;

public class SeededDeckCreator : MonoBehaviour
{
    public string GetSeededDeckJson(int seed)
    {
        throw new System.NotImplementedException("SeededDeckCreator.GetSeededDeckJson");
    }
}
