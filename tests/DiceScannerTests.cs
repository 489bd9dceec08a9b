/*
 * xUnit tests for DiceScanner. They parse formulas and check FinalResult and ErrorCode: operator
 * precedence, brackets, sign pairs, dice such as NdS, dF and d%, keeping the highest or lowest
 * dice, and error codes. Rolls are random, so the rolled dice are read back from the Output
 * breakdown, and the checks compare the totals against them.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class DiceScannerTests
{
	static DiceScanner Roll(string formula)
	{
		var dice = new DiceScanner();
		dice.Parse(formula);
		return dice;
	}

	// The dice of each "NdS:(a,b,c)=t" line of the breakdown.
	static int[][] Dice(DiceScanner dice)
	{
		// For example, a line "3d6:(4,1,6)=11" yields {4, 1, 6}. The negative values of Fudge dice
		// are matched by the minus sign.
		return Regex.Matches(dice.Output.ToString(), @":\(([-0-9,]*)\)=")
			.Select(m => m.Groups[1].Value.Split(',').Select(int.Parse).ToArray()).ToArray();
	}

	[Theory]
	[InlineData("2+3*4", 14)]
	[InlineData("(2+3)*4", 20)]
	[InlineData("2x3", 6)]
	[InlineData("10/4-1", 1.5)]
	[InlineData("((1+1)*(2+1))/3", 2)]
	[InlineData("1.5*2", 3)]
	[InlineData("4*-2", -8)]
	public void PrecedenceAndBrackets(string formula, double total)
	{
		var dice = Roll(formula);
		Assert.Equal(0, dice.ErrorCode);
		Assert.Equal(total, dice.FinalResult, 6);
	}

	[Fact]
	public void SignPairsMeanWhatArithmeticSays()
	{
		Assert.Equal(5, Roll("3--2").FinalResult);
		Assert.Equal(1, Roll("3-+2").FinalResult);
		Assert.Equal(1, Roll("3+-2").FinalResult);
		Assert.Equal(5, Roll("3++2").FinalResult);
		Assert.Equal(12, Roll("(4--2)*2").FinalResult);
		Assert.Equal(7, Roll("5-(1-3)").FinalResult);
		Assert.Equal(2, Roll("-(1-3)").FinalResult);
		var dice = Roll("2d6--1");
		Assert.Equal(Dice(dice)[0].Sum() + 1, dice.FinalResult);
	}

	[Fact]
	public void DiceCountsAndRanges()
	{
		// Repeated because each roll is random.
		for (int i = 0; i < 50; i++)
		{
			var dice = Roll("3d6+2");
			int[] rolled = Dice(dice).Single();
			Assert.Equal(3, rolled.Length);
			Assert.All(rolled, d => Assert.InRange(d, 1, 6));
			Assert.Equal(rolled.Sum() + 2, dice.FinalResult);
		}
		var bare = Roll("d20");
		Assert.InRange(Dice(bare).Single().Single(), 1, 20);
		var percent = Roll("2d%");
		Assert.All(Dice(percent).Single(), d => Assert.InRange(d, 1, 100));
		Assert.Equal(Dice(percent).Single().Sum(), percent.FinalResult);
	}

	[Fact]
	public void FudgeDiceRollMinusOneToOne()
	{
		var dice = Roll("4dF");
		Assert.Contains("4 Fudge:(", dice.Output.ToString());
		int[] rolled = Dice(dice).Single();
		Assert.Equal(4, rolled.Length);
		Assert.All(rolled, d => Assert.InRange(d, -1, 1));
		Assert.Equal(rolled.Sum(), dice.FinalResult);
	}

	[Theory]
	[InlineData("4d6k3", 3, true)]
	[InlineData("4d6h2", 2, true)]
	[InlineData("4d6l1", 1, false)]
	[InlineData("4d6h", 1, true)]
	public void KeepLowestHighest(string formula, int count, bool highest)
	{
		for (int i = 0; i < 20; i++)
		{
			var dice = Roll(formula);
			var rolled = Dice(dice).Single().OrderBy(d => d).ToArray();
			var kept = highest ? rolled.Skip(rolled.Length - count) : rolled.Take(count);
			Assert.Equal(kept.Sum(), dice.FinalResult);
		}
	}

	[Theory]
	[InlineData("(1+2", 7)]
	[InlineData("1+2)", 7)]
	[InlineData("2+", 4)]
	[InlineData("5/0", 9)]
	[InlineData("2+a", 8)]
	[InlineData("2z", 8)]
	[InlineData("*2", 8)]
	public void ErrorCodes(string formula, int code)
	{
		var dice = Roll(formula);
		Assert.Equal(code, dice.ErrorCode);
		Assert.NotEqual("None", dice.ErrorStrings[dice.ErrorCode]);
	}
}
