/*
 * Response envelope holding a Success flag, untyped Messages, and the PowerData payload.
 */
namespace ZALREVIA.MPower.Models;

public class PowerRoot
{
    public bool Success { get; set; }
    public List<object> Messages { get; set; }
    public PowerData Data { get; set; }
}
