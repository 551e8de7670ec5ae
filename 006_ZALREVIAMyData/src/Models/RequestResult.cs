/*
 * Wraps a request outcome: one constructor fills data, the other fills error, and the field not
 * set keeps its default.
 */
namespace ZALREVIA.MyData.Src.Models;

public class RequestResult<SuccessObject>
{
    public SuccessObject? data;
    public object? error;

    public RequestResult(SuccessObject data)
    {
        this.data = data;
    }

    public RequestResult(object error)
    {
        this.error = error;
    }
}
