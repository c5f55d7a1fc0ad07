/*
 * Declares a single read-write string property named ErrMessage.
 */
namespace LACModel
{
    public interface IErrMessage
    {
        string ErrMessage { get; set; }
    }
}
