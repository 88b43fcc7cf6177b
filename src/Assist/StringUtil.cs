using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Assist
{
   public  class StringUtil
    {
        private static List<byte1> _byteList;

        static StringUtil()
        {
            _byteList = new List<byte1>();

            _byteList.Add(new byte1("a", 45217, 45252));

            _byteList.Add(new byte1("b", 45253, 45760));

            _byteList.Add(new byte1("c", 45761, 46317));

            _byteList.Add(new byte1("d", 46318, 46825));

            _byteList.Add(new byte1("e", 46826, 47009));

            _byteList.Add(new byte1("f", 47010, 47296));

            _byteList.Add(new byte1("g", 47297, 47613));


            _byteList.Add(new byte1("h", 47614, 48118));



            _byteList.Add(new byte1("j", 48119, 49061));


            _byteList.Add(new byte1("k", 49062, 49323));

            _byteList.Add(new byte1("l", 49324, 49895));



            _byteList.Add(new byte1("m", 49896, 50370));


            _byteList.Add(new byte1("n", 50371, 50613));


            _byteList.Add(new byte1("o", 50614, 50621));

            _byteList.Add(new byte1("p", 50622, 50905));


            _byteList.Add(new byte1("q", 50906, 51386));



            _byteList.Add(new byte1("r", 51387, 51445));


            _byteList.Add(new byte1("s", 51446, 52217));

            _byteList.Add(new byte1("t", 52218, 52697));


            _byteList.Add(new byte1("w", 52698, 52979));


            _byteList.Add(new byte1("x", 52980, 53688));


            _byteList.Add(new byte1("y", 53689, 54480));


            _byteList.Add(new byte1("z", 54481, 55289));

        }



        //获取汉字首字母
        public static string GetLettersOfChinese(string fInputChinese)
        {
            return GetLettersOfChinese(fInputChinese, false);
        }
        //fReutrnEmptyWhenFailure 为 false 时单字节字符返回空，否则返回其大写形式
        public static string GetLettersOfChinese(string fInputChinese, bool fReutrnEmptyWhenFailure)
        {
            string tResult = "";

            char[] tCharArray = fInputChinese.ToCharArray();

            foreach (char tChar in tCharArray)
            {

                tResult += GetLetter(tChar.ToString(), fReutrnEmptyWhenFailure);

            }


            return tResult;
        }
        private static string GetLetter(string fInputChinese, bool fReutrnEmptyWhenFailure)
        {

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

            long val = _ByteStr[0] * 256 + _ByteStr[1];


            foreach (byte1 _NowByte in _byteList)
            {
                if (val >= _NowByte.Min && val <= _NowByte.Max)
                {
                    return _NowByte.LetterChar;
                }

            }

            return "?";


        }

        #region 判断是否是数字
        public static  bool isNumberic1(string _string)
        {
            return HYCodeBase.StringUtility.StringUtilityMethod.IsPositiveInteger(_string);
        }
        public static  bool isNumberic2(string _string)
        {
            return HYCodeBase.StringUtility.StringUtilityMethod.IsPositiveRealNum(_string);
        }
       
        #endregion

        private class byte1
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

            public byte1(string letterChar, long min, long max)
            {
                _letterChar = letterChar;
                _min = min;
                _max = max;
            }
        }
    }
}
