/*
 * Dialog that asks whether to move the contents of an old storage folder into a new one before
 * switching to it. The caller sets OldPath, NewPath, MustMove and TipsContent before showing it;
 * DialogResult true means "switch", reached either after a successful move or, when moving is
 * optional, straight from the switch button.
 */
using System;
using System.IO;
using System.Windows;

namespace PrisaDex.SubWindow
{
    /// <summary>
    /// FileMoveWindow.xaml 的交互逻辑
    /// </summary>
    public partial class FileMoveWindow : Window
    {
        /// <summary>
        /// 原目录
        /// </summary>
        public string OldPath { get; set; }

        /// <summary>
        /// 新目录
        /// </summary>
        public string NewPath { get; set; }

        /// <summary>
        /// 迁移的对象：节点ID、Business 或 Recycle
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// 是否必须迁移，为 false 时可不迁移直接切换
        /// </summary>
        public bool MustMove { get; set; }

        /// <summary>
        /// 提示内容
        /// </summary>
        public string TipsContent { get; set; } = "原目录中有文件，是否迁移到新目录中";

        public FileMoveWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Properties are read on load, so they must be set before the window is shown.
            TipsTextBlock.Text = TipsContent;
            if (MustMove)
            {
                // With MustMove the only way to return true is a successful move; closing the
                // window gives no true result.
                SwitchButton.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 迁移文件后切换
        /// </summary>
        private void MoveButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MoveFolder(OldPath, NewPath);
            }
            catch (Exception ex)
            {
                // On failure the dialog stays open with DialogResult unset, so the user can retry
                // or close; files moved before the error stay in the new folder.
                LogUtils.SaveErrorLog(ex.ToString());
                MessageBox.Show("迁移失败：" + ex.Message);
                return;
            }
            DialogResult = true;
        }

        /// <summary>
        /// 不迁移直接切换
        /// </summary>
        private void SwitchButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        /// <summary>
        /// 把原目录下的文件和子目录移到新目录，可跨磁盘
        /// </summary>
        private static void MoveFolder(string oldPath, string newPath)
        {
            //新目录在原目录中时，会被当作原目录的子目录移进它自己，文件随之丢失：不允许
            if (MessageManage.IsUnder(oldPath, newPath))
            {
                throw new ArgumentException("新目录不能在原目录中");
            }
            // Lists are taken before anything is created, so the copy never includes the new
            // folder itself.
            string[] files = Directory.GetFiles(oldPath);
            string[] folders = Directory.GetDirectories(oldPath);
            Directory.CreateDirectory(newPath);
            foreach (string file in files)
            {
                // Overwrite is true, so files of the same name in the new folder are replaced;
                // File.Move also works across drives.
                File.Move(file, Path.Combine(newPath, Path.GetFileName(file)), true);
            }
            foreach (string folder in folders)
            {
                // Each subfolder is moved recursively and then deleted without recursion, which
                // succeeds only because the recursive call has already emptied it; the old folder
                // itself is kept.
                MoveFolder(folder, Path.Combine(newPath, Path.GetFileName(folder)));
                Directory.Delete(folder);
            }
        }
    }
}
