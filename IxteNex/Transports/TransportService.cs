/*
 * Defines transport-type strings and a service that fetches riders' locations for a given
 * transport type string.
 */
using IxteNex.Users;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace IxteNex.Transports
{
    public static class TransportTypes
    {
        public const string MotorCycle = "MotorCycle";
        public const string Keke = "Kowope";
        public const string PickUp = "PickUp";
        public const string Car = "Car";
        public const string Bus = "Bus";
        /// <summary>
        /// The values, not the field names, form the text; for example, this field holds
        /// "1-Tonne-Lorry".
        /// </summary>
        public const string OneTonneTruck = "1-Tonne-Lorry";
        public const string ThreeTonneTruck = "3-Tonne-Lorry";
        public const string Airplane = "Airplane";
        public const string Ship = "Ship";
    }

    public interface ITransportService
    {
        Task<IEnumerable<Rider>> FetchRiderLocation(string transportTypes);
    }
}
