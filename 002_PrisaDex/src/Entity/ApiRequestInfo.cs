/*
 * Holds an action name and its body text, both starting as empty strings.
 */
namespace PrisaDex.Entity
{

    public class ApiRequestInfo
    {
        public string action { get; set; } = string.Empty;
        public string body { get; set; } = string.Empty;

    }
}
