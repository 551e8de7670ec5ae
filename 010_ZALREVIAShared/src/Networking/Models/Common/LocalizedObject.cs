/*
 * Holds one text in Romanian, English and Russian, plus a Current value.
 */
namespace ZALREVIA.Shared.Networking.Models.Common;

public class LocalizedObject
{
    public string Romanian { get; set; }
    public string English { get; set; }
    public string Russian { get; set; }
    public string Current { get; set; }
}
