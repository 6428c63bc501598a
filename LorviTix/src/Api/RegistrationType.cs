/*
 * Holds the "All" registration-type value as a shared string constant.
 */
namespace LorviTix.Api
{
    public class RegistrationType
    {
        public const string REG_TYPE_ALL = "All";
    }
}
