using System;

namespace Calbedex.Shared.Util {
    public class UnitConversions {
        /// <summary>
        /// Indexed by the remainder 0 to 7; index 0 adds nothing for whole inches.
        /// </summary>
        private static readonly string[] EightsToString = { "", "⅛", "¼", "⅜", "½", "⅝", "¾", "⅞", "" };
        /// <summary>
        /// Rounds to the nearest eighth of an inch, then splits. Example: 1 m gives 314.96, rounded
        /// to 315 eighths, which is 3 ft, 39 % 12 = 3 in and 315 % 8 = 3 eighths, printed as
        /// 3'-3⅜".
        /// </summary>
        public static string MeterDistanceToImperialFIEString(double meters) {
            //From OBC: length_fmt5:=right('0'+inttostr(trunc(dist/304.8)),length_ft_d)+chr(39)+ 
            //              outnumber(trunc((dist/25.4)+0.00064) mod 12)+'-'+
            //              format_frac_inches(trunc(dist/3.175 + 0.5) mod 8);

            //in our terms: inches=(12*(meters/0.3048)) ~~ 39.37007874015f * meters
            //but to ensure better utilization of available number-resolution (ints), we use
            //8*(12*(meters/0.3048)) ~~ 315 * meters
            //and then we split 
            int eighth_inches = (int)Math.Round(8 * 39.370_078_740_157_48 * meters);
            int feet = eighth_inches / (12 * 8);
            int inches = (eighth_inches / 8) % 12;
            int eights = eighth_inches % 8;
            var eightStr = EightsToString[eights];
            return $"{feet}'-{inches}{eightStr}\"";
        }
    }
}
