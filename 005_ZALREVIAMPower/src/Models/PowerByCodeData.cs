/*
 * Groups one authorization record with its StateData and three display or input flags;
 * PowerByCodeRoot carries it.
 */
namespace ZALREVIA.MPower.Models;

public class PowerByCodeData
{
    public StateData StateData { get; set; }
    public PowerByCodeModel Authorization { get; set; }
    public bool ShowAuthorizationData { get; set; }
    public bool AuthorizingNotConfirmed { get; set; }
    public bool IdnIsRequired { get; set; }
}
