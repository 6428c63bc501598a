/*
 * Five session registration states, 0 to 4, including two waitlist states.
 */
namespace LorviTix.Api
{
    public enum SessionRegistrationStatus
    {
        Open = 0,
        Confirmed = 1,
        WaitlistOpen = 2,
        WaitlistConfirmed = 3,
        Full = 4
    }
}
