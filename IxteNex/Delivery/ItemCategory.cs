/*
 * Holds a category name as a single mutable string property.
 */
namespace IxteNex.Delivery
{
    public class ItemCategory
    {
        public string CategoryName { get; set; }
    }
}
