/*
 * Five login field combinations, 0 to 4, from confirmation number alone to username and password.
 */
namespace LorviTix.Api
{
    public enum LoginConfiguration
    {
        ConfirmationNumber = 0,
        ConfirmationNumberWithEmail = 1,
        ConfirmationNumberWithLastName = 2,
        EmployeeIdWithLastName = 3,
        UsernameAndPassword = 4
    }
}
