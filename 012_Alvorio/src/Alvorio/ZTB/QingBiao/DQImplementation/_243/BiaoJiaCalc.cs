/*
 * Evaluates a price formula by recursive descent over the formula with its spaces removed.
 * GetValue resets the shared expr/pos cursor and starts at ParseSum. ParseSum handles + and -,
 * ParseProduct handles * and /, and ParseFactor handles signs, parentheses and number literals.
 * Each level calls the next one down, so * and / bind tighter than + and -. Any text left unread
 * after the top-level sum raises FormatException.
 */
using System;
using System.Globalization;

namespace Alvorio.ZTB.QingBiao.DQImplementation._243
{
    /// <summary>
    /// 报价公式计算：数字、+ - * /、括号和正负号；无法计算的公式抛出异常
    /// </summary>
    public class BiaoJiaCalc
    {
        /// <summary>
        /// expr and pos are shared by all the parse methods, so one instance can evaluate only one
        /// formula at a time.
        /// </summary>
        private string expr;
        private int pos;

        public object GetValue(string formula)
        {
            expr = formula.Replace(" ", "");
            pos = 0;
            double value = ParseSum();
            // The parse stops at the first character no level accepts. For example, "2)3" parses 2
            // and stops at ')', so pos 1 is not 3 and the call throws.
            if (pos != expr.Length)
            {
                throw new FormatException("公式无法计算：" + formula);
            }
            return value;
        }

        private double ParseSum()
        {
            double value = ParseProduct();
            while (pos < expr.Length && (expr[pos] == '+' || expr[pos] == '-'))
            {
                // The operator is consumed before the right operand is parsed, and terms fold left
                // to right: "8-3-2" gives (8-3)-2 = 3.
                value = expr[pos++] == '+' ? value + ParseProduct() : value - ParseProduct();
            }
            return value;
        }

        private double ParseProduct()
        {
            double value = ParseFactor();
            while (pos < expr.Length && (expr[pos] == '*' || expr[pos] == '/'))
            {
                // This is double arithmetic, so dividing by zero yields Infinity or NaN rather
                // than an exception.
                value = expr[pos++] == '*' ? value * ParseFactor() : value / ParseFactor();
            }
            return value;
        }

        private double ParseFactor()
        {
            if (pos < expr.Length && (expr[pos] == '-' || expr[pos] == '+'))
            {
                // Signs recurse, so they can stack: "--3" gives 3 and "-(2+1)" gives -3.
                return expr[pos++] == '-' ? -ParseFactor() : ParseFactor();
            }
            if (pos < expr.Length && expr[pos] == '(')
            {
                pos++;
                double value = ParseSum();
                if (pos >= expr.Length || expr[pos] != ')')
                {
                    throw new FormatException("括号不匹配：" + expr);
                }
                pos++;
                return value;
            }
            int start = pos;
            while (pos < expr.Length && (char.IsDigit(expr[pos]) || expr[pos] == '.'))
            {
                pos++;
            }
            // When no digits were read, as with an empty formula or "*2", the substring is empty
            // and double.Parse throws FormatException. Text such as "1.2.3" throws the same way.
            return double.Parse(expr.Substring(start, pos - start), NumberStyles.Float, CultureInfo.InvariantCulture);
        }
    }
}
