namespace ZALREVIA.MPower.Agent;

/// <summary>
/// An authorization as EPowerMainPage keeps it in its unused list; no member is read.
/// </summary>
public class AgentAuthorization
{
}
