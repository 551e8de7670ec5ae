/*
 * Holds either a success payload in data or a server error in error; callers pick the error
 * constructor by naming its argument.
 */
namespace ZALREVIA.Payments.Network
{
    public class RequestResult<SuccessObject>
    {
        public SuccessObject data;
        public object error;

        public RequestResult(SuccessObject data)
        {
            this.data = data;
        }

        public RequestResult(object error)
        {
            this.error = error;
        }
    }
}
