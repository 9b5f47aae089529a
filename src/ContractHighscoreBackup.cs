/// <summary>
/// A contract result kept on the device as JSON under "contractHighscoreBackup" when it could not
/// be uploaded. date is "Y-M-D" and equipmentCards is "a/b/c".
/// </summary>
public class ContractHighscoreBackup
{
    public int userid { get; set; }
    public string username { get; set; }
    public int score { get; set; }
    public int chest { get; set; }
    public int thiefID { get; set; }
    public string date { get; set; }
    public string replay { get; set; }
    public string equipmentCards { get; set; }
}
