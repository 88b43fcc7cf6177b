/*
 * Converts lengths between feet and millimetres both ways; for example, 200 mm becomes 200 / 304.8
 * ≈ 0.656 feet.
 */
namespace Assist
{
    /// <summary>
    /// 单位换算：1 英尺 = 304.8 毫米
    /// </summary>
    public class AssistFunc
    {
        public static double feetToMM(double feet)
        {
            return feet * 304.8;
        }

        public static double mmToFeet(double mm)
        {
            return mm / 304.8;
        }
    }
}
