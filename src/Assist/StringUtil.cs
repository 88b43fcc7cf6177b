/*
 * Turns a string into a sequence of letters, one per character. Each character is encoded with the
 * default encoding, and two-byte results are looked up in a static table of inclusive numeric
 * ranges, each tagged with a lowercase letter. A flag decides whether single-byte characters yield
 * nothing or their uppercase form, and two-byte values outside every range yield "?". The static
 * constructor builds the table once, before any lookup. Two further helpers pass numeric checks on
 * to another library.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Assist
{
   public  class StringUtil
    {
        private static List<LetterRange> _rangeList;

        /// <summary>
        /// The ranges rise and touch end to end from 45217 to 55289 with no overlap, so at most one
        /// range matches any value.
        /// </summary>
        static StringUtil()
        {
            _rangeList = new List<LetterRange>();

            _rangeList.Add(new LetterRange("a", 45217, 45252));

            _rangeList.Add(new LetterRange("b", 45253, 45760));

            _rangeList.Add(new LetterRange("c", 45761, 46317));

            _rangeList.Add(new LetterRange("d", 46318, 46825));

            _rangeList.Add(new LetterRange("e", 46826, 47009));

            _rangeList.Add(new LetterRange("f", 47010, 47296));

            _rangeList.Add(new LetterRange("g", 47297, 47613));


            _rangeList.Add(new LetterRange("h", 47614, 48118));



            _rangeList.Add(new LetterRange("j", 48119, 49061));


            _rangeList.Add(new LetterRange("k", 49062, 49323));

            _rangeList.Add(new LetterRange("l", 49324, 49895));



            _rangeList.Add(new LetterRange("m", 49896, 50370));


            _rangeList.Add(new LetterRange("n", 50371, 50613));


            _rangeList.Add(new LetterRange("o", 50614, 50621));

            _rangeList.Add(new LetterRange("p", 50622, 50905));


            _rangeList.Add(new LetterRange("q", 50906, 51386));



            _rangeList.Add(new LetterRange("r", 51387, 51445));


            _rangeList.Add(new LetterRange("s", 51446, 52217));

            _rangeList.Add(new LetterRange("t", 52218, 52697));


            _rangeList.Add(new LetterRange("w", 52698, 52979));


            _rangeList.Add(new LetterRange("x", 52980, 53688));


            _rangeList.Add(new LetterRange("y", 53689, 54480));


            _rangeList.Add(new LetterRange("z", 54481, 55289));

        }



        //获取汉字首字母
        public static string GetLettersOfChinese(string fInputChinese)
        {
            // Passing false means single-byte characters are dropped from the result.
            return GetLettersOfChinese(fInputChinese, false);
        }
        //fReutrnEmptyWhenFailure 为 false 时单字节字符返回空，否则返回其大写形式
        public static string GetLettersOfChinese(string fInputChinese, bool fReutrnEmptyWhenFailure)
        {
            string tResult = "";

            // A null input throws here, and an empty input returns an empty string.
            char[] tCharArray = fInputChinese.ToCharArray();

            foreach (char tChar in tCharArray)
            {

                tResult += GetLetter(tChar.ToString(), fReutrnEmptyWhenFailure);

            }


            return tResult;
        }
        private static string GetLetter(string fInputChinese, bool fReutrnEmptyWhenFailure)
        {

            // How many bytes a character yields depends on the default encoding in effect, so the
            // same text can map differently under another encoding.
            Byte[] _ByteStr = Encoding.Default.GetBytes(fInputChinese);

            if (_ByteStr.Length == 1)
            {
                if (!fReutrnEmptyWhenFailure)
                {

                    return string.Empty;
                }
                else
                {
                    return fInputChinese.ToUpper();
                }
            }

            // Only the first two bytes form the key: for example, bytes 176 and 161 give
            // 176*256+161 = 45217, which falls in the "a" range.
            long val = _ByteStr[0] * 256 + _ByteStr[1];


            foreach (LetterRange _NowRange in _rangeList)
            {
                if (val >= _NowRange.Min && val <= _NowRange.Max)
                {
                    return _NowRange.LetterChar;
                }

            }

            // Reached when the two-byte value lies below 45217 or above 55289.
            return "?";


        }

        #region 判断是否是数字
        /// <summary>
        /// Delegates entirely to the external helper, which decides what counts as a number.
        /// </summary>
        public static  bool isNumberic1(string _string)
        {
            return HYCodeBase.StringUtility.StringUtilityMethod.IsPositiveInteger(_string);
        }
        public static  bool isNumberic2(string _string)
        {
            return HYCodeBase.StringUtility.StringUtilityMethod.IsPositiveRealNum(_string);
        }
       
        #endregion

        /// <summary>
        /// Holds inclusive bounds and the letter returned when a value falls between them; the
        /// values are fixed at construction.
        /// </summary>
        private class LetterRange
        {
            private string _letterChar;
            private long _min;
            private long _max;

            public string LetterChar
            {
                get { return _letterChar; }
            }

            public long Min
            {
                get { return _min; }
            }

            public long Max
            {
                get { return _max; }
            }

            public LetterRange(string letterChar, long min, long max)
            {
                _letterChar = letterChar;
                _min = min;
                _max = max;
            }
        }
    }
}
