/*
 * Lists three user kinds; integer values follow declaration order, so Customer is 0.
 */
namespace IxteNex.Users
{
    public enum UserTypes
    {
        Customer,
        BusinessOwners,
        Riders
    }
}
