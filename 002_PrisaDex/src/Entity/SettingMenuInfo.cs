/*
 * One entry of the settings menu, whose Code ties it to a right-hand panel. Only IsSelect raises
 * PropertyChanged, so changing Name, Code or Description after binding does not refresh a view.
 */
using System.ComponentModel;

namespace PrisaDex.Entity
{
    /// <summary>
    /// 设置菜单项
    /// </summary>
    public class SettingMenuInfo : INotifyPropertyChanged
    {
        private bool _isSelect;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 菜单名称
        /// </summary>
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// 菜单编码，对应右侧面板
        /// </summary>
        public string Code { get; set; } = string.Empty;

        /// <summary>
        /// 菜单说明
        /// </summary>
        public string Description { get; set; } = string.Empty;

        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsSelect
        {
            get { return _isSelect; }
            set
            {
                _isSelect = value;
                // Fires on every set, including when the same value is set again.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsSelect)));
            }
        }
    }
}
