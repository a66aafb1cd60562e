using System.Collections.Generic;

namespace CardDefine {
	public enum Shape { blank, spades, hearts, diamonds, clubs }

	public enum Number { blank, ace, two, three, four, five, six, seven, eight, nine, ten, jack, queen, king }

	// The server's names of the shapes (see Converter).
	public enum ShapeSingle { spade, heart, diamond, club }

	/**
	 * A card int is number * 10 + shape (ace of spades 11, king of clubs 134); 0 is no card.
	 * Rules of a hand (zeros are skipped):
	 * - points: the sum of the card values modulo 10; ace 1, two to nine as printed, ten and faces 0.
	 * - auto: exactly two cards whose points are 8 or 9.
	 * - multiplier: two cards of one suit or of one number pay 2, three of one suit 3,
	 *   three of one number 5, anything else 1.
	 * - WinMoneyOrder: the order the winners are paid in: the caught seats first, in the order
	 *   given, then the others strongest first (auto above not auto, then points, then
	 *   multiplier), ties in turn order. Every index of the hands comes exactly once.
	 */
	public static class CardInt {
		public static int encode(Number number, Shape shape) {
			return (int)number * 10 + (int)shape;
		}

		public static Number intToValue(int number) {
			return (Number)number;
		}

		public static Shape intToShape(int shape) {
			return (Shape)shape;
		}

		public static Number ToValue(int cardInt) {
			return (Number)(cardInt / 10);
		}

		public static Shape ToShape(int cardInt) {
			return (Shape)(cardInt % 10);
		}

		static List<int> held(int[] cards) {
			List<int> list = new List<int>();
			foreach(int c in cards) {
				if(c != 0) list.Add(c);
			}
			return list;
		}

		public static int getSumSKM(int[] cards) {
			int sum = 0;
			foreach(int c in held(cards)) {
				int n = c / 10;
				if(n < 10) sum += n;
			}
			return sum % 10;
		}

		public static bool isAuto(int[] cards) {
			int sum = getSumSKM(cards);
			return held(cards).Count == 2 && (sum == 8 || sum == 9);
		}

		public static int getMultiplier(int[] cards) {
			List<int> c = held(cards);
			bool sameNumber = true;
			bool sameShape = true;
			for(int i = 1; i < c.Count; i++) {
				if(c[i] / 10 != c[0] / 10) sameNumber = false;
				if(c[i] % 10 != c[0] % 10) sameShape = false;
			}
			if(c.Count == 2 && (sameNumber || sameShape)) return 2;
			if(c.Count == 3 && sameNumber) return 5;
			if(c.Count == 3 && sameShape) return 3;
			return 1;
		}

		static int strength(int[] cards) {
			return (isAuto(cards) ? 1000 : 0) + getSumSKM(cards) * 10 + getMultiplier(cards);
		}

		public static int[] WinMoneyOrder(List<int[]> hands, List<int> caught) {
			List<int> order = new List<int>();
			foreach(int i in caught) {
				if(!order.Contains(i)) order.Add(i);
			}

			List<int> rest = new List<int>();
			for(int i = 0; i < hands.Count; i++) {
				if(order.Contains(i)) continue;
				// Goes in after every hand at least as strong, so ties keep their turn order.
				int at = rest.Count;
				while(at > 0 && strength(hands[rest[at - 1]]) < strength(hands[i])) at--;
				rest.Insert(at, i);
			}

			order.AddRange(rest);
			return order.ToArray();
		}
	}
}
