// Replacement of the maker's HYCodeBase library, written from Assist's calls to it.
using System.Globalization;

namespace HYCodeBase.Math
{
    public class MathUtility
    {
        public static bool IsEqual(double val1, double val2, double precision)
        {
            return System.Math.Abs(val1 - val2) < precision;
        }
    }
}

namespace HYCodeBase.StringUtility
{
    public class StringUtilityMethod
    {
        public static bool IsPositiveInteger(string value)
        {
            long number;
            return long.TryParse(value, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out number) && number > 0;
        }

        public static bool IsPositiveRealNum(string value)
        {
            double number;
            return double.TryParse(value, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out number) && number > 0;
        }
    }
}
