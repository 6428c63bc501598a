/*
 * Login option keys as string constants. The three confirmation-number values share the
 * "ConfirmationNumber" prefix and spell "with" in lowercase, so a case-sensitive comparison needs
 * exactly that spelling.
 */
namespace LorviTix.Api
{
    public class LoginMenuItemDetails
    {
        public const string RECOVER_LOGIN = "RecoverLogin";
        public const string DASHBOARD_LOGIN = "DashboardLogin";
        public const string CONFIRMATION_NUMBER = "ConfirmationNumber";
        public const string CONFIRMATION_NUMBER_EMAIL = "ConfirmationNumberwithEmail";
        public const string CONFIRMATION_NUMBER_LAST_NAME = "ConfirmationNumberwithLastName";
        public const string EMPLOYEE_ID_LAST_NAME = "EmployeeIDwithLastName";
        public const string USERNAME_PASSWORD = "UsernamePassword";
    }
}
