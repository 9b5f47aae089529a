using UnityEngine;

public class ContractsUsernameMenuController : MonoBehaviour
{
    public bool usernameInputDone = false;

    public void Setup(ContractsPlayUIController contractsPlayUIController)
    {
    }
}
