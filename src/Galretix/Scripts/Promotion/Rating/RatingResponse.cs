// Stored as int in GameConfig.RatingPrompt: the prompt repeats while it is Later (2).
public enum RatingResponse
{
	Never = 0,
	Rate = 1,
	Later = 2
}
