/*
 * Groups rider entries under one id; each entry keeps phone, names, photo and an active flag, all
 * as strings, so active state is text rather than a bool.
 */
using System.Collections.Generic;

namespace IxteNex.Users
{
    public class BusinessOwnerDrivers
    {
        public string Id { get; set; }
        public List<RiderDetails> RiderDetailsList { get; set; }
    }

    public class RiderDetails
    {
        public string RiderId { get; set; }
        public string RiderPhone { get; set; }
        public string RiderFirstName { get; set; }
        public string RiderLastName { get; set; }
        public string RiderPhoto { get; set; }
        public string RiderActive { get; set; }
    }
}
