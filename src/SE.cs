namespace data {
	// Sound indexes for SEPlayer.play.
	public static class SE {
		public const int ePopup = 2;
	}
}
