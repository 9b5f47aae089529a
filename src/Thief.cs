/// <summary>
/// One entry of the thief roster. Every value is a string, as in the bundled JSON; ID equals the
/// entry's index and selectedEquipmentCards is a comma-separated list of equipment IDs, or empty.
/// </summary>
public class Thief
{
    public string ID { get; set; }
    public string name { get; set; }
    public string selectedEquipmentCards { get; set; }
}
