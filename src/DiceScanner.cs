/*
 * Evaluates dice formulas such as "2*(4d6k3+1)" to a number and logs each roll and arithmetic step
 * in Output. Parse cuts the text at parentheses and solves each innermost group with
 * SolvePriority, then splices the value back into the enclosing text. SolvePriority reduces a flat
 * string in three text-to-text passes: SolveDice rolls d terms and applies k, l and h, SolveMult
 * does * and /, and SolveAdd does + and -. Every pass reads one-character tokens from NextToken
 * and builds numbers digit by digit. The latest roll lives in static fields shared by every
 * instance, and detected failures are reported through ErrorCode.
 */
using System;
using System.Collections.Generic;
using System.Text;

public class DiceScanner
{
    /// <summary>
    /// Sum of the latest roll. The k, l and h steps subtract it from their left value before adding
    /// the kept sum.
    /// </summary>
    private static int _lastDiceRollTotal;
    /// <summary>
    /// Each die of the latest RollMultipleDice or RollFudge call, in roll order until a k, l or h
    /// step sorts it in place. It is static, so every DiceScanner instance shares it and the next
    /// roll anywhere overwrites it.
    /// </summary>
    private static List<int> _lastDiceRoll = new List<int>();
    /// <summary>
    /// A single generator shared by all instances and used for every die.
    /// </summary>
    private static Random rnd = new Random();
    
    /// <summary>
    /// Step log with one line per roll, keep step or arithmetic operation, in evaluation order.
    /// Parse never clears it, so it grows across calls on the same instance.
    /// </summary>
    public StringBuilder Output = new StringBuilder();
    /// <summary>
    /// Set on failure to a ParseErrorCode value and used as an index into ErrorStrings. It stays 0
    /// while nothing fails, and a later pass can overwrite a code set earlier.
    /// </summary>
    public int ErrorCode;
    /// <summary>
    /// Value from the latest SolvePriority whose conversion succeeded. Inner groups also write it,
    /// so after a successful Parse it holds the whole formula's value.
    /// </summary>
    public double FinalResult;
    /// <summary>
    /// The message for code i sits at position i, because callers index this array directly with
    /// ErrorCode.
    /// </summary>
    public string[] ErrorStrings = new[]
        {"None",
         "'*' or '' is used incorrectly!", 
         "Operators have been paired incorrectly!",
         "An operator has no rValue!",
         "A variable is being used incorrectly!",
         "Invalid Character!",
         "The expression contains an invalid variable!",
         "Nesting Error",
         "Invalid Expression",
         "Invalid Operation"};

    /// <summary>
    /// Returns the first index at or after index that is not a space, tab, newline or carriage
    /// return, or input.Length when only such characters remain.
    /// </summary>
    protected int RemoveWhitespace(string input, int index)
    {
        for (; index < input.Length; index++)
        {
            if (" \t\n\r".IndexOf(input[index]) == -1)
                break;
        }
        return index;
    }

    /// <summary>
    /// Gives the same result as NextToken, because NextToken changes no state, so peeking and
    /// reading are the same call.
    /// </summary>
    protected TokenResponse LookAhead(string input, int index)
    {
        return NextToken(input, index);
    }
    /// <summary>
    /// Turns one character into a token and returns the index just past it, so callers find the
    /// token's character at Index - 1. Digits are separate tokens, so callers build multi-digit
    /// numbers one character at a time. At the end of input the result is Token.None with Index
    /// equal to input.Length, which lets callers tell a clean end from an unknown character.
    /// </summary>
    protected TokenResponse NextToken(string input, int index)
    {
        // Remove any leading white space
        index = RemoveWhitespace(input, index);

        // We are at the end, return nothing
        if (index == input.Length)
            return new TokenResponse(Token.None, index, (char)0);

        // Carve off a character
        char chCurrent = input[index];
        index++;

        switch (chCurrent)
        {
            case 'd':
            case 'D':
                return new TokenResponse(Token.Dice, index, chCurrent);
            // z or Z gives Token.Zero, which Parse does not accept, so a formula containing it is
            // rejected.
            case 'Z':
            case 'z':
                return new TokenResponse(Token.Zero, index, chCurrent);
            // SolveDice turns an f after d into 0 sides, and DoOperation rolls 0 sides as fudge
            // dice.
            case 'F':
            case 'f':
                return new TokenResponse(Token.Fudge, index, chCurrent);
            // SolveDice reads % after d as 100 sides.
            case '%':
                return new TokenResponse(Token.Percent, index, chCurrent);
            case 'K':
            case 'k':
                return new TokenResponse(Token.Keep, index, chCurrent);
            case 'L':
            case 'l':
                return new TokenResponse(Token.Lowest, index, chCurrent);
            case 'H':
            case 'h':
                return new TokenResponse(Token.Highest, index, chCurrent);
            case '-':
                return new TokenResponse(Token.Minus, index, chCurrent);
            case '+':
                return new TokenResponse(Token.Plus, index, chCurrent);
            case '*':
            // The letter x in either case also multiplies, so "2x3" is 6.
            case 'x':
            case 'X':
                return new TokenResponse(Token.Multiply, index, chCurrent);
            case '/':
                return new TokenResponse(Token.Divide, index, chCurrent);
            case '(':
                return new TokenResponse(Token.BeginGroup, index, chCurrent);
            case ')':
                return new TokenResponse(Token.EndGroup, index, chCurrent);
            case '0':
            case '1':
            case '2':
            case '3':
            case '4':
            case '5':
            case '6':
            case '7':
            case '8':
            case '9':
                return new TokenResponse(Token.Number, index, chCurrent);
            case '.':
                return new TokenResponse(Token.Decimal, index, chCurrent);
            default:
                // The index is not advanced, so an unknown character stops scanning at that point,
                // where Parse rejects the formula.
                index--;
                return new TokenResponse(Token.None, index, (char)0);
        }
    }

