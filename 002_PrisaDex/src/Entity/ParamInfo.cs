/*
 * Holds startup settings: ip and certip texts, certPwd, and two switches, IsRunCert and
 * IsAddMySql, both false unless set.
 */
namespace PrisaDex.Entity
{
    public class ParamInfo
    {
        public string ip
        {
            get;
            set;
        } = string.Empty;

        public string certip
        {
            get;
            set;
        } = string.Empty;
        public string certPwd
        {
            get;
            set;
        } = string.Empty;
        public bool IsRunCert
        {
            get;
            set;
        } = false;

        public bool IsAddMySql { get; set; } = false;
    }
}
