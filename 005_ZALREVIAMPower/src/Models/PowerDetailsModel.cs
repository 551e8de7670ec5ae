/*
 * Wraps a PowerDetails payload in a response envelope and defines smaller records for custom field
 * values, suspension periods, state snapshots and signatures; CustomFieldValue and StateData are
 * also used by other models here.
 */
namespace ZALREVIA.MPower.Models;

public class PowerDetailsModel
{
    public bool Success { get; set; }
    public List<object> Messages { get; set; }
    public PowerDetails Data { get; set; }
}

public class CustomFieldValue
{
    public string Name { get; set; }
    public string Value { get; set; }
    public ZALREVIA.MPower.Enums.CustomFieldTypes Type { get; set; }
    public int ShowedLength { get; set; }
    public int PaddingLevel { get; set; }
    public bool IsPublic { get; set; }
    public object Label { get; set; }
}

public class Suspension
{
    public int Id { get; set; }
    public DateTime FromDate { get; set; }
    public DateTime ToDate { get; set; }

    public string Reason { get; set; }
}

/// <summary>
/// Both dates may be null, and RelativeState is an enum of its own. State here is a plain integer,
/// since the FilterStatus switches read their owner's State rather than this one.
/// </summary>
public class StateData
{
    public int State { get; set; }
    public DateTime? FromDate { get; set; }
    public DateTime? ToDate { get; set; }
    public bool IsValid { get; set; }
    public bool ActionPending { get; set; }
    public ZALREVIA.MPower.Enums.ExtendedPowerType RelativeState { get; set; }
}

public class Signature
{
    public int Type { get; set; }
    public string Idn { get; set; }
    public string Name { get; set; }
    public object LastName { get; set; }
    public bool Signed { get; set; }
    public int Status { get; set; }
    public DateTime StatusChangeDate { get; set; }
    public object SignDate { get; set; }
}
