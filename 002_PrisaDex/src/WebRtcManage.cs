/*
 * Declares WebRtcManage, a class whose only member is an empty constructor.
 */
namespace PrisaDex
{
    public class WebRtcManage
    {
        public WebRtcManage()
        {

        }
    }
}
