/*
 * Response envelope holding a Success flag, untyped Messages, and the PowerByCodeData payload.
 */
namespace ZALREVIA.MPower.Models;

public class PowerByCodeRoot
{
    public PowerByCodeData Data { get; set; }
    public bool Success { get; set; }
    public List<object> Messages { get; set; }
}
