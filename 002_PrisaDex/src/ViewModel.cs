/*
 * Exposes one shared SettingViewModel through the static field Vm.
 */
namespace PrisaDex
{
    public class ViewModel
    {
        public ViewModel()
        {
            
        }
        public static SettingViewModel Vm = new SettingViewModel();
    }
}
