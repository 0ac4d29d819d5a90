/*
 * Keeps one owner's review text and rating, with the rating held as a string.
 */
namespace IxteNex.ReviewsAndRating
{
    public class Reviews
    {
        public string OwnerId { get; set; }
        public string Review { get; set; }
        public string Rating { get; set; }
    }
}
