// Button sounds; each value is the SEPlayer sound index it plays.
public enum SoundSFX {
	Click = 1,
	Enter = 5
}
