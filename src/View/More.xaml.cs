/*
 * Acts as a page shown in the main window's frame, listing extra features. Most feature handlers
 * build a new page, give it the parent window and place it in parentWindow.frmMain2. Several
 * features need a signed-in user: when ThisUser.UserId is not positive, they open a modal
 * LoginWindow instead, with its TransfEvent routed to the parent's frm_TransfEvent. The page has
 * no window reference until ParentWindow is set, so that must happen before any handler that uses
 * parentWindow runs. The Create helpers cache one instance of each page on the main window and
 * copy the reference and flag into this page's fields.
 */
using WELMETIA.Service;
using WELMETIA.View;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace WELMETIA.View
{
    /// <summary>
    /// More.xaml 的交互逻辑
    /// </summary>
    public partial class More : Page
    {
        /// <summary>
        /// Null until assigned through ParentWindow; the drag, minimize and feature handlers all
        /// dereference it.
        /// </summary>
        private MainWindow parentWindow;
        public MainWindow ParentWindow { get => parentWindow; set => parentWindow = value; }

        /// <summary>
        /// These fields and the created flags below mirror the main window's cached pages and are
        /// filled in only by the Create helpers.
        /// </summary>
        public CSI csi;
        public ISC isc;
        public WUC wuc;
        public IdentifyBots identifybots;
        private delegate void createcsi();
        public bool csicreate = false;
        public bool isccreate = false;
        public bool wuccreate = false;
        public bool identifybotscreate = false;

        public More()
        {
            InitializeComponent();
        }

        private void Back_Click(object sender, RoutedEventArgs e)
        {
            // Builds an animation that collapses the page's Height from 850 to 0 over 0.15 s.
            Storyboard std = new Storyboard();

            DoubleAnimation animation1 = new DoubleAnimation();
            animation1.From = 850;
            animation1.To = 0;
            animation1.Duration = TimeSpan.FromSeconds(0.15);
            Storyboard.SetTarget(animation1, this);
            Storyboard.SetTargetProperty(animation1, new PropertyPath("Height"));
            std.Children.Add(animation1);
            std.Begin();
            // The 180 ms wait outlasts the 150 ms animation, so the collapse is visible before the
            // frame content is cleared.
            Delay(180);
            // Replacing the navigation content with an empty string removes this page from its
            // frame.
            this.NavigationService.Content = "";
        }

        private void MainGrid_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                parentWindow.DragMove();
            }
        }

        private void Close(object sender, RoutedEventArgs e)
        {
            // Only a Yes answer saves settingcontrol as true and then shuts down the whole
            // application, not just this page.
            if (MessageBox.Show("是否关闭雒盾社交网络安全卫士？", "提示", MessageBoxButton.YesNo, MessageBoxImage.Information) == MessageBoxResult.Yes)
            {
                Properties.Settings.Default.settingcontrol = true;
                Properties.Settings.Default.Save();
                Application.Current.Shutdown();
            }
        }

        private void Little(object sender, RoutedEventArgs e)
        {
            parentWindow.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// The same spinning wait used in ForgetPasWindow: keeps calling DispatcherHelper.DoEvents
        /// until mm milliseconds have passed.
        /// </summary>
        public static void Delay(int mm)
        {
            DateTime current = DateTime.Now;
            while (current.AddMilliseconds(mm) > DateTime.Now)
            {
                DispatcherHelper.DoEvents();
            }
        }

        #region 浙C功能
        /// <summary>
        /// 点击 网信应用软件安全检查评估
        /// </summary>
        private void CSI_Create()
        {
            // The first call creates the page and caches it on the main window; later calls reuse
            // that instance, so its state survives switching away.
            if (!parentWindow.csicreate)
            {
                parentWindow.csi = new CSI();
                parentWindow.csicreate = true;
            }
            csi = parentWindow.csi;
            csicreate = parentWindow.csicreate;
            parentWindow.frmMain2.Content = csi;
        }

        private void ISC_Create()
        {
            if (!parentWindow.isccreate)
            {
                parentWindow.isc = new ISC();
                parentWindow.isccreate = true;
            }
            isc = parentWindow.isc;
            isccreate = parentWindow.isccreate;
            parentWindow.frmMain2.Content = isc;
        }

        private void WUC_Create()
        {
            if (!parentWindow.wuccreate)
            {
                parentWindow.wuc = new WUC();
                parentWindow.wuccreate = true;
            }
            wuc = parentWindow.wuc;
            wuccreate = parentWindow.wuccreate;
            parentWindow.frmMain2.Content = wuc;
        }

        private void IdentifyBots_Create()
        {
            if (!parentWindow.identifybotscreate)
            {
                parentWindow.identifybots = new IdentifyBots();
                parentWindow.identifybotscreate = true;
            }
            identifybots = parentWindow.identifybots;
            identifybotscreate = parentWindow.identifybotscreate;
            parentWindow.frmMain2.Content = identifybots;
        }

        /// <summary>
        /// CSI
        /// </summary>
        private void CSI_Click(object sender, RoutedEventArgs e)
        {
            // Unlike CSI_Create, each click makes a fresh page, so no earlier page state is kept.
            CSI csi = new CSI();
            csi.ParentWindow = parentWindow;
            parentWindow.frmMain2.Content = csi;
        }

        /// <summary>
        /// DFI
        /// </summary>
        private void DFI_Click(object sender, RoutedEventArgs e)
        {
            DFI dfi = new DFI();
            dfi.ParentWindow = parentWindow;
            parentWindow.frmMain2.Content = dfi;
        }

        /// <summary>
        /// 点击 互联网软件（涉密软件）通用配置核查
        /// </summary>
        private void ISC_Click(object sender, RoutedEventArgs e)
        {
            ISC isc = new ISC();
            isc.ParentWindow = parentWindow;
            parentWindow.frmMain2.Content = isc;
        }

        /// <summary>
        /// 点击 公众舆情监测预警
        /// </summary>
        private void PublicSentiment_Click(object sender, RoutedEventArgs e)
        {
            WordImg wd = new WordImg();
            wd.ParentWindow = parentWindow;
            parentWindow.frmMain2.Content = wd;
        }

        /// <summary>
        /// 点击 网信安全咨询服务
        /// </summary>
        private void WUC_Click(object sender, RoutedEventArgs e)
        {
            WUC wuc = new WUC();
            wuc.ParentWindow = parentWindow;
            parentWindow.frmMain2.Content = wuc;
        }

        /// <summary>
        /// 点击 恶意程序采集机器人识别
        /// </summary>
        private void IdentifyBots_Click(object sender, RoutedEventArgs e)
        {
            // A positive UserId counts as signed in; otherwise the login dialog opens instead of
            // the feature page.
            if (ThisUser.UserId > 0)
            {
                IdentifyBots ib = new IdentifyBots();
                ib.ParentWindow = parentWindow;
                parentWindow.frmMain2.Content = ib;
            }
            else
            {
                LoginWindow login = new LoginWindow();
                login.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                login.Owner = parentWindow;
                // Login results are forwarded to the main window's frm_TransfEvent handler, and
                // ShowDialog blocks until the dialog closes.
                login.TransfEvent += new LoginWindow.TransfDelegate(parentWindow.frm_TransfEvent);
                login.ShowDialog();
            }
        }

        /// <summary>
        /// 点击 云端数据安全保护
        /// </summary>
        private void CloudDataSecurity_Click(object sender, RoutedEventArgs e)
        {
            if (ThisUser.UserId > 0)
            {
                CloudDataSecurity cds = new CloudDataSecurity();
                cds.ParentWindow = parentWindow;
                parentWindow.frmMain2.Content = cds;
            }
            else
            {
                LoginWindow login = new LoginWindow();
                login.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                login.Owner = parentWindow;
                login.TransfEvent += new LoginWindow.TransfDelegate(parentWindow.frm_TransfEvent);
                login.ShowDialog();
            }
        }

        /// <summary>
        /// 点击 情报共享和风险管控管理系统
        /// </summary>
        private void AlsatiaControl_Click(object sender, RoutedEventArgs e)
        {
            if (ThisUser.UserId > 0)
            {
                AlsatiaControl stc = new AlsatiaControl();
                stc.ParentWindow = parentWindow;
                parentWindow.frmMain2.Content = stc;
            }
            else
            {
                LoginWindow login = new LoginWindow();
                login.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                login.Owner = parentWindow;
                login.TransfEvent += new LoginWindow.TransfDelegate(parentWindow.frm_TransfEvent);
                login.ShowDialog();
            }
        }

        /// <summary>
        /// 未来功能
        /// </summary>
        private void Future_Click(object sender, RoutedEventArgs e)
        {
            // Even the placeholder message requires a signed-in user; signed-out users get the
            // login dialog.
            if (ThisUser.UserId > 0)
            {
                MessageBox.Show("功能更新中，敬请关注！", "提示", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            else
            {
                LoginWindow login = new LoginWindow();
                login.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                login.Owner = parentWindow;
                login.TransfEvent += new LoginWindow.TransfDelegate(parentWindow.frm_TransfEvent);
                login.ShowDialog();
            }
        }
        #endregion
    }
}
