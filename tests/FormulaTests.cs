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
        public void EvaluateKeepsPrecedenceOrderBracketsAndOperators(string formula, string expected)
        {
            Assert.Equal(expected, clsExpression.Evaluate(formula));
        }
    }
}