    /// <summary>
    /// With low = 1, as RollDice passes, this is floor(r * high) + 1 for r in [0, 1), which gives 1
    /// to high. For high 6, r = 0.5 gives floor(3) + 1 = 4 and r = 0.99 gives floor(5.94) + 1 = 6.
    /// </summary>
    private int RandomRange(int low, int high)
    {
        //This is to normalize Math.Floor() to work from 1 to N
        return (int) (Math.Floor(rnd.NextDouble() * high - low + 1) + low);
    }

    public int RollDice(int sides)
    {
        return RandomRange(1, sides);
    }

    /// <summary>
    /// Rolls number dice and replaces the shared list and total with them, so a following k, l or h
    /// sees only this roll. A number of zero or less leaves both empty and returns 0.
    /// </summary>
    public int RollMultipleDice(int number, int sides)
    {
        _lastDiceRoll.Clear();
        _lastDiceRollTotal = 0;
        for (int i = 0; i < number; i++ )
        {
            int rolld = RollDice(sides);    
            _lastDiceRoll.Add(rolld);
            _lastDiceRollTotal += rolld;
        }
        return _lastDiceRollTotal;
    }

    /// <summary>
    /// Each fudge die is RollDice(3) - 2, which is -1, 0 or +1, so four dice total between -4 and
    /// 4. It overwrites the shared roll state the same way RollMultipleDice does.
    /// </summary>
    public int RollFudge(int number)
    {
        _lastDiceRoll.Clear();
        _lastDiceRollTotal = 0;
        for (int i = 0; i < number; i++)
        {
            int rollf = RollDice(3) - 2;    
            _lastDiceRoll.Add(rollf);
            _lastDiceRollTotal += rollf;
            
        }
        return _lastDiceRollTotal;
    }
    /// <summary>
    /// Applies one operator, appends a log line to Output and returns the value. For Token.Dice,
    /// left is the die count and right the sides, both floored before rolling. Division by zero,
    /// and any token not handled here, sets InvalidOperation and returns right unchanged.
    /// </summary>
    protected double DoOperation(double left, double right, Token operand)
    {
        double tempValue;
        switch (operand)
        {
            case Token.Dice:
                //A check to catch impossible requests
                if (left == 0)
                    return 0;
                // Positive sides roll ordinary dice. SolveDice passes 0 for f, and any
                // non-positive value lands in the fudge branch.
                if (right > 0)
                {
                    tempValue = RollMultipleDice(Convert.ToInt32(Math.Floor(left)), Convert.ToInt32(Math.Floor(right)));
                    // Logs a line such as "2d6:(3,5)=8": the count and sides as given, then each
                    // die from the shared list.
                    Output.Append(string.Format("{0}d{1}:(", left, right));
                }
                else
                {
                    // In the fudge branch the count is floored and the sides value is ignored.
                    tempValue = RollFudge(Convert.ToInt32(Math.Floor(left)));
                    Output.Append(string.Format("{0} Fudge:(", left));
                }
                //Output the dice
                for(int i = 0; i< _lastDiceRoll.Count;i++)
                {
                    Output.Append(string.Format("{0}", _lastDiceRoll[i])); 
                    if(i < _lastDiceRoll.Count-1)
                        Output.Append(",");
                }
                Output.Append(string.Format(")={0}", tempValue)); 
                Output.Append("\n");
                return tempValue;
            case Token.Plus:
                tempValue = left + right;
                Output.Append(string.Format("Add:{0}+{1}={2}", left, right, tempValue)); 
                Output.Append("\n");
                return tempValue;
            case Token.Minus:
                tempValue = left - right;
                Output.Append(string.Format("Sub:{0}-{1}={2}", left, right, tempValue)); 
                Output.Append("\n");
                return tempValue;
            case Token.Multiply:
                tempValue = left * right;
                Output.Append(string.Format("Mul:{0}x{1}={2}", left, right, tempValue)); 
                Output.Append("\n");
                return tempValue;
            case Token.Divide:
                // A zero divisor logs "undefined" and breaks out to the InvalidOperation code
                // below, which returns 0 as the value.
                if (right == 0)
                {
                    Output.Append(string.Format("Div:{0}/0=undefined!", left)); 
                    Output.Append("\n");
                    break;
                }
                tempValue = left / right;
                Output.Append(string.Format("Div:{0}/{1}={2}", left, right, tempValue)); 
                Output.Append("\n");
                return tempValue;
        }
        ErrorCode = (int)ParseErrorCode.InvalidOperation;
        return right;
    }
    /// <summary>
    /// First pass of SolvePriority. It rolls every dice term, applies k, l and h, and passes the
    /// rest through, so "4d6k3+2" becomes "14+2" when the kept dice sum to 14. The pending operator
    /// is autoOperand, with its operands held as text, and a term is finished only when the next
    /// operator or the end of input arrives. It returns null with OperatorNoRValue when the text
    /// ends without an operand, as in "3+" or "4d", and null with InvalidVariableLocation for empty
    /// input.
    /// </summary>
    protected string SolveDice(string input)
    {
        if (input.Length == 0)
        {
            ErrorCode = (int)ParseErrorCode.InvalidVariableLocation;
            return null;
        }
        
        string operandLeft = string.Empty;
        double lValue;
        string operandRight = string.Empty;
        double rValue;
        // tempValue carries the latest roll or kept sum between tokens. The keep steps rely on it
        // when the count asks for as many dice as were rolled, or more.
        double tempValue = -1;
        // The pending d, k, l or h whose right operand is still being read, or Token.None when
        // nothing is pending.
        Token autoOperand = Token.None;
        // Finished text for SolveMult: reduced terms, plain numbers and the * / + - characters
        // between them.
        string tempString = string.Empty;

        int index = 0;
        TokenResponse response = NextToken(input, index);
        
        // prevToken and prevChar below describe the token being handled now. The next token is
        // read only at next_token.
        Token prevToken = response.Token;
        index = response.Index;

        while (response.Token != Token.None)
        {
            char prevChar = input[index - 1];


                if (index == 0)
                {
                    // Make '-' and '+' handled first
                   if (prevToken == Token.Plus || prevToken == Token.Minus)
                   {
                       operandRight = prevChar.ToString();
                       goto next_token;
                   }
                }

            // If we are entering an operator and we haven't already gotten 
            // a number and we are trying to insert a '+' or '-', treat it
            // as the sign of the number
            if (prevToken == Token.Plus || prevToken == Token.Minus)
            {
                // For example, in "2d-3" the '-' starts the sides as "-", which become -3.
                // DoOperation then rolls two fudge dice, because the sides are not positive.
                if (autoOperand != Token.None && operandRight == string.Empty)
                {
                    operandRight = prevChar.ToString();
                    goto next_token;
                }
            }

            if (prevToken == Token.Number || prevToken == Token.Decimal)
            {
                operandRight += prevChar;
            }
            else if (prevToken == Token.Percent && autoOperand != Token.None && operandRight == string.Empty)
            {
                // Writing % right after d gives 100 sides, so "2d%" rolls 2d100.
                operandRight += "100";
            }
            else if (prevToken == Token.Fudge && autoOperand != Token.None && operandRight == string.Empty)
            {
                // Writing f right after d gives 0 sides, so "4df" rolls four fudge dice.
                operandRight += "0";
            }
            else if (prevToken == Token.Multiply || prevToken == Token.Divide ||
                     prevToken == Token.Plus || prevToken == Token.Minus)
            {
                // An operator finishes the pending term. Its value and the operator go to
                // tempString, and the operands and autoOperand are then cleared.
                if (autoOperand == Token.Dice)
                {
                    // A d with no count rolls one die, so "d20" is 1d20.
                    if (operandLeft == string.Empty)
                        operandLeft = "1";
                    lValue = Convert.ToDouble(operandLeft);
                    rValue = Convert.ToDouble(operandRight);

                    tempValue = DoOperation(lValue, rValue, autoOperand);
                    tempString = tempString + tempValue + prevChar;
                }
                else if (autoOperand == Token.Keep)
                {
                    // operandLeft holds the total from the d step, and the sorted list is summed
                    // over its top rValue dice. Rolls 2,3,5,6 (total 16) with k3 sum the dice at
                    // indices 1 to 3, giving 14.
                    lValue = Convert.ToDouble(operandLeft);
                    rValue = Convert.ToDouble(operandRight);
                    // When the count is not below the number of dice, no sum is taken. After a d
                    // step tempValue still holds the roll total, so every die counts.
                    if (_lastDiceRoll.Count > rValue)
                    {
                        // tempList is the shared list itself, so sorting it reorders _lastDiceRoll
                        // in place.
                        var tempList = _lastDiceRoll;
                        tempList.Sort();
                        tempValue = 0;
                        for (int i = tempList.Count - (int)rValue; i < tempList.Count; i++)
                        {
                            tempValue += tempList[i];
                        }
                            
                    }
                    Output.Append(string.Format(">Keeping {0} dice = {1}\n", rValue, tempValue)); 
                    // This replaces the roll's total with the kept sum. In the example, (16 - 16)
                    // + 14 = 14 is written out, followed by the operator.
                    tempString = tempString + ((lValue-_lastDiceRollTotal)+tempValue) + prevChar;
                }
                else if (autoOperand == Token.Lowest)
                {
                    // Works like keep but sums the rValue lowest dice from the start of the sorted
                    // list, so rolls 2,3,5,6 with l2 give 5.
                    lValue = Convert.ToDouble(operandLeft);
                    rValue = Convert.ToDouble(operandRight);
                    if (_lastDiceRoll.Count > rValue)
                    {
                        var tempList = _lastDiceRoll;
                        tempList.Sort();
                        tempValue = 0;
                        for (int i = 0; i < (int)rValue; i++)
                        {
                            tempValue += tempList[i];
                        }
                            
                    }
                    Output.Append(string.Format(">Lowest {0} dice = {1}\n", rValue, tempValue)); 
                    tempString = tempString + ((lValue - _lastDiceRollTotal) + tempValue) + prevChar;
                }
                else if (autoOperand == Token.Highest)
                {
                    // Computed exactly as keep, from the top of the sorted list.
                    lValue = Convert.ToDouble(operandLeft);
                    rValue = Convert.ToDouble(operandRight);
                    if (_lastDiceRoll.Count > rValue)
                    {
                        var tempList = _lastDiceRoll;
                        tempList.Sort();
                        tempValue = 0;
                        for (int i = tempList.Count - (int)rValue; i < tempList.Count; i++)
                            tempValue += tempList[i];
                    }
                    Output.Append(string.Format(">Highest {0} dice = {1}\n", rValue, tempValue)); 
                    tempString = tempString + ((lValue - _lastDiceRollTotal) + tempValue) + prevChar;
                }
                else
                {
                    // With no dice term pending, the plain number and the operator pass through.
                    // An empty operand lets a leading sign through as text, so "-3+2" reaches
                    // SolveMult unchanged.
                    tempString = tempString + operandRight + prevChar;
                }
               
                operandLeft = String.Empty;
                operandRight = string.Empty;
                autoOperand = Token.None;
            }
            else if (prevToken == Token.Dice)
            {
                // A d after a pending d first finishes that roll, and its value becomes this d's
                // count. So "2d3d6" rolls 2d3, then that many d6.
                if (autoOperand != Token.None)
                {
                    lValue = Convert.ToDouble(operandLeft);
                    rValue = Convert.ToDouble(operandRight);

                    tempValue = DoOperation(lValue, rValue, autoOperand);
                    operandRight = tempValue.ToString();
                    autoOperand = prevToken;
                    operandLeft = operandRight;
                    operandRight = string.Empty;
                }
                else
                {
                    // The digits read so far become the count. An empty count is turned into 1
                    // when the term is finished.
                    autoOperand = prevToken;
                    operandLeft = operandRight;
                    operandRight = string.Empty;
                }
            }
            else if (prevToken == Token.Keep)
            {
                // A k after a d rolls now, so the list holds this roll and its total becomes the
                // keep's left value.
                if (autoOperand == Token.Dice)
                {
                    if (operandLeft == string.Empty)
                        operandLeft = "1";
                    lValue = Convert.ToDouble(operandLeft);
                    rValue = Convert.ToDouble(operandRight);

                    tempValue = DoOperation(lValue, rValue, autoOperand);
                    operandRight = tempValue.ToString();
                    autoOperand = prevToken;
                    operandLeft = operandRight;
                    operandRight = string.Empty;
                }
                else if (autoOperand != Token.None)
                {
                    // A k after another k, l or h applies that step with the count read so far.
                    // Its sum becomes the left value of this k.
                    rValue = Convert.ToDouble(operandRight);
                    if (_lastDiceRoll.Count > rValue)
                    {
                        var tempList = _lastDiceRoll;
                        tempList.Sort();
                        tempValue = 0;
                        for (int i = tempList.Count - (int)rValue; i < tempList.Count; i++)
                        {
                            tempValue += tempList[i];
                        }

                    }
                    Output.Append(string.Format(">Keeping {0} dice = {1}\n", rValue, tempValue));
                    operandRight = tempValue.ToString();
                    autoOperand = prevToken;
                    operandLeft = operandRight;
                    operandRight = string.Empty;
                }
                else
                {
                    // A k with nothing pending takes the number read so far as its left value,
                    // without rolling.
                    autoOperand = prevToken;
                    operandLeft = operandRight;
                    operandRight = string.Empty;
                }
            }
            else if (prevToken == Token.Lowest)
            {
                // An empty operand here becomes 1. So a k, l or h before this l with no count
                // keeps one die, and a d with no sides rolls d1, as in "4dl", which rolls 4d1.
                if (operandRight == string.Empty)
                    operandRight = "1";
                if (autoOperand == Token.Dice)
                {
                    if (operandLeft == string.Empty)
                        operandLeft = "1";
                    lValue = Convert.ToDouble(operandLeft);
                    rValue = Convert.ToDouble(operandRight);

                    tempValue = DoOperation(lValue, rValue, autoOperand);
                    operandRight = tempValue.ToString();
                    autoOperand = prevToken;
                    operandLeft = operandRight;
                    operandRight = string.Empty;
                }
                else if (autoOperand != Token.None)
                {
                    rValue = Convert.ToDouble(operandRight);
                    if (_lastDiceRoll.Count > rValue)
                    {
                        var tempList = _lastDiceRoll;
                        tempList.Sort();
                        tempValue = 0;
                        for (int i = 0; i < (int)rValue; i++)
                        {
                            tempValue += tempList[i];
                        }

                    }
                    Output.Append(string.Format(">Lowest {0} dice = {1}\n", rValue, tempValue)); 
                    operandRight = tempValue.ToString();
                    autoOperand = prevToken;
                    operandLeft = operandRight;
                    operandRight = string.Empty;
                }
                else
                {
                    autoOperand = prevToken;
                    operandLeft = operandRight;
                    operandRight = string.Empty;
                }

            }
            else if (prevToken == Token.Highest)
            {
                // Uses the same defaults and steps as l, but sums from the top of the sorted list
                // instead.
                if (operandRight == string.Empty)
                    operandRight = "1";
                if (autoOperand == Token.Dice)
                {
                    if (operandLeft == string.Empty)
                        operandLeft = "1";
                    lValue = Convert.ToDouble(operandLeft);
                    rValue = Convert.ToDouble(operandRight);

                    tempValue = DoOperation(lValue, rValue, autoOperand);
                    operandRight = tempValue.ToString();
                    autoOperand = prevToken;
                    operandLeft = operandRight;
                    operandRight = string.Empty;
                }
                else if (autoOperand != Token.None)
                {
                    rValue = Convert.ToDouble(operandRight);
                    if (_lastDiceRoll.Count > rValue)
                    {
                        var tempList = _lastDiceRoll;
                        tempList.Sort();
                        tempValue = 0;
                        for (int i = tempList.Count - (int)rValue; i < tempList.Count; i++)
                        {
                            tempValue += tempList[i];
                        }

                    }
                    Output.Append(string.Format(">Highest {0} dice = {1}\n", rValue, tempValue)); 
                    operandRight = tempValue.ToString();
                    autoOperand = prevToken;
                    operandLeft = operandRight;
                    operandRight = string.Empty;
                }
                else
                {
                    autoOperand = prevToken;
                    operandLeft = operandRight;
                    operandRight = string.Empty;
                }

            }

        next_token:
            // Look ahead
            response = NextToken(input, index);
            prevToken = response.Token;
            index = response.Index;
        }
        // A trailing k, l or h with no count means 1, so "4d6h" keeps the single highest die. Any
        // other empty final operand fails.
        if (operandRight == string.Empty)
        {
            if (autoOperand == Token.Keep || autoOperand == Token.Highest || autoOperand == Token.Lowest)
            {
                operandRight = "1";
            }
            else
            {
                ErrorCode = (int)ParseErrorCode.OperatorNoRValue;
                return null;
            }
        }

        // Finishes the last pending term the same way an operator would, leaving its value in
        // operandRight for the final append.
        if (autoOperand == Token.Dice)
        {
            if (operandLeft == string.Empty)
                operandLeft = "1";
            lValue = Convert.ToDouble(operandLeft);
            rValue = Convert.ToDouble(operandRight);
            tempValue = DoOperation(lValue, rValue, autoOperand);
            operandRight = tempValue.ToString();
        }
        // The final k, l and h repeat the in-loop step. Their (lValue - total) term adds nothing
        // when operandLeft is the roll total.
        if (autoOperand == Token.Keep)
        {
            lValue = Convert.ToDouble(operandLeft);
            rValue = Convert.ToDouble(operandRight);
            if (_lastDiceRoll.Count > rValue)
            {
                var tempList = _lastDiceRoll;
                tempList.Sort();
                tempValue = 0;
                for (int i = tempList.Count - (int)rValue; i < tempList.Count; i++)
                {
                   tempValue += tempList[i]; 
                }
                    
            }
            Output.Append(string.Format(">Keeping {0} dice = {1}\n", rValue, tempValue)); 
            operandRight = ((lValue - _lastDiceRollTotal) + tempValue).ToString();
        }
        if (autoOperand == Token.Lowest)
        {
            lValue = Convert.ToDouble(operandLeft);
            rValue = Convert.ToDouble(operandRight);
            if (_lastDiceRoll.Count > rValue)
            {
                var tempList = _lastDiceRoll;
                tempList.Sort();
                tempValue = 0;
                for (int i = 0; i < (int)rValue; i++)
                {
                    tempValue += tempList[i];
                }

            }
            Output.Append(string.Format(">Lowest {0} dice = {1}\n", rValue, tempValue)); 
            operandRight = ((lValue - _lastDiceRollTotal) + tempValue).ToString();
        }
        if (autoOperand == Token.Highest)
        {
            lValue = Convert.ToDouble(operandLeft);
            rValue = Convert.ToDouble(operandRight);
            if (_lastDiceRoll.Count > rValue)
            {
                var tempList = _lastDiceRoll;
                tempList.Sort();
                tempValue = 0;
                for (int i = tempList.Count - (int)rValue; i < tempList.Count; i++)
                {
                    tempValue += tempList[i];
                }

            }
            Output.Append(string.Format(">Highest {0} dice = {1}\n", rValue, tempValue)); 
            operandRight = ((lValue - _lastDiceRollTotal) + tempValue).ToString();
        }
        tempString += operandRight;
        return tempString;
    }
    /// <summary>
    /// Second pass. It evaluates * and / left to right and copies + and - terms through as text, so
    /// "2+3*4-1" becomes "2+12-1" and "8/2*3" becomes "12". It returns null with
    /// InvalidVariableLocation for null or empty input, which is what a failed SolveDice passes on.
    /// It returns null with OperatorNoRValue when no final operand follows.
    /// </summary>
    protected string SolveMult(string input)
    {
        if (input == null || input.Length == 0)
        {
            ErrorCode = (int)ParseErrorCode.InvalidVariableLocation;
            return null;
        }

        char prevChar;
        Token autoOperand = Token.None;
        double lValue;
        double rValue;
        string operandLeft = string.Empty;
        string operandRight = string.Empty;
        int index = 0;

        // prev_index is where reading of the current token began. With no whitespace in the text,
        // that is the token's own character.
        int prev_index = 0;
        string tempString = string.Empty;

        TokenResponse response = NextToken(input, index);
        Token prevToken = response.Token;
        index = response.Index;
        while (response.Token != Token.None)
        {
            prevChar = input[prev_index];
            // Only the first token starts at 0, so a leading sign becomes the first number's sign:
            // "-2*3" gives -6.
            if (prev_index == 0)
            {
                // Make '-' and '+' handled first
                if (prevToken == Token.Plus || prevToken == Token.Minus)
                {
                    operandRight = prevChar.ToString();
                    goto next_token;
                }
            }
            if (prevToken == Token.Number || prevToken == Token.Decimal)
                operandRight += prevChar.ToString();
            else
            {
                // If we are entering an operator and we haven't already gotten 
                // a number and we are trying to insert a '+' or '-', treat it
                // as the sign of the number
                if (prevToken == Token.Plus || prevToken == Token.Minus)
                {
                    if (autoOperand != Token.None && operandRight == string.Empty)
                    {
                        // So "3*-2" multiplies 3 by -2.
                        operandRight = prevChar.ToString();
                        goto next_token;
                    }
                }
                if (prevToken == Token.Plus || prevToken == Token.Minus)
                {
                    // A + or - finishes a pending product or quotient. Its value and the sign go
                    // to tempString, and the addition is left to SolveAdd.
                    if (autoOperand == Token.Multiply || autoOperand == Token.Divide)
                    {
                        lValue = Convert.ToDouble(operandLeft);
                        rValue = Convert.ToDouble(operandRight);

                        rValue = DoOperation(lValue, rValue, autoOperand);
                        operandRight = rValue.ToString();
                    }


                    tempString = tempString + operandRight + prevChar;
                    operandRight = string.Empty;
                    autoOperand = Token.None;
                }
                else if (prevToken == Token.Multiply || prevToken == Token.Divide)
                {
                    // A second * or / applies the pending one first, so equal-rank operators run
                    // left to right: 8/2*3 is (8/2)*3 = 12.
                    if (autoOperand != Token.None)
                    {
                        lValue = Convert.ToDouble(operandLeft);
                        rValue = Convert.ToDouble(operandRight);

                        rValue = DoOperation(lValue, rValue, autoOperand);

                        autoOperand = prevToken;
                        operandLeft = rValue.ToString();
                        operandRight = String.Empty;
                    }
                    else
                    {
                        autoOperand = prevToken;
                        operandLeft = operandRight;
                        operandRight = string.Empty;
                    }
                }


            }
            next_token:
            // Look ahead
            prev_index = index;
            response = NextToken(input, index);
            prevToken = response.Token;
            index = response.Index;
        }
        // Text ending in an operator, such as "4*", has no right operand and fails.
        if (operandRight == string.Empty)
        {
            ErrorCode = (int)ParseErrorCode.OperatorNoRValue;
            return null;
        }
        if (autoOperand == Token.Multiply || autoOperand == Token.Divide)
        {
            lValue = Convert.ToDouble(operandLeft);
            rValue = Convert.ToDouble(operandRight);
            rValue = DoOperation(lValue, rValue, autoOperand);
            operandRight = rValue.ToString();
        }

        return tempString + operandRight;
    }
    /// <summary>
    /// Last pass. It evaluates + and - left to right and returns the result as text, so "5-2+1"
    /// gives 3 and then "4". Only digits, '.', '+' and '-' are acted on, so SolveMult must already
    /// have reduced * and /. Null or empty input, or a missing final operand, returns null with the
    /// same codes as SolveMult.
    /// </summary>
    protected string SolveAdd(string input)
    {
        if (input == null || input.Length == 0)
        {
            ErrorCode = (int)ParseErrorCode.InvalidVariableLocation;
            return null;
        }
        char prevChar;
        Token autoOperand = Token.None;
        double lValue;
        double rValue;
        string operandLeft = string.Empty;
        string operandRight= string.Empty;
        int index = 0;
        int prev_index = 0;

        TokenResponse response = NextToken(input, index);
        Token prevToken = response.Token;
        index = response.Index;
        while (response.Token != Token.None)
        {
            prevChar = input[prev_index];
            if (prev_index == 0)
            {
                // Make '-' and '+' handled first
                if (prevToken == Token.Plus || prevToken == Token.Minus)
                {
                    operandRight = prevChar.ToString();
                    goto next_token;
                }

            }
            if (prevToken == Token.Number || prevToken == Token.Decimal)
                operandRight += prevChar.ToString();
            else
            {
                // If we are entering an operator and we haven't already gotten 
                // a number and we are trying to insert a '+' or '-', treat it
                // as the sign of the number
                if (prevToken == Token.Plus || prevToken == Token.Minus)
                {
                    if (autoOperand != Token.None && operandRight == string.Empty)
                    {
                        // So "2+-3" adds -3, giving -1.
                        operandRight = prevChar.ToString();
                        goto next_token;
                    }
                }
                if (prevToken == Token.Plus || prevToken == Token.Minus)
                {
                    // The pending sum is applied before the next one starts: 5-2+1 is (5-2)+1 = 4.
                    if (autoOperand != Token.None)
                    {
                        lValue = Convert.ToDouble(operandLeft);
                        rValue = Convert.ToDouble(operandRight);

                        rValue = DoOperation(lValue, rValue, autoOperand);
                        autoOperand = prevToken;
                        operandLeft = rValue.ToString();
                        operandRight = String.Empty;
                    }
                    else
                    {
                        autoOperand = prevToken;
                        operandLeft = operandRight;
                        operandRight = string.Empty;
                    }
                }

            }
            next_token:
            // Look ahead
            prev_index = index;
            response = NextToken(input, index);
            prevToken = response.Token;
            index = response.Index;
        }
        if (operandRight == string.Empty)
        {
            ErrorCode = (int)ParseErrorCode.OperatorNoRValue;
            return null;
        }
        if (autoOperand == Token.Plus || autoOperand == Token.Minus)
        {
            lValue = Convert.ToDouble(operandLeft);
            rValue = Convert.ToDouble(operandRight);
            rValue = DoOperation(lValue, rValue, autoOperand);
            operandRight = rValue.ToString();
        }

        return operandRight;
    }
    /// <summary>
    /// Evaluates one parenthesis-free expression. It copies the tokens into innerValue, folding
    /// sign pairs and rejecting misplaced operators, then runs SolveDice, SolveMult and SolveAdd,
    /// so rolls bind tightest, then * and /, then + and -. For example, "3+-2d1" is copied as
    /// "3-2d1", the dice give "3-2", and the result is 1. The value goes to FinalResult and is
    /// returned. On failure it sets ErrorCode and returns -1, or 0 when a pass returned null, so
    /// callers must check ErrorCode.
    /// </summary>
    protected double SolvePriority(string expression)
    {
        int index = 0;
        char curChar;
        string innerValue = string.Empty;

        TokenResponse response = NextToken(expression, index);
        Token curToken = response.Token;
        index = response.Index;

        while (curToken != Token.None)
        {
            // The token's own character sits just before the returned index.
            curChar = expression[index - 1];

            // Two tokens of look-ahead: nextToken detects sign pairs, and nextToken2 checks what
            // follows a pair.
            int previousIndex = index;
            TokenResponse nextResponse = NextToken(expression, previousIndex);
            Token nextToken = nextResponse.Token;
            int nextIndex = nextResponse.Index;

            TokenResponse nextResponse2 = NextToken(expression, nextIndex);
            Token nextToken2 = nextResponse2.Token;


            if (curToken == Token.Number || curToken == Token.Decimal)
            {
                innerValue += curChar;
            }

            else if (curToken == Token.Plus && nextToken == Token.Plus)
            {
                innerValue += "+";
                // A sign pair must be followed by a digit, so "2++.5" and "2+++3" are rejected.
                // Setting index to nextIndex skips the pair's second sign.
                if (nextToken2 != Token.Number)
                {
                    ErrorCode = (int)ParseErrorCode.InvalidExpression;
                    return -1;
                }
                else
                {
                    index = nextIndex;
                }
            }
            else if (curToken == Token.Minus && nextToken == Token.Minus)
            {
                // A pair of signs is written as the one sign it stands for and the second sign is
                // skipped, so "--2" is read as "+2", also at the start or after '*' and '/'.
                innerValue += "+";
                if (nextToken2 != Token.Number)
                {
                    ErrorCode = (int)ParseErrorCode.InvalidExpression;
                    return -1;
                }
                else
                {
                    index = nextIndex;
                }
            }
            else if (curToken == Token.Plus && nextToken == Token.Minus)
            {
                innerValue += "-";
                if (nextToken2 != Token.Number)
                {
                    ErrorCode = (int)ParseErrorCode.InvalidExpression;
                    return -1;
                }
                else
                {
                    index = nextIndex;
                }
            }
            else if (curToken == Token.Minus && nextToken == Token.Plus)
            {
                innerValue += curChar;
                if (nextToken2 != Token.Number)
                {
                    ErrorCode = (int)ParseErrorCode.InvalidExpression;
                    return -1;
                }
                else
                {
                    index = nextIndex;
                }
            }
            else
            {
                if (index == 0)
                {
                    // Make '-' and '+' handled first
                    if (curToken == Token.Plus || curToken == Token.Minus)
                    {
                        innerValue += curChar;
                        goto next_token;
                    }
                }
                // A '*' or '/' followed by '+' is kept without the empty check below. index stays
                // where it is, so the '+' is copied on the next pass, and SolveMult later reads it
                // as the right operand's sign.
                if (curToken == Token.Multiply && nextToken == Token.Plus)
                {
                    innerValue += curChar;
                    index = previousIndex;
                }
                else if (curToken == Token.Divide && nextToken == Token.Plus)
                {
                    innerValue += curChar;
                    index = previousIndex;
                }
                else if (curToken == Token.Dice)
                {
                    // Only at the start does d get an explicit count, so "d6" is stored as "1d6".
                    if (innerValue.Length == 0)
                        innerValue = "1";
                    innerValue += curChar;
                }
                else if (curToken == Token.Fudge)
                {
                    // f, %, k, l, h, * and / all act on a preceding value, so none of them can
                    // open the expression.
                    if (innerValue.Length == 0)
                    {
                        ErrorCode = (int)ParseErrorCode.InvalidExpression;
                        return -1;
                    }
                    innerValue += curChar;
                }
                else if (curToken == Token.Percent)
                {
                    if (innerValue.Length == 0)
                    {
                        ErrorCode = (int)ParseErrorCode.InvalidExpression;
                        return -1;
                    }
                    innerValue += curChar;
                }
                else if (curToken == Token.Keep || curToken == Token.Lowest || curToken == Token.Highest)
                {
                    if (innerValue.Length == 0)
                    {
                        ErrorCode = (int)ParseErrorCode.InvalidExpression;
                        return -1;
                    }
                    innerValue += curChar;
                }
                else if (curToken == Token.Multiply || curToken == Token.Divide)
                {
                    //A '*' or a '' can't be the first character of a partial eq
                    if (innerValue.Length == 0)
                    {
                        ErrorCode = (int)ParseErrorCode.InvalidExpression;
                        return -1;
                    }
                    innerValue += curChar;
                }
                else
                {	//We have an invalid pair
                    if (curToken == Token.Multiply || curToken == Token.Divide)
                    {
                        if (nextToken == Token.Minus)
                        {
                            //A '*' or a '' can't be the first character of a partial eq
                            if (innerValue.Length == 0)
                            {
                                ErrorCode = (int)ParseErrorCode.InvalidExpression;
                                return -1;
                            }
                            
                            innerValue = innerValue+curChar+"-";
                            index = previousIndex;
                            goto next_token;
                        }
                    }
                    // Any remaining single + or - is copied, and every other token is dropped.
                    if (curToken == Token.Plus || curToken == Token.Minus)
                    {
                        innerValue += curChar;
                    }
                }
            }

        next_token:
            // Look ahead
            response = NextToken(expression, index);
            curToken = response.Token;
            index = response.Index;
        }
        // An empty expression, for example from "()", fails here.
        if (innerValue == string.Empty)
        {
            ErrorCode = (int)ParseErrorCode.InvalidExpression;
            return -1;
        }
        innerValue = SolveDice(innerValue);
        innerValue = SolveMult(innerValue);
        innerValue = SolveAdd(innerValue);
        try
        {
            // Any conversion failure is reported as InvalidExpression rather than thrown.
            FinalResult = Convert.ToDouble(innerValue);
        }
        catch (OverflowException)
        {
            ErrorCode = (int)ParseErrorCode.InvalidExpression;
            return -1;
        }
        catch (FormatException)
        {
            ErrorCode = (int)ParseErrorCode.InvalidExpression;
            return -1;
        }
        catch (InvalidCastException)
        {
            ErrorCode = (int)ParseErrorCode.InvalidExpression;
            return -1;
        }

        return FinalResult;


    }
    /// <summary>
    /// Public entry point. partialEQ holds one pending string per nesting depth: accepted
    /// characters go to the current depth, '(' opens the next depth, and ')' solves that depth and
    /// appends the value's text below it. For example, "2*(1+2)" leaves "2*" and "1+2", then
    /// becomes "2*3" and returns "6". It returns null with NestingError or InvalidExpression.
    /// Output and ErrorCode are never reset, so a fresh instance starts each formula with an empty
    /// log and code 0.
    /// </summary>
    public string Parse(string diceNotation)
    {
        int priority = 0;
        int index = 0;
        // Depths 0 to 99 have slots, and depth 0 is the top-level expression.
        string[] partialEQ = new string[100];
        partialEQ[priority] = string.Empty;

        TokenResponse response = NextToken(diceNotation, index);
        index = response.Index;
        // An unknown character gives Token.None before the end, and is rejected below.
        while (response.Token != Token.None || index < diceNotation.Length)
        {
            // NextToken has already skipped whitespace. A z is Token.Zero, which is not in this
            // list, so it is rejected below.
            if (response.Token == Token.Number ||
                    response.Token == Token.Decimal ||
                    response.Token == Token.Fudge ||
                    response.Token == Token.Dice ||
                    response.Token == Token.Keep ||
                    response.Token == Token.Highest ||
                    response.Token == Token.Lowest ||
                    response.Token == Token.Percent ||
                    response.Token == Token.Plus ||
                    response.Token == Token.Minus ||
                    response.Token == Token.Multiply ||
                    response.Token == Token.Divide)
            {
                partialEQ[priority] += response.Character.ToString();
            }
            else if (response.Token == Token.BeginGroup)
            {
                priority++;
                partialEQ[priority] = string.Empty;
            }
            else if (response.Token == Token.EndGroup)
            {
                // A ')' with no open group is a nesting error.
                if (priority == 0)
                {
                    ErrorCode = (int)ParseErrorCode.NestingError;
                    return null;
                }
                // The group's value is spliced in as text, so "(1+2)d6" becomes "3d6" and rolls
                // three dice.
                partialEQ[priority - 1] += SolvePriority(partialEQ[priority]);
                priority--;
            }
            else
            {
                ErrorCode = (int)ParseErrorCode.InvalidExpression;
                return null;
            }
            // Look ahead
            response = NextToken(diceNotation, index);
            index = response.Index;
        }
        // An unclosed '(' leaves priority above 0 and fails with NestingError.
        if (priority == 0)
        {
            return SolvePriority(partialEQ[0]).ToString();
        }

        ErrorCode = (int)ParseErrorCode.NestingError;
        return null;
    }
}
