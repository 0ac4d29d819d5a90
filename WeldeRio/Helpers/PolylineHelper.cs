using System.Collections.Generic;
using Xamarin.Forms.GoogleMaps;

namespace WeldeRio.Helpers
{
    public static class PolylineHelper
    {
        /// <summary>
        /// Decodes a route in the maps service's encoded polyline format: each coordinate is the
        /// difference from the previous one, in 1e-5 degrees, zig-zag signed and written in
        /// 5-bit chunks offset by 63.
        /// </summary>
        public static IEnumerable<Position> Decode(string encodedPoints)
        {
            var positions = new List<Position>();
            if (string.IsNullOrEmpty(encodedPoints))
            {
                return positions;
            }

            var index = 0;
            var latitude = 0;
            var longitude = 0;
            while (index < encodedPoints.Length)
            {
                latitude += NextValue(encodedPoints, ref index);
                longitude += NextValue(encodedPoints, ref index);
                positions.Add(new Position(latitude / 1e5, longitude / 1e5));
            }

            return positions;
        }

        private static int NextValue(string encodedPoints, ref int index)
        {
            var result = 0;
            var shift = 0;
            int chunk;
            do
            {
                chunk = encodedPoints[index++] - 63;
                result |= (chunk & 0x1f) << shift;
                shift += 5;
            }
            while (chunk >= 0x20 && index < encodedPoints.Length);

            return (result & 1) != 0 ? ~(result >> 1) : result >> 1;
        }
    }
}
