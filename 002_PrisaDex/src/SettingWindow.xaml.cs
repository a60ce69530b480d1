/*
 * Backs a WPF settings window whose left menu switches between panels for audio backup, file
 * storage nodes, business documents, recycle bin, data and log backup, and the about page.
 * Window_Loaded pulls settings from the web, then reads the shared object returned by
 * SettingHelper.GetSetting() to fill the view model and controls. Each later change writes into
 * that same object and calls SettingHelper.SaveSetting(). Folder changes share one pattern: a
 * cancelled dialog is detected by an unchanged path, an empty old folder is simply replaced, and a
 * non-empty one goes through FileMoveWindow and only commits when that dialog returns true.
 */
using PrisaDex.Common;
using PrisaDex.Entity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PrisaDex
{
    /// <summary>
    /// SettingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SettingWindow : Window
    {
        /// <summary>
        /// 设置菜单item
        /// </summary>
        public ObservableCollection<SettingMenuInfo> SettingMenuList = new ObservableCollection<SettingMenuInfo>();
        /// <summary>
        /// 文件存储节点
        /// </summary>
        public ObservableCollection<FileSaveNodeInfo> FileSaveNodeList = new ObservableCollection<FileSaveNodeInfo>();

        /// <summary>
        /// 数据自动备份
        /// </summary>
        public List<int> DataAutoBackList = new List<int>();

        /// <summary>
        /// 日志自动备份
        /// </summary>
        public List<int> LogAutoBackList = new List<int>();

        /// <summary>
        /// vm数据
        /// </summary>
        public SettingViewModel Vm = ViewModel.Vm;

        /// <summary>
        /// 是否初始化
        /// </summary>
        bool isInit;

        /// <summary>
        /// 构造函数
        /// </summary>
        public SettingWindow()
        {
            // Vm is assigned before InitializeComponent, so the bindings created from XAML already
            // see the shared view model.
            DataContext = Vm; //绑定viewmodel
            InitializeComponent();
        }

        #region 页面加载事件

        /// <summary>
        /// 页面初始化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            isInit = true;
            // Runs before GetSetting below, so the values read afterwards include whatever this
            // call fetched.
            SettingHelper.GetSettingFromWeb();//从web端获取数据设置信息
            #region 设置参数赋值
            // Only this first entry starts with IsSelect set, which keeps it in step with
            // Vm.SelectMenu set to index 0 below.
            SettingMenuList.Add(new SettingMenuInfo { Name = "录音自动备份", Code = "AudioAutoBack",IsSelect=true, Description = "每天00:00到08:00系统会自动下载录音到您指定的目录" });
            SettingMenuList.Add(new SettingMenuInfo { Name = "文件存储节点", Code = "FileSaveNode", Description = "可以将您本地电脑的路径挂载到易管家系统中，挂载后可以在易管家系统中正常访问文件。" });
            SettingMenuList.Add(new SettingMenuInfo { Name = "业务文档", Code = "BusinessFile" });
            SettingMenuList.Add(new SettingMenuInfo { Name = "回收站", Code = "Recycle", Description = "私有化存储节点的文件在系统内被删除后将放入回收站" });
            SettingMenuList.Add(new SettingMenuInfo { Name = "数据自动备份", Code = "DataAutoBack", Description = "每天自动增量备份数据到本地电脑" });
            SettingMenuList.Add(new SettingMenuInfo { Name = "日志自动备份", Code = "LogAutoBack" });
            SettingMenuList.Add(new SettingMenuInfo { Name = "关于", Code = "About" });
            Vm.SelectMenu = SettingMenuList[0];  //默认显示第一个
            SettingMenuListBox.ItemsSource = SettingMenuList;


            #region 文件存储节点
            var json = SettingHelper.GetSetting();
            FileSaveNodeList = new ObservableCollection<FileSaveNodeInfo>(json.FileSaveNodeList);
            FileSaveNodeListBox.ItemsSource = FileSaveNodeList;
            // An empty list shows the EmptyNode placeholder instead of the list box; AddNode and
            // DeleteNode flip the same two controls.
            if (FileSaveNodeList.Count == 0)
            {
                EmptyNode.Visibility = Visibility.Visible;
                FileSaveNodeListBox.Visibility = Visibility.Collapsed;
            }
            else
            {
                EmptyNode.Visibility = Visibility.Collapsed;
                FileSaveNodeListBox.Visibility = Visibility.Visible;
            }
            #endregion

            #region 业务文档
            Vm.BusinessFilePath = json.BusinessFilePath;
            #endregion

            #region 回收站
            // A missing recycle path is filled with SettingHelper's default and saved at once, so
            // later loads find it set.
            if (string.IsNullOrEmpty(json.RecyclePath))
            {
                json.RecyclePath = SettingHelper.GetRecyclePath();
                SettingHelper.SaveSetting();
            }
            Vm.RecyclePath = json.RecyclePath;
            #endregion

            #region 数据自动备份
            // Each stored number picks the checkbox named by it; for example a stored 39 checks
            // DataAutoBack_39. Numbers with no matching named control are ignored.
            foreach (var item in json.DataAutoBackList)
            {
                var checkbox = FindName($"DataAutoBack_{item}") as CheckBox;
                if (checkbox != null)
                {
                    checkbox.IsChecked = true;
                }
            }
            #endregion

            #region 日志自动备份
            foreach (var item in json.LogAutoBackList)
            {
                var checkbox = FindName($"LogAutoBack_{item}") as CheckBox;
                if (checkbox != null)
                {
                    checkbox.IsChecked = true;
                }
            }
            #endregion

            #region 录音自动备份
            // Same default-and-save handling as the recycle path, using SettingHelper's audio
            // default.
            if (string.IsNullOrEmpty(json.AudioPath))
            {
                json.AudioPath = SettingHelper.GetAudioPath();
                SettingHelper.SaveSetting();
            }
            Vm.AudioPath = json.AudioPath;
            #endregion

            #region 关于
            var version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            version = version.Substring(0, version.LastIndexOf('.'));
            VersionText.Text = "v" + version;

            #endregion

            #endregion

            // Both dates default to today and are replaced only when the stored mode is 2.
            StartDate.SelectedDate = DateTime.Today;
            EndDate.SelectedDate = DateTime.Today;

            //录音下载设置
            var recordTimeSetting = SettingHelper.GetRecordTimeSetting();
            // Any mode other than 1 or 2 selects the mode 0 radio button.
            if (recordTimeSetting.DownLoadMode == 0)
            {
                AudioDownLoadRadio_0.IsChecked = true;
            }
            else if (recordTimeSetting.DownLoadMode == 1)
            {
                AudioDownLoadRadio_1.IsChecked = true;
            }
            else if (recordTimeSetting.DownLoadMode == 2)
            {
                AudioDownLoadRadio_2.IsChecked = true;
                StartDate.SelectedDate = recordTimeSetting.StartDate;
                EndDate.SelectedDate = recordTimeSetting.EndDate;
            }
            else
            {
                AudioDownLoadRadio_0.IsChecked = true;
            }

            // From here on, radio and date changes save immediately through SaveRecordTimeSetting.
            isInit = false;
        }

        #endregion

        #region 左侧列表事件

        /// <summary>
        /// 清空焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FocusTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Keeps this helper text box empty whatever is typed into it.
            FocusTextBox.Text = string.Empty;
        }

        /// <summary>
        /// 切换设置项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ItemBorder_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The clicked Border's DataContext is the menu entry it renders; other senders or
            // contexts do nothing.
            Border border = sender as Border;
            if (border != null)
            {
                SettingMenuInfo itemcontext = border.DataContext as SettingMenuInfo; //当前item对象
                if (itemcontext != null)
                {
                    Vm.SelectMenu = itemcontext;
                    //重置其它跟当前点击的对象
                    foreach (var item in SettingMenuList)
                    {
                        // Matching is by Code, so exactly the clicked entry ends up selected as
                        // long as every Code is distinct.
                        item.IsSelect = item.Code == itemcontext.Code;
                    }
                }
            }
        }
        #endregion

        #region 文件存储节点

        /// <summary>
        /// 添加节点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddNode_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The new blank node is not saved here; it reaches the settings file only when its
            // name is edited or a folder is mounted.
            FileSaveNodeList.Add(new FileSaveNodeInfo() { Name = "", Path = "" });
            EmptyNode.Visibility = Visibility.Collapsed;
            FileSaveNodeListBox.Visibility = Visibility.Visible;
        }


        /// <summary>
        /// 编辑节点名称
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NodeNameTextBox_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Runs when the name box loses focus; the edited node is the TextBox's DataContext.
            TextBox textBox = sender as TextBox;
            if (textBox != null)
            {
                var valueItem = textBox.DataContext; //当前item对象
                var item = valueItem as FileSaveNodeInfo;

                if (item != null)
                {
                    // Empty text is rejected by putting the stored name back into the box, leaving
                    // item.Name unchanged.
                    if (string.IsNullOrEmpty(textBox.Text))
                    {
                        textBox.Text = item.Name;
                        ShowError("节点名称不能为空");
                        return;
                    }

                    //节点名称不能重复
                    if (FileSaveNodeList.Any(x => x.Name == textBox.Text && x.ID != item.ID))
                    {
                        textBox.Text = item.Name;
                        ShowError("节点名称不能重复");
                        return;
                    }

                    item.Name = textBox.Text;
                    // The whole list is copied into the shared settings object and written out,
                    // not just the renamed node.
                    SettingHelper.GetSetting().FileSaveNodeList = FileSaveNodeList.ToList();
                    SettingHelper.SaveSetting();
                }
            }
        }

        /// <summary>
        /// 挂载节点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SelectFolder_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Image image = sender as Image;
            if (image != null)
            {
                var valueItem = image.DataContext; //当前item对象
                var item = valueItem as FileSaveNodeInfo;
                if (item != null)
                {
                    // A node must have a name before a folder can be mounted on it.
                    if (string.IsNullOrEmpty(item.Name))
                    {
                        ShowError("请填写节点名称");
                        return;
                    }

                    var folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
                    folderBrowserDialog.SelectedPath = item.Path;
                    folderBrowserDialog.ShowDialog();
                    // If the dialog is cancelled, SelectedPath keeps the value set above, so
                    // equality with item.Path is treated as cancel.
                    string selectPath = folderBrowserDialog.SelectedPath;
                    //点击取消
                    if (Utils.IsEquals(selectPath, item.Path))
                    {
                        return;
                    }

                    //节点路径不能重复
                    if (!string.IsNullOrEmpty(selectPath))
                    {
                        // Comparison ignores case and trailing backslashes, so "D:\Files\" and
                        // "d:\files" count as the same path.
                        if (FileSaveNodeList.Any(x => x.Path.ToLower().TrimEnd('\\') == selectPath.ToLower().TrimEnd('\\')))
                        {
                            ShowError("节点路径不能重复");
                            return;
                        }
                    }


                    // Emptiness is tested on the node's current folder: if nothing is there, the
                    // path is switched without moving files.
                    if (Utils.IsEmptyFolder(item.Path))
                    {
                        item.Path = selectPath;
                        SettingHelper.GetSetting().FileSaveNodeList = FileSaveNodeList.ToList();
                        SettingHelper.SaveSetting();
                    }
                    else
                    {
                        // Otherwise FileMoveWindow gets the old and new paths and the node ID as
                        // Key, and the new path is kept only if that dialog returns true.
                        var window = new SubWindow.FileMoveWindow()
                        {
                            OldPath = item.Path,
                            NewPath = selectPath,
                            Key = item.ID.ToString()
                        };
                        var result = window.ShowDialog();
                        if (result == true)
                        {
                            item.Path = selectPath;
                            SettingHelper.GetSetting().FileSaveNodeList = FileSaveNodeList.ToList();
                            SettingHelper.SaveSetting();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 删除节点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeleteNode_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            WrapPanel wrapPanel = sender as WrapPanel;
            if (wrapPanel != null)
            {
                var valueItem = wrapPanel.DataContext; //当前item对象
                var item = valueItem as FileSaveNodeInfo;

                // The node is removed only after the user confirms with OK.
                if (item != null && MessageBox.Show("是否删除当前节点？", "提示", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    FileSaveNodeList.Remove(item);
                    // Placeholder and list box visibility follow the remaining count, as in
                    // Window_Loaded.
                    EmptyNode.Visibility = FileSaveNodeList.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
                    FileSaveNodeListBox.Visibility = FileSaveNodeList.Count == 0 ? Visibility.Collapsed : Visibility.Visible;
                    SettingHelper.GetSetting().FileSaveNodeList = FileSaveNodeList.ToList();
                    SettingHelper.SaveSetting();
                }
            }
        }

        #endregion

        #region 业务文档

        /// <summary>
        /// 点击业务文档
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SelectBusinessFolder_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The dialog opens on the current business path; returning the same path is treated as
            // cancel.
            var folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog() { SelectedPath = Vm.BusinessFilePath };
            folderBrowserDialog.ShowDialog();
            string selectPath = folderBrowserDialog.SelectedPath;
            //点击取消
            if (Utils.IsEquals(selectPath, Vm.BusinessFilePath))
            {
                return;
            }

            //如果店铺存储节点目录为空
            if (Utils.IsEmptyFolder(System.IO.Path.Combine(Vm.BusinessFilePath, Constant.BusinessSubPath)))
            {
                Utils.DeleteFolder(System.IO.Path.Combine(Vm.BusinessFilePath, Constant.BusinessSubPath));
                Vm.BusinessFilePath = selectPath;
                Utils.CreateFolder(System.IO.Path.Combine(Vm.BusinessFilePath, Constant.BusinessSubPath));

                SettingHelper.GetSetting().BusinessFilePath = Vm.BusinessFilePath;
                SettingHelper.SaveSetting();
            }
            else
            {
                // A non-empty old subfolder must be moved (MustMove) to the same subfolder under
                // the new root before the path changes.
                var window = new SubWindow.FileMoveWindow()
                {
                    OldPath = System.IO.Path.Combine(Vm.BusinessFilePath, Constant.BusinessSubPath),
                    NewPath = System.IO.Path.Combine(selectPath, Constant.BusinessSubPath),
                    Key = "Business",
                    MustMove = true,
                    TipsContent = "变更目录会将原目录文件迁移到新目录中"
                };
                var result = window.ShowDialog();
                if (result == true)
                {
                    Vm.BusinessFilePath = selectPath;
                    SettingHelper.GetSetting().BusinessFilePath = Vm.BusinessFilePath;
                    SettingHelper.SaveSetting();
                }
            }
        }

        #endregion

        #region 回收站

        /// <summary>
        /// 点击回收站
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SelectRecycleFolder_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Works like the business folder handler, but the files sit in a fixed recycle
            // subfolder under the chosen root.
            var folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog() { SelectedPath = Vm.RecyclePath };
            folderBrowserDialog.ShowDialog();
            string selectPath = folderBrowserDialog.SelectedPath;
            //点击取消
            if (Utils.IsEquals(selectPath, Vm.RecyclePath))
            {
                return;
            }

            //如果店铺存储节点目录为空
            if (IsRecycleEmpty(out string oldpath))
            {
                Utils.DeleteFolder(oldpath);
                Vm.RecyclePath = selectPath;
                // Only the root is stored in Vm and settings; the subfolder is appended each time
                // it is created or used as a move target.
                Utils.CreateFolder(System.IO.Path.Combine(Vm.RecyclePath, "Kehu51Recycle"));

                SettingHelper.GetSetting().RecyclePath = Vm.RecyclePath;
                SettingHelper.SaveSetting();
            }
            else
            {
                var window = new SubWindow.FileMoveWindow()
                {
                    OldPath = oldpath,
                    NewPath = System.IO.Path.Combine(selectPath, "Kehu51Recycle"),
                    Key = "Recycle",
                    MustMove = true,
                    TipsContent = "变更目录会将原目录文件迁移到新目录中"
                };
                var result = window.ShowDialog();
                if (result == true)
                {
                    Vm.RecyclePath = selectPath;
                    SettingHelper.GetSetting().RecyclePath = Vm.RecyclePath;
                    SettingHelper.SaveSetting();
                }
            }
        }

        /// <summary>
        /// 检查回收站是否为空
        /// </summary>
        /// <returns></returns>
        private bool IsRecycleEmpty(out string oldpath)
        {
            // Returns the folder SettingHelper reports as the recycle path and whether Utils finds
            // it empty.
            oldpath = SettingHelper.GetRecyclePath();
            var isEmpty = Utils.IsEmptyFolder(oldpath);
            return isEmpty;
        }
        #endregion

        #region 数据自动备份

        /// <summary>
        /// 数据自动备份-勾选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataAutoBack_CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            if (checkBox != null)
            {
                // The checkbox Tag holds the business-type number; ConType.ToInt32 turns it into
                // an int.
                var businessType = PrisaDex.Common.ConType.ToInt32(checkBox.Tag); //设备标识
                // Only type 39 can be enabled; any other type shows a message and is unchecked
                // again without being saved.
                if (businessType != 39)
                {
                    ShowError("敬请期待...");
                    checkBox.IsChecked = false;
                    return;
                }

                // Values are appended without a duplicate check, and the whole list replaces the
                // stored one.
                DataAutoBackList.Add(businessType);
                SettingHelper.GetSetting().DataAutoBackList = DataAutoBackList;
                SettingHelper.SaveSetting();
            }
        }


        /// <summary>
        /// 数据自动备份-取消勾选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataAutoBack_CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            if (checkBox != null)
            {
                var businessType = PrisaDex.Common.ConType.ToInt32(checkBox.Tag); //设备标识

                // List.Remove deletes only the first matching value and does nothing if the value
                // is absent.
                DataAutoBackList.Remove(businessType);
                SettingHelper.GetSetting().DataAutoBackList = DataAutoBackList;
                SettingHelper.SaveSetting();
            }
        }
        #endregion

        #region 日志自动备份

        /// <summary>
        /// 日志自动备份-勾选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LogAutoBack_CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            if (checkBox != null)
            {
                // Log backup cannot be enabled: every check shows a message and is undone, and
                // nothing is saved.
                var businessType = PrisaDex.Common.ConType.ToInt32(checkBox.Tag); //设备标识

                ShowError("敬请期待...");
                checkBox.IsChecked = false;
            }
        }


        /// <summary>
        /// 日志自动备份-取消勾选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LogAutoBack_CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            if (checkBox != null)
            {
                // Removes the value from the in-memory list only; this handler does not call
                // SaveSetting.
                var businessType = PrisaDex.Common.ConType.ToInt32(checkBox.Tag); //设备标识

                LogAutoBackList.Remove(businessType);
            }
        }
        #endregion

        #region 录音自动备份

        /// <summary>
        /// 录音自动备份-点击录音存储目录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SelectAudioFolder_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog() { SelectedPath = Vm.AudioPath };
            folderBrowserDialog.ShowDialog();
            string selectPath = folderBrowserDialog.SelectedPath;
            //点击取消
            if (Utils.IsEquals(selectPath, Vm.AudioPath))
            {
                return;
            }

            //原磁盘是否存在文件
            bool haveFile = Utils.ExistFile(Vm.AudioPath);
            //刷新到vm中
            Vm.AudioPath = selectPath;
            //保存到本地文件
            SettingHelper.GetSetting().AudioPath = Vm.AudioPath;
            SettingHelper.SaveSetting();
            //同步变更信息到web端
            string deviceNo = Utils.GetBindID();
            // Sends the new path with the device's bind ID, the "call" type and 1 or 0 for the
            // old-folder file flag.
            MessageManage.SaveLocalDiskPath(Constant.UserInfoData, deviceNo, Vm.AudioPath, "call", haveFile ? 1 : 0);    //保存更改录音备份磁盘位置
        }


        /// <summary>
        /// 检查录音文件保存目录是否为空
        /// </summary>
        /// <returns></returns>
        private bool IsAudioEmpty(out string oldpath)
        {
            // Returns SettingHelper's audio path and whether that folder is empty.
            oldpath = SettingHelper.GetAudioPath();
            var isEmpty = Utils.IsEmptyFolder(oldpath);
            return isEmpty;
        }
        #endregion

        /// <summary>
        /// 统一异常提示回调
        /// </summary>
        /// <param name="errormsg"></param>
        private void ShowError(string errormsg)
        {
            // Shared by the handlers above to show validation messages in a plain message box.
            MessageBox.Show(errormsg);
        }


        #region 录音下载设置


        /// <summary>
        /// 教程按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void JiaoCheng_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Opens the help popup defined in the window's XAML.
            JiaoChengPopup.IsOpen = true;
        }

        /// <summary>
        /// 录音下载模式变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AudioDownLoad_RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // Any radio button change saves the full record-download setting again.
            SaveRecordTimeSetting();
        }


        private void DatePicker_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            SaveRecordTimeSetting();
        }

        /// <summary>
        /// Builds a RecordTimeSettingInfo from the current controls and hands it to
        /// SettingHelper.SaveRecordTimeSetting.
        /// </summary>
        private void SaveRecordTimeSetting()
        {
            //如果init里面调用会导致团队端存储失败
            if (isInit)
            {
                return;
            }

            RecordTimeSettingInfo recordTimeSetting = new RecordTimeSettingInfo();
            // With the mode 0 button checked, neither branch runs and DownLoadMode keeps the
            // default value of RecordTimeSettingInfo.
            if (AudioDownLoadRadio_1.IsChecked == true)
            {
                recordTimeSetting.DownLoadMode = 1;
            }
            else if (AudioDownLoadRadio_2.IsChecked == true)
            {
                // Mode 2 is saved only when both dates are set; otherwise nothing is saved.
                if (StartDate.SelectedDate == null || EndDate.SelectedDate == null)
                {
                    return;
                }
                recordTimeSetting.DownLoadMode = 2;
                // Stored as "yyyy-MM-dd,yyyy-MM-dd", start date first, joined by a comma.
                recordTimeSetting.DateRange = StartDate.SelectedDate.Value.ToString("yyyy-MM-dd") + "," + EndDate.SelectedDate.Value.ToString("yyyy-MM-dd");
            }

            SettingHelper.SaveRecordTimeSetting(recordTimeSetting);
        }
        #endregion
    }
}
