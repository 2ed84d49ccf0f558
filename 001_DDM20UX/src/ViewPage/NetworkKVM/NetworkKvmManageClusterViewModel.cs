using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Media;

namespace DDM2._0_UX.ViewPage.NetworkKVM
{

    /// <summary>
    /// 用於管理叢集的 ViewModel
    /// </summary>
    public class NetworkKvmManageClusterViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Both names start empty rather than null, so bindings read an empty string before the
        /// first assignment.
        /// </summary>
        private string _clusterName = string.Empty;
        
        private string _editingClusterName = string.Empty;

        /// <summary>
        /// 實現 INotifyPropertyChanged 介面
        /// </summary>
        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// 控制 IconButton 顯示狀態的屬性
        /// </summary>
        private bool _showIconButton = false;

        /// <summary>
        /// 叢集的唯一識別碼
        /// </summary>
        public string ClusterId { get; set; }
        /// <summary>
        /// 取得或設定叢集的名稱
        /// </summary>
        /// <param name="value"></param>
        public string ClusterName
        {
            get => _clusterName;
            set
            {
                _clusterName = value;
                // The notice is raised on every assignment, even when the value is unchanged, so
                // bound views refresh each time.
                NotifyPropertyChanged(nameof(ClusterName));
            }
        }
        /// <summary>
        /// 取得或設定編輯中的叢集名稱
        /// </summary>
        public string EditingClusterName
        {
            get => _editingClusterName;
            set
            {
                _editingClusterName = value;
                NotifyPropertyChanged(nameof(EditingClusterName));
            }
        }
        /// <summary>
        /// 是否自動連線
        /// </summary>
        public bool AutoConnect { get; set; }
        /// <summary>
        /// 是否為最上面的叢集
        /// </summary>
        public bool IsTop { get; set; } = false;
        /// <summary>
        /// 是否啟用自動連線功能
        /// </summary>
        public bool AutoConnectFeature { get; set; }
        /// <summary>
        /// 是否允許共享內容
        /// </summary>
        public bool AllowContentCluster { get; set; }
        /// <summary>
        /// 是否啟用共享內容功能
        /// </summary>
        public bool AllowContentClusterFeature { get; set; }

        /// <summary>
        /// 背景顏色
        /// </summary>
        public Brush BackgroundColor { get; set; }

        /// <summary>
        /// 錯誤訊息
        /// </summary>
        private string _errorStr = string.Empty;

        /// <summary>
        /// 取得或設定錯誤訊息字串
        /// </summary>
		/// <param name="value"></param>
        public string Error
        {
            get => _errorStr;
            set
            {
                // Assigning an empty string raises a notice like any other value.
                _errorStr = value;
                NotifyPropertyChanged(nameof(Error));
            }
        }

        /// <summary>
        /// 取得或設定是否顯示圖示按鈕
        /// </summary>
		/// <param name="value"></param>
        public bool ShowIconButton
        {
            get => _showIconButton;
            set
            {
                // When IsTop is true the stored value is always true, even if false is assigned.
                // Changing IsTop later does not recompute or notify this property, so assign
                // ShowIconButton again after setting IsTop.
                _showIconButton = IsTop || value;
                NotifyPropertyChanged(nameof(ShowIconButton));
            }
        }

        // 是否進入編輯模式
        private bool _isEditing = false;

        /// <summary>
        /// 取得或設定是否處於編輯模式
        /// </summary>
		/// <param name="value"></param>
        public bool IsEditing
        {
            get => _isEditing;
            set
            {
                _isEditing = value;
                NotifyPropertyChanged(nameof(IsEditing));
            }
        }

        /// <summary>
        /// 通知屬性已更改
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] string? propertyName = "")
        {
            // With no subscribers this does nothing. Names come from nameof at each caller, so
            // renaming a property keeps its notice in step.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

		/// <summary>
		/// 建構函式
		/// </summary>
		public NetworkKvmManageClusterViewModel()
		{

        }

    }
}
