using System.Globalization;

namespace Calbedex.Shared {
    public static class Globals {
        /// <summary>
        /// Culture-independent number format ('.' as the decimal point), so that text written on
        /// one machine parses on any other.
        /// </summary>
        public static readonly NumberFormatInfo nfi = CultureInfo.InvariantCulture.NumberFormat;
    }
}
