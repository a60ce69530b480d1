using System.Windows;

namespace PrisaDex.SubWindow
{
    public class FileMoveWindow : Window
    {
        public string OldPath { get; set; }
        public string NewPath { get; set; }
        public string Key { get; set; }
        public bool MustMove { get; set; }
        public string TipsContent { get; set; }
    }
}
