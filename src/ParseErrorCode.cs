/// <summary>
/// The errors a formula can end in; each value is an index into DiceScanner.ErrorStrings.
/// </summary>
public enum ParseErrorCode
{
	OperatorNoRValue = 3,
	InvalidVariableLocation = 4,
	NestingError = 7,
	InvalidExpression = 8,
	InvalidOperation = 9
}
