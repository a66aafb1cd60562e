namespace CG.Numbers {
	public static class NumberOut {
		/// <summary>
		/// A bet label: grouped digits under 100,000, then one decimal of lakh (L), million (M)
		/// or billion (B): 250000 gives "2.5L", 1234567 "1.2M".
		/// </summary>
		public static string ToLMB(int number) {
			if(number < 100000) return string.Format("{0:N0}", number);
			if(number < 1000000) return unit(number, 100000, "L");
			if(number < 1000000000) return unit(number, 1000000, "M");
			return unit(number, 1000000000, "B");
		}

		static string unit(long number, long size, string name) {
			return (number / size) + "." + (number % size * 10 / size) + name;
		}
	}
}
