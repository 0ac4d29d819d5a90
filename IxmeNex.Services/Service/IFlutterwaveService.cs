/*
 * A marker interface that declares no members of its own.
 */
namespace IxmeNex.Services.Service
{
    public interface IFlutterwaveService
    {
    }
}
