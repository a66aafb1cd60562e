/*
 * Checks CardDefine.CardInt's hand arithmetic on literal hands built through CardInt.encode, where
 * a 0 entry is an empty third slot. The rules covered are points, the two-card auto, the payout
 * multiplier and the order in which WinMoneyOrder settles seats.
 */
using System.Collections.Generic;
using System.Linq;
using CardDefine;
using Xunit;

// The hand rules of CardDefine.CardInt that PlayManager and the server stand-in judge hands by.
public class CardRulesTests
{
	static int C(Number n, Shape s) { return CardInt.encode(n, s); }

	[Fact]
	public void PointsAreTheSumOfTheValuesModuloTenSkippingEmptySlots()
	{
		// Worked sums: 3 + 5 with an empty slot gives 8; ace, king and ten give 1, so king and ten
		// add nothing; 9 + 7 + 7 is 23, kept as 3.
		Assert.Equal(8, CardInt.getSumSKM(new[] { C(Number.three, Shape.spades), C(Number.five, Shape.hearts), 0 }));
		Assert.Equal(1, CardInt.getSumSKM(new[] { C(Number.ace, Shape.clubs), C(Number.king, Shape.hearts), C(Number.ten, Shape.spades) }));
		Assert.Equal(3, CardInt.getSumSKM(new[] { C(Number.nine, Shape.clubs), C(Number.seven, Shape.hearts), C(Number.seven, Shape.spades) }));
	}

	[Fact]
	public void AutoIsTwoCardsMakingEightOrNine()
	{
		// Eight or nine from exactly two cards counts, with or without a 0 third slot; three cards
		// making nine (4 + 4 + 1) do not, nor do two cards making seven.
		Assert.True(CardInt.isAuto(new[] { C(Number.four, Shape.spades), C(Number.five, Shape.hearts), 0 }));
		Assert.True(CardInt.isAuto(new[] { C(Number.eight, Shape.spades), C(Number.queen, Shape.hearts) }));
		Assert.False(CardInt.isAuto(new[] { C(Number.four, Shape.spades), C(Number.four, Shape.hearts), C(Number.ace, Shape.clubs) }));
		Assert.False(CardInt.isAuto(new[] { C(Number.four, Shape.spades), C(Number.three, Shape.hearts) }));
	}

	[Fact]
	public void MultiplierPaysPairsSuitsAndTriples()
	{
		// Two suited cards or a pair pay 2, three suited cards pay 3 and three of a kind pays 5; a
		// pair with a different third card stays at 1.
		Assert.Equal(2, CardInt.getMultiplier(new[] { C(Number.two, Shape.spades), C(Number.nine, Shape.spades), 0 }));
		Assert.Equal(2, CardInt.getMultiplier(new[] { C(Number.jack, Shape.hearts), C(Number.jack, Shape.clubs) }));
		Assert.Equal(3, CardInt.getMultiplier(new[] { C(Number.two, Shape.diamonds), C(Number.six, Shape.diamonds), C(Number.king, Shape.diamonds) }));
		Assert.Equal(5, CardInt.getMultiplier(new[] { C(Number.seven, Shape.hearts), C(Number.seven, Shape.clubs), C(Number.seven, Shape.spades) }));
		Assert.Equal(1, CardInt.getMultiplier(new[] { C(Number.two, Shape.hearts), C(Number.two, Shape.clubs), C(Number.six, Shape.spades) }));
	}

	[Fact]
	public void WinMoneyOrderGivesEachIndexOnceCaughtFirstThenStrongest()
	{
		var hands = new List<int[]> {
			new[] { C(Number.two, Shape.spades), C(Number.three, Shape.hearts), 0 },            // 5
			new[] { C(Number.four, Shape.spades), C(Number.five, Shape.hearts), 0 },            // auto 9
			new[] { C(Number.ace, Shape.clubs), C(Number.two, Shape.hearts), C(Number.ace, Shape.hearts) }, // 4
			new[] { C(Number.two, Shape.diamonds), C(Number.three, Shape.diamonds), 0 },        // 5 x2
			new[] { C(Number.ace, Shape.spades), C(Number.four, Shape.clubs), 0 },              // 5, ties with 0
		};
		// With seat 2 caught, seat 2 comes first, then the auto 9 at 1, then the doubled 5 at 3
		// above the plain 5 at 0, and the tie between 0 and 4 keeps index order.
		Assert.Equal(new[] { 2, 1, 3, 0, 4 }, CardInt.WinMoneyOrder(hands, new List<int> { 2 }));
		int[] order = CardInt.WinMoneyOrder(hands, new List<int> { 4, 0 });
		// Caught seats lead in the order the list gives them, so 4 comes before 0 even though 0
		// has the lower index.
		Assert.Equal(new[] { 4, 0, 1, 3, 2 }, order);
		Assert.Equal(Enumerable.Range(0, 5), order.OrderBy(i => i));
	}
}
