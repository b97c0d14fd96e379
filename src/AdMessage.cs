/// <summary>
/// Holds one decoded ad reply; only OnSdkInitialized uses succ.
/// </summary>
public class AdMessage
{
    public string code { get; set; }

    public bool succ { get; set; }

    public string msg { get; set; }
    
    public string adUnitId { get; set; }
}
