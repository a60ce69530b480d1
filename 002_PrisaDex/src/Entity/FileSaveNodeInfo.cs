/*
 * A configurable storage node with an ID, a display name and a root folder path that
 * FileSaveNodeHandler resolves files against. Changes to Name and Path notify bound views.
 */
using System;
using System.ComponentModel;

namespace PrisaDex.Entity
{
    /// <summary>
    /// 文件存储节点
    /// </summary>
    public class FileSaveNodeInfo : INotifyPropertyChanged
    {
        private string _name = string.Empty;
        private string _path = string.Empty;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 节点ID，新建节点时生成
        /// </summary>
        public string ID { get; set; } = Guid.NewGuid().ToString("N");

        /// <summary>
        /// 节点名称
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                // The event fires on every assignment, even when the new value equals the old one.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Name)));
            }
        }

        /// <summary>
        /// 节点路径
        /// </summary>
        public string Path
        {
            get { return _path; }
            set
            {
                _path = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Path)));
            }
        }
    }
}
