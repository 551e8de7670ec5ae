using ZALREVIA.MyData.Src.Models.Api;

namespace ZALREVIA.EHealth.Models;

/// <summary>
/// One vaccine dose given to a child, as the vaccine pages show it: the fields of the register's
/// dose (VaccineDoses is the dose's number in the vaccine's series).
/// </summary>
public class Dose : VaccineDose
{
}
