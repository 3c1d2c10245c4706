/*
 * Checks clsExpression.Evaluate, which takes a formula string and returns its result as a string,
 * with true comparisons given as 1 and false ones as 0. The cases cover operator precedence,
 * left-to-right order, brackets, word and symbol operators, nested function arguments, string
 * joining, and the number format under a culture whose decimal separator is a comma.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using Raltato;
using Xunit;

namespace Raltato.Tests
{
    public class FormulaTests
    {
        [Theory]
        [InlineData("0-3+5", "2")]
        [InlineData("2*3+4", "10")]
        [InlineData("1+2-3", "0")]
        [InlineData("-5+3", "-2")]
        [InlineData("10-2-3", "5")]
        [InlineData("8/4/2", "1")]
        [InlineData("1+2*3", "7")]
        [InlineData("2*3=6", "1")]
        [InlineData("(1+2)*3", "9")]
        [InlineData("(5>3)", "1")]
        [InlineData("10 MOD 3", "1")]
        [InlineData("2+7 MOD 4", "5")]
        [InlineData("10%3", "1")]
        [InlineData("NOT 1", "0")]
        [InlineData("! 0", "1")]
        [InlineData("1=1 AND 2=2", "1")]
        public void EvaluateKeepsPrecedenceOrderBracketsAndOperators(string formula, string expected)
        {
            // "0-3+5" gives 2 and "10-2-3" gives 5, so operators of equal precedence run left to
            // right; "2+7 MOD 4" gives 2+3=5, so MOD binds tighter than +.
            Assert.Equal(expected, clsExpression.Evaluate(formula));
        }

        [Theory]
        [InlineData("Max(1,Min(5,3))", "3")]
        [InlineData("Max((1+2)*3,4)", "9")]
        [InlineData("1+Floor(2.5)", "3")]
        [InlineData("'a'+'b'", "ab")]
        [InlineData("2+.5", "2.5")]
        public void EvaluateReadsNestedArgumentsAndWhatFollowsAnOperator(string formula, string expected)
        {
            // A formula that fails shows its error in a message box: closing it lets the case fail.
            EventHandler close = delegate
            {
                // OpenForms is copied first, because closing a form removes it from that
                // collection while the loop runs.
                foreach (Form f in new ArrayList(Application.OpenForms)) f.Close();
            };
            Application.Idle += close;
            try
            {
                Assert.Equal(expected, clsExpression.Evaluate(formula));
            }
            finally
            {
                // Unhooked so the handler does not close forms opened by other cases.
                Application.Idle -= close;
            }
        }

        [Fact]
        public void EvaluateReadsAndWritesDottedNumbersUnderACommaCulture()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                // Under de-DE, 1.5 is still read with a dot, and 1.5+0.25 is written as 1.75, not
                // 1,75.
                Assert.Equal("1.75", clsExpression.Evaluate("1.5+1/4"));
            }
            finally
            {
                // The culture belongs to the thread, so it is put back for the other cases run on
                // this thread.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
