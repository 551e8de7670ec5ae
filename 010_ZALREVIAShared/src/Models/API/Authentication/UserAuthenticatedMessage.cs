/*
 * Carries only a request Guid, which is Guid.Empty until set.
 */
namespace ZALREVIA.Shared.Models.API.Authentication;

public class UserAuthenticatedMessage
{
    public Guid RequestId { get; set; }
}
