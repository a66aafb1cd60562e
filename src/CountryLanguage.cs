// The values are the language columns of the table and the order of the Setting panel's toggles.
public enum CountryLanguage {
	English,
	Burmese,
	Thai
}
