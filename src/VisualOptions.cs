public static class VisualOptions {
	public const int CARD_SIZE_W = 100;
	public const int CARD_SIZE_H = 140;

	private static int serial = 0;

	// A new number at each read.
	public static int SerialNumber {
		get {
			serial++;
			return serial;
		}
	}
}
