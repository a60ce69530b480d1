/*
 * Defines the settings that Main reads from its JSON argument to choose certificate binding, MySQL
 * installation or both.
 */
namespace SybeTec
{
    class Entity
    {
    }

    public class ParamInfo
    {
        public string ip { get; set; } = string.Empty;

        public bool IsRunCert { get; set; }

        public string certip { get; set; } = string.Empty;

        public string certPwd { get; set; } = string.Empty;

        public bool IsAddMySql { get; set; }
    }
}
