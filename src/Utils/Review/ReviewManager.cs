/*
 * Static holder for the active review method that reports whether one is set and whether a review
 * is in progress.
 */
using peldador.Utils.Review;
using UnityEngine;

namespace peldador.Utils.Review
{
	public static class ReviewManager
	{
		private static IReviewMethod sReviewMethod;

		public static bool HasReviewMethod {
			get {
				return sReviewMethod != null;
			}
		}

		public static bool IsMakingReview {
			get {
				return HasReviewMethod && sReviewMethod.IsMakingReview;
			}
		}

		public static void SetReviewMethod (IReviewMethod reviewMethod)
		{
			sReviewMethod = reviewMethod;
		}

		public static void OpenIntent ()
		{
			// Requires SetReviewMethod first; with no method set, this call dereferences null.
			sReviewMethod.OpenIntent();
		}
	}
}
