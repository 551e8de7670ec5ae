/*
 * Describes a locality by numeric id, name, statistic code and a parent id, each numeric id paired
 * with a "Specified" flag.
 */
namespace ZALREVIA.Payments.Models.Forms
{
    public class Locality
    {
        public int LocalityId { get; set; }
        public bool LocalityIdSpecified { get; set; }
        public string Name { get; set; }
        public int ParentId { get; set; }
        public bool ParentIdSpecified { get; set; }
        public string StatisticCode { get; set; }
    }
}
