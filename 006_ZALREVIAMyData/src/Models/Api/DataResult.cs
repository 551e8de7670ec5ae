namespace ZALREVIA.MyData.Src.Models.Api;

/// <summary>
/// A register's answer: the records and when the register last refreshed them.
/// </summary>
public class DataResult<T>
{
    public T Data { get; set; }
    public DateTime? UpdatedAt { get; set; }
}
