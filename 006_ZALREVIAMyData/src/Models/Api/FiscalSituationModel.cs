namespace ZALREVIA.MyData.Src.Models.Api;

/// <summary>
/// The consolidated fiscal situation of up to three years, in the order they were asked for.
/// </summary>
public class FiscalSituationModel
{
    public YearsModel firstYear { get; set; }
    public YearsModel secondYear { get; set; }
    public YearsModel thirdYear { get; set; }
    public DateTime? UpdatedAt { get; set; }
}

/// <summary>
/// One year: the incomes declared or withheld at source and the taxes calculated, paid and owed.
/// </summary>
public class YearsModel
{
    public int Year { get; set; }
    public decimal Incomings { get; set; }
    public decimal TaxesCalculated { get; set; }
    public decimal TaxesPaid { get; set; }
    public decimal Debts { get; set; }
    public List<FiscalIncomeModel> Incomes { get; set; } = new();
    public List<FiscalTaxModel> Taxes { get; set; } = new();
}

public class FiscalIncomeModel
{
    public string PayerIdno { get; set; }
    public string PayerName { get; set; }
    public string IncomeType { get; set; }
    public decimal Amount { get; set; }
    public decimal TaxWithheld { get; set; }
}

public class FiscalTaxModel
{
    public int EcoCode { get; set; }
    public string Name { get; set; }
    public decimal Calculated { get; set; }
    public decimal Paid { get; set; }
    public decimal Debt { get; set; }
}
