namespace peldador.Utils.Review
{
	/// <summary>
	/// Way of asking the player for a store review.
	/// </summary>
	public interface IReviewMethod
	{
		bool IsMakingReview { get; }

		void OpenIntent();
	}
}
