/*
 * Static helpers for bill-of-quantities codes, numbers and text. GetErrorType folds a comma-joined
 * list of error codes into one combined code. FormatXiaoShuCount turns values into decimal text
 * with a given number of places, and parses through ToDecimalNew, so text that fails to parse
 * becomes 0. FormatSpecialStr normalises whitespace and punctuation unless setSpecialStr has set
 * the shared static flag that turns it off.
 */
using System;

namespace Alvorio.PingBiao.QingBiao
{
    public class ComFunction
    {
        /// <summary>
        /// The field is static, so one setting applies to every caller in the process; while it is
        /// true, FormatSpecialStr returns its input unchanged.
        /// </summary>
        protected static bool m_isSpecialStr = false;

        /// <summary>
        /// GetErrorType combines only codes 1 to 4, plus a lone 18; codes 8 and 9 match none of its
        /// cases.
        /// </summary>
        public enum QingDanErrType
        {
            清单名称错误 = 1,

            项目特征错误 = 2,

            清单单位错误 = 3,

            清单数量错误 = 4,

            缺清单 = 8,

            多清单 = 9,
        }

        public static string GetErrorType(string ErrorType)
        {
            string ErrorTypeNew = "";
            // A trailing comma is dropped, so "1,3," is matched and counted as "1,3".
            if (ErrorType.EndsWith(","))
            {
                ErrorType = ErrorType.Substring(0, ErrorType.Length - 1);
            }
            // Keys must be in ascending order with no spaces: "3,1" or "1, 3" match no case and
            // leave the code empty.
            switch (ErrorType)
            {
                case "1,2,3,4":
                    ErrorTypeNew = "10";
                    break;
                case "1,2,3":
                    ErrorTypeNew = "11";
                    break;
                case "1,2":
                    ErrorTypeNew = "14";
                    break;
                case "1":
                    ErrorTypeNew = "5";
                    break;
                case "1,3,4":
                    ErrorTypeNew = "1";
                    break;
                case "1,3":
                    ErrorTypeNew = "2";
                    break;
                case "1,4":
                    ErrorTypeNew = "4";
                    break;
                case "2,3,4":
                    ErrorTypeNew = "12";
                    break;
                case "2,3":
                    ErrorTypeNew = "15";
                    break;
                case "2,4":
                    ErrorTypeNew = "16";
                    break;
                case "2":
                    ErrorTypeNew = "17";
                    break;
                case "3,4":
                    ErrorTypeNew = "3";
                    break;
                case "3":
                    ErrorTypeNew = "6";
                    break;
                case "4":
                    ErrorTypeNew = "7";
                    break;
                case "18":
                    ErrorTypeNew = "18";
                    break;
                case "1,2,4":
                    ErrorTypeNew = "13";
                    break;
            }
            // The result is the combined code, a '~', and how many codes were listed. For example,
            // "1,3," gives "2~2", and an unmatched "8" gives "~1".
            return ErrorTypeNew + "~" + ErrorType.Split(',').Length;
        }

        /// <summary>
        /// 将数值进行小数处理
        /// </summary>
        /// <param name="Value">数值</param>
        /// <param name="XiaoShuCount">保留小数位数</param>
        /// <returns></returns>
        public static string FormatXiaoShuCount(object Value, int XiaoShuCount)
        {
            string ValueStr = Value.ToString();

            // A decimal with places requested goes through a custom format such as "0.00", so the
            // text always contains a point and is rounded again below.
            if (Value is decimal && XiaoShuCount > 0)
            {
                string strFormat = "0.";
                for (int i = 0; i < XiaoShuCount; i++)
                {
                    strFormat += "0";
                }
                decimal dec = (decimal)Value;
                ValueStr = dec.ToString(strFormat);
            }

            if (ValueStr == "")
                return "";

            // Text with a point, or any value when zero places are wanted, is parsed and rounded
            // half away from zero. For example, "3.14159" with 2 places gives "3.14", and 2.5 with
            // 0 places gives "3".
            if (ValueStr.IndexOf('.') != -1 || XiaoShuCount == 0)
            {
                ValueStr = Convert.ToString(Math.Round(ToDecimalNew(ValueStr, 0), XiaoShuCount,MidpointRounding.AwayFromZero));
            }
            else
            {
                if (ValueStr != "")
                {
                    // Whole numbers only get zeros appended, so 5 with 2 places becomes "5.00".
                    ValueStr += ".";
                    for (int i = 0; i < XiaoShuCount; i++)
                    {
                        ValueStr += "0";
                    }
                }
                else
                {
                    ValueStr += "0.";
                    for (int i = 0; i < XiaoShuCount; i++)
                    {
                        ValueStr += "0";
                    }
                }
            }
            return ValueStr;
        }

        public static string FormatSpecialStr(string StrValue)
        {
            // When the flag is off, tabs, line breaks and ASCII and full-width spaces are removed.
            // ASCII comma, period, question mark and parentheses become full-width, while
            // full-width colon and percent become ASCII. Null or empty input gives "".
            if (m_isSpecialStr)
            {
                return StrValue;
            }
            else if (!string.IsNullOrEmpty(StrValue))
                return StrValue.Replace("\t", "").Replace("\r", "").Replace("\n", "").Replace(",", "，").Replace(".", "。").Replace("：", ":").Replace("?", "？").Replace("(", "（").Replace(")", "）").Replace(" ", "").Replace("　", "").Replace("％", "%").Trim();
            else
                return "";
        }

        public static bool IsDBNullOrEmpty(object value)
        {
            // Returns true only when the value is neither DBNull nor renders as an empty string.
            if (Convert.IsDBNull(value))
            {
                return false;
            }
            else if (string.IsNullOrEmpty(value.ToString()))
            {
                return false;
            }
            return true;
        }

        public static string GetQuantity(string StrValue)
        {
            double dec = 0;

            // Going through double drops trailing zeros, so "2.500" becomes "2.5"; text that does
            // not parse is returned as given.
            if (double.TryParse(StrValue, out dec))
                return dec.ToString();
            else
                return StrValue;
        }

        #region ToDecimal(异常使用指定值替换)
        /// <summary>
        /// 将数据准换为Decimal(如果发生异常则使用指定值替换)
        /// </summary>
        /// <param name="str"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static decimal ToDecimalNew(object str, decimal defaultValue)
        {
            if (str == null)
                return defaultValue;
            if (str.ToString() == "")
                return defaultValue;

            decimal d;
            d = new decimal();
            // The first parse uses the default number style, which rejects exponents. Text
            // containing an e is retried with Float style, so "1.5E3" gives 1500; anything else
            // falls back to defaultValue.
            if (!decimal.TryParse(str.ToString(), out d))
            {
                if (str.ToString().ToLower().Contains("e"))
                {
                    //科学计数法转decimal
                    if (!decimal.TryParse(str.ToString(), System.Globalization.NumberStyles.Float, null, out d))
                        d = defaultValue;
                }
                else
                    d = defaultValue;
            }
            return d;
        }
        #endregion

        public static void setSpecialStr(bool isSpecialStr)
        {
            m_isSpecialStr = isSpecialStr;
        }

    }
}
