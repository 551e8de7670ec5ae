/*
 * Creation models: NewPowerModel gathers a chosen ShortPowerModel, custom field values, validity
 * dates and the empowered person, while NewPowerRoot is the envelope PostPower reads on success,
 * carrying an Id in Data.
 */
using ZALREVIA.MPower.Enums;
using System;
using System.Collections.Generic;

namespace ZALREVIA.MPower.Models
{
public class NewPowerModel
{
    public ShortPowerModel SelectedPower { get; set; }
    public List<CustomFieldValue> AdditionalFields { get; set; }
    /// <summary>
    /// Non-nullable DateTime, so an unset date is DateTime.MinValue.
    /// </summary>
    public DateTime ActiveFrom { get; set; }
    public DateTime ActiveUntil { get; set; }
    public PersonTypeEnum PersonType { get; set; }
    public string EmpoweredIdnp { get; set; }
    public int ChosenTimePeriod { get; set; }
    public string Details { get; set; }
    public bool AuthorizedIsLegal { get; set; }
    public bool IsFreeForm { get; set; }
    public int Value { get; set; }
    public int Id { get; set; }
}
public class NewPowerResult
{
    public int Id { get; set; }
}

public class NewPowerRoot
{
    public bool Success { get; set; }
    public List<object> Messages { get; set; }
    public NewPowerResult Data { get; set; }
}
}
