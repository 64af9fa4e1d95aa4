/*
 * Review method that opens a web page built from a format string and a game id, and flags a review
 * as in progress until it is reset.
 */
using peldador.Utils.Review;
using UnityEngine;

namespace peldador.Utils.Review
{
	public class WebsiteReviewMethod : IReviewMethod
	{
		private string mUrlFormat;
		private string mGameId;
		private bool   _mIsMakingReview;

		public WebsiteReviewMethod (string urlFormat, string gameId)
		{
			mUrlFormat = urlFormat;
			mGameId = gameId;
			_mIsMakingReview = false;
		}

		public void OpenIntent ()
		{
			// The flag stays set until ResetIsMakingReview is called; nothing here clears it when
			// the page closes.
			_mIsMakingReview = true;
			// Any {0} in mUrlFormat is replaced by the game id.
			Application.OpenURL  ( string.Format (mUrlFormat, mGameId));
		}

		public void ResetIsMakingReview ()
		{
			_mIsMakingReview = false;
		}

		public bool IsMakingReview {
			get {
				return _mIsMakingReview;
			}
		}
	}
}
