/*
 * Pairs a list of organisations with a list of sub-organisations, kept as two separate
 * collections.
 */
using System.Collections.Generic;

namespace ZALREVIA.EAppointments.Model
{
    public class FullDetailsOrganisationsModel
    {
        public List<OrganisationModel> Organizations { get; set; }

        public List<SubOrganisationModel> SubOrganizations { get; set; }
    }
}
