/*
 * Holds settings-page state as WPF dependency properties: the selected menu entry plus three path
 * strings. Each CLR wrapper reads and writes through GetValue and SetValue, so data bindings see
 * the changes. The properties are registered in the instance constructor and kept in instance
 * fields, not static ones. All four share the OnValueChanged callback.
 */
using PrisaDex.Entity;
using System.Windows;

namespace PrisaDex
{
    public class SettingViewModel:DependencyObject
    {
        public SettingViewModel()
        {
            // Register accepts each name only once per owner type, so this constructor can
            // complete only for the first instance in a process. SelectMenu defaults to null and
            // the three paths default to an empty string.
            this.SelectMenuProperty = DependencyProperty.Register("SelectMenu", typeof(SettingMenuInfo), typeof(SettingViewModel), new PropertyMetadata(null, new PropertyChangedCallback(OnValueChanged)));
            this.BusinessFilePathProperty = DependencyProperty.Register("BusinessFilePath", typeof(string), typeof(SettingViewModel), new PropertyMetadata(string.Empty, new PropertyChangedCallback(OnValueChanged)));
            this.RecyclePathProperty = DependencyProperty.Register("RecyclePath", typeof(string), typeof(SettingViewModel), new PropertyMetadata(string.Empty, new PropertyChangedCallback(OnValueChanged)));
            this.AudioPathProperty = DependencyProperty.Register("AudioPath", typeof(string), typeof(SettingViewModel), new PropertyMetadata(string.Empty, new PropertyChangedCallback(OnValueChanged)));
        }
        /// <summary>
        /// The shared change callback has an empty body, so a value change here triggers nothing
        /// beyond binding updates.
        /// </summary>
        private void OnValueChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {

        }
        /// <summary>
        /// Holds the registration result that the SelectMenu wrapper below passes to GetValue and
        /// SetValue.
        /// </summary>
        public readonly DependencyProperty SelectMenuProperty;

        public SettingMenuInfo SelectMenu
        {
            get { return (SettingMenuInfo)GetValue(SelectMenuProperty); }
            set { SetValue(SelectMenuProperty, value); }
        }

        public readonly DependencyProperty BusinessFilePathProperty;
        public string BusinessFilePath
        {
            get { return (string)GetValue(BusinessFilePathProperty); }
            set { SetValue(BusinessFilePathProperty, value); }
        }

        public readonly DependencyProperty RecyclePathProperty;
        public string RecyclePath
        {
            get { return (string)GetValue(RecyclePathProperty); }
            set { SetValue(RecyclePathProperty, value); }
        }


        public readonly DependencyProperty AudioPathProperty;
        public string AudioPath
        {
            get { return (string)GetValue(AudioPathProperty); }
            set { SetValue(AudioPathProperty, value); }
        }

    }
}
