/*
 * Pairs a numeric id with a user type label string.
 */
namespace WeldeRio.Models
{
    public class SelectedUserType
    {
        public int Id { get; set; }
        public string UserType { get; set; }
    }
}
