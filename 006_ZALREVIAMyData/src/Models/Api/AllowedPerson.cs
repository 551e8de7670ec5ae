/*
 * One person on a policy's AllowedPersons list, with a base-person flag.
 */
namespace ZALREVIA.MyData.Models.Api;

public class AllowedPerson
{
    public string IdNx {  get; set; }
    public bool IsBasePerson { get; set; }
}
