/// <summary>
/// Plain data holder that pairs a tenant ID with a location's code and name.
/// </summary>
public class StoreLocal
{
    public string TenantId { get; set; }
    public string LocCode { get; set; }
    public string LocName { get; set; }
}
