/*
 * One shared string constant, Message, with the value "message".
 */
namespace LorviTix
{
    public static class MessageKeys
    {
        public const string Message = "message";
    }
}
