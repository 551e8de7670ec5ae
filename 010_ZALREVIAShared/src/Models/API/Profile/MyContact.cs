/*
 * One contact entry: the contact value, its type as free text, and whether it is verified.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace ZALREVIA.Shared.Models.API.Profile
{
    public class MyContact : ObservableObject
    {
        public string? Contact { get; set; }
        public string? ContactType { get; set; }
        public bool Verification { get; set; }
    }
}
