/*
 * Envelope returned when a signature request is applied; Data reports whether it was signed, its
 * status and sign date.
 */
using System;
using System.Collections.Generic;

namespace ZALREVIA.MPower.Models
{
public class ApplyResultModel
{
public bool Success { get; set; }
public List<object> Messages { get; set; }
public PowerDetailModel Data { get; set; }
}

public class PowerDetailModel
{
    public bool Signed { get; set; }
    public int Status { get; set; }
    public DateTime SignDate { get; set; }
}
}
