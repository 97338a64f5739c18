// Modes ordered before PRACBROKEN are the paid ones: only they spend coins on boosts.
public enum SpectrumMode
{
	Arcade,
	PRACBROKEN,
	Tutorial,
	AdvancedTutorial
}
