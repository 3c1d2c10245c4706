/*
 * Evaluates a formula written as text and returns its result as text. Evaluate runs three stages
 * in order: InfixToPostfix splits the text into tokens and reorders them with an operator stack,
 * PostfixToExpressionTree builds a BinaryNode tree, and EvaluateExpressionTree walks it. Calls to
 * Floor, Ceiling, Round, Max, Min and Remainder are worked out during tokenizing, each argument
 * through a recursive Evaluate, so they reach the tree as plain numbers. Every value travels as
 * text in a Token; numbers are parsed as float with the invariant culture, and comparisons and
 * logic give "1" or "0". A failure in any stage shows a message box and is rethrown as
 * InvalidExpressionException.
 */
using System;
using System.Collections;
using System.Globalization;

namespace Raltato
{
	/// <summary>
	/// Every member is static and holds no state, so concurrent Evaluate calls share only the
	/// ValidOperators table.
	/// </summary>
	public class clsExpression
	{
		// valid operator tokens
        public static string[] ValidOperators = new string[] {"+","-","/","*","=","==","EQ","^","%","MOD","<","LT",">","GT","LE","<=","GE",">=","NEQ","NE","!=","NOT","!","AND","&","OR","|"};

        // precedence levels of operators
        private static int Priority(string st) 
        {
            // Upper-casing lets word operators match in any case, so "and" ranks like "AND". NOT
            // and "!" fall to the default 0 together with the comparisons.
            switch (st.ToUpper()) 
            {
                case "^":
                    // Comparison operators fall to 0; AND binds looser than them and OR loosest,
                    // so "1=1 AND 2=2" compares first.
                    return 3;
                case "*":
                case "/":
                case "%":
                case "MOD":
                    return 2;
                case "+":
                case "-":
                    return 1;
                case "AND":
                case "&":
                    return -1;
                case "OR":
                case "|":
                    return -2;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Called with position just after a function name. Returns each argument already evaluated
        /// to text, and leaves position one past the closing bracket so the caller resumes there:
        /// for "Max(1, 2+3)*2" it returns "1" and "5" and stops on "*".
        /// </summary>
        private static ArrayList ParseParameters(string infix, ref int position)
        {
            ArrayList Parameters = new ArrayList();

            // move forward to the next non-space character
            while(position < infix.Length && Char.IsWhiteSpace(infix,position))
            {
                position++;
            }

            // ensure the next expression is a '('
            if(position == infix.Length || infix[position] != '(')
            {
                // A function name not followed by a bracket, as in "Floor 2", fails here.
                throw new InvalidExpressionException("Error evaluating function. Opening bracket expected.");
            }

            // Starts at 1 because the opening bracket has already been consumed. Nested brackets
            // are counted and kept, so "Max(1,(2))" passes "(2)" as text to Evaluate.
            int BracketCount = 1;
            position++;

            string Param = "";
            string ParameterValue;

            // The loop ends once the call's own closing bracket brings the count to zero, or at
            // the end of the text.
            while(position < infix.Length && BracketCount > 0)
            {
                // Quotes are not tracked here, so a comma or bracket inside quoted text still
                // splits or nests arguments.
                if(infix[position] == '(')
                {
                    BracketCount++;
                    Param += infix[position];
                }
                else if(infix[position] == ')')
                {
                    // The closing bracket that ends the call is not added to the last argument;
                    // inner closing brackets are kept.
                    BracketCount--;
                    if(BracketCount > 0)
                    {
                        Param += infix[position];
                    }
                }
                else if(infix[position] == ',' && BracketCount == 1)
                {
                    // A comma splits arguments only at the call's own depth, so a nested call
                    // keeps its arguments.
                    ParameterValue = Evaluate(Param); 
                    Parameters.Add(ParameterValue);

                    // The argument text is cleared for the next argument; an empty piece, as in
                    // "Max(1,,2)", is evaluated as "" and then fails when parsed as a number.
                    Param = "";
                }
                else
                {
                    Param += infix[position];
                }

                position++;
            }

            if(BracketCount > 0)
            {
                // Reached when the text ends first, as in "Max(1,2".
                throw new InvalidExpressionException("Error evaluating function. Closing bracket expected.");
            }

            // The last argument is evaluated unless the list is empty, so "Max()" yields zero
            // arguments.
            if(Parameters.Count > 0 || Param.Trim() != "")
            {
                ParameterValue = Evaluate(Param);
                Parameters.Add(ParameterValue);
            }

            return Parameters;

        }

	    // converts an infix mathematical expression to
        // an ArrayList of postfix tokens
        private static ArrayList InfixToPostfix(string infix) 
        {
            // The try covers nested Evaluate calls and float.Parse too, so any failure while
            // tokenizing shows its full exception text and then becomes
            // InvalidExpressionException.
            try
            {
                // load the infix string into an ArrayList structure as tokens

                Stack OperatorStack = new Stack();

                // Tokens is the output in postfix order; OperatorStack holds operator text and "("
                // markers waiting to be emitted.
                ArrayList Tokens = new ArrayList();
                                     
                Token token;

                string operatorValue;

                int i = 0;
                // Each branch moves i itself. The operator branch can leave i unchanged so that
                // the same operator is read again.
                while(i < infix.Length) 
                {

                    if(Char.IsWhiteSpace(infix, i))
                    {
                        // skip all spaces
                        i++;
                    }    
                    else if(Char.IsDigit(infix,i) || infix[i] == '.')
                    {
                        // Digits and dots are gathered without checks, so ".5" is a valid number,
                        // while "1.2.3" becomes one token that fails later in float.Parse.
                        token = new Token();
                        token.Type = Token.TokenTypes.Number;
                        
                        for(; i<infix.Length && (Char.IsDigit(infix,i) || infix[i]=='.'); i++) 
                        {
                            token.Value += infix[i];
                        }

                        Tokens.Add(token);
                    }
                    else if(infix[i] == '\'' || infix[i] == '"')
                    {
                        // string
                        token = new Token();
                        // The closing quote must match the opening one and there is no escape, so
                        // text cannot hold its own quote character. An unclosed quote runs to the
                        // end of the formula.
                        token.Type = Token.TokenTypes.String;

                        int j = i+1;
                        while(j<infix.Length && infix[j]!=infix[i])
                        {
                            token.Value += infix[j];
                            j++;
                        }
                        Tokens.Add(token);

                        // j sits on the closing quote, so j+1 skips it; for an unclosed quote this
                        // puts i past the end and ends the loop.
                        i = j+1;
                    }
                    else if(infix[i] == '(')
                    {
                        // Only grouping brackets get here, because a function's bracket is
                        // consumed by ParseParameters.
                        OperatorStack.Push("(");
                        i++;
                    }
                    else if(infix[i] == ')') 
                    {
                        // Emits operators until the matching "(" marker, which is dropped. A ")"
                        // with no "(" pops an empty Stack, which throws InvalidOperationException,
                        // and the catch below converts it.
                        string value = (string)OperatorStack.Pop();
                                
                        while(value != "(") 
                        {
                            token = new Token();
                            token.Type = Token.TokenTypes.Operator;
                            token.Value = value;
                            Tokens.Add(token);
                            value = (string)OperatorStack.Pop();
                        }
                        i++;
                    }
                    else 
                    {
                        token = new Token();
                        // Starts as Empty; it becomes an Operator or a Number below, or is dropped
                        // if the text is neither.
                        token.Type = Token.TokenTypes.Empty;

                        int j=i;
                        // An operator or name runs until a digit, whitespace, bracket, quote, dot or
                        // a change between letters and symbols. "1+Floor(2)" is read as "1", "+"
                        // and "Floor", and a leading "-5" gives the operator "-" followed by 5.
                        for(; j < infix.Length && !Char.IsDigit(infix, j) && !Char.IsWhiteSpace(infix, j) && infix[j]!='(' && infix[j]!=')' && infix[j]!='\'' && infix[j]!='"' && infix[j]!='.' && Char.IsLetter(infix, j) == Char.IsLetter(infix, i); j++) 
                        {
                            token.Value += infix[j];
                        }
                                
                        // check for valid operators. otherwise ignore
                        bool operatorFound = false;
                        // The comparison upper-cases the token, so "mod" and "Or" are accepted.
                        foreach(String op in ValidOperators) 
                        { 
                            if(token.Value.ToUpper() == op) 
                            {
                                operatorFound = true;
                            }
                        }

                        if(operatorFound) 
                        {
                            token.Type = Token.TokenTypes.Operator;

                            // check for operator precedence

                            if(OperatorStack.Count > 0) 
                            {
                                operatorValue = (string)OperatorStack.Pop();
                                        
                                // Only the single top operator is compared. An open bracket, or
                                // a lower rank, keeps it on the stack under the new operator; on
                                // a tie or higher rank the popped operator goes to output.
                                if(operatorValue == "(" || Priority(token.Value) > Priority(operatorValue)) 
                                {
                                    // The popped operator goes back first, so the new,
                                    // higher-ranked one sits above it and is emitted first.
                                    OperatorStack.Push(operatorValue);
                                    OperatorStack.Push(token.Value);

                                    // i moves past the operator only when it is pushed.
                                    i = j;
                                }
                                else 
                                {                                                                       
                                    // output operator
                                    token.Value = operatorValue;
                                    // i is not moved, so the loop reads the same operator again
                                    // and compares it with the next stack entry, until it can be
                                    // pushed. For "2*3+4", "+" pops "*" to output, then is pushed
                                    // on the empty stack, giving 2 3 * 4 +. With ties popping,
                                    // "2^3^2" gives (2^3)^2 = 64.
                                    Tokens.Add(token);
                                }
                                   
                            }
                            else
                            {
                                // With an empty stack there is nothing to compare, so the operator
                                // is pushed at once.
                                OperatorStack.Push(token.Value);

                                i = j;
                            }
                        }
                        else
                        {
                            // i moves past the name before ParseParameters, so its search for "("
                            // starts after the name.
                            i = j;

                            // check for functions
                            switch(token.Value)
                            {
                                case "Floor":
                                    ArrayList Parameters = ParseParameters(infix, ref i); 
                                    // must be only one parameter
                                    if(Parameters.Count != 1)
                                    {
                                        throw new InvalidExpressionException("Floor function requires 1 parameter.");    
                                    }

                                    token.Type = Token.TokenTypes.Number;
                                    // Rounds down, so Floor(-1.5) gives "-2".
                                    token.Value = Math.Floor(float.Parse((string)Parameters[0], CultureInfo.InvariantCulture)).ToString(CultureInfo.InvariantCulture);
                                    Tokens.Add(token);

                                    break;

                                case "Ceiling":
                                    Parameters = ParseParameters(infix, ref i);
                                    // must be only one parameter
                                    if(Parameters.Count != 1)
                                    {
                                        throw new InvalidExpressionException("Ceiling function requires 1 parameter.");
                                    }
                                    token.Type = Token.TokenTypes.Number;
                                    // Rounds up, so Ceiling(1.2) gives "2" and Ceiling(-1.2) gives
                                    // "-1".
                                    token.Value = Math.Ceiling(float.Parse((string)Parameters[0], CultureInfo.InvariantCulture)).ToString(CultureInfo.InvariantCulture);
                                    Tokens.Add(token);

                                    break;

                                case "Round":
                                    Parameters = ParseParameters(infix, ref i);
                                    // must be only one parameter
                                    if(Parameters.Count != 1)
                                    {
                                        throw new InvalidExpressionException("Round function requires 1 parameter.");
                                    }

                                    token.Type = Token.TokenTypes.Number;
                                    // Math.Round rounds a midpoint to the even neighbour by
                                    // default, so Round(2.5) gives "2" and Round(3.5) gives "4".
                                    token.Value = Math.Round(float.Parse((string)Parameters[0], CultureInfo.InvariantCulture)).ToString(CultureInfo.InvariantCulture);
                                    Tokens.Add(token);

                                    break;

                                case "Max":
                                    Parameters = ParseParameters(infix, ref i);
                                    // must be at least one parameter
                                    if(Parameters.Count < 1)
                                    {
                                        throw new InvalidExpressionException("Max function requires at least 1 parameter.");
                                    }

                                    // Arguments come back as text, so a quoted argument fails
                                    // float.Parse and ends as InvalidExpressionException.
                                    float max = float.Parse((string)Parameters[0], CultureInfo.InvariantCulture);
                                    for(int x=1; x<Parameters.Count; x++)
                                    {
                                        if(float.Parse((string)Parameters[x], CultureInfo.InvariantCulture) > max)
                                        {
                                            max = float.Parse((string)Parameters[x], CultureInfo.InvariantCulture);
                                        }
                                    }

                                    token.Type = Token.TokenTypes.Number;
                                    token.Value = max.ToString(CultureInfo.InvariantCulture);
                                    Tokens.Add(token);
                                    break;

                                case "Min":
                                    Parameters = ParseParameters(infix, ref i);
                                    // must be at least one parameter
                                    if(Parameters.Count < 1)
                                    {
                                        throw new InvalidExpressionException("Min function requires at least 1 parameter.");
                                    }

                                    // Works like Max with the comparison reversed: Min(4, -2, 7)
                                    // gives "-2".
                                    float min = float.Parse((string)Parameters[0], CultureInfo.InvariantCulture);
                                    for(int x=1; x<Parameters.Count; x++)
                                    {
                                        if(float.Parse((string)Parameters[x], CultureInfo.InvariantCulture) < min)
                                        {
                                            min = float.Parse((string)Parameters[x], CultureInfo.InvariantCulture);
                                        }
                                    }

                                    token.Type = Token.TokenTypes.Number;
                                    token.Value = min.ToString(CultureInfo.InvariantCulture);
                                    Tokens.Add(token);
                                    break;

                                case "Remainder":
                                    Parameters = ParseParameters(infix, ref i);
                                    // must be two parameters
                                    if(Parameters.Count != 2)
                                    {
                                        throw new InvalidExpressionException("Remainder function requires 2 parameters.");
                                    }

                                    // Values go through float before decimal. decimal.Remainder
                                    // takes the sign of the dividend, so Remainder(-7, 3) gives
                                    // "-1"; a zero divisor throws DivideByZeroException, which the
                                    // catch converts.
                                    decimal dividend = new decimal(float.Parse((string)Parameters[0], CultureInfo.InvariantCulture));
                                    decimal divisor = new decimal(float.Parse((string)Parameters[1], CultureInfo.InvariantCulture));
                                    token.Type = Token.TokenTypes.Number;
                                    token.Value = decimal.Remainder(dividend, divisor).ToString(CultureInfo.InvariantCulture);
                                    Tokens.Add(token);
                                    break;
                            }
                        }
                    }
                }

                // pop off the rest of the operators to the output list
                while(OperatorStack.Count > 0) 
                {
                    // Whatever is left is emitted from the top down, so the most recently pushed
                    // operator comes first. An unclosed "(" marker is emitted here as well.
                    string value = (string)OperatorStack.Pop();
                    Token operatorToken = new Token();
                    operatorToken.Type = Token.TokenTypes.Operator;
                    operatorToken.Value = value;
                    Tokens.Add(operatorToken);
                }

                // return the postfix notation
                return Tokens;
            }
            catch(Exception err)
            {
                // The caller receives only the fixed message below; the detail is shown in the
                // message box.
                System.Windows.Forms.MessageBox.Show(err.ToString());
                throw new InvalidExpressionException( "Could not convert infix expression to postfix.");
            }
        }


        /// <summary>
        /// Builds the tree from postfix tokens with a stack of subtrees: an operand pushes a leaf,
        /// and an operator pops its right and then its left operand and pushes itself. "1 2 3 * +"
        /// gives + with left 1 and right * (2, 3).
        /// </summary>
        private static BinaryNode PostfixToExpressionTree(ArrayList postfix) 
        {
            try
            {
                Stack tempTree = new Stack();

                foreach(Token currentToken in postfix) 
                {
                    if(currentToken.Type == Token.TokenTypes.Operator) 
                    {
                        BinaryNode tmpRoot = new BinaryNode(currentToken);

                        // A missing operand becomes the number "0", which is how a leading minus
                        // works: "-5" arrives as 5 followed by "-" and evaluates as 0 - 5 = -5.
                        if(tempTree.Count == 0) // missing operand
                        {
                            Token PlaceHolder = new Token();
                            PlaceHolder.Type = Token.TokenTypes.Number;
                            PlaceHolder.Value = "0";
                            tmpRoot.Right = new BinaryNode(PlaceHolder);
                        }
                        else
                        {
                            // The right operand is popped first because it was pushed last.
                            tmpRoot.Right = (BinaryNode)tempTree.Pop();
                        }
            
                        if(tempTree.Count == 0) // missing operand
                        {

                            Token PlaceHolder = new Token();
                            PlaceHolder.Type = Token.TokenTypes.Number;
                            PlaceHolder.Value = "0";
                            tmpRoot.Left = new BinaryNode(PlaceHolder);
                        }
                        else
                        {
                            tmpRoot.Left = (BinaryNode)tempTree.Pop();
                        }
            
                        tempTree.Push(tmpRoot);
                    }
                    else 
                    {
                        BinaryNode tmpNode = new BinaryNode(currentToken);
                        tempTree.Push(tmpNode);             
                    }
                }

                // return the pointer to the root
                if(tempTree.Count > 0)
                {
                    // Only the top subtree is returned and any others left on the stack are
                    // dropped, so "1 2" evaluates to "2".
                    return((BinaryNode)tempTree.Pop());
                }
                else
                {
                    // An empty formula gives a single Empty token, so Evaluate("") returns "".
                    return new BinaryNode( new Token() );
                }
            }
            catch(Exception err)
            {
                System.Windows.Forms.MessageBox.Show(err.ToString());
                throw new InvalidExpressionException( "Could not create expression tree.");
            }

        }

        /// <summary>
        /// Works post-order: both children are evaluated before the operator is applied, and a leaf
        /// is returned as it is. Numeric operators need two Number operands; otherwise most of them
        /// give an Empty result with text "".
        /// </summary>
        private static Token EvaluateExpressionTree(BinaryNode tree) 
        {
            try
            {
                // default to empty
                Token Result = new Token();
                Result.Type = Token.TokenTypes.Empty;
        
                if(tree != null) 
                {  
                    // if operator, evaulate left and right node
                    if(tree.Value.Type == Token.TokenTypes.Operator) 
                    {
                        Token leftValue = EvaluateExpressionTree(tree.Left);
                        Token rightValue = EvaluateExpressionTree(tree.Right);
            
                        switch(tree.Value.Value.ToUpper()) 
                        {
                            case "+":
                                if(leftValue.Type == Token.TokenTypes.Number && rightValue.Type == Token.TokenTypes.Number)
                                {
                                    Result.Type = Token.TokenTypes.Number;
                                    // Two numbers are added as floats; with any other pair the
                                    // texts are joined, so "'Total: ' + 5" gives the String
                                    // "Total: 5".
                                    Result.Value = System.Convert.ToString( float.Parse(leftValue.Value, CultureInfo.InvariantCulture) + float.Parse(rightValue.Value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture );
                                }
                                else
                                {
                                    Result.Type = Token.TokenTypes.String;
                                    Result.Value = leftValue.Value + rightValue.Value;
                                }
                                break;
                
                            case "-":
                                if(leftValue.Type == Token.TokenTypes.Number && rightValue.Type == Token.TokenTypes.Number)
                                {
                                    Result.Type = Token.TokenTypes.Number;
                                    Result.Value = System.Convert.ToString( float.Parse(leftValue.Value, CultureInfo.InvariantCulture) - float.Parse(rightValue.Value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture );
                                }
                                else
                                {
                                    // A non-numeric pair gives Empty with its default "" text.
                                    Result.Type = Token.TokenTypes.Empty;
                                }
                                break;
                            case "*":
                                if(leftValue.Type == Token.TokenTypes.Number && rightValue.Type == Token.TokenTypes.Number)
                                {
                                    Result.Type = Token.TokenTypes.Number;
                                    Result.Value = System.Convert.ToString( float.Parse(leftValue.Value, CultureInfo.InvariantCulture) * float.Parse(rightValue.Value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture );
                                }
                                else
                                {
                                    Result.Type = Token.TokenTypes.Empty;
                                }
                                break;
                            case "/":
                                if(leftValue.Type == Token.TokenTypes.Number && rightValue.Type == Token.TokenTypes.Number)
                                {
                                    Result.Type = Token.TokenTypes.Number;
                                    // Float division does not throw, so "1/0" gives "Infinity" and
                                    // "0/0" gives "NaN".
                                    Result.Value = System.Convert.ToString( float.Parse(leftValue.Value, CultureInfo.InvariantCulture) / float.Parse(rightValue.Value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture );
                                }
                                else
                                {
                                    Result.Type = Token.TokenTypes.Empty;
                                }
                                break;
                            case "^":
                                if(leftValue.Type == Token.TokenTypes.Number && rightValue.Type == Token.TokenTypes.Number)
                                {
                                    Result.Type = Token.TokenTypes.Number;
                                    // Uses double instead of float: "2^10" gives "1024".
                                    Result.Value = System.Convert.ToString(System.Math.Pow(double.Parse(leftValue.Value, CultureInfo.InvariantCulture), double.Parse(rightValue.Value, CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
                                }
                                else
                                {
                                    Result.Type = Token.TokenTypes.Empty;
                                }
                                break;
                            case "=":
                            case "==":
                            case "EQ":
                                Result.Type = Token.TokenTypes.Number;
                                // Two numbers compare by value, so 1 = 1.0 gives "1"; anything else
                                // compares as text.
                                if(leftValue.Type == Token.TokenTypes.Number && rightValue.Type == Token.TokenTypes.Number ? float.Parse(leftValue.Value, CultureInfo.InvariantCulture) == float.Parse(rightValue.Value, CultureInfo.InvariantCulture) : leftValue.Value == rightValue.Value)
                                {
                                    Result.Value = "1";
                                }
                                else
                                {
                                    Result.Value = "0";
                                }
                                break;
                            case "!=":
                            case "NEQ":
                            case "NE":
                                Result.Type = Token.TokenTypes.Number;
                                // Follows the same number-or-text rule as "=".
                                if(leftValue.Type == Token.TokenTypes.Number && rightValue.Type == Token.TokenTypes.Number ? float.Parse(leftValue.Value, CultureInfo.InvariantCulture) != float.Parse(rightValue.Value, CultureInfo.InvariantCulture) : leftValue.Value != rightValue.Value)
                                {
                                    Result.Value = "1";
                                }
                                else
                                {
                                    Result.Value = "0";
                                }
                                break;
                            case "<":
                            case "LT":
                                Result.Type = Token.TokenTypes.Number;
                                if(leftValue.Type == Token.TokenTypes.Number && rightValue.Type == Token.TokenTypes.Number)
                                {
                                    if(float.Parse(leftValue.Value, CultureInfo.InvariantCulture) < float.Parse(rightValue.Value, CultureInfo.InvariantCulture))
                                    {
                                        Result.Value = "1";
                                    }
                                    else
                                    {
                                        Result.Value = "0";
                                    }
                                }
                                else
                                {
                                    // If either side is not a number, the texts are compared with
                                    // String.Compare, which is case-sensitive and uses the current
                                    // culture. So "'10' < 9" compares "10" with "9" as text and
                                    // gives "1".
                                    if(String.Compare(leftValue.Value,rightValue.Value) < 0)
                                    {
                                        Result.Value = "1";
                                    }
                                    else
                                    {
                                        Result.Value = "0";
                                    }
                                }
                                break;
                            case ">":
                            case "GT":
                                Result.Type = Token.TokenTypes.Number;
                                if(leftValue.Type == Token.TokenTypes.Number && rightValue.Type == Token.TokenTypes.Number)
                                {
                                    if(float.Parse(leftValue.Value, CultureInfo.InvariantCulture) > float.Parse(rightValue.Value, CultureInfo.InvariantCulture))
                                    {
                                        Result.Value = "1";
                                    }
                                    else
                                    {
                                        Result.Value = "0";
                                    }
                                }
                                else
                                {
                                    if(String.Compare(leftValue.Value,rightValue.Value) > 0)
                                    {
                                        Result.Value = "1";
                                    }
                                    else
                                    {
                                        Result.Value = "0";
                                    }
                                }
                                break;
                            case "<=":
                            case "LE":
                                Result.Type = Token.TokenTypes.Number;
                                if(leftValue.Type == Token.TokenTypes.Number && rightValue.Type == Token.TokenTypes.Number)
                                {
                                    if(float.Parse(leftValue.Value, CultureInfo.InvariantCulture) <= float.Parse(rightValue.Value, CultureInfo.InvariantCulture))
                                    {
                                        Result.Value = "1";
                                    }
                                    else
                                    {
                                        Result.Value = "0";
                                    }
                                }
                                else
                                {
                                    if(String.Compare(leftValue.Value,rightValue.Value) <= 0)
                                    {
                                        Result.Value = "1";
                                    }
                                    else
                                    {
                                        Result.Value = "0";
                                    }
                                }
                                break;
                            case ">=":
                            case "GE":
                                Result.Type = Token.TokenTypes.Number;
                                if(leftValue.Type == Token.TokenTypes.Number && rightValue.Type == Token.TokenTypes.Number)
                                {
                                    if(float.Parse(leftValue.Value, CultureInfo.InvariantCulture) >= float.Parse(rightValue.Value, CultureInfo.InvariantCulture))
                                    {
                                        Result.Value = "1";
                                    }
                                    else
                                    {
                                        Result.Value = "0";
                                    }
                                }
                                else
                                {
                                    if(String.Compare(leftValue.Value,rightValue.Value) >= 0)
                                    {
                                        Result.Value = "1";
                                    }
                                    else
                                    {
                                        Result.Value = "0";
                                    }
                                }
                                break;
                            case "&":
                            case "AND":
                                Result.Type = Token.TokenTypes.Number;
                                // Only the text "0" is false. An empty result, such as a failed
                                // subtraction, counts as true here.
                                if(leftValue.Value!="0" && rightValue.Value!="0")
                                {
                                    Result.Value = "1";
                                }
                                else
                                {
                                    Result.Value = "0";
                                }
                                break;
                            case "|":
                            case "OR":
                                Result.Type = Token.TokenTypes.Number;
                                // As with AND, only the text "0" counts as false.
                                if(leftValue.Value!="0" || rightValue.Value!="0")
                                {
                                    Result.Value = "1";
                                }
                                else
                                {
                                    Result.Value = "0";
                                }
                                break;
                            case "%":
                            case "MOD":
                                if(leftValue.Type == Token.TokenTypes.Number && rightValue.Type == Token.TokenTypes.Number)
                                {
                                    Result.Type = Token.TokenTypes.Number;
                                    // Float remainder takes the sign of the dividend: -7 % 3 gives
                                    // "-1", and x % 0 gives "NaN".
                                    Result.Value = System.Convert.ToString( float.Parse(leftValue.Value, CultureInfo.InvariantCulture) % float.Parse(rightValue.Value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture );
                                }
                                else
                                {
                                    Result.Type = Token.TokenTypes.Empty;
                                }
                                break;
                            case "!":
                            case "NOT":
                                // The missing left-hand operand is the placeholder "0"; only the
                                // right-hand one is negated.
                                Result.Type = Token.TokenTypes.Number;
                                if(rightValue.Value=="0")
                                {
                                    Result.Value = "1";
                                }
                                else
                                {
                                    Result.Value = "0";
                                }
                                break;
                            default:
                                Result.Type = Token.TokenTypes.Number;
                                Result.Value = tree.Value.Value;
                                break;

                        }
                    }
                    else
                    {
                        Result = tree.Value;
                    }
                }

                return(Result);
            }
            catch(Exception err)
            {
                // Each recursion level has this catch, so a failure deep in the tree shows one
                // message box per level on its way out.
                System.Windows.Forms.MessageBox.Show(err.ToString());
                throw new InvalidExpressionException("Could not evaluate expression.");
            }
        }

        /// <summary>
        /// The public entry point, also called recursively by ParseParameters for each function
        /// argument. It returns only the text of the result and drops its type, so "1=1" gives "1"
        /// and a failed subtraction gives "".
        /// </summary>
        public static String Evaluate(String infix) 
        {    
            try
            {
                ArrayList postfixList = InfixToPostfix(infix);
                BinaryNode root = PostfixToExpressionTree(postfixList);
                Token result = EvaluateExpressionTree(root);
    
                return(result.Value);
            }
            catch(InvalidExpressionException err)
            {
                // Every stage converts its own failures, so InvalidExpressionException is the
                // exception that reaches callers.
                throw err;
            }
        }

	}

    /// <summary>
    /// Operator nodes always get both children, with a "0" placeholder where an operand is missing;
    /// operand nodes keep both children null.
    /// </summary>
    class BinaryNode 
    {
        public Token Value; // operand or operator value
        public BinaryNode Left;  // left node
        public BinaryNode Right; // right node
        
        public BinaryNode(Token token) 
        {
            Value = token;
            Left = null;
            Right = null;
        }

        /// <summary>
        /// Dumps the subtree recursively, e.g. "Operator:+ Left-&gt;Number:1 Right-&gt;Number:2".
        /// </summary>
        public string ToString()
        {
            string str = Value.Type.ToString() + ":" + Value.Value;

            if(Left != null)
            {
                str += " Left->" + Left.ToString();
            }
            if(Right != null)
            {
                str += " Right->" + Right.ToString();
            }

            return str;
        }
    }

    /// <summary>
    /// Pairs a value, always held as text including numbers, with the kind that tells the evaluator
    /// whether to parse it.
    /// </summary>
    class Token
    {
        public TokenTypes Type;
        public string Value;       // the operator or number

        public enum TokenTypes {Number, String, Operator, Variable, Empty};

        /// <summary>
        /// The defaults mean a token that collects no characters still has text "" and type Empty,
        /// which is what Evaluate returns for an empty formula.
        /// </summary>
        public Token()
        {
            Type = TokenTypes.Empty;
            Value = "";
        }
    }

    /// <summary>
    /// Carries only a message; it is the single exception type that Evaluate lets through.
    /// </summary>
    public class InvalidExpressionException : Exception
    {
        public InvalidExpressionException(string Message) : base(Message)
        {
        }
    }
}
