/*
 * Reply envelope read back from posting an action in LaunchAction.
 */
using System.Collections.Generic;

namespace ZALREVIA.MPower.Models
{
public class ActionData
{
    public string Data { get; set; }
    public bool Success { get; set; }
    public List<object> Messages { get; set; }
}
}
