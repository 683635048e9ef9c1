/*
 * Borderless main window: it opens the login dialog, a single settings window and the More page,
 * and handles dragging, minimising and closing. Login state comes from ThisUser.UserId, and
 * LoginWindow passes the logged-in name back through TransfEvent, which frm_TransfEvent writes
 * onto the login button. The page fields and their flags are public and are only declared here, so
 * they start as null and false.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Navigation;
using WELMETIA.View;

namespace WELMETIA
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑：主页。More在frmMain中打开，功能页在其上的frmMain2中打开
    /// </summary>
    public partial class MainWindow : Window
    {
        public CSI csi;
        public ISC isc;
        public WUC wuc;
        public IdentifyBots identifybots;
        public bool csicreate = false;
        public bool isccreate = false;
        public bool wuccreate = false;
        public bool identifybotscreate = false;

        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 登录成功后显示用户名
        /// </summary>
        public void frm_TransfEvent(string value)
        {
            loginbtn.Content = value;
        }

        /// <summary>
        /// A positive UserId counts as logged in, so the button then offers logout, calling
        /// ThisUser.Edit() and restoring the 登录 caption; the login dialog opens only when UserId is
        /// zero or below.
        /// </summary>
        private void Login_Click(object sender, RoutedEventArgs e)
        {
            // 已登录时点击用户名即退出登录
            if (ThisUser.UserId > 0)
            {
                if (MessageBox.Show("是否退出登录？", "提示", MessageBoxButton.YesNo, MessageBoxImage.Information) == MessageBoxResult.Yes)
                {
                    ThisUser.Edit();
                    loginbtn.Content = "登录";
                }
                return;
            }
            LoginWindow login = new LoginWindow();
            login.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            login.Owner = this;
            // The handler is attached before ShowDialog, which blocks until the dialog closes, so
            // a name sent while the dialog is open reaches the button.
            login.TransfEvent += new LoginWindow.TransfDelegate(frm_TransfEvent);
            login.ShowDialog();
        }

        private void Setting_Click(object sender, RoutedEventArgs e)
        {
            // 设置窗口只开一个，关闭时Setting把settingcontrol改回true
            if (Properties.Settings.Default.settingcontrol)
            {
                // Clearing the persisted flag first makes further clicks do nothing while a
                // settings window exists.
                Properties.Settings.Default.settingcontrol = false;
                Setting setting = new Setting();
                setting.Owner = this;
                setting.Show();
            }
        }

        private void More_Click(object sender, RoutedEventArgs e)
        {
            More more = new More();
            more.ParentWindow = this;
            frmMain.Content = more;
        }

        /// <summary>
        /// 页面返回时内容为""，此时框架透明，露出下面一层
        /// </summary>
        private void Frame_Navigated(object sender, NavigationEventArgs e)
        {
            ((Frame)sender).Background = e.Content is Page ? Brushes.White : null;
        }

        private void MainGrid_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // DragMove is only valid while the left button is down, hence the check.
                DragMove();
            }
        }

        private void Little(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void Close(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show("是否关闭雒盾社交网络安全卫士？", "提示", MessageBoxButton.YesNo, MessageBoxImage.Information) == MessageBoxResult.Yes)
            {
                // The flag is reset and saved before Shutdown so the next start can open settings
                // even if a settings window is open now.
                Properties.Settings.Default.settingcontrol = true;
                Properties.Settings.Default.Save();
                Application.Current.Shutdown();
            }
        }
    }
}
