/*
 * Maps names to object values as an ordinary mutable dictionary, with one shared instance and a
 * helper that turns any IDictionary into this type.
 */
using System.Collections.Generic;
namespace WeldeRio.TinyIoC
{
    using System.Collections.Concurrent;
    using System.Collections.Generic;

    public sealed class NamedParameterOverloads : Dictionary<string, object>
    {
        private static readonly NamedParameterOverloads _Default = new NamedParameterOverloads();

        public static NamedParameterOverloads FromIDictionary(IDictionary<string, object> data)
        {
            // An argument that already is this type is returned as is, so changes to the result
            // also change it; any other dictionary is copied.
            return data as NamedParameterOverloads ?? new NamedParameterOverloads(data);
        }

        public static NamedParameterOverloads Default => _Default;

        public NamedParameterOverloads() { }

        public NamedParameterOverloads(IDictionary<string, object> data) : base(data) { }
    }
}
